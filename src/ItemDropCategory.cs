// Kind of item an ItemDropper holds; one per-tier drop list of LevelItemGenerator each.
public enum ItemDropCategory
{
    HealthPotion,
    PowerupPotion,
    MeleeWeapon,
    RangedWeapon,
    Armor,
    Bomb,
    Wand,
    Misc
}
