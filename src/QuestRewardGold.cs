/*
 * Pays gold to the hero on submission. The subclasses differ only in how the amount is fixed: from
 * the inspector, from depth at payout time, or from the quest's kill target at creation. Only gold
 * is saved, so other settings come from the prefab.
 */
using UnityEngine;


public class RewardGold : QuestReward
{
    public int gold;
   

    public override void Create(Mob sourceMob)
    {
        base.Create(sourceMob);
    }

    public override void Reward(IRewardGiver giver)
    {
        World.instance.getHero().addGold(gold);
        GLog.p(World.instance.getHero().displayName + " gained " + gold + " bucks.");
    }

    public override void save(ES2Writer writer)
    {
        base.save(writer);
        writer.Write<int>(gold);
    }

    public override void load(ES2Reader reader)
    {
        base.load(reader);
        gold = reader.Read<int>();
    }
}

public class RewardGoldByDepth : RewardGold
{

    public float baseGold;


    public override void Reward(IRewardGiver giver)
    {
        // Computed at payout, not at creation: baseGold 10, gold 5 and Depth 3 give 25.
        var amount = Mathf.RoundToInt(baseGold + gold * World.instance.Depth);

        World.instance.getHero().addGold(amount);
        GLog.p(World.instance.getHero().displayName + " gained " + amount + " bucks.");
    }
}

public class RewardGoldByEnemiesKill : RewardGold
{

    public override void Create(Mob sourceMob)
    {
        base.Create(sourceMob);
        gold = calculateGold(sourceMob);
    }

    public override void Reward(IRewardGiver giver)
    {
        World.instance.getHero().addGold(gold);
        GLog.p(World.instance.getHero().displayName + " gained " + gold + " bucks.");
    }

    public static int calculateGold(Mob sourceMob)
    {

        Character qMonster = (sourceMob == null ? null : sourceMob.QuestKillTarget.Ref());
        if (sourceMob != null && qMonster != null)
        {
            // For example, design gold 2 and a kill count of 4 give 2 × 3 × 4 = 24; without a
            // giver or target the result is -1.
            return ((qMonster.DesignData as MobDesign).gold*3) * sourceMob.QuestEnemiesKillNum;
        }
        return -1;
    }
}

public class RewardGoldByKillTarget : RewardGold
{
    public override void Create(Mob sourceMob)
    {
        base.Create(sourceMob);
        // Uses the bounty from the target's design data.
        gold = (sourceMob.QuestKillTarget.Ref().DesignData as MobDesign).Bounty;
    }

    public override void Reward(IRewardGiver giver)
    {
        World.instance.getHero().addGold(gold);
        GLog.p(World.instance.getHero().displayName + " gained " + gold + " bucks.");
    }
}
