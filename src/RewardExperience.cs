/*
 * Grants experience on submission. The amount is fixed at quest creation: the inspector value plus
 * a bonus chosen by rewardType.
 */
using UnityEngine;


public class RewardExperience : QuestReward
{
    [SerializeField]
    private ExpRewardBy rewardType;

    public int exp;

    public enum ExpRewardBy
    {
        Depth,
        KillTarget,
        EnemiesKill
    }

    public override void Create(Mob sourceMob)
    {
        base.Create(sourceMob);
        if (sourceMob != null)
        {
            Mob qMonster = sourceMob.QuestKillTarget.Ref() as Mob;
            switch (rewardType)
            {
                case ExpRewardBy.KillTarget:

                    if (qMonster != null)
                    {
                        // The kill-target bonus is five times the target's design experience.
                        exp += (qMonster.DesignData as MobDesign).exp * 5;
                    }
                    break;
                case ExpRewardBy.EnemiesKill:
                    if (qMonster != null)
                    {
                        // For example, design exp 4 and a kill count of 3 add 4 × 3 × 3 = 36.
                        exp += (qMonster.DesignData as MobDesign).exp * 3 * sourceMob.QuestEnemiesKillNum;
                    }
                    break;
                case ExpRewardBy.Depth:

                    // Adds the current exp plus exp times (1 + Depth/2): with exp 10 and Depth 4
                    // that adds 10 + 30, so exp becomes 50.
                    exp += Mathf.RoundToInt(exp + exp * (1+World.instance.Depth/2));
                    break;
            }

        }


    }



    public override void Reward(IRewardGiver giver)
    {
        World.instance.getHero().addExp(exp);
        GLog.p(World.instance.getHero().displayName + " gained " + exp + " EXP.");
    }

    public override void save(ES2Writer writer)
    {
        base.save(writer);
        writer.Write<int>(exp);
    }

    public override void load(ES2Reader reader)
    {
        base.load(reader);
        exp = reader.Read<int>();
    }
}
