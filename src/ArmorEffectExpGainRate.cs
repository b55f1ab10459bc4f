/*
 * Armor effect holding one experience gain rate delta, randomized around its set value, described
 * with Increase or Decrease and saved after the base state.
 */
using UnityEngine;

public class ArmorEffectExpGainRate : ArmorEffect
{


    [Header("Hero defalt: 1.0f")]
    [Range(-1f, 1f)]
    [SerializeField]
    private float deltaRate;

    /// <summary>
    /// Zero unless MeetConditions() holds.
    /// </summary>
    public float DeltaRate => MeetConditions() ? deltaRate : 0;

    public override void GenerateRandomizeValue(float variationPercentage)
    {
        base.GenerateRandomizeValue(variationPercentage);
        deltaRate = deltaRate.variation(variationPercentage);
    }

    public override string GetFullDesc()
    {
        // 0.1 reads "Increase experience gaining by" 10 percent; a zero delta falls to "Decrease".
        string text = deltaRate > 0 ? "Increase" : "Decrease";
        text += " experience gaining by " + Mathf.Abs(deltaRate).ToString("P0");


        return base.GetFullDesc() + text;
    }

    public override void save(ES2Writer writer)
    {
        base.save(writer);
        writer.Write(deltaRate);

    }

    public override void load(ES2Reader reader)
    {
        base.load(reader);
        deltaRate = reader.Read<float>();
    }

}
