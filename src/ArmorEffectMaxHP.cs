/*
 * Armor effect adding a percentage and a flat max HP change; equipping or removing it calls the
 * owner's updateHPBar() after the base handler, and both values are randomized, described and
 * saved after the base state.
 */
using UnityEngine;

public class ArmorEffectMaxHP : ArmorEffect {


    [Range(-1f, 1f)]
    [SerializeField]
    private float deltaMaxHPPercentage;

    [SerializeField]
    private int deltaMaxHP;

    /// <summary>
    /// Both read zero while MeetConditions() is false.
    /// </summary>
    public float DeltaMaxHPPercentage => MeetConditions() ? deltaMaxHPPercentage : 0f;
    public int DeltaMaxHP => MeetConditions() ? deltaMaxHP : 0;

    protected override void OnEquip(Character src)
    {
        base.OnEquip(src);
        src.updateHPBar();
    }

    protected override void OnTakeoff(Character src)
    {
        base.OnTakeoff(src);
        src.updateHPBar();
    }


    public override void GenerateRandomizeValue(float variationPercentage)
    {
        base.GenerateRandomizeValue(variationPercentage);
        deltaMaxHPPercentage = deltaMaxHPPercentage.variation(variationPercentage);
        deltaMaxHP = Mathf.RoundToInt(deltaMaxHP.variation(variationPercentage));
    }

    public override string GetFullDesc()
    {
        var text = "Max HP : ";

        // Flat value first: deltaMaxHP 20 prints "Max HP : +20" even when a percentage is also
        // set.
        if (deltaMaxHP != 0)
        {
            text += deltaMaxHP.ToString("+0;-#");
        }
        else if (deltaMaxHPPercentage != 0)
        {
            text += deltaMaxHPPercentage.ToString("+0.0%;-#.#%");
        }


        return base.GetFullDesc() + text;
    }

    public override void save(ES2Writer writer)
    {
        base.save(writer);
        // Unlike the other stat effects, the float goes first here; load reads float then int to
        // match.
        writer.Write(deltaMaxHPPercentage);
        writer.Write(deltaMaxHP);

    }

    public override void load(ES2Reader reader)
    {
        base.load(reader);
        deltaMaxHPPercentage = reader.Read<float>();
        deltaMaxHP = reader.Read<int>();
    }
}
