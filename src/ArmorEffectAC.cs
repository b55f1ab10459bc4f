/*
 * Armor effect adding a flat and a percentage AC change, each randomized, shown as text and saved
 * after the base effect's state.
 */
using UnityEngine;

public class ArmorEffectAC : ArmorEffect {


    [SerializeField]
    private int deltaAC;
    [Range(-2, 2f)]
    [SerializeField]
    private float deltaACPercentage;

    /// <summary>
    /// Reads zero while MeetConditions() fails; the stored fields keep their values.
    /// </summary>
    public int DeltaAC => MeetConditions() ? deltaAC : 0;
    public float DeltaACPercentage => MeetConditions() ? deltaACPercentage : 0;

    public override void GenerateRandomizeValue(float variationPercentage)
    {
        base.GenerateRandomizeValue(variationPercentage);
        deltaAC = Mathf.RoundToInt(deltaAC.variation(variationPercentage));
        deltaACPercentage = deltaACPercentage.variation(variationPercentage);
    }

    public override string GetFullDesc()
    {
        var text = "AC : ";

        // A nonzero flat delta hides the percentage; with both zero the text stays "AC : ".
        if(deltaAC != 0)
        {
            text += deltaAC.ToString("+0;-#");
        }
        else if(deltaACPercentage != 0)
        {
            text += deltaACPercentage.ToString("+0.0%;-#.#%");
        }


        return base.GetFullDesc() + text;
    }


    public override void save(ES2Writer writer)
    {
        base.save(writer);
        // Write order must match load: base state, then int, then float.
        writer.Write(deltaAC);
        writer.Write(deltaACPercentage);

    }

    public override void load(ES2Reader reader)
    {
        base.load(reader);
        deltaAC = reader.Read<int>();
        deltaACPercentage = reader.Read<float>();
    }
}
