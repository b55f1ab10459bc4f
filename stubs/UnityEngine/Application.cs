// Stand-in for part of the Unity engine: Application, Debug (log lines on standard output) and PlayerPrefs (kept in
// a file under Application.persistentDataPath).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace UnityEngine {
	public class Application {
		public static int targetFrameRate { get; set; } = -1;

		public static string version {
			get {
				// Unlike Unity, which reports the version set in the player settings, this gives
				// the entry assembly's version to three parts, or "1.0" when there is none.
				Version v = Assembly.GetEntryAssembly()?.GetName().Version;
				return v == null ? "1.0" : v.ToString(3);
			}
		}

		// The folder in UNITY_PERSISTENT_DATA_PATH, else one under the user's local data.
		public static string persistentDataPath {
			get {
				string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path)) {
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Game");
				}
				Directory.CreateDirectory(path);
				return path;
			}
		}
	}

	public sealed class Debug {
		public static bool isDebugBuild {
			// True only when the environment variable is "1", unlike Unity, where the build's own
			// development flag decides this.
			get { return Environment.GetEnvironmentVariable("UNITY_DEBUG_BUILD") == "1"; }
		}

		public static void Log(object message) { Console.Out.WriteLine(message ?? "Null"); }
		public static void LogWarning(object message) { Console.Out.WriteLine("Warning: " + (message ?? "Null")); }
		public static void LogError(object message) { Console.Out.WriteLine("Error: " + (message ?? "Null")); }
	}

	// Kept in memory and written to PlayerPrefs.txt (one "key<TAB>type<TAB>value" a line) by Save.
	public class PlayerPrefs {
		static Dictionary<string, object> s_Values;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, object> Values {
			get {
				if (s_Values != null) return s_Values;
				s_Values = new Dictionary<string, object>();
				if (File.Exists(FilePath)) {
					foreach (string line in File.ReadAllLines(FilePath)) {
						string[] parts = line.Split('\t');
						if (parts.Length != 3) continue;
						s_Values[parts[0]] = parts[1] == "int"
							? (object)int.Parse(parts[2], CultureInfo.InvariantCulture)
							: float.Parse(parts[2], CultureInfo.InvariantCulture);
					}
				}
				return s_Values;
			}
		}

		public static int GetInt(string key, int defaultValue) {
			return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue) {
			return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
		}

		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }

		public static void Save() {
			var lines = new List<string>();
			foreach (KeyValuePair<string, object> pair in Values) {
				string type = pair.Value is int ? "int" : "float";
				lines.Add(pair.Key + "\t" + type + "\t" + Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
			}
			File.WriteAllLines(FilePath, lines);
		}

		internal static void Reset() { s_Values = null; }
	}
}
