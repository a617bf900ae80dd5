/*
 * Wraps the task Hashtable from Core.userInfo["taskdata"] as a string key-value store with
 * PlayerPrefs-like accessors. Each accessor initializes lazily and retries on every call until the
 * table is found; while it is missing, getters return the default and setters do nothing. Values
 * are held as strings in the same Hashtable object that Core.userInfo references.
 */
using System.Collections;
using UnityEngine;

public class TaskData
{

    private static bool isInited = false;
    private static Hashtable taskData;
    
    public static void InitTaskData()
    {
        taskData = (Hashtable)Core.userInfo["taskdata"];
        if (taskData == null)
        {
            ESDebug.LogError("Failed loading tasks");
        }
        else
        {
            isInited = true;
        }
    }

    public static int GetInt (string key)
    {
        return GetInt(key, 0);
    }

    public static int GetInt(string key, int defaultValue)
    {
        if (!isInited)
        {
            InitTaskData();
            if (!isInited)
            {
                return defaultValue;
            }
        }
        int ret;
        // Null or unparsable values yield the default; for example "12" gives 12 and "abc" gives
        // defaultValue.
        if (taskData[key] != null && int.TryParse((string)(taskData[key]), out ret))
        {
            return ret;
        } else
        {
            return defaultValue;
        }
    }

    public static string GetString(string key)
    {
        return GetString(key, string.Empty);
    }

    public static string GetString(string key, string defaultValue)
    {
        if (!isInited)
        {
            InitTaskData();
            if (!isInited)
            {
                return defaultValue;
            }
        }
        if (taskData[key] != null)
        {
            return (string)(taskData[key]);
        } else
        {
            return defaultValue;
        }
    }

    public static void SetInt(string key, int Value)
    {
        if (!isInited)
        {
            InitTaskData();
            if (!isInited)
            {
                return;
            }
        }
        // Stored as text so that GetInt can parse it back.
        taskData[key] = Value.ToString();
    }

    public static void SetString(string key, string Value)
    {
        if (!isInited)
        {
            InitTaskData();
            if (!isInited)
            {
                return;
            }
        }
        taskData[key] = Value;
    }

    public static bool HasKey(string key)
    {
        if (!isInited)
        {
            InitTaskData();
            if (!isInited)
            {
                return false;
            }
        }
        return !(taskData[key] == null);
    }

    public static void DeleteKey(string key)
    {
        if (!isInited)
        {
            InitTaskData();
            if (!isInited)
            {
                return;
            }
        }
        // Sets the value to null rather than removing the key, which HasKey and the getters treat
        // as absent.
        taskData[key] = null;
    }
}
