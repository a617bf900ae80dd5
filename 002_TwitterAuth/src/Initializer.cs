using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Sits on the "Initializer" object of the pre_loader scene and is kept across loads. Holds the
/// strings, moves to the train scene once Core has the shop and user tables, and initialises the
/// registered scene objects by ascending priority.
/// </summary>
public class Initializer : MonoBehaviour
{
	public static string locale = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ru" ? "ru" : "en";
	public static string numericDevider = locale == "ru" ? " " : ",";
	public static bool isInited = false;
	public static bool isSceneInited = false;
	public static double initTimestamp = 0;

	private static Hashtable strings;
	private static string stringsLocale;
	// Kept sorted by priority; equal priorities stay in registration order.
	private static List<IInitializable> objectsToInit = new List<IInitializable>();
	private static List<int> priorities = new List<int>();
	private bool initializing;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	void Update()
	{
		if (!isInited && Core.shopInfoSeted && Core.userInfoSeted)
		{
			isInited = true;
			LoadTrain();
		}
		if (!initializing && objectsToInit.Count > 0)
			StartCoroutine(InitScene());
	}

	/// <summary>
	/// Loads the train scene, keeping the server and core objects. Also used to show a friend's map
	/// or the player's own again after Core.VisitFriend or Core.backToItself.
	/// </summary>
	public static void LoadTrain()
	{
		isSceneInited = false;
		DontDestroyOnLoad(GameObject.Find("DataServer"));
		DontDestroyOnLoad(GameObject.Find("Core"));
		Application.LoadLevel("train");
	}

	/// <summary>
	/// Called from Awake or Start; Initialize runs from the Initializer's next Update. Any
	/// registration marks the scene as not initialised until the pending objects are done.
	/// </summary>
	public static void setObjectToInit(IInitializable obj, int priority)
	{
		int i = 0;
		while (i < priorities.Count && priorities[i] <= priority)
			i++;
		objectsToInit.Insert(i, obj);
		priorities.Insert(i, priority);
		isSceneInited = false;
	}

	private IEnumerator InitScene()
	{
		initializing = true;
		while (objectsToInit.Count > 0)
		{
			IInitializable obj = objectsToInit[0];
			objectsToInit.RemoveAt(0);
			priorities.RemoveAt(0);
			MonoBehaviour mb = obj as MonoBehaviour;
			if (mb == null)
				continue;
			if (obj.IsAsync())
				yield return mb.StartCoroutine(obj.InitializeAsync());
			else
				obj.Initialize();
		}
		isSceneInited = true;
		initTimestamp = System.DateTime.Now.Ticks;
		initializing = false;
	}

	/// <summary>
	/// Restart: the pre_loader builds everything again.
	/// </summary>
	public static void Reset()
	{
		isInited = false;
		SmallReset();
		Core.userInfoReset = false;
		Core.backHome = false;
	}

	/// <summary>
	/// Restore account: the train scene is loaded again and its objects register anew.
	/// </summary>
	public static void SmallReset()
	{
		isSceneInited = false;
		objectsToInit.Clear();
		priorities.Clear();
	}

	/// <summary>
	/// The string for the key from Resources/localization_&lt;locale&gt;, or the key itself.
	/// </summary>
	public static string Localize(string key)
	{
		if (strings == null || stringsLocale != locale)
		{
			strings = new Hashtable();
			stringsLocale = locale;
			TextAsset table = (TextAsset)Resources.Load("localization_" + locale, typeof(TextAsset));
			if (table != null)
			{
				foreach (string line in table.text.Split('\n'))
				{
					int eq = line.IndexOf('=');
					if (eq > 0)
						strings[line.Substring(0, eq)] = line.Substring(eq + 1).TrimEnd('\r');
				}
			}
		}
		string s = strings[key] as string;
		return s != null ? s : key;
	}

	/// <summary>
	/// Minutes as text, e.g. 90 gives "1 h 30 min", 1500 gives "1 d 1 h".
	/// </summary>
	public static string ToReadableTime(int minutes)
	{
		return ReadableTime(minutes, " d", " h", " min");
	}

	/// <summary>
	/// The narrow form, e.g. 90 gives "1h 30m".
	/// </summary>
	public static string ToReadableTimeShort(int minutes)
	{
		return ReadableTime(minutes, "d", "h", "m");
	}

	private static string ReadableTime(int minutes, string d, string h, string m)
	{
		string s = string.Empty;
		if (minutes >= 1440)
			s += minutes / 1440 + d + " ";
		if (minutes / 60 % 24 > 0)
			s += minutes / 60 % 24 + h + " ";
		if (minutes % 60 > 0 || s.Length == 0)
			s += minutes % 60 + m;
		return s.Trim();
	}
}
