// Stand-in for Easy Save 2's ES2Reader: reads back, in the order they were written, the values an ES2Writer saved
// (see ES2Writer.cs for the layout). Being untagged, a value reads back as any type written the same way.
using System;
using System.IO;
using ES2Types;
using UnityEngine;

public sealed class ES2Reader : IDisposable
{
	public BinaryReader reader;

	ES2Reader(byte[] data)
	{
		reader = new BinaryReader(new MemoryStream(data));
	}

	public static ES2Reader Create(string identifier)
	{
		return new ES2Reader(File.ReadAllBytes(ES2.PathOf(identifier)));
	}

	public T Read<T>()
	{
		Type type = typeof(T);
		object value;
		if (type.IsEnum) value = Enum.ToObject(type, reader.ReadInt32());
		else if (type == typeof(int)) value = reader.ReadInt32();
		else if (type == typeof(float)) value = reader.ReadSingle();
		else if (type == typeof(bool)) value = reader.ReadBoolean();
		else if (type == typeof(string)) value = reader.ReadBoolean() ? reader.ReadString() : null;
		else if (type == typeof(Color)) value = new Color(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
		else value = ES2TypeManager.GetES2Type(type).Read(this);
		return (T)value;
	}

	// Fills an object the caller already holds.
	public void Read<T>(T c)
	{
		ES2TypeManager.GetES2Type(typeof(T)).Read(this, c);
	}

	public T[] ReadArray<T>(ES2Type type)
	{
		T[] array = new T[reader.ReadInt32()];
		for (int i = 0; i < array.Length; i++) array[i] = (T)type.Read(this);
		return array;
	}

	public void Dispose()
	{
		reader.Dispose();
	}
}
