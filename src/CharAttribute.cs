/*
 * A numeric character attribute kept within a range, with a list of modifiers applied on each
 * read. Save and load persist the base value and then the range.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharAttribute : MonoBehaviour
{
	float 			value = 0;
	RangeValue		range = new RangeValue();
	List<CharAttributeModifier> modifiers = new List<CharAttributeModifier>();
	CharAttributeModifier modifierIntegrator = new CharAttributeModifier();

	public float GetValue()
	{
		// The integrator is rebuilt from the current modifier list on every read, so changes to
		// the list take effect at once.
		modifierIntegrator.Reset();
		modifierIntegrator.Integrate(modifiers);
		// The base value itself is stored clamped. The modified result is then clamped again.
		value = range.Clamp(value);
		return range.Clamp(modifierIntegrator.Modify(value));
	}

	public virtual void save(ES2Writer writer)
	{
		writer.Write(value);

		range.save(writer);

	}
	
	public virtual void load(ES2Reader reader)
	{
		value = reader.Read<float>();

		range.load(reader);
		
	}

}
