/*
 * Armor effect adding a flat and a percentage change to might, labelled STR in the text; both are
 * randomized, described and saved after the base state.
 */
using UnityEngine;

public class ArmorEffectMight : ArmorEffect {


    [SerializeField]
    private int deltaMight;
    [Range(-1, 1f)]
    [SerializeField]
    private float deltaMightPercentage;


    /// <summary>
    /// Zero while MeetConditions() is false.
    /// </summary>
    public int DeltaMight => MeetConditions() ? deltaMight : 0;
    public float DeltaMightPercentage => MeetConditions() ? deltaMightPercentage : 0;

    public override void GenerateRandomizeValue(float variationPercentage)
    {
        base.GenerateRandomizeValue(variationPercentage);
        // The flat value is rounded back to an int after variation.
        deltaMight = Mathf.RoundToInt(deltaMight.variation(variationPercentage));
        deltaMightPercentage = deltaMightPercentage.variation(variationPercentage);



    }

    public override string GetFullDesc()
    {
        var text = "STR : ";

        // Only one value prints: the flat delta if nonzero, else the percentage; 0.1 prints
        // "+10.0%".
        if (deltaMight != 0)
        {
            text += deltaMight.ToString("+0;-#");
        }
        else if (deltaMightPercentage != 0)
        {
            text += deltaMightPercentage.ToString("+0.0%;-#.#%");
        }


        return base.GetFullDesc() + text;
    }

    public override void save(ES2Writer writer)
    {
        base.save(writer);
        // int then float; load reads in this order.
        writer.Write(deltaMight);
        writer.Write(deltaMightPercentage);

    }

    public override void load(ES2Reader reader)
    {
        base.load(reader);
        deltaMight = reader.Read<int>();
        deltaMightPercentage = reader.Read<float>();
    }
}
