/*
 * A key-value store for task progress that sends each call either to PlayerPrefs or to the
 * "taskdata" table in Core.userInfo, depending on useLocalStorage. InitTaskData must run before
 * the table mode is used. The table stores every value as a string, and GetInt parses it when
 * reading.
 */
using UnityEngine;
using System.Collections;

//Adapter for PlayerPrefs
public class TaskData
{
	static Hashtable	taskData;
	
	public static bool useLocalStorage = false;
	
	public static void InitTaskData()
	{
		taskData = (Hashtable)Core.userInfo["taskdata"];
		// Only logs the failure; taskData stays null.
		if (taskData==null)  Debug.LogError("Failed loading tasks");
	}
	
	
	public static int GetInt(string key, int defaultValue = 0)
	{
		if(useLocalStorage)
			return PlayerPrefs.GetInt(key, defaultValue);
		
		int r;
		// A missing or non-numeric entry returns defaultValue.
		if(taskData[key]!=null && int.TryParse((string)taskData[key], out r))
			return r;
		return defaultValue;
	}

	public static string	GetString(string key, string defaultValue="")
	{
		if(useLocalStorage)
			return PlayerPrefs.GetString(key, defaultValue);
		
		if(taskData[key]!=null)
			return (string)taskData[key];
		return defaultValue;
	}
	
	public static void	SetInt(string key, int Value)
	{
		if(useLocalStorage)
			PlayerPrefs.SetInt(key, Value);
		else
			taskData[key] = Value.ToString();
	}
	
	public static void SetString(string key, string Value)
	{
		if(useLocalStorage)
			PlayerPrefs.SetString(key, Value);
		else
			taskData[key] = Value;
	}
	
	public static bool HasKey(string key)
	{
		if(useLocalStorage)
			return PlayerPrefs.HasKey(key);
		else
			return taskData[key]!=null;
	}
	
	public static void DeleteKey(string key)
	{
		if(useLocalStorage)
			PlayerPrefs.DeleteKey(key);
		else
			taskData[key] = null;
	}
}
