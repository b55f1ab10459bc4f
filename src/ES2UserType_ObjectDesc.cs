/*
 * Saves and loads ObjectDesc values with Easy Save 2 as a name string followed by an int amount,
 * read back in that same order.
 */
using UnityEngine;
using System;

public class ES2UserType_ObjectDesc : ES2Type
{
	public ES2UserType_ObjectDesc() : base(typeof(ObjectDesc))
	{}

	// This method is called when you want to save data to disk
	public override void Write(object obj, ES2Writer writer)
	{
		ObjectDesc mObject = (ObjectDesc) obj;

		writer.Write(mObject.name); // System.String

		writer.Write(mObject.amount); // System.Int32

	}

	// This method is called when you want to read data from disk of ObjectDesc type
	// When you use ReadObject<ObjectDesc>() method
	public override object Read(ES2Reader reader)
	{
		// Always builds a fresh ObjectDesc rather than calling GetOrCreate, so two reads never
		// return a shared instance.
		ObjectDesc mObject = new ObjectDesc();
		mObject.name = reader.Read<System.String>();
		mObject.amount = reader.Read<System.Int32>();
		return mObject;
	}

}
