// Stand-in for Easy Save 2's ES2Writer: values go one after another, untagged and headerless, into memory and reach
// the file only on Save. int and enums are 4-byte ints, float 4 bytes, bool 1 byte, a string a null flag then the
// string, a Color four floats; any other type is what its ES2Type writes.
using System;
using System.IO;
using ES2Types;
using UnityEngine;

public sealed class ES2Writer : IDisposable
{
	public BinaryWriter writer;
	readonly string path;
	readonly MemoryStream stream = new MemoryStream();

	ES2Writer(string path)
	{
		this.path = path;
		writer = new BinaryWriter(stream);
	}

	public static ES2Writer Create(string identifier)
	{
		return new ES2Writer(ES2.PathOf(identifier));
	}

	public void Write<T>(T param)
	{
		Type type = typeof(T);
		object value = param;
		if (type == typeof(int) || type.IsEnum) writer.Write(Convert.ToInt32(value));
		else if (type == typeof(float)) writer.Write((float)value);
		else if (type == typeof(bool)) writer.Write((bool)value);
		else if (type == typeof(string)) {
			writer.Write(value != null);
			if (value != null) writer.Write((string)value);
		} else if (type == typeof(Color)) {
			Color c = (Color)value;
			writer.Write(c.r);
			writer.Write(c.g);
			writer.Write(c.b);
			writer.Write(c.a);
		} else ES2TypeManager.GetES2Type(type).Write(value, this);
	}

	public void Write<T>(T[] param)
	{
		writer.Write(param.Length);
		foreach (T p in param) Write(p);
	}

	// The stream is untagged, so the whole file is replaced whatever checkForOverwrite says.
	public void Save(bool checkForOverwrite)
	{
		writer.Flush();
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllBytes(path, stream.ToArray());
	}

	public void Dispose()
	{
		writer.Dispose();
	}
}
