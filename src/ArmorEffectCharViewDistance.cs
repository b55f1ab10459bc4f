/*
 * Armor effect adding an integer view distance delta; equipping or removing it calls
 * World.instance.observe() after the base handler, and the value is randomized, described and
 * saved after the base state.
 */
using UnityEngine;


public class ArmorEffectCharViewDistance : ArmorEffect {


    [Header("Hero default:3")]
    [SerializeField]
    private int deltaDistance;

    /// <summary>
    /// Zero while MeetConditions() is false.
    /// </summary>
    public int DeltaDistance => MeetConditions() ? deltaDistance : 0;

    protected override void OnEquip(Character owner)
    {
        base.OnEquip(owner);
        World.instance.observe();
    }


    protected override void OnTakeoff(Character owner)
    {
        base.OnTakeoff(owner);
        World.instance.observe();
    }


    public override void GenerateRandomizeValue(float variationPercentage)
    {
        base.GenerateRandomizeValue(variationPercentage);
        deltaDistance = Mathf.RoundToInt(deltaDistance.variation(variationPercentage));
    }

    public override string GetFullDesc()
    {

        // Shown even at zero, as "+0"; -2 prints "-2".
        string text = "View Distance : " + deltaDistance.ToString("+0;-#");

        return base.GetFullDesc() + text;
    }

    public override void save(ES2Writer writer)
    {
        base.save(writer);
        // Matches the single int read in load.
        writer.Write(deltaDistance);
    }

    public override void load(ES2Reader reader)
    {
        base.load(reader);
        deltaDistance = reader.Read<int>();
    }
}
