/*
 * Tracks a goal of killing one specific character, stored only by its id. Completion is checked
 * live: the goal is done once no character with that id can be found, or the one found is dead.
 * Progress and stored state play no part in it.
 */
using UnityEngine;

namespace QuestSystem
{
        public class ObjectiveTargetKill : QuestObjective
        {
            public string targetID;

            public override void Create(Mob sourceMob)
            {
                base.Create(sourceMob);
                targetID = sourceMob.QuestKillTarget.ID();
            }

            public override bool IsComplete
            {
                get
                {
                    Character target = ObjRef.FindObj<Character>(targetID);
                    return target == null || target.isDead();
                }
            }

        public override void Fail()
        {
            
        }

        public override string CheckProgress()
            {
               return "";
            }

            public override void Progress(int amount)
            {

                if (amount > 0)
                {
                }
            }

            public override void Submit(IRewardGiver target)
            {

            }



            public override void save(ES2Writer writer)
            {
                base.save(writer);
                writer.Write<string>(targetID);
            }

            public override void load(ES2Reader reader, bool questStarted)
            {
                base.load(reader, questStarted);

                targetID = reader.Read<string>();

              
               
                
                // Only the id is saved, so after loading an accepted quest the highlight on a
                // still-existing target is applied again here.
                if (questStarted)
                {
                    var entity = ObjRef.FindObj<Character>(targetID);
                    if (entity)
                    {
                        World.instance.highlightChar(entity);
                    }
                }
            }

        
    }
}
