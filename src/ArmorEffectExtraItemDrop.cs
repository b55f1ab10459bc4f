/*
 * Armor effect holding a chance, kept between 0 and 1 in the Inspector, described as a chance of
 * an extra item, randomized and saved after the base state.
 */
using UnityEngine;

public class ArmorEffectExtraItemDrop : ArmorEffect
{


    [Range(0, 1f)]
    [SerializeField]
    private float chance;

    /// <summary>
    /// Zero unless MeetConditions() holds.
    /// </summary>
    public float Chance => MeetConditions() ? chance : 0;

    public override void GenerateRandomizeValue(float variationPercentage)
    {
        base.GenerateRandomizeValue(variationPercentage);
        chance = chance.variation(variationPercentage);
    }

    public override string GetFullDesc()
    {
        // Abs keeps the text positive; 0.3 prints as 30 percent.
        string text = Mathf.Abs(chance).ToString("P0") + " chance to drop an extra item";


        return base.GetFullDesc() + text;
    }

    public override void save(ES2Writer writer)
    {
        base.save(writer);
        writer.Write(chance);

    }

    public override void load(ES2Reader reader)
    {
        base.load(reader);
        chance = reader.Read<float>();
    }

}
