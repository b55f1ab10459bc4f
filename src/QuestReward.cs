/*
 * Base for quest rewards: Create fixes values when the quest is generated, and Reward pays out on
 * submission.
 */
using UnityEngine;

public abstract class QuestReward : MonoBehaviour
{
    public virtual void Create(Mob sourceMob)
    {
    }
    public virtual void save(ES2Writer writer)
    {
    }
    public virtual void load(ES2Reader reader)
    {
    }

    public abstract void Reward(IRewardGiver giver);
}
