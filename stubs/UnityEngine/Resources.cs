// Stand-in for part of the Unity engine: Resources, reading the Resources folder beside the game's assembly
// (text files become TextAssets, empty placeholder art and sound become blank Sprites, Textures and AudioClips
// named after the file), after the assets registered with EngineHost.RegisterPrefab. TextAsset is here too.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public class TextAsset : Object {
		internal string m_Text;

		public string text { get { return m_Text; } }
	}

	public sealed class Resources {
		static readonly string[] s_TextExtensions = { ".json", ".txt", ".bytes", ".csv", ".xml", ".html", ".htm", ".yaml", ".fnt" };
		static readonly string[] s_ImageExtensions = { ".png", ".jpg", ".jpeg", ".psd", ".tga", ".gif", ".bmp", ".tif", ".tiff" };
		static readonly string[] s_AudioExtensions = { ".wav", ".ogg", ".mp3", ".aif", ".aiff" };

		static readonly Dictionary<string, Object> s_Registered = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		// Resources path (no extension, '/' separated, any case) -> files with that name.
		static Dictionary<string, List<string>> s_Files;
		static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

		static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		static string Normalize(string path) { return path.Replace('\\', '/').Trim('/'); }

		internal static void Register(string path, Object asset) { s_Registered[Normalize(path)] = asset; }

		internal static void Reset() {
			s_Registered.Clear();
			s_Loaded.Clear();
			s_Files = null;
		}

		static Dictionary<string, List<string>> Files {
			get {
				if (s_Files != null) return s_Files;
				s_Files = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
				if (Directory.Exists(Root)) {
					foreach (string file in Directory.GetFiles(Root, "*", SearchOption.AllDirectories)) {
						string rel = Normalize(Path.GetRelativePath(Root, file));
						string key = rel.Substring(0, rel.Length - Path.GetExtension(rel).Length);
						if (!s_Files.TryGetValue(key, out List<string> list)) s_Files[key] = list = new List<string>();
						list.Add(file);
					}
				}
				return s_Files;
			}
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		internal static Object Load(string path, Type type) {
			path = Normalize(path);
			if (s_Registered.TryGetValue(path, out Object registered) && type.IsInstanceOfType(registered)) return registered;
			if (!Files.TryGetValue(path, out List<string> files)) return null;
			foreach (string file in files) {
				Object asset = LoadFile(file, type);
				if (asset != null) return asset;
			}
			return null;
		}

		// Every asset of that type in the folder and its subfolders.
		public static Object[] LoadAll(string path, Type systemTypeInstance) {
			string folder = Normalize(path);
			string prefix = folder.Length == 0 ? "" : folder + "/";
			var found = new List<Object>();
			foreach (KeyValuePair<string, Object> pair in s_Registered) {
				if (pair.Key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) && systemTypeInstance.IsInstanceOfType(pair.Value)) found.Add(pair.Value);
			}
			foreach (KeyValuePair<string, List<string>> pair in Files) {
				if (!pair.Key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) || s_Registered.ContainsKey(pair.Key)) continue;
				foreach (string file in pair.Value) {
					Object asset = LoadFile(file, systemTypeInstance);
					if (asset != null) { found.Add(asset); break; }
				}
			}
			return found.ToArray();
		}

		// The asset a file gives for the type asked (an image is a Texture2D, or a Sprite when a Sprite is asked).
		static Object LoadFile(string file, Type type) {
			string ext = Path.GetExtension(file).ToLowerInvariant();
			Type kind = null;
			if (Array.IndexOf(s_TextExtensions, ext) >= 0) kind = typeof(TextAsset);
			else if (Array.IndexOf(s_AudioExtensions, ext) >= 0) kind = typeof(AudioClip);
			else if (Array.IndexOf(s_ImageExtensions, ext) >= 0) kind = type == typeof(Sprite) ? typeof(Sprite) : typeof(Texture2D);
			if (kind == null || !type.IsAssignableFrom(kind)) return null;
			string key = file + "|" + kind.Name;
			if (s_Loaded.TryGetValue(key, out Object cached)) return cached;
			string name = Path.GetFileNameWithoutExtension(file);
			Object asset;
			if (kind == typeof(TextAsset)) asset = new TextAsset { m_Text = File.ReadAllText(file) };
			else if (kind == typeof(AudioClip)) asset = AudioClip.Create(name, 44100, 1, 44100, false);
			else if (kind == typeof(Sprite)) asset = new Sprite();
			else asset = new Texture2D(1, 1);
			asset.m_Name = name;
			s_Loaded[key] = asset;
			return asset;
		}
	}
}
