/*
 * Armor effect giving a flat CRI delta, which the Inspector slider limits to -50..50, and a
 * percentage delta; both are randomized, described and saved after the base state.
 */
using UnityEngine;

public class ArmorEffectCRI : ArmorEffect {


    [Header("Hero max: 50")]
    [Range(-50, 50)]
    [SerializeField]
    private int deltaCRI;
    [Range(-1, 1f)]
    [SerializeField]
    private float deltaCRIPercentage;

    /// <summary>
    /// Both read zero while MeetConditions() is false.
    /// </summary>
    public int DeltaCRI => MeetConditions() ? deltaCRI : 0;
    public float DeltaCRIPercentage => MeetConditions() ? deltaCRIPercentage : 0;

    public override void GenerateRandomizeValue(float variationPercentage)
    {
        base.GenerateRandomizeValue(variationPercentage);
        deltaCRI = Mathf.RoundToInt(deltaCRI.variation(variationPercentage));
        deltaCRIPercentage = deltaCRIPercentage.variation(variationPercentage);
    }

    public override string GetFullDesc()
    {
        var text = "CRI : ";

        // The flat delta wins when nonzero: deltaCRI 5 prints "CRI : +5" and any percentage is
        // left out.
        if (deltaCRI != 0)
        {
            text += deltaCRI.ToString("+0;-#");
        }
        else if (deltaCRIPercentage != 0)
        {
            text += deltaCRIPercentage.ToString("+0.0%;-#.#%");
        }


        return base.GetFullDesc() + text;
    }


    public override void save(ES2Writer writer)
    {
        base.save(writer);
        // Same order as load reads; changing it misreads existing saves.
        writer.Write(deltaCRI);
        writer.Write(deltaCRIPercentage);

    }

    public override void load(ES2Reader reader)
    {
        base.load(reader);
        deltaCRI = reader.Read<int>();
        deltaCRIPercentage = reader.Read<float>();
    }
}
