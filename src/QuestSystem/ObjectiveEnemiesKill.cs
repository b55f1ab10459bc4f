/*
 * Tracks a goal of killing a number of enemies of one type, with the count and type taken from the
 * quest giver when the quest is generated. The quest manager matches each kill by type name and
 * calls Progress. Progress adds to a stored counter that is saved with the quest. The goal is
 * complete once the counter meets the total, and submitting hands nothing over.
 */
using UnityEngine;

namespace QuestSystem
{
        public class ObjectiveEnemiesKill : QuestObjective
        {
            int totalAmount;
            private int currentAmount;
            string enemyTypeName;

            public override void Create(Mob sourceMob)
            {
                base.Create(sourceMob);
                totalAmount = sourceMob.QuestEnemiesKillNum;
                // Stores the target's name; kill events are later compared against it as a type
                // name.
                enemyTypeName = sourceMob.QuestKillTarget.Ref().name;
            }


            public int TotalAmount
            {
                get
                {
                    return totalAmount;
                }
            }


            public int CurrentAmount
            {
                get
                {
                    return currentAmount;
                }
            }

            public string EnemyTypeName
            {
                get
                {
                    return enemyTypeName;
                }
            }


            public override bool IsComplete
            {
                get
                {
                    return currentAmount >= totalAmount;
                }
            }

        public override void Fail()
        {

        }

        public override string CheckProgress()
            {
                return "[ " + currentAmount + "/" + totalAmount + " ]";
            }

            public void UpdateProgress()
            {

            }

            public override void Progress(int amount)
            {
                currentAmount += amount;
                // Clamps at the total: with total 5 and current 4, Progress(3) gives 7, then 5, so
                // the display never shows more than the goal.
                if (currentAmount > totalAmount) currentAmount = totalAmount;
                Debug.Log(currentAmount + "/" + totalAmount + " : " + description);
            }

            public override void Submit(IRewardGiver target)
            {

            }

            /// <summary>
            /// Writes total, then current, then type name; load mirrors this order.
            /// </summary>
            public override void save(ES2Writer writer)
            {
                base.save(writer);
                writer.Write<int>(totalAmount);
                writer.Write<int>(currentAmount);
                writer.Write<string>(enemyTypeName);
            }

            public override void load(ES2Reader reader, bool questStarted)
            {
                base.load(reader, questStarted);

                totalAmount = reader.Read<int>();
                currentAmount = reader.Read<int>();
                enemyTypeName = reader.Read<string>();
            }
        }
}
