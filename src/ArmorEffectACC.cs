/*
 * Armor effect adding a flat and a percentage change to ACC, both randomized around their set
 * values, labelled HIT in the description and saved after the base state.
 */
using UnityEngine;


public class ArmorEffectACC : ArmorEffect {


    [SerializeField]
    private int deltaACC;
    [Range(-1, 1f)]
    [SerializeField]
    private float deltaACCPercentage;

    /// <summary>
    /// Zero when MeetConditions() is false, whatever the fields hold.
    /// </summary>
    public int DeltaACC => MeetConditions() ? deltaACC : 0;
    public float DeltaACCPercentage => MeetConditions() ? deltaACCPercentage : 0;


    public override void GenerateRandomizeValue(float variationPercentage)
    {
        base.GenerateRandomizeValue(variationPercentage);
        deltaACC = Mathf.RoundToInt(deltaACC.variation(variationPercentage));
        deltaACCPercentage = deltaACCPercentage.variation(variationPercentage);
    }

    public override string GetFullDesc()
    {
        var text = "HIT : ";

        // Shows one value only: the flat delta if nonzero, else the percentage, e.g. -0.125 prints
        // -12.5%.
        if (deltaACC != 0)
        {
            text += deltaACC.ToString("+0;-#");
        }
        else if (deltaACCPercentage != 0)
        {
            text += deltaACCPercentage.ToString("+0.0%;-#.#%");
        }


        return base.GetFullDesc() + text;
    }

    public override void save(ES2Writer writer)
    {
        base.save(writer);
        // load reads back in this same order.
        writer.Write(deltaACC);
        writer.Write(deltaACCPercentage);

    }

    public override void load(ES2Reader reader)
    {
        base.load(reader);
        deltaACC = reader.Read<int>();
        deltaACCPercentage = reader.Read<float>();
    }

}
