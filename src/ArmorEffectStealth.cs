using UnityEngine;

/// <summary>
/// Armor effect adding an integer stealth delta, rounded after randomizing, described as a signed
/// number and saved after the base state.
/// </summary>
public class ArmorEffectStealth : ArmorEffect {


    [SerializeField]
    private int deltaStealth;

    /// <summary>
    /// Zero unless MeetConditions() holds.
    /// </summary>
    public int DeltaStealth => MeetConditions() ? deltaStealth : 0;
    
    public override void GenerateRandomizeValue(float variationPercentage)
    {
        base.GenerateRandomizeValue(variationPercentage);
        deltaStealth = Mathf.RoundToInt(deltaStealth.variation(variationPercentage));
    }

    public override string GetFullDesc()
    {
        // Shown even at zero, as "+0"; 3 prints "Stealth : +3".
        string text = "Stealth : " + deltaStealth.ToString("+0;-#");


        return base.GetFullDesc() + text;
    }


    public override void save(ES2Writer writer)
    {
        base.save(writer);
        writer.Write(deltaStealth);

    }

    public override void load(ES2Reader reader)
    {
        base.load(reader);
        deltaStealth = reader.Read<int>();
    }
}
