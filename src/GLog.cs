/*
 * Keeps an in-memory game log of up to 300 lines, shows the newest four in the UI after each
 * change, and lets the log be saved and restored. Each styled helper wraps the text in a rich-text
 * color tag through format and then passes it to i. Every entry, whatever its style, therefore
 * goes through the same capacity check and UI refresh.
 */
using System.Collections.Generic;
using UnityEngine;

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
	const int LogsToShow = 4;
	
	private static List<string> logs = new List<string>(LogsCapacity);
	
	public static void i(string msg)
	{
		// When the log is full, the oldest entry at index 0 is dropped before the new one is
		// added, so the count never exceeds 300.
		if (logs.Count >= LogsCapacity)
		{
			logs.RemoveAt(0);
		}
		
		logs.Add(msg);
		
		World.instance.ui.updateGameLogText(logs, LogsToShow);
	}

	public static void h(string msg)
	{
		i(format(msg, TextStyle.Highlight));
	}
	
	public static void w(string msg)
	{
		i(format(msg, TextStyle.Warning));
	}
	
	public static void p(string msg)
	{
		i(format(msg, TextStyle.Positive));
	}

	public static void n(string msg)
	{
		i(format(msg, TextStyle.Negetive));
	}

    public static void c(string msg)
    {
        i(format(msg, TextStyle.CalmDown));
    }

    public static void debug(string msg)
    {
        // Debug lines appear only in builds whose flavour enables debug info, and they are shown
        // with the Positive style.
        if (Build.currentFlavour.showDebugInfo)
        {
            p(msg);
        }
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
        }

		// Normal, and any style without a case, returns the text unchanged.
		return text;
	}
	
	public static List<string> getFullLogs()
	{
		// Returns the live list, so any change a caller makes to it alters the log itself.
		return logs;
	}
	
	public static string getLogs(int number)
	{
		string res = string.Empty;
		for (int i = 0; i < logs.Count; ++i)
		{
			if (i >= number)
			{
				break;
			}
			
			string sep = (i==0)? string.Empty : "\n";
			// Walks backwards from the newest entry and prepends each one, so the result lists the
			// last number entries oldest first; for logs a, b, c and number 2, it builds c, then b
			// newline c.
			res = logs[logs.Count - 1 - i] + sep + res;
		}
		
		return res;
	}
	
	public static void clear()
	{
		logs.Clear();
	}
	
	public static void save(ES2Writer writer)
	{
		writer.Write<int>(logs.Count);
		foreach(string log in logs)
		{
			writer.Write<string>(log);
		}
	}
	
	public static void load(ES2Reader reader)
	{
		// Existing entries are cleared first, so loading replaces the log rather than appending to
		// it.
		clear();
		int count = reader.Read<int>();
		for (int i = 0; i < count; ++i)
		{
			logs.Add(reader.Read<string>());
		}
		
		World.instance.ui.updateGameLogText(logs, LogsToShow);
	}
}
