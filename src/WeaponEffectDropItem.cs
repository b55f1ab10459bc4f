/*
 * Drop effect: when the chance roll passes, an item is created in the struck character's cell and
 * scattered around it. Gold gets a random amount type, while weapons and powerup potions come from
 * LevelItemGenerator using Design.CurrentTire. Random picks one of the three concrete kinds with
 * equal weights and recurses once.
 */
using UnityEngine;

//Gold, powerup potion, weapon or a random one of them
public class WeaponEffectDropItem : WeaponEffect
{
    public enum WeaponEffectDropItemType
    {
        Gold,
        PowerupPotion,
        Weapon,
        Random
    }

    [SerializeField]
    protected WeaponEffectDropItemType dropItemType;

    protected override bool OnAttackApply(Character src, Character dest, Damage damage)
    {
        if (base.OnAttackApply(src, dest, damage))
        {
            dropItem(dropItemType, dest.getPos());
            return true;
        }
        return false;
    }

    public override string getFullDesc()
    {
        return base.getFullDesc() + FormatDescText("Chance to drop extra item when attacking.");
    }

    void dropItem(WeaponEffectDropItemType t, int cell)
    {
        switch (t)
        {
            case WeaponEffectDropItemType.Gold:
                dropGold(cell);
                break;
            case WeaponEffectDropItemType.PowerupPotion:
                dropPowerupPotion(cell);
                break;
            case WeaponEffectDropItemType.Weapon:
                dropWeapon(cell);
                break;
            case WeaponEffectDropItemType.Random:
                // The three equal weights match Gold, PowerupPotion and Weapon, so the recursive
                // call lands on a concrete kind.
                dropItem((WeaponEffectDropItemType)RandomExt.chances(new float[] {1, 1, 1}), cell);
                break;
        }
    }

    void dropGold(int cell)
    {
        Gold gold = World.instance.getLevel().createItemInCell("Gold", cell, 1) as Gold;
        // setRandomAmountType passes no owner, so the amount comes from the level-based formula in
        // Gold.generateGoldAmount.
        gold.setRandomAmountType();
        gold.dropAround(cell, false, true);
    }

    void dropWeapon(int cell)
    {
        // The generator receives CurrentTire twice and then CurrentTire + 1.
        Item i = World.instance.getLevel().createItemInCell(LevelItemGenerator.dropWeapon(Design.CurrentTire(), Design.CurrentTire(), Design.CurrentTire() + 1), cell, 1);
        i.dropAround(cell, false, true);
    }

    void dropPowerupPotion(int cell)
    {
        Item i = World.instance.getLevel().createItemInCell(LevelItemGenerator.dropPowerupPotion(Design.CurrentTire()), cell, 1);
        i.dropAround(cell, false, true);
    }

    #region save and load

    public override void save(ES2Writer writer)
    {
        base.save(writer);
        // The enum is written and read back by its own type, after the base's chance.
        writer.Write(dropItemType);
    }

    public override void load(ES2Reader reader)
    {
        base.load(reader);
        dropItemType = reader.Read<WeaponEffectDropItemType>();
    }

    #endregion
}
