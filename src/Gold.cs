/*
 * Gold pickup whose amount is fixed once through setAmountType and added to a Hero when used. The
 * amount is scaled from a dropping Mob's gold, or else from the current level index and the amount
 * type.
 */
using UnityEngine;

public class Gold : PowerupItem
{
    public int goldAmount;

    public enum AmountType
    {
        small,
        mid,
        big,
        big2,
        big3,
        tremendous
    };
    AmountType amountType = AmountType.small;

    protected override void Awake()
    {
        base.Awake();
        name = "Gold";
    }

    protected override void Start()
    {
        base.Start();
    }

    public void setAmountType(Character owner, AmountType at)
    {
        amountType = at;
        goldAmount = generateGoldAmount(owner, amountType);
    }

    public void setRandomAmountType()
    {
        // With no owner passed, generateGoldAmount takes the level-based branch.
        int at = RandomExt.chances(new float[] { 60, 30, 15, 1 });
        setAmountType(null, (AmountType)at);
    }

    public static int generateGoldAmount(Character owner, AmountType at)
    {
        int gold = 0;
        if (owner && owner is Mob)
        {
            int mobGold = (owner as Mob).getGoldToDrop();
            // A Mob owner's gold is varied by the 0.3 factor, then multiplied by the type's index
            // plus one, so a mid drop is about twice a small one.
            gold = Mathf.RoundToInt(RandomExt.variation(mobGold, 0.3f)) * ((int)at + 1);
        }
        else
        {
            int levelIndex = World.instance.LevelIndex;
            // For example, at level index 2 a small drop ranges 20 to 22 before variation, while a
            // mid drop ranges 32 (8+2*12) to 58 (10+4*12).
            int minGold = 8 + ((int)at + 1) * (10 + levelIndex);
            int maxGold = 10 + Mathf.RoundToInt(Mathf.Pow((int)at + 1, 2) * (10 + levelIndex));
            gold = Mathf.RoundToInt(RandomExt.variation(RandomExt.IntRange(minGold, maxGold), 0.3f));
        }
        Debug.Log("g:" + gold);
        // Clamped so a pickup is never worth less than 1.
        return Mathf.Max(1, gold);
    }

    protected override void Update()
    {
        base.Update();

    }

    protected override void powerUpChar(Character ch)
    {
        if (ch is Hero)
        {
            (ch as Hero).addGold(goldAmount);
        }
    }
}
