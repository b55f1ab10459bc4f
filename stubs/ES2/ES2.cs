// Stand-in for Easy Save 2's ES2 class: one value per identifier, each identifier a file under
// Application.persistentDataPath, written and read as ES2Writer and ES2Reader do.
using System.IO;
using UnityEngine;

public class ES2
{
	public static void Save<T>(T param, string identifier)
	{
		using (ES2Writer writer = ES2Writer.Create(identifier)) {
			writer.Write(param);
			writer.Save(false);
		}
	}

	public static T Load<T>(string identifier)
	{
		using (ES2Reader reader = ES2Reader.Create(identifier)) {
			return reader.Read<T>();
		}
	}

	public static bool Exists(string identifier)
	{
		return File.Exists(PathOf(identifier));
	}

	public static void Delete(string identifier)
	{
		File.Delete(PathOf(identifier));
	}

	internal static string PathOf(string identifier)
	{
		return Path.Combine(Application.persistentDataPath, identifier);
	}
}
