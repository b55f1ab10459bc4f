/*
 * Tracks a goal of holding a number of potions of one random type, with progress read live from
 * the hero's bag rather than counted. The quest manager calls Progress on item pickup, but it only
 * logs. IsComplete and CheckProgress recount the bag each time, so using or dropping the potions
 * lowers progress again. On submission the required count leaves the hero's bag and goes to the
 * quest giver.
 */
using UnityEngine;

namespace QuestSystem
{
        public class ObjectiveCollection : QuestObjective
        {
            private int collectionAmount;
            private string itemTypeName;

            public override void Create(Mob sourceMob)
            {
                base.Create(sourceMob);
                // The required count is rolled once here and is then kept through save and load.
                collectionAmount = RandomExt.IntRange(1, 3);
                itemTypeName = LevelItemGenerator.getRandomPotionTypeName(Design.CurrentTire());
            }


            public int CollectionAmount
            {
                get
                {
                    return collectionAmount;
                }
            }


            public int CurrentAmount
            {
                get
                {
                    return getCurrentAmount();
                }
            }

            public string ItemTypeName
            {
                get
                {
                    return itemTypeName;
                }
            }


            public override bool IsComplete
            {
                get
                {
                    return getCurrentAmount() >= collectionAmount;
                }
            }

            public override string CheckProgress()
            {
                return "[ " + getCurrentAmount() + "/" + collectionAmount + " ]";
            }

            public override void Progress(int amount)
            {
                Debug.Log(getCurrentAmount() + "/" + collectionAmount + " : " + description);
            }

            /// <summary>
            /// Uses the Amount of the single bag item found for this type name; no match counts as
            /// zero.
            /// </summary>
            private int getCurrentAmount()
            {
                Item itemInBag = World.instance.getHero().findItemInBag(itemTypeName);
                int cnt = 0;
                if (itemInBag != null)
                {
                    cnt = itemInBag.Amount;
                }
                return cnt;
            }

            public override void Submit(IRewardGiver target)
            {
                // Moves exactly collectionAmount items from hero to giver, even if the hero
                // carries more.
                World.instance.giveItem(World.instance.getHero(), target as Character, itemTypeName, collectionAmount);
            }

            /// <summary>
            /// Writes the count, then the type name; load reads them back in this order.
            /// </summary>
            public override void save(ES2Writer writer)
            {
                base.save(writer);
                writer.Write<int>(collectionAmount);
                writer.Write<string>(itemTypeName);
            }

            public override void load(ES2Reader reader, bool questStarted)
            {
                base.load(reader, questStarted);

                collectionAmount = reader.Read<int>();
                itemTypeName = reader.Read<string>();
            }

        public override void Fail()
        {
           
        }
    }
}
