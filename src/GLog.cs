/*
 * Static in-game message log. Every message goes through i, which keeps at most the newest 300
 * entries, refreshes the UI with the most recent 6 and echoes to the Unity console. The styled
 * helpers wrap the text in a rich-text color tag via format before calling i, and save/load
 * persist the whole list as a count followed by the strings.
 */
using UnityEngine;
using System.Collections.Generic;

public class GLog : MonoBehaviour
{
    public enum TextStyle
    {
        Normal,
        Important,
        Highlight,
        Negetive,
        Warning,
        Positive,
        CalmDown
    }
    const int LogsCapacity = 300;
    const int LogsToShow = 6;
    /// <summary>
    /// Static, so a single list is shared by every caller.
    /// </summary>
    static List<string> logs = new List<string>(LogsCapacity);

    //Called from other scripts like this: GLog.i("something") or GLog.w("something")
	public static void i(string msg)
    {
        // The oldest entry is dropped first, so the 301st message evicts the first one.
        if (logs.Count >= LogsCapacity)
            logs.RemoveAt(0);

        logs.Add(msg);
        // The UI is refreshed on every message with the last LogsToShow entries.
        World.instance.ui.updateGameLogText(logs, LogsToShow);
        Debug.Log(msg);
    }
    public static void h(string msg)
    {
        i(format(msg, TextStyle.Highlight));
        Debug.Log(msg);
    }
    public static void w(string msg)
    {
        i(format(msg, TextStyle.Warning));
        Debug.Log(msg);
    }
    public static void p(string msg)
    {
        i(format(msg, TextStyle.Positive));
        Debug.Log(msg);
    }
    public static void n(string msg)
    {
        i(format(msg, TextStyle.Negetive));
    }
    public static void c(string msg)
    {
        i(format(msg, TextStyle.CalmDown));
        Debug.Log(msg);
    }

    public static string format(string text, TextStyle style)
    {
        switch (style)
        {
            case TextStyle.Important:
                return "<color=orange>" + text + "</color>";
            case TextStyle.Highlight:
                return "<color=magenta>" + text + "</color>";
            case TextStyle.Negetive:
                return "<color=red>" + text + "</color>";
            case TextStyle.Warning:
                return "<color=yellow>" + text + "</color>";
            case TextStyle.Positive:
                return "<color=lime>" + text + "</color>";
            case TextStyle.CalmDown:
                return "<color=#2a95e7>" + text + "</color>";
            // Normal, or any unlisted style, returns the text unchanged.
            default:
                return text;
        }
    }

    public static List<string> getFullLogs()
    {
        // Returns the live list rather than a copy, so changes made by callers affect the log.
        return logs;
    }
    public static void clear()
    {
        logs.Clear();
    }
    public static void save(ES2Writer writer)
    {
        writer.Write(logs.Count);
        foreach (string log in logs)
        {
            writer.Write(log);
        }
    }
    public static void load(ES2Reader reader)
    {
        // Clears first so the loaded entries replace the current log instead of appending to it.
        clear();
        int count = reader.Read<int>();
        for (int i = 0; i < count; i++)
        {
            logs.Add(reader.Read<string>());
        }
        World.instance.ui.updateGameLogText(logs, LogsToShow);
    }
}
