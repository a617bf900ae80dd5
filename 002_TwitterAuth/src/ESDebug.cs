/*
 * Wraps Unity's Debug logging so that messages are written only while Core.isDebug is true, and
 * adds helpers that turn nested Hashtable and ArrayList trees into text. logObject picks a helper
 * from the exact runtime type. logArraylist and logHashtable fill a StringBuilder through the
 * mutually recursive addHashtableToString and addArraylistToString, then send it through the gated
 * Log, so the text is built even when debugging is off.
 */
using UnityEngine;
using System.Collections;


using System.Text;

public class ESDebug
{
    public static void Log(string log)
    {
		if(Core.isDebug)
        	Debug.Log(log);
    }

    public static void LogWarning(string log)
    {
		if(Core.isDebug)
        	Debug.LogWarning(log);
    }

    public static void LogError(string log)
    {
		if(Core.isDebug)
         Debug.LogError(log);
    }

    public static void Log(string log, GameObject obj)
    {
		if(Core.isDebug)
        	Debug.Log(log, obj);
    }

    public static void logObject(object result)
    {
        // The type test is an exact match, so a subclass of ArrayList or Hashtable falls through
        // to the message below.
        if (result.GetType() == typeof(ArrayList))
        {
            logArraylist((ArrayList)result);
        }
        else if (result.GetType() == typeof(Hashtable))
        {
            logHashtable((Hashtable)result);
        }
        else
        {
            Log("result is not a hashtable or arraylist");
        }
    }

    public static void logArraylist(ArrayList result)
    {
        ESDebug.Log("Log ArrayList");
        StringBuilder sb = new StringBuilder();
        // Hashtable and ArrayList elements are expanded; any other element is appended as text.
        foreach (object item in result)
        {
            if (item is Hashtable)
                addHashtableToString(sb, (Hashtable)item);
            else if (item is ArrayList)
                addArraylistToString(sb, (ArrayList)item);
            else
                sb.Append(item);
            // The separator line follows every top-level item, including the last one.
            sb.Append("\n--------------------\n");
        }

        ESDebug.Log(sb.ToString());
    }

    public static void logHashtable(Hashtable result)
    {
        ESDebug.Log("Log Hashtable");
        StringBuilder sb = new StringBuilder();
        addHashtableToString(sb, result);

        ESDebug.Log(sb.ToString());
    }

    /// <summary>
    /// A nested collection is written after "key: " on the same line, and a scalar becomes one
    /// "key: value" line, so the depth of recursion follows the depth of nesting.
    /// </summary>
    public static void addHashtableToString(StringBuilder builder, Hashtable item)
    {
        foreach (DictionaryEntry entry in item)
        {
            if (entry.Value is Hashtable)
            {
                builder.AppendFormat("{0}: ", entry.Key);
                addHashtableToString(builder, (Hashtable)entry.Value);
            }
            else if (entry.Value is ArrayList)
            {
                builder.AppendFormat("{0}: ", entry.Key);
                addArraylistToString(builder, (ArrayList)entry.Value);
            }
            else
            {
                builder.AppendFormat("{0}: {1}\n", entry.Key, entry.Value);
            }
        }
    }

    public static void addArraylistToString(StringBuilder builder, ArrayList result)
    {
        // Only nested collections add text here, and each item, whatever its type, is followed by
        // the separator line.
        foreach (var item in result)
        {
            if (item is Hashtable)
            {
                addHashtableToString(builder, (Hashtable)item);
            }
            else if (item is ArrayList)
            {
                addArraylistToString(builder, (ArrayList)item);
            }

            builder.Append("\n--------------------\n");
        }

        // Logs everything accumulated in the shared builder so far, including text written by
        // callers higher up the recursion.
        ESDebug.Log(builder.ToString());
    }
}
