/*
 * Tracks an escort goal in which the quest giver itself must walk to a target cell. Starting the
 * objective switches the giver's AI to convoy and highlights the cell. Completion is checked live
 * from the giver's position, and both failure and submission remove the highlight.
 */
using UnityEngine;

namespace QuestSystem
{
        public class ObjectiveTargetPos : QuestObjective
        {
            public int targetPos;
            public string targetMobID;

            public override void Create(Mob sourceMob)
            {
                base.Create(sourceMob);
                // Stores the giver's own id, since the giver is the character that must reach the
                // cell.
                targetMobID = sourceMob.ECSID;
                targetPos = sourceMob.questTargetPos;
            }

            public override void StartObjective(Mob sourceMob)
            {
                Debug.Log(sourceMob.displayName + " start approaching to pos " + targetPos);

                sourceMob.state = MobAiState.Convoy;
                World.instance.highlightCell(targetPos);
            }



            public override bool IsComplete
            {
                get
                {
                    Character target = ObjRef.FindObj<Character>(targetMobID);
                    if (target)
                    {
                        if (target.isDead()) return false;
                        // Complete only while the giver is alive and less than one unit from the
                        // cell; a dead or missing giver never completes.
                        return World.instance.getLevel().distance(targetPos, target.getPos()) < 1;
                    }
                    else
                    {
                        return false;
                    }
                }
            }


        public override void Fail()
        {
          World.instance.deHighlightCell(targetPos);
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
                 World.instance.deHighlightCell(targetPos);
            }



            public override void save(ES2Writer writer)
            {
                base.save(writer);
                writer.Write<string>(targetMobID);
                writer.Write<int>(targetPos);
            }

            public override void load(ES2Reader reader, bool questStarted)
            {
                base.load(reader, questStarted);

                targetMobID = reader.Read<string>();
                targetPos = reader.Read<int>();

              
                // The highlight is not part of the saved data, so it is restored here for quests
                // already accepted.
                if (questStarted)
                {
                    World.instance.highlightCell(targetPos);
                }
            }

         
    }
}
