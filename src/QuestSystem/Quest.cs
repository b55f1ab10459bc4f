/*
 * Holds one quest instance cloned from a prefab: its objectives and rewards come from the prefab,
 * and Create fills in per-instance data from the character offering it. The lifecycle runs Create,
 * then StartQuest, then either CompleteQuest after a successful submit or FailedQuest. Each of
 * these raises its event and notifies the objectives or the source character. Completion and
 * failure are never stored; they are recomputed from the objectives and the source character
 * whenever asked. save and load handle the quest's own fields, then each objective and reward in
 * list order.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace QuestSystem{
    public class Quest : MonoBehaviour
    {
        public string designID;
        public string description;
        private string questID;

        private bool started = false;
        /// <summary>
        /// Recorded at start; the quest log hides quests whose start level is more than one away
        /// from the current one.
        /// </summary>
        private int startedOnLevelIndex = 0;

        public List<QuestObjective> objectives = new List<QuestObjective>();
        public List<QuestReward> rewards = new List<QuestReward>();

        private ObjRef sourceChar = new ObjRef();


        public int chainedQuestID;

        public ObjRef SourceChar
        {
            get
            {
                return sourceChar;
            }
        }

        public string QuestID
        {
            get
            {
                // Reading the id also renames the game object after it.
                this.name = "Quest"+questID;
                return questID;
            }
        }


        public bool Started
        {
            get
            {
                return started;
            }
        }

        public int StartedOnLevelIndex
        {
            get
            {
                return startedOnLevelIndex;
            }
        }

        public delegate void QuestEventHandler(Quest quest);

        public event QuestEventHandler OnStarted;
        public event QuestEventHandler OnCompletion;
        public event QuestEventHandler OnFailed;
        public event QuestEventHandler OnUpdate;


        void Awake()
        {

        }

        public virtual void Create(Mob sourceMob)
        {
            // A fresh GUID per instance is what the manager and the log use to find this quest.
            questID = System.Guid.NewGuid().ToString();
            // Description placeholders are resolved against the giver once, and the resolved text
            // is what gets saved.
            description = Dialogue.parse(sourceMob,description);
            sourceChar.Set(sourceMob);
            foreach (var qo in objectives)
            {
                qo.Create(sourceMob);
            }
            foreach (var qo in rewards)
            {
                qo.Create(sourceMob);
            }
        }

        public void StartQuest()
        {
        started = true;
        var mob = sourceChar.Ref();
        startedOnLevelIndex = World.instance.LevelIndex;
        foreach (var qo in objectives)
        {
            qo.StartObjective(mob as Mob);
        }
        if (OnStarted != null)
        {
            OnStarted.Invoke(this);
        }

       

        // The source character is told last, after the objectives have started and OnStarted has
        // fired.
        mob.onQuestStarted();

    }

        public void UpdateQuest()
        {
            if (OnUpdate != null)
            {
                OnUpdate(this);
            }
        }

        public void CompleteQuest()
        {

            if (OnCompletion != null)
            {
                OnCompletion(this);
            }
      
        sourceChar.Ref().onQuestComplete();

    }

        public void FailedQuest()
        {

            if (OnFailed != null)
            {
                OnFailed(this);
            }
            foreach (var qo in objectives)
            {
                qo.Fail();
            }
    }

        public bool isFailed()
        {
            Character c =  sourceChar.Ref();
            // A missing or dead source character fails the quest regardless of objective state.
            if (c==null ||!c.isAlive())
            {
                return true;
            }
            foreach (var qo in objectives)
            {
                if(qo.IsFailed)
                    return true;
            }
            return false;
        }

        public bool isCompleted()
        {
            // With no objectives, the quest counts as completed immediately.
            foreach (var qo in objectives)
            {
                if(!qo.IsComplete)
                    return false;
            }
            return true;
        }

        public string checkFirstObjectiveProgress()
        {
            if (objectives.Count>0)
            {
                return objectives[0].CheckProgress();
            }
            else
            {

                return string.Empty;
            }
        }

        public void selfRemove(float delay)
        {
          

        }


        public void save(ES2Writer writer)
        {
            writer.Write<string>(description);
            writer.Write<string>(questID);

            writer.Write<int>(chainedQuestID);
            sourceChar.save(writer);
            writer.Write<bool>(started);
            writer.Write<int>(startedOnLevelIndex);

            foreach (var o in objectives)
            {
                o.save(writer);
            }
            foreach (var o in rewards) 
            {
                o.save(writer);
            }
        }

        /// <summary>
        /// Must read exactly what save wrote, in the same order. The objective and reward lists
        /// themselves are not saved, so the prefab they come from must hold the same lists as when
        /// saving. The started flag is passed on so objectives can restore their highlights.
        /// </summary>
        public void load(ES2Reader reader)
        {
            description = reader.Read<string>();
            questID = reader.Read<string>();
            chainedQuestID = reader.Read<int>();


            sourceChar.load(reader);
            started = reader.Read<bool>();
            startedOnLevelIndex = reader.Read<int>();

            foreach (var o in objectives)
            {
                o.load(reader,started);
            }
            foreach (var o in rewards)
            {
                o.load(reader);
            }
        }

    }

}
