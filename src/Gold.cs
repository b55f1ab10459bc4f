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
        int at = RandomExt.chances(new float[] { 60, 30, 15, 1 });
        setAmountType(null, (AmountType)at);
    }

    public static int generateGoldAmount(Character owner, AmountType at)
    {
        int ga = 0;
        if (owner && owner is Mob)
        {
            int mbgd = (owner as Mob).getGoldToDrop();
            ga = Mathf.RoundToInt(RandomExt.variation(mbgd, 0.3f)) * ((int)at + 1);
        }
        else
        {
            int gam = World.instance.LevelIndex;
            int gamin = 8 + ((int)at + 1) * (10 + gam);
            int gamax = 10 + Mathf.RoundToInt(Mathf.Pow((int)at + 1, 2) * (10 + gam));
            ga = Mathf.RoundToInt(RandomExt.variation(RandomExt.IntRange(gamin, gamax), 0.3f));
        }
        Debug.Log("g:" + ga);
        return Mathf.Max(1, ga);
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
