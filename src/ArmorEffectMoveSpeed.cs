/*
 * Armor effect holding one move speed rate delta, randomized, printed as a signed percentage
 * labelled SPD and saved after the base state.
 */
using UnityEngine;

public class ArmorEffectMoveSpeed : ArmorEffect {


    [Header("Hero defalt: 1.0")]
    [Range(-3, 3f)]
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
        // Printed even at zero; -0.125 reads "SPD : -12.5%".
        string text = "SPD : " + deltaRate.ToString("+0.0%;-#.#%");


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
