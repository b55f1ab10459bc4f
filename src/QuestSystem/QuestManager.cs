/*
 * Owns every live quest: it clones quest prefabs by design id and routes game events such as
 * kills, pickups and a reached position to matching objectives. It also settles quests by
 * submission or failure. Each quest is a child game object of the manager and is destroyed when it
 * leaves the list. After any change that affects the log it calls QuestLog.updateAll. The
 * exception is failure, where the red log entry stays for fifteen seconds before the rebuild.
 * Saving writes each quest's design id before its data, so loading can clone the right prefab and
 * let it read its own fields.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


namespace QuestSystem
{

    public class QuestManager : MonoBehaviour
    {
        public List<Quest> questsPrefabs;
        private List<Quest> quests = new List<Quest>();

        public void clearAll()
        {
            // Iterates backwards so removing by index does not skip elements.
            for (int i = quests.Count - 1; i >= 0; i--)
            {
                Quest q = quests[i];
                quests.RemoveAt(i);
                Destroy(q.gameObject);
            }
        }


        public List<Quest> getQuests()
        {
            return quests;
        }

        /// <summary>
        /// Linear search by GUID; returns null when no live quest has that id.
        /// </summary>
        Quest getQuest(string id)
        {
            foreach (var q in quests)
            {
                if (q.QuestID == id) return q;
            }
            return null;
        }

        /// <summary>
        /// Returns the first reward of type T in that quest, or null if the quest or such a reward
        /// is missing.
        /// </summary>
        public T getQuestReward<T>(string quest_id) where T : QuestReward
        {
            Quest q = getQuest(quest_id);
            if (q)
            {
                foreach (var o in q.rewards)
                {
                    if (o is T)
                    {
                        return o as T;
                    }
                }
            }

            return null;
        }


        public void StartQuest(string id)
        {
            foreach (var q in quests)
            {
                if (q.QuestID == id)
                {
                    q.StartQuest();
                    QuestLog.updateAll();

                    AudioManager.Instance.PlaySE("quest_start", false);
                    break;
                }
            }


        }

        public Quest createQuest(Mob mob, string designId)
        {
             var q = InstantiateQuest(designId);

              if (q)
             {
                 q.Create(mob);
                 Debug.Log("New quest:" + q.QuestID + "  num:" + quests.Count);
             }

            return q;
           
        }

        private Quest InstantiateQuest(string designId)
        {
           

            foreach (var q in questsPrefabs)
            {
                if (q.designID == designId)
                {

                    // The clone joins the list before Create or load runs on it, so it is live
                    // even before it is filled in.
                    var newQuestGO = Instantiate(q.gameObject);
                    newQuestGO.transform.SetParent(this.transform);
                    var newQuest = newQuestGO.GetComponent<Quest>();
                    quests.Add(newQuest);
                    return newQuest;
                }
            }

            // Unknown design ids yield null, which createQuest passes on to its caller.
            Debug.Log("There is no quest for ID: " + designId);
            return null;
        }

        public bool submitQuest(IRewardGiver rewardGiver, string id)
        {
            Quest q = getQuest(id);
            if (q == null) return false;
            // A quest is settled only when every objective is complete; otherwise nothing changes
            // and false is returned.
            if (!q.isCompleted()) return false;

            foreach (QuestObjective o in q.objectives)
            {
                // Objectives settle first, so collected items reach the giver before rewards are
                // paid.
                o.Submit(rewardGiver);
            }

            foreach (QuestReward o in q.rewards)
            {
                o.Reward(rewardGiver);
            }
            q.CompleteQuest();
            removeQuest(q);
            QuestLog.updateAll();

            AudioManager.Instance.PlaySE("quest_ok2", false);
            return true;
        }

        void removeQuest(Quest q)
        {
            quests.Remove(q);
            Destroy(q.gameObject);
        }

 

        IEnumerator updateQuestLogDelayed(float delay)
        {
            yield return new WaitForSeconds(delay);
            QuestLog.updateAll();
        }

        public bool isQuestStarted(string id)
        {
            Quest q = getQuest(id);
            return q != null && q.Started;
        }

        public bool isQuestCompleted(string id)
        {
            Quest q = getQuest(id);
            if (q == null) return false;
            return q.isCompleted();
        }


        void failQuest(Quest q)
        {
            q.FailedQuest();
            QuestLog.failQuest(q.QuestID);
            removeQuest(q);
            // The quest is already removed, but its red log entry stays until this delayed rebuild
            // or any earlier updateAll.
            StartCoroutine(updateQuestLogDelayed(15f));
            
        }


        public void onSourceMobKilled(Mob mob)
        {
            // Iterates backwards because failQuest removes the quest from the list.
            for (int i = quests.Count - 1; i >= 0; i--)
            {
                Quest q = quests[i];
                if (q.SourceChar.ID() == mob.ECSID)
                {
                    failQuest(q);
                }
            }
        }

        public void onEnemyKill(string typeName, string enemyId, int amount)
        {
            bool changed = false;
            foreach (var q in quests)
            {
                foreach (var o in q.objectives)
                {
                    if (o is ObjectiveEnemiesKill)
                    {
                        // Kill-count goals match by type name, while a specific-target goal
                        // matches by the enemy's id; one kill can advance both kinds.
                        if (typeName == (o as ObjectiveEnemiesKill).EnemyTypeName)
                        {
                            o.Progress(amount);
                            changed = true;
                        }
                    }
                    else if (o is ObjectiveTargetKill)
                    {
                        if (enemyId == (o as ObjectiveTargetKill).targetID)
                        {
                            o.Progress(1);
                            changed = true;
                        }
                    }
                }

            }
            // The log is rebuilt only when some objective matched.
            if (changed)
            {
                QuestLog.updateAll();
            }
        }

        public void onCollectItem(string typeName, int amountInBag)
        {
            foreach (var q in quests)
            {
                foreach (var o in q.objectives)
                {
                    if (o is ObjectiveCollection)
                    {
                        // Matching ignores letter case. The bag amount is passed on, though the
                        // collection objective recounts the bag itself.
                        if (typeName.ToLower() == (o as ObjectiveCollection).ItemTypeName.ToLower())
                        {
                            o.Progress(amountInBag);
                        }
                    }
                }
            }

            QuestLog.updateAll();

        }

        public void onTargetPosReached()
        {
            foreach (var q in quests)
            {
                foreach (var o in q.objectives)
                {
                    if (o is ObjectiveTargetPos)
                    {
                            // Every escort objective in every quest is advanced, without checking
                            // which position was reached.
                            o.Progress(1);
                    }
                }
            }
            QuestLog.updateAll();
        }

        public void save(ES2Writer writer)
        {


            writer.Write<int>(quests.Count);
            for (int i = 0; i < quests.Count; i++)
            {
                writer.Write<string>(quests[i].designID);
                quests[i].save(writer);
            }
        }

        public void load(ES2Reader reader)
        {
            int qNum = reader.Read<int>();
            for (int j = 0; j < qNum; j++)
            {
                // Loaded quests are cloned from their prefab but never go through Create, so id,
                // description and giver come from the saved data.
                string designId = reader.Read<string>();
                Quest q = InstantiateQuest(designId);
                q.load(reader);
            }
            QuestLog.updateAll();
        }
    }
}
