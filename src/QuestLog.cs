/*
 * Builds the on-screen quest log from the quest manager's live quests into a fixed pool of eight
 * reusable entries, then hands the whole array to the UI. updateAll rebuilds every entry from
 * scratch. failQuest only recolours an entry already shown, so a failed quest stays visible in red
 * until the next rebuild. format wraps text in rich-text colour tags for both.
 */
using System.Collections.Generic;
using UnityEngine;



public class QuestLog : MonoBehaviour {






    /// <summary>
    /// Entries are created once and reused; slots past the last shown quest are marked with the id
    /// "0".
    /// </summary>
    private static QuestLogEntry[] logs;

    static QuestLog()
    {
        logs = new QuestLogEntry[8];
        for (int i = 0; i < logs.Length; i++)
        {
            logs[i] = new QuestLogEntry();
        }
    }

    public static void updateAll()
    {
        int index = 0;
        List<QuestSystem.Quest> quests = World.instance.QuestMgr.getQuests();
        // Walks the list newest-first, so when more than eight quests qualify, the most recently
        // added ones fill the pool.
        for (int i = quests.Count-1; i >= 0; i--)
        {
            QuestSystem.Quest quest = quests[i];
            if (!quest.Started) continue;
            // Only quests started on the current level or a neighbouring one are listed: at level
            // 5, a quest started on level 3 (difference 2) is skipped.
            if (Mathf.Abs(quest.StartedOnLevelIndex - World.instance.LevelIndex) > 1) continue;

            bool completed = quest.isCompleted();
            string str = completed ? "√  " : "口 ";
            str += quest.description;
            
            // Appends the first objective's progress, such as "[ 1/3 ]"; objectives without a
            // count add an empty string.
            str = str + " " +   quest.checkFirstObjectiveProgress();
            if (completed) str = format(str, TextStyle.Positive);

            logs[index].questId = quest.QuestID;
            logs[index].log = str;
            index++;
            if (index >= logs.Length) break;
        }

        for (int i = index; i < logs.Length; i++)
        {
            logs[i].questId = "0";
        }
        World.instance.ui.updateQuestLogText(logs);
    }

    /// <summary>
    /// Wraps the entry's current text in red, so the quest must already be in the pool from
    /// updateAll; an id not shown changes nothing and does not notify the UI.
    /// </summary>
    public static void failQuest(string id)
    {
        foreach (var log in logs)
        {
            if (log.questId == id)
            {
                log.log = format(log.log, TextStyle.Negetive);
                World.instance.ui.updateQuestLogText(logs);
                break;
            }
        }
    }

    public class QuestLogEntry
    {
        public string questId;
        public string log;
    }


    public enum TextStyle {Normal,Important, Highlight, Negetive,Warning,Positive}


    public static string format(string text, TextStyle style)
    {
        switch (style)
        {
            case TextStyle.Important:
                return "<color=orange>" + text+ "</color>";
            case TextStyle.Highlight:
                return "<color=magenta>" + text + "</color>";
            case TextStyle.Negetive:
                return "<color=red>" + text + "</color>";
            case TextStyle.Warning:
                return "<color=yellow>" + text + "</color>";
            case TextStyle.Positive:
                return "<color=lime>" + text + "</color>";
            default:
                return text;
        }
    }
}
