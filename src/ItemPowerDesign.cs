// Powers of a "stats" potion. Potion.use draws a power index (0..5) and hands it to Hero.itemChangeStatPoint
// as an ItemConsumable stat code, so both share one numbering: HP raises max HP, the indexes up to Dex
// (might, accuracy, critical) get whole points, CriRate gets a fraction (the move speed rate, shown in %),
// and Infection gets one point (armor class).
public class ItemPowerDesign
{
    public enum ItemPowerType
    {
        HP = ItemConsumable.STAT_HP_MAX,
        Dex = ItemConsumable.STAT_CRITICAL,
        CriRate = ItemConsumable.STAT_MOVE_SPEED,
        Infection = ItemConsumable.STAT_ARMOR_CLASS
    }
}
