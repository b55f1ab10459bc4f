// Stats that an item can change permanently (Hero.itemChangeStatPoint).
public static class ItemConsumable
{
    public const int STAT_HP_MAX = 0;
    public const int STAT_MIGHT = 1;
    public const int STAT_ACCURACY = 2;
    public const int STAT_CRITICAL = 3;
    public const int STAT_MOVE_SPEED = 4;
    public const int STAT_ARMOR_CLASS = 5;
}
