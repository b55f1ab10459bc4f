// Stand-in for Easy Save 2's ES2Type: how values of one type are written and read. The game's own subclasses
// (ES2UserType_*, ES2_AudioClip) are found by ES2TypeManager among the loaded assemblies, as there is no ES2Init.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class ES2Type
{
	public Type type;
	public byte key;

	public ES2Type(Type type)
	{
		this.type = type;
	}

	public abstract void Write(object data, ES2Writer writer);

	public abstract object Read(ES2Reader reader);

	// Fills an existing object; only types that override it can be read that way.
	public virtual void Read(ES2Reader reader, object obj)
	{
		throw new NotSupportedException(GetType().Name + " cannot read into an existing object");
	}

	// A new object of type T; a component gets a GameObject of its own.
	public static T GetOrCreate<T>() where T : new()
	{
		if (typeof(Component).IsAssignableFrom(typeof(T)))
			return (T)(object)new GameObject(typeof(T).Name).AddComponent(typeof(T));
		return new T();
	}
}

public sealed class ES2_float : ES2Type
{
	public ES2_float() : base(typeof(float)) { }

	public override void Write(object data, ES2Writer writer)
	{
		writer.writer.Write((float)data);
	}

	public override object Read(ES2Reader reader)
	{
		return reader.reader.ReadSingle();
	}
}

namespace ES2Types
{
	public static class ES2TypeManager
	{
		static Dictionary<Type, ES2Type> types;

		// The ES2Type handling `type`, among the ES2Type subclasses of this and every loaded assembly that uses it.
		public static ES2Type GetES2Type(Type type)
		{
			if (types == null) {
				types = new Dictionary<Type, ES2Type>();
				Type baseType = typeof(ES2Type);
				string es2AssemblyName = baseType.Assembly.GetName().Name;
				foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies()) {
					if (assembly != baseType.Assembly && !assembly.GetReferencedAssemblies().Any(a => a.Name == es2AssemblyName)) continue;
					foreach (Type t in assembly.GetTypes()) {
						if (t.IsSubclassOf(baseType) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null) {
							ES2Type es2Type = (ES2Type)Activator.CreateInstance(t);
							types[es2Type.type] = es2Type;
						}
					}
				}
			}
			return types[type];
		}
	}
}
