/*
 * Saves and loads LevelCell objects with Easy Save 2. Write stores the name, then five ints, then
 * twelve bools in a fixed order, and Read takes them back in exactly the same order. The stream
 * holds no field names, so any field added, removed or reordered in Write needs the same change in
 * Read, or older saves will be misread. The one-argument Read gets an instance from GetOrCreate
 * and fills it through the two-argument Read. The two-argument Read also fills an instance the
 * caller already holds.
 */
using UnityEngine;
using System;

public class ES2UserType_LevelCell : ES2Type
{
	public ES2UserType_LevelCell() : base(typeof(LevelCell))
	{}

	// This method is called when you want to save data to disk
	public override void Write(object obj, ES2Writer writer)
	{
		LevelCell mObject = (LevelCell) obj;


		// The name is written first, so Read must read a string before the ints.
		writer.Write(mObject.name); // Object name
		writer.Write(mObject.index); // LevelCell

		writer.Write(mObject.tileX); // LevelCell

		writer.Write(mObject.tileY); // LevelCell

		writer.Write(mObject.type); // LevelCell

		writer.Write(mObject.visualType); // LevelCell

		// Every field from here on is a bool, matched one for one by Read<bool> calls in the same
		// sequence.
		writer.Write(mObject.visited); // LevelCell

		writer.Write(mObject.mapped); // LevelCell

		writer.Write(mObject.fieldOfView); // LevelCell

		writer.Write(mObject.passable); // LevelCell

		writer.Write(mObject.losBlocking); // LevelCell

		writer.Write(mObject.flamable); // LevelCell

		writer.Write(mObject.secret); // LevelCell

		writer.Write(mObject.solid); // LevelCell

		writer.Write(mObject.avoid); // LevelCell

		writer.Write(mObject.water); // LevelCell

		writer.Write(mObject.pit); // LevelCell

		writer.Write(mObject.discoverable); // LevelCell

	}

	// This method is called when you want to read data from disk of LevelCell type
	// When you use ReadObject<LevelCell>() method
	public override object Read(ES2Reader reader)
	{
		// If several object have a reference to this LevelCell, only the first call to Read method will create it.
		// If an object have already been created, the method GetOrCreate return the object create
		// Preventing a recreation and keeping the reference between objects.
		LevelCell mObject = ES2Type.GetOrCreate<LevelCell>(); // <-- This is important
		Read(reader, mObject); // use fastest method below
		return mObject;
	}

	// This method is called when you want to read data from disk of LevelCell type
	// When you use Load<LevelCell>() method
	public override void Read(ES2Reader reader, object c)
	{
		// The cast throws if c is not a LevelCell. Fields are overwritten in place, so any member
		// not stored in the stream keeps its earlier value.
		LevelCell mObject = (LevelCell) c;
		mObject.name = reader.Read<string>(); // Object name
		mObject.index = reader.Read<int>(); // LevelCell

		mObject.tileX = reader.Read<int>(); // LevelCell

		mObject.tileY = reader.Read<int>(); // LevelCell

		mObject.type = reader.Read<int>(); // LevelCell

		mObject.visualType = reader.Read<int>(); // LevelCell

		mObject.visited = reader.Read<bool>(); // LevelCell

		mObject.mapped = reader.Read<bool>(); // LevelCell

		mObject.fieldOfView = reader.Read<bool>(); // LevelCell

		mObject.passable = reader.Read<bool>(); // LevelCell

		mObject.losBlocking = reader.Read<bool>(); // LevelCell

		mObject.flamable = reader.Read<bool>(); // LevelCell

		mObject.secret = reader.Read<bool>(); // LevelCell

		mObject.solid = reader.Read<bool>(); // LevelCell

		mObject.avoid = reader.Read<bool>(); // LevelCell

		mObject.water = reader.Read<bool>(); // LevelCell

		mObject.pit = reader.Read<bool>(); // LevelCell

		mObject.discoverable = reader.Read<bool>(); // LevelCell

	}
}
