/*
 * Base for one goal inside a quest: Create runs when the quest is generated and StartObjective
 * when it is accepted. Completion and failure default to false until a subclass overrides them. A
 * subclass's save and load must write and read the same fields in the same order.
 */
using UnityEngine;

namespace QuestSystem
{
public abstract class QuestObjective : MonoBehaviour
{
    protected string description;



    public abstract void Fail();

    public string Description
    {
        get
        {
            return description;
        }
    }

    public virtual bool IsComplete
    {
        get
        {
            return false;
        }
    }

    public virtual bool IsFailed
    {
        get
        {
            return false;
        }
    }


    public virtual void Create(Mob sourceMob)
    {
    }
    public virtual void StartObjective(Mob sourceMob)
    {
    }

    public abstract void Progress(int amount);
    public abstract string CheckProgress();

    public abstract void Submit(IRewardGiver target);



    public virtual void save(ES2Writer writer)
    {
       
    }

    public virtual void load(ES2Reader reader,bool questStarted)
    {
       
    }

}
}
