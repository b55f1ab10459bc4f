/*
 * Equipment subtype whose behavior lives in the ArmorEffect components on its own object and
 * children. Awake collects them once, generateRandomAttributes rerolls each of them, and
 * getFullDesc joins their text ahead of a durability line and the base description. initDesign
 * rejects any design that is not an ArmorDesign, and throwing armor that carries an ActivatorChip
 * at a MobRobot lets a Character thrower activate that robot.
 */
using UnityEngine;

public class Armor : Equipment {

	ArmorEffect[] armorEffects;

    protected override void Awake()
    {
        base.Awake();
        // Cached once in Awake, so effects added to the hierarchy later are not picked up.
        armorEffects = GetComponentsInChildren<ArmorEffect>();
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();

    }

    public override bool initDesign(ActorDesign design)
    {
        if (!base.initDesign(design))
            return false;

        ArmorDesign aDesign = design as ArmorDesign;
        if (aDesign == null)
            return false;

        return true;
    }

    public override void generateRandomAttributes()
    {
        base.generateRandomAttributes();
        foreach (ArmorEffect effect in armorEffects)
        {
            effect.GenerateRandomizeValue(0.3f);
        }
    }

    public override void onThrowTo(Actor who, Actor target)
    {
        base.onThrowTo(who, target);

        ActivatorChip chip = GetComponent<ActivatorChip>();

        // Activation needs all three at once: a chip on this armor, a MobRobot target and a
        // Character thrower.
        if (chip != null && target is MobRobot && who is Character)
        {
            (target as MobRobot).Activate(who as Character, chip);
        }
    }



    public override string getFullDesc()
    {
        string txt = string.Empty;
        foreach (ArmorEffect effect in armorEffects)
        {
            txt += effect.GetFullDesc() + "\n";
        }

        // Current durability is rounded for display against the design maximum, e.g. 12.6 out of
        // 20 shows "13 / 20"; the cast relies on initDesign having accepted an ArmorDesign.
        txt += "\nDURABILITY:\t" + Mathf.RoundToInt(durability) + " / " + (design as ArmorDesign).durability;

        return  txt + base.getFullDesc ();
    }

    public override void save(ES2Writer writer)
    {
        base.save(writer);
    }

    public override void load(ES2Reader reader)
    {
        base.load(reader);
    }
}
