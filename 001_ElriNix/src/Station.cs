/*
 * Models one map station, either a city or a factory depending on isCity, as a Unity component
 * that draws itself, tracks its economy and reacts to clicks and trains. Awake reads constants,
 * sets up the icon animation and registers with Initializer. Initialize builds the name text and
 * icon objects and then calls updateAnim and updateIcons. connect or connectWithParam marks the
 * station connected, fills its state and registers it with AllStationsInfo. Every frame, Update
 * drives the trader, quest progress, reward stars, icon bounces, contract timers and countdowns,
 * while trainVisit and trainLeave move resources through addRes and sellRes. Changes are persisted
 * with saveStationState, whose list order forms the saved record.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class Station : MouseHandler, IInitializable
{
	/// <summary>
	/// Sentinel written into a train's convers_resource by trainLeave when a quest transport
	/// starts, and checked by trainVisit to end that transport instead of crediting an ordinary
	/// resource.
	/// </summary>
	public const int SPECIAL_TRANSPORT = -10;

    #region Constants
	/// <summary>
	/// Used for more than depth: it is also the city title's x offset, the treasurer icon offset
	/// and, in OnMouseEnterHandler, the 0.1 added to x and y scale as the hover enlargement.
	/// </summary>
	public const float iconZOrder = 0.1f;
	public const float titleZOrder = -0.5f;
    public const float airshipZOrder = -0.7f;
    /// <summary>
    /// getLevel returns its top tier only when all four buildings reach this value, and
    /// GetFullCityBuildingCost sums costs up to and including it; connectWithParam clamps loaded
    /// levels with a literal 7.
    /// </summary>
    public const int MAX_CITY_LEVEL = 7;
    #endregion

    /// <summary>
    /// Delay before accumulated treasurer sales are shown as one burst of falling stars, in
    /// Core.getTime() units, which this class treats as milliseconds since it divides by 1000 for
    /// seconds and by 60000 for minutes.
    /// </summary>
    private const double accumPeriod = 750;
    private bool isSpecialTransport = false;

    /// <summary>
    /// Returns false. InitializeAsync only yields once, so all of this component's setup is in
    /// Initialize.
    /// </summary>
    public bool IsAsync()
    {
        return false;
    }

    public bool IsSpecialTransport
    {
        get { return isSpecialTransport; }
        set { isSpecialTransport = value; }
    }

	/// <summary>
	/// These numbers are not the shop-table keys: GetBuildingCost maps SHOP to "1", STORE to "2",
	/// ACADEMY to "3" and TOWNHALL to "4".
	/// </summary>
	public enum BuildType
	{
		STORE = 0,
		SHOP = 1,
		ACADEMY = 2,
		TOWNHALL = 3
	}

    /// <summary>
    /// Fog-of-war map index. Clicks, the rail icon and isOnOpenedArea only act when
    /// FogOfWar.mapIsOpened(mapId) is true.
    /// </summary>
    public int mapId;

    public bool isInOpenZone = true;

    public float titleShift = 0f;

    public bool isCity = true;

	/// <summary>
	/// Compared with isClearOrStartLast in Update, which reacts only when the value changes. A
	/// change to true advances this station's step of the daily special quest.
	/// </summary>
	public bool isClearOrStart = true;

	public bool isClearOrStartLast = true;

    /// <summary>
    /// Static, so it affects every station: Update returns early while it is set, and Initialize
    /// clears it.
    /// </summary>
    public static bool isRestart = false;

    private Material mat;
    private Vector3 scale;

	/// <summary>
	/// Index assigned by AllStationsInfo.addCity or addFabric when the station connects. setParam
	/// sets -1, and the hover handlers ignore stations still at -1.
	/// </summary>
	public int idOnClient;

	/// <summary>
	/// Parsed by setParam from nameObj without its first two characters; it can be replaced by
	/// "parentid" in connectWithParam.
	/// </summary>
	public int idOnServer;

	public string nameObj = "testName";

	public string libraryItemName = "testLibraryItemName";

	public string textId = string.Empty;

	/// <summary>
	/// Start time of the current factory conversion. Remaining minutes are fri.convTime - (now -
	/// convers_start) / 60000.
	/// </summary>
	public double convers_start;

	/// <summary>
	/// Resource type the factory is producing, with 0 meaning none. It is used as a 1-based index
	/// into AllStationsInfo.imageNameOfResourse, so a working factory must hold a value of at least
	/// 1.
	/// </summary>
	public int convers_resource;

    /// <summary>
    /// Start time of the trader. traderWork converts goods while less than TRADER_TIME minutes have
    /// passed since it, or while immortalTrader is set.
    /// </summary>
    public double trader = 0;

    /// <summary>
    /// Last time traderWork converted goods. It only advances when a conversion happens, so the
    /// next conversion covers the whole gap since then.
    /// </summary>
    public double traderLastWorkingTime = 0;

    public int resForTrader;

    /// <summary>
    /// Start time of the treasurer, with 0 when none is saved. While now - treasurer is under
    /// TREASURER_TIME_INT minutes, or immortalTreasurer is set, addRes sells incoming goods instead
    /// of storing them.
    /// </summary>
    public double treasurer = 0.0;

    /// <summary>
    /// DoHaveAirship is true for 1 or 3, IsFortuneActive for 2 or 3, and connectWithParam spawns
    /// the airship for 1 or 3.
    /// </summary>
    public int airship_level;

	/// <summary>
	/// Seconds from Core.getTime()/1000, set by FlyAirship. A value of 0 makes connectWithParam
	/// place the airship at the city.
	/// </summary>
	public int airship_time;

	public int shopLevel;

	public int storeLevel;

	public int academyLevel;

	public int townhallLevel;

	public bool immortalTreasurer = false;

    public bool immortalTrader = false;

	/// <summary>
	/// Translated by updateAnim each time level 2 is drawn, after the scale is set from the
	/// texture.
	/// </summary>
	public Vector3 secondLevelShift;

	/// <summary>
	/// Translated by updateAnim when level 3 or higher is drawn; updateAnimForGeometry uses it only
	/// for exactly level 3.
	/// </summary>
	public Vector3 thirdLevelShift;

    /// <summary>
    /// The x, y and z components are the state icon's horizontal offsets for visual levels 1, 2 and
    /// 3 or more; see getIconShiftX.
    /// </summary>
    public Vector3 iconShift;

    /// <summary>
    /// Same layout as iconShift, used for the depth offset by getIconShiftY.
    /// </summary>
    public Vector3 iconShiftY;

	public string title;

	private int parentid;

	private int last_store;

	private string friendid;

	public string airship_friend;

	public int airship_resource;

	public string airship_friend_resource;

	/// <summary>
	/// The first time a state icon is shown it appears without a bounce; later icon changes call
	/// AnimateStateIcon.
	/// </summary>
	private bool itFirstAnim = true;

	/// <summary>
	/// Set once by Initialize. isWorking, Update and updateIcons all do nothing, or return false,
	/// until then, because the text and icon objects do not exist yet.
	/// </summary>
	private bool isInited;

	public bool isConnected;

	/// <summary>
	/// Opened resource positions, 1-based. The factory level is its count, and
	/// GetFirstLockedResourceIndex needs every entry to be between 1 and 10.
	/// </summary>
	public ArrayList resources_opened = new ArrayList();

	public int lastConversResource;

	/// <summary>
	/// Stored city goods, keyed by resource id. Values are unboxed with (float) everywhere, so only
	/// boxed floats may be stored.
	/// </summary>
	private ArrayHashtable resInCity = new ArrayHashtable();

	public ArrayList railWays = new ArrayList();

	public Vector2 lastGhostPos = Vector2.zero;

	public int lastGhostType = 0;

    public float lastGhostDieTime = 0.0f;

	public GameObject AirshipObj;

	/// <summary>
	/// Static, so the airship prefab is loaded from Resources once and shared by every station.
	/// </summary>
	private static GameObject AirshipPrefab;

	/// <summary>
	/// In friend-visit mode (Core.userInfoReset), set after a bag is collected so a second click on
	/// this station returns at once.
	/// </summary>
	private bool bagTaken = false;

	/// <summary>
	/// Cached FullResInfo for convers_resource, rebuilt by touchFRI when the resource changes. The
	/// sell methods replace it with info for the sold resource.
	/// </summary>
	private FullResInfo fri;

	/// <summary>
	/// Treasurer duration in minutes, read from the TRESURER_TIME constant in Awake. TRESURER_TIME
	/// holds the same span in milliseconds, for example 30 gives 1,800,000.
	/// </summary>
	private int TREASURER_TIME_INT;

	/// <summary>
	/// Decoded in Awake from the levelAnimInfo JSON. Keys are "animLevel" plus the level. Each
	/// entry holds posX/posY/posZ, sX/sY/sZ, materialName and optionally isFlag with FixedRow.
	/// </summary>
	private Hashtable levelsAnimInfo;
	public string levelAnimInfo;
	public GameObject animPref;
	public GameObject flagPref;

	public double conv_time;

	/// <summary>
	/// Shared by all stations: the number of state-icon bounces playing now. AnimateStateIcon
	/// delays new bounces once it reaches maxCountAnimatedIcons.
	/// </summary>
	private static int countAnimatedIcons = 0;

	private static int maxCountAnimatedIcons = 2;

    private bool animationIsPlaying = false;

    /// <summary>
    /// Set when a bounce was refused because too many were playing. Update retries it on later
    /// frames without waiting for the timer.
    /// </summary>
    private bool animationIsDelayed = false;

    /// <summary>
    /// Time.time before which Update holds the bounce at speed 0, so icons that start together
    /// animate a second apart.
    /// </summary>
    private float animationDelayedStart = 0;

    /// <summary>
    /// Value of isWorking on the previous frame, used by Update to see the moment a factory stops
    /// working.
    /// </summary>
    private bool isWorkedOnPrevStep = false;

    private double TRESURER_TIME;
	/// <summary>
	/// Static flag, cleared in Awake. Sales are only summed for the reward-star burst once it is
	/// set elsewhere.
	/// </summary>
	public static bool isResGetterForCityAllredyWorked;

    /// <summary>
    /// True while the name text sits 0.3 lower to make room for the treasurer countdown. Update
    /// moves it back exactly once when the treasurer ends.
    /// </summary>
    private bool isTextShifted = false;
    private Animation _animation;
    /// <summary>
    /// Position, 1 to 5, of the special contract offered to a factory, or 0 for none. It is set
    /// through the property so the icons refresh.
    /// </summary>
    private int _specialContractResId = 0;
    private GameObject resIcon;
    private Timer timerSpecialContractInterval = null;
    private Timer timerSpecialContractTime = null;

    private GameObject textTreasurerTimer;
    private GameObject stateIcon;
    private GameObject flag;
    private GameObject textName;
    /// <summary>
    /// Scale of the text template. updateAnim divides it by the station scale so the child text
    /// keeps one size whatever texture the level uses.
    /// </summary>
    private Vector3 origTextNameScale;
    /// <summary>
    /// Icon offset in texture pixels. Update divides x by 100 and y by 200 when placing a bouncing
    /// icon.
    /// </summary>
    public Vector2 stateIconCoord;
    /// <summary>
    /// Randomized interval, created in Initialize, that triggers a periodic bounce of the state
    /// icon.
    /// </summary>
    private Timer timer;

    /// <summary>
    /// Money, experience and start time of treasurer sales waiting to be shown together. accumStart
    /// of 0 means nothing is pending.
    /// </summary>
    private int accumMoney;
    private int accumExp;
    private double accumStart;

    /// <summary>
    /// Whole seconds from Core.getTime() at the last Bang. Update fires another Bang once 1.6
    /// seconds have passed.
    /// </summary>
    private int prevSaluteTime = 0;

    /// <summary>
    /// The setter calls updateIcons so the exclamation icon appears or disappears at once.
    /// </summary>
    public int specialContractResId
    {
        get { return _specialContractResId; }
        set
        {
            _specialContractResId = value;
            updateIcons();
        }
    }

	/// <summary>
	/// Reports whether a factory is producing. Before Initialize it is false. A city is false in
	/// every branch. In friend-visit mode a factory is always true. Otherwise a factory is true
	/// while remaining minutes are positive: with convTime 10 and 240000 ms elapsed, 10 - 4 = 6
	/// gives true.
	/// </summary>
	public bool isWorking
	{
		get
		{
			if (!isInited)
			{
				return false;
			}

			if (!isCity && Core.userInfoReset)
			{
				return true;
			}

			if (!isCity && convers_resource > 0)
			{
                touchFRI();

				double curTime = Core.getTime();
                double remainingTime = fri.convTime - (curTime - convers_start) / ((double)60000);
                return (remainingTime > 0);
            }
            return false;
		}
	}

    /// <summary>
    /// Checks whether resInCity has an entry for this id, whether or not the station is a city.
    /// </summary>
    public bool containResID(int resID)
    {
        return resInCity.Contains(resID);
    }

    /// <summary>
    /// Makes sure fri describes convers_resource before its convTime or cost is read, creating it
    /// on first use and again whenever the resource changes.
    /// </summary>
    private void touchFRI()
    {
        if (fri == null)
        {
            fri = new FullResInfo(convers_resource, this);
        }
        else if (fri.resId != convers_resource)
        {
            fri = new FullResInfo(convers_resource, this);
        }
    }

    /// <summary>
    /// Sums every stored amount and compares it with the store "bonus" for the current storeLevel
    /// in shop table "2". The 0.001 margin lets float totals such as 99.9995 against 100 count as
    /// full. Promo and collection extras from getMaxCountRes are not applied here.
    /// </summary>
    bool isStoreFull
    {
        get
        {
            float countRes = 0.0f;
            foreach (DictionaryEntry h in resInCity)
            {
                countRes += (float)h.Value;
            }
            Hashtable shopInfo = Core.getShopInfo();
            Hashtable shops = (Hashtable)shopInfo["shops"];
            Hashtable store = (Hashtable)shops["2"];
            Hashtable coins = (Hashtable)store[storeLevel.ToString()];
            float countResMax = System.Convert.ToInt32((string)coins["bonus"]);

            if (countRes >= countResMax - 0.001f)
                return true;

            return false;
        }
    }

    Animation myAnimation
    {
        get { return _animation; }
    }

	public bool isOnOpenedArea()
	{
		return FogOfWar.mapIsOpened (mapId);
	}

	public void addRailWay(RailWay _railWay)
	{
		railWays.Add (_railWay);
	}

	/// <summary>
	/// Runs before Initialize. It converts the treasurer minutes to milliseconds, queues this
	/// object with Initializer, sets up the legacy Animation component with the "statIconAnim"
	/// clip, loads the shared airship prefab once, creates both contract timers and decodes the
	/// level decorations.
	/// </summary>
	void Awake()
	{
		TREASURER_TIME_INT = System.Convert.ToInt32(Core.getConstant("TRESURER_TIME"));
		TRESURER_TIME = 60000 * TREASURER_TIME_INT;
		immortalTreasurer = false;
		Initializer.setObjectToInit(this, 500);
		base.OnStart();
		UpdatePosition();
		AnimationClip myAnimClip = (AnimationClip)Resources.Load ("statIconAnim");
		// Adds the component only when missing, so _animation always has a component that AddClip
		// can use.
		if (base.gameObject.GetComponent ("Animation") == null)
		{
			base.gameObject.AddComponent ("Animation");
		}
		_animation = animation;
		myAnimation.AddClip (myAnimClip, "statIconAnim");
		if (AirshipPrefab == null)
		{
			AirshipPrefab = (GameObject)Resources.Load ("AirshipObj");
		}

        timerSpecialContractInterval = new Timer();
        timerSpecialContractTime = new Timer();

		levelsAnimInfo = (Hashtable)JSON.JsonDecode(levelAnimInfo);
		isResGetterForCityAllredyWorked = false;
	}

    private double saluteStarted;
    private bool saluteActive = false;
    private GameObject saluteBangObj;
    private GameObject saluteBang;

    /// <summary>
    /// Records the start time that Update measures against SALUTE_TIME, then fires the first burst.
    /// </summary>
    public void StartSalute()
    {
        saluteStarted = Core.getTime();
        saluteActive = true;
        Bang();
    }

    /// <summary>
    /// A salute lasts 60 seconds in Core.getTime() units.
    /// </summary>
    const double SALUTE_TIME = 60000.0;

    /// <summary>
    /// Loads one of two effect prefabs the first time, depending on a task check, and instantiates
    /// it once as a child slightly in front of the station. Each later call only restarts its
    /// animation.
    /// </summary>
    public void Bang()
    {
        prevSaluteTime = (int)(Core.getTime() / 1000.0);
        // Without braces, the else belongs to the inner if, so the task check only picks the
        // prefab when none is loaded yet.
        if (saluteBangObj == null)
            if (TaskController.CheckTaskName("NewElvisDaySale"))
                saluteBangObj = (GameObject)Resources.Load("MusicSalute");
            else
                saluteBangObj = (GameObject)Resources.Load("HeartSalute");
        if (saluteBang == null)
        {
            saluteBang = (GameObject)GameObject.Instantiate(saluteBangObj, new Vector3(transform.position.x, transform.position.y, transform.position.z - 0.5f), transform.rotation);
            saluteBang.transform.parent = transform;
        }
        if (TaskController.CheckTaskName("NewElvisDaySale"))
        {
            saluteBang.GetComponent<MusicSaluteScript>().BeginAnim();
        }
        else
        {
            saluteBang.GetComponent<HeartSaluteScript>().BeginAnim();
        }
    }

    /// <summary>
    /// Stops the heart effect's animation when the spawned object has that script. The object
    /// itself stays, and Bang reuses it.
    /// </summary>
    public void StopBang()
    {
        if (saluteBang != null)
        {
            HeartSaluteScript heartScript = saluteBang.GetComponent<HeartSaluteScript>();
            if (heartScript != null)
            {
                heartScript.StopAnim();
            }
        }
    }


/// <summary>
/// A resource is unlocked when its list position plus one is at most getDetailedLevel(). For
/// example, position 2 needs a detailed level of 3 or more. Ids not in the factory list give false.
/// </summary>
public bool IsResUnlockedById(int resId)
    {
        ArrayList arrFabResourses = getFabricResources();
        for (int i = 0; i < arrFabResourses.Count; i++)
        {
            if (((ResourseInfo)arrFabResourses[i]).typeID == resId)
            {
                if (((ResourseInfo)arrFabResourses[i]).pos + 1 <= getDetailedLevel())
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// For a city, returns the lowest of the four building levels: shop 4, store 2, academy 5 and
    /// townhall 3 give 2. For a factory, returns how many resources are opened.
    /// </summary>
    public int getDetailedLevel()
    {
        if (isCity)
        {
            int shopsMinLevel = shopLevel < storeLevel ? shopLevel : storeLevel;
            int educationalMinLevel = academyLevel < townhallLevel ? academyLevel : townhallLevel;
            return shopsMinLevel < educationalMinLevel ? shopsMinLevel : educationalMinLevel;
        }
        else
        {
            return resources_opened.Count;
        }
    }

	/// <summary>
	/// Visual tier used for textures and icon offsets. A city needs all four buildings at 3, 5 or 7
	/// for tiers 2, 3 or 4, so 7, 7, 6, 7 gives 3. A factory needs 3 or 5 opened resources for
	/// tiers 2 or 3. Anything else is tier 1.
	/// </summary>
	public int getLevel()
	{
		if (isCity)
		{
			if (shopLevel >= MAX_CITY_LEVEL && storeLevel >= MAX_CITY_LEVEL && academyLevel >= MAX_CITY_LEVEL && townhallLevel >= MAX_CITY_LEVEL)
			{
				return 4;
			}
			if (shopLevel >= 5 && storeLevel >= 5 && academyLevel >= 5 && townhallLevel >= 5)
			{
				return 3;
			}
			if (shopLevel >= 3 && storeLevel >= 3 && academyLevel >= 3 && townhallLevel >= 3)
			{
				return 2;
			}
		}
		else
		{
			if (resources_opened.Count >= 5)
			{
				return 3;
			}
			if (resources_opened.Count >= 3)
			{
				return 2;
			}
		}
		return 1;
	}

	public void updateAnim()
	{
		updateAnim(getLevel());
	}

	/// <summary>
	/// Lighter variant of updateAnim. It swaps the material, rescales and shifts, then toggles
	/// pre-existing children instead of rebuilding decorations from JSON.
	/// </summary>
	public void updateAnimForGeometry(int level)
	{
		string path = "StationsMaterials/" + libraryItemName + level + "anim";
		mat = (Material)Resources.Load(path);
		renderer.material = mat;
		Vector2 texScale = renderer.sharedMaterial.GetTextureScale("_MainTex");
		// Texture pixels times tiling, over 100, give world units: a 256x128 texture at tiling 1
		// becomes 2.56 by 1.28.
		transform.localScale = new Vector3(mat.mainTexture.width * texScale.x / 100f, mat.mainTexture.height * texScale.y / 100f, 1f);
		if (level == 2)
		{
			transform.Translate(secondLevelShift);
		}
		else if (level == 3)
		{
			transform.Translate(thirdLevelShift);
		}
		// Shows the child named "animLevel" plus this level and hides the others. Remove(9, 1)
		// turns a 10-character name into "animLevel" only when it starts with that prefix.
		foreach (Transform child in transform)
		{
			if (child.name == "animLevel" + level)
			{
				Functions.renderEnabler(child.gameObject, true);
				Functions.activator(child.gameObject, true);
			}
			else if (child.name.Length >= 10 && child.name.Remove(9, 1) == "animLevel")
			{
				Functions.renderEnabler(child.gameObject, false);
				Functions.activator(child.gameObject, false);
			}
		}
		UpdatePosition();
		scale = base.transform.localScale;
	}
	/// <summary>
	/// Rebuilds the station's look for a visual tier. It loads the material and sizes the station
	/// from the texture, rescales child icons and text against the new scale, replaces the
	/// "animLevel" decorations from levelsAnimInfo, and caches the scale the hover handlers
	/// restore. Initialize must have run first, because stateIcon and textName are read without a
	/// null check.
	/// </summary>
	public void updateAnim(int level)
	{
		string path = "StationsMaterials/" + libraryItemName + level + "anim";
		mat = (Material)Resources.Load(path);
		// A missing material for this library name and tier stops the update and leaves the
		// previous look in place.
		if (mat == null)
		{
			ESDebug.LogError("Error loading : " + path);
			return;
		}
		myTransform.gameObject.renderer.material = mat;
		Vector2 texScale = transform.gameObject.renderer.material.GetTextureScale("_MainTex");
		myTransform.localScale = new Vector3(mat.mainTexture.width * texScale.x / 100f, mat.mainTexture.height * texScale.y / 100f, 1f);
		if (level == 2)
		{
			myTransform.Translate(secondLevelShift);
		}
		else if (level >= 3)
		{
			myTransform.Translate(thirdLevelShift);
		}
		// Child icons inherit the station scale, so the icon size is divided by it to keep the
		// icon at its texture's pixel size.
		if (stateIcon.renderer.enabled)
		{
			Material mate = stateIcon.renderer.material;
			stateIcon.transform.localScale = new Vector3((float)mate.mainTexture.width / 100f / myTransform.localScale.x, (float)mate.mainTexture.height / 100f / myTransform.localScale.y, 1f);
		}
		if (!isCity && resIcon.renderer.enabled)
		{
			Rect iconScale = Functions.PixelsToUV((Rect)AllStationsInfo.imageNameOfResourse[convers_resource - 1], AllStationsInfo.resTexture);
			resIcon.transform.localScale = new Vector3(iconScale.width * 1024f / 200f / myTransform.localScale.x, iconScale.height * 1024f / 200f / myTransform.localScale.y, 1f);
		}
		Vector3 textPos = new Vector3();
		// Cities use iconZOrder (0.1) as the text x offset and factories use 0.3. The depth is
		// pulled up by 0.8 of the texture height in units, plus titleShift.
		textPos.x = myTransform.position.x + ((!isCity) ? 0.3f : iconZOrder);
		textPos.y = -0.5f;
		textPos.z = myTransform.position.z - renderer.material.mainTexture.height * 0.8f / 100f + titleShift;
		textName.transform.position = new Vector3(textPos.x, textPos.y, textPos.z);
		// Keeps the name text lowered while the treasurer countdown is shown, since the text was
		// just placed at its default position.
		if (isTextShifted)
		{
			textName.transform.Translate(0f, -0.3f, 0f);
		}
		textName.transform.localScale = new Vector3(origTextNameScale.x / myTransform.localScale.x, origTextNameScale.y / myTransform.localScale.y, 1f);
		if (isCity)
		{
			textPos.x = myTransform.position.x + 0.4f;
			textPos.y = -0.5f;
			textPos.z = myTransform.position.z - renderer.material.mainTexture.height * 0.8f / 100f + titleShift;
			if (textTreasurerTimer != null)
			{
				textTreasurerTimer.transform.position = new Vector3(textPos.x, textPos.y, textPos.z);
			}
		}
		// Walks backwards because DestroyImmediate removes the child at once, and counting up
		// would skip the next child.
		for (int j = myTransform.childCount - 1; j >= 0; j--)
		{
			Transform child = myTransform.GetChild(j);
			if (child.name == "animLevel")
			{
				DestroyImmediate(child.gameObject);
			}
		}
		// The JSON holds numbers as doubles, so every field is cast through double. A tier without
		// a key gets no decorations.
		Hashtable animLevelInfo = (Hashtable)levelsAnimInfo["animLevel" + level];
		if (animLevelInfo != null)
		{
			foreach (DictionaryEntry entry in animLevelInfo)
			{
				Hashtable decorationInfo = (Hashtable)entry.Value;
				GameObject decoration = (GameObject)UnityEngine.Object.Instantiate(decorationInfo.ContainsKey("isFlag") ? flagPref : animPref, new Vector3((float)((double)decorationInfo["posX"]), (float)((double)decorationInfo["posY"]), (float)((double)decorationInfo["posZ"])), Quaternion.identity);
				decoration.name = "animLevel";
				decoration.transform.localScale = new Vector3((float)((double)decorationInfo["sX"]), (float)((double)decorationInfo["sY"]), (float)((double)decorationInfo["sZ"]));
				decoration.transform.Rotate(-90f, 0f, 0f);
				decoration.transform.parent = base.transform;
				decoration.renderer.sharedMaterial = (Material)Resources.Load("stMaterials/" + (string)decorationInfo["materialName"], typeof(Material));
				if (decorationInfo.ContainsKey("isFlag"))
				{
					Animation2D animation2d = (Animation2D)decoration.GetComponent("Animation2D");
					animation2d.fixedRow = (int)((double)decorationInfo["FixedRow"]);
				}
				else if ((string)decorationInfo["materialName"] != "df")
				{
					Texture mainTexture = decoration.renderer.sharedMaterial.mainTexture;
					Vector2 mainTextureScale = decoration.renderer.sharedMaterial.mainTextureScale;
					decoration.transform.localScale = new Vector3(mainTexture.width * mainTextureScale.x / myTransform.localScale.x / 100f, mainTexture.height * mainTextureScale.y / myTransform.localScale.y / 100f, 1f);
				}
			}
		}
		UpdatePosition();
		scale = transform.gameObject.transform.localScale;
		// On low-performance devices, decorations with the "df" material are collected first and
		// destroyed afterwards, so the transform being enumerated is not changed mid-loop.
		if (Core.isLowPerformance)
		{
			ArrayList dfChildren = new ArrayList();
			foreach (Transform child in transform)
			{
				if (child.name.StartsWith("animLevel") && child.renderer.sharedMaterial.name == "df")
				{
					dfChildren.Add(child);
				}
			}
			foreach (Transform dfChild in dfChildren)
			{
				DestroyImmediate(dfChild.gameObject);
			}
		}
	}

	/// <summary>
	/// Fits the station texture inside maxSize without changing its aspect ratio and never enlarges
	/// it. For example, 400x200 into 200x200 gives ratios 2 and 1, divisor 2 and 200x100, while
	/// 100x50 gives divisor 1 and stays 100x50.
	/// </summary>
	public Vector2 getTexSize(Vector2 maxSize)
	{
		Texture mainTexture = renderer.material.mainTexture;
		Vector2 mainTextureScale = renderer.material.mainTextureScale;
		Vector2 texPixelSize = new Vector2(mainTextureScale.x * mainTexture.width, mainTextureScale.y * mainTexture.height);
		float ratioX = texPixelSize.x / maxSize.x;
		float ratioY = texPixelSize.y / maxSize.y;
		float divisor = ratioX;
		if (ratioY >= ratioX)
		{
			divisor = ratioY;
		}
		if (divisor < 1f)
		{
			divisor = 1f;
		}
		return new Vector2(texPixelSize.x / divisor, texPixelSize.y / divisor);
	}

	public void renderOnGUI(Vector2 stationPos, Vector2 maxSize)
	{
		renderOnGUI(stationPos, maxSize, true);
	}

	/// <summary>
	/// Computes the same fit as getTexSize and passes the divisor on, so decorations shrink by the
	/// same factor as the station.
	/// </summary>
	public void renderOnGUI(Vector2 stationPos, Vector2 maxSize, bool useAnim)
	{
		Texture mainTexture = renderer.material.mainTexture;
		Vector2 mainTextureScale = renderer.material.mainTextureScale;
		Vector2 texPixelSize = new Vector2(mainTextureScale.x * mainTexture.width, mainTextureScale.y * mainTexture.height);
		float ratioX = texPixelSize.x / maxSize.x;
		float ratioY = texPixelSize.y / maxSize.y;
		float divisor = ratioX;
		if (ratioY >= ratioX)
		{
			divisor = ratioY;
		}
		if (divisor < 1f)
		{
			divisor = 1f;
		}
		Vector2 texSize = new Vector2(texPixelSize.x / divisor, texPixelSize.y / divisor);
		renderOnGUIWithParams(stationPos, texSize, mainTextureScale, mainTexture, divisor, useAnim);
	}

	/// <summary>
	/// Draws at the texture's own pixel size, using a scale factor of 1.
	/// </summary>
	public void renderOnGUI(Vector2 stationPos)
	{
		Texture mainTexture = renderer.material.mainTexture;
		Vector2 mainTextureScale = renderer.material.mainTextureScale;
		Vector2 texPixelSize = new Vector2(mainTextureScale.x * mainTexture.width, mainTextureScale.y * mainTexture.height);
		Vector2 texSize = new Vector2(texPixelSize.x, texPixelSize.y);
		renderOnGUIWithParams(stationPos, texSize, mainTextureScale, mainTexture, 1f, true);
	}

	/// <summary>
	/// Immediate-mode drawing of the station for GUI previews. It draws only during the Repaint
	/// event, centres the main texture on stationPos, and can add every active "animLevel"
	/// decoration. Each decoration is sized from its world scale times 100 and placed by its world
	/// offset from the station, with x subtracted and z added in GUI space.
	/// </summary>
	private void renderOnGUIWithParams(Vector2 stationPos, Vector2 texSize, Vector2 texScale, Texture tex, float scaleCoef, bool useAnim)
	{
		if (!Event.current.type.Equals(EventType.Repaint))
		{
			return;
		}
		Vector2 texOffset = renderer.material.mainTextureOffset;
		Rect stationRect = new Rect(stationPos.x - texSize.x / 2f, stationPos.y - texSize.y / 2f, texSize.x, texSize.y);
		Graphics.DrawTexture(stationRect, tex, new Rect(texOffset.x, texOffset.y, texScale.x, texScale.y), 0, 0, 0, 0);
		if (!useAnim)
		{
			return;
		}
		foreach (Transform child in myTransform)
		{
			if (child.gameObject.active && child.name == "animLevel")
			{
				tex = child.renderer.sharedMaterial.mainTexture;
				texScale = child.renderer.sharedMaterial.mainTextureScale;
				texSize = new Vector2(child.transform.lossyScale.x * 100f / scaleCoef, child.transform.lossyScale.y * 100f / scaleCoef);
				texOffset = child.renderer.sharedMaterial.mainTextureOffset;
				Vector3 shift = (child.transform.position - transform.position) / scaleCoef;
				Graphics.DrawTexture(new Rect(stationRect.x + (stationRect.width - texSize.x) / 2f - shift.x * 100f, stationRect.y + (stationRect.height - texSize.y) / 2f + shift.z * 100f, texSize.x, texSize.y), tex, new Rect(texOffset.x, texOffset.y, texScale.x, texScale.y), 0, 0, 0, 0);
			}
		}
	}

	public Texture getTexture()
	{
		return renderer.material.mainTexture;
	}

	public Vector2 getTexScale()
	{
		return renderer.material.mainTextureScale;
	}

	public Vector2 getTexOffset()
	{
		return renderer.material.mainTextureOffset;
	}

	/// <summary>
	/// Returns the 1-based position of the first unopened resource, or -1 when it would be past 5.
	/// Opened {1,2,3} leaves index 3 first unset, so the result is 4, and opened 1 to 5 gives 6, so
	/// -1. When all ten flags are set, firstLocked moves from -1 to 0, so 0 is returned.
	/// </summary>
	public int GetFirstLockedResourceIndex()
	{
		ArrayList openedFlags = new ArrayList();
		for (int i = 0; i < 10; i++)
		{
			openedFlags.Add(false);
		}
		foreach (int resPos in resources_opened)
		{
			openedFlags[resPos - 1] = true;
		}
		int firstLocked = -1;
		for (int i = 0; i < 10; i++)
		{
			if (!(bool)openedFlags[i] && firstLocked == -1)
			{
				firstLocked = i;
			}
		}
		firstLocked++;
		if (firstLocked > 5)
		{
			return -1;
		}
		return firstLocked;
	}

	/// <summary>
	/// A city delegates to GetFullCityBuildingCost. A factory sums the "votes" of the "stat_upgr"
	/// shop entries for this station from the first locked position through 5, so a first locked
	/// position of 4 adds entries "4" and "5". It returns 0 when nothing in range is locked.
	/// </summary>
	public int GetFullUpgradeGoldCost()
	{
		if (isCity)
		{
			return GetFullCityBuildingCost();
		}
		int index = GetFirstLockedResourceIndex();
		if (index == -1)
		{
			return 0;
		}
		int upgradeCost = 0;
		Hashtable upgrades = (Hashtable)((Hashtable)Core.getShopItems("stat_upgr"))[idOnServer.ToString()];
		for (; index <= 5; index++)
		{
			Hashtable upgrade = (Hashtable)upgrades[index.ToString()];
			upgradeCost += System.Convert.ToInt32((string)upgrade["votes"]);
		}
		return upgradeCost;
	}

	/// <summary>
	/// Opens the next locked position through openResourse and reports whether one existed.
	/// </summary>
	public bool openFirstLockedResource()
	{
		int index = GetFirstLockedResourceIndex();
		if (index == -1)
		{
			return false;
		}
		openResourse(index);
		return true;
	}

	/// <summary>
	/// Appends the position, redraws because the factory tier depends on the opened count, and
	/// saves. Duplicates are not checked.
	/// </summary>
	public void openResourse(int id)
	{
		resources_opened.Add(id);
		updateAnim();
		saveStationState();
	}

	/// <summary>
	/// Restarts the bounce clip from its start unless TaskController.ControllerState is 3. The
	/// shared counter goes up only on a change from not playing to playing, so one station is
	/// counted once however often this runs.
	/// </summary>
	private void DoAnimateStateIcon()
	{
		animationIsDelayed = false;
		if (TaskController.ControllerState == 3)
		{
			return;
		}
		myAnimation.Stop("statIconAnim");
		myAnimation.Rewind("statIconAnim");
		myAnimation.Play("statIconAnim");
		if (animationIsPlaying != myAnimation.isPlaying && !animationIsPlaying)
		{
			animationIsPlaying = true;
			countAnimatedIcons++;
		}
	}

	/// <summary>
	/// When fewer than two icons are bouncing, it plays now. Random.Range with two int arguments
	/// excludes its maximum, so the start delay is exactly countAnimatedIcons seconds: 0, then 1.
	/// Otherwise the bounce is marked delayed for Update to retry.
	/// </summary>
	public void AnimateStateIcon()
	{
		if (countAnimatedIcons < maxCountAnimatedIcons)
		{
			animationDelayedStart = Time.time + UnityEngine.Random.Range(countAnimatedIcons, countAnimatedIcons + 1);
			DoAnimateStateIcon();
		}
		else
		{
			animationIsDelayed = true;
		}
	}

	public Vector3 GetCenterPosition()
	{
		return myTransform.position;
	}

	/// <summary>
	/// Creates the treasurer countdown text once, as a child of the station, unless the treasurer
	/// is immortal. Disabling destroys it and clears the field so a later enable creates it again.
	/// </summary>
	public void SetTreasurerEnabled(bool enabled)
	{
		if (enabled)
		{
			if (textTreasurerTimer == null && !immortalTreasurer)
			{
				Vector3 offset = Vector3.zero;
				textTreasurerTimer = (GameObject)UnityEngine.Object.Instantiate(HelpPointers.Instance.nullTextObj, offset, Quaternion.identity);
				// After the 90/0/180 rotation, local y and z are swapped, so the offset is passed
				// to Translate as (x, z, y).
				textTreasurerTimer.transform.Rotate(90f, 0f, 180f);
				offset.x = -textTreasurerTimer.transform.position.x - myTransform.position.x - 0.4f;
				offset.y = -textTreasurerTimer.transform.position.y - (-0.5f);
				offset.z = -textTreasurerTimer.transform.position.z - myTransform.position.z + renderer.material.mainTexture.height * 0.8f / 100f;
				textTreasurerTimer.GetComponent<SceneText>().ResetText(title);
				textTreasurerTimer.GetComponent<SceneText>().SetTextAnchor(TextAnchor.MiddleLeft);
				textTreasurerTimer.transform.Translate(offset.x, offset.z, offset.y);
				textTreasurerTimer.transform.parent = myTransform;
				textTreasurerTimer.renderer.material.color = DialogBase.highlightColor;
			}
		}
		else
		{
			Destroy(textTreasurerTimer);
			textTreasurerTimer = null;
		}
	}

	/// <summary>
	/// While the trader is active, moves stock of resForTrader into resForTrader + 1. The amount
	/// comes from ResGetterForCitys for the elapsed time and is clamped to what is stored: 3 taken
	/// from a stock of 10 leaves 7 and adds 3 to the next id. An emptied entry is removed.
	/// </summary>
	public void traderWork(double curTime)
	{
		if (curTime - trader < 60000 * System.Convert.ToInt32(Core.getConstant("TRADER_TIME")) || immortalTrader)
		{
			// Requires the source resource to be present and more than 1 time unit to have passed;
			// otherwise traderLastWorkingTime stays where it was.
			if (resInCity.ContainsKey(resForTrader) && curTime - traderLastWorkingTime > 1.0)
			{
				float count = ResGetterForCitys.countResForTime(this, resForTrader, (float)(curTime - traderLastWorkingTime) / 60f);
				count = Mathf.Clamp(count, 0f, (float)resInCity[resForTrader]);
				resInCity[resForTrader] = (float)resInCity[resForTrader] - count;
				ESDebug.Log("count = " + count + " resInCity[resForTrader] = " + resInCity[resForTrader]);
				if (resInCity.ContainsKey(resForTrader + 1))
				{
					resInCity[resForTrader + 1] = (float)resInCity[resForTrader + 1] + count;
				}
				else
				{
					resInCity.Add(resForTrader + 1, count);
				}
				if ((float)resInCity[resForTrader] <= 0f)
				{
					resInCity.Remove(resForTrader);
				}
				traderLastWorkingTime = curTime;
			}
		}
	}

	/// <summary>
	/// Per-frame driver, skipped during restart and before Initialize. Cities run the trader first;
	/// then come daily-quest updates, the reward-star burst, icon bounces and, by station kind,
	/// contract timers and the conversion countdown or the treasurer timer, then the salute, and
	/// finally base.OnUpdate.
	/// </summary>
	void Update()
	{
		if (isRestart || !isInited)
		{
			return;
		}
		double curTime = Core.getTime();
		if (isCity)
		{
			traderWork(curTime);
		}
		if (isClearOrStartLast != isClearOrStart)
		{
			isClearOrStartLast = isClearOrStart;
			if (isClearOrStart)
			{
				// For the "DailySpesialQuest" daily, each step whose text is one of the two
				// tutorial strings removes this station's id from the JSON id list (objName for
				// cities, objName_2 for factories), adds one to that step's progress and points
				// the step's action at the next id left.
				for (int i = 0; i < QuestCreator.dailyQuests.Count; i++)
				{
					if (QuestCreator.dailyQuests[i].DailyId == "DailySpesialQuest")
					{
						for (int j = 0; j < QuestCreator.dailyQuests[i].stateText.Count; j++)
						{
							Hashtable stateInfo = JSON.JsonDecode(QuestCreator.dailyQuests[i].stateText[j]) as Hashtable;
							if (stateInfo["string"] as string == "DailySpesialQuestTutor_0" && isCity)
							{
								ArrayList cityIds = JSON.JsonDecode(QuestCreator.dailyQuests[i].objName) as ArrayList;
								cityIds.Remove(idOnServer.ToString());
								QuestCreator.dailyQuests[i].objName = JSON.JsonEncode(cityIds);
								QuestCreator.dailyQuests[i].ProgressIncreasedForLocalStep(1, j);
								if (cityIds.Count != 0)
								{
									QuestCreator.dailyQuests[i].UpdateGameAction(j, 1, new object[] { int.Parse(cityIds[0].ToString()) });
								}
							}
							if (stateInfo["string"] as string == "DailySpesialQuestTutor_1" && !isCity)
							{
								ArrayList factoryIds = JSON.JsonDecode(QuestCreator.dailyQuests[i].objName_2) as ArrayList;
								factoryIds.Remove(idOnServer.ToString());
								QuestCreator.dailyQuests[i].objName_2 = JSON.JsonEncode(factoryIds);
								QuestCreator.dailyQuests[i].ProgressIncreasedForLocalStep(1, j);
								if (factoryIds.Count != 0)
								{
									QuestCreator.dailyQuests[i].UpdateGameAction(j, 0, new object[] { int.Parse(factoryIds[0].ToString()) });
								}
							}
						}
					}
				}
			}
		}
		// Shows the summed treasurer sales once accumPeriod has passed since the first of them,
		// then clears the sums. accumStart of 0 means nothing is pending.
		if (accumStart != 0 && curTime - accumStart >= accumPeriod && isResGetterForCityAllredyWorked && !Core.userInfoReset)
		{
			Functions.fallingStars(accumMoney, accumExp, myTransform.position + new Vector3(0f, 2.5f, -0.4f));
			accumMoney = 0;
			accumExp = 0;
			accumStart = 0;
		}
		if (myAnimation != null)
		{
			// Cities bounce their icon only after a mortal treasurer has expired; factories always
			// may.
			if (!isCity || (curTime - treasurer >= TRESURER_TIME && !immortalTreasurer))
			{
				if (timer != null && isConnected)
				{
					if (animationIsDelayed || timer.itsTime(curTime))
					{
						AnimateStateIcon();
					}
				}
				// Frees this station's slot in the shared counter once its clip stops playing.
				if (animationIsPlaying != myAnimation.isPlaying && animationIsPlaying)
				{
					animationIsPlaying = false;
					countAnimatedIcons--;
				}
				if (myAnimation.isPlaying)
				{
					// Holds the clip at speed 0 until the staggered start time set by
					// AnimateStateIcon has passed.
					if (Time.time < animationDelayedStart)
					{
						myAnimation["statIconAnim"].speed = 0f;
					}
					else
					{
						myAnimation["statIconAnim"].speed = 1f;
					}
					Vector3 iconPosition = new Vector3();
					iconPosition.x = myTransform.position.x + stateIconCoord.x / 100f + getIconShiftX();
					iconPosition.y = iconZOrder;
					iconPosition.z = myTransform.position.z + stateIconCoord.y / 200f + getIconShiftY();
					stateIcon.transform.position = iconPosition;
				}
			}
		}
		if (!isCity)
		{
			// A special contract offer lapses when its timer ends, except while the
			// "runSpecialContract" task is active. New offers are rolled on interval ticks only
			// while producing, and the interval stops when the factory is idle.
			if (timerSpecialContractTime != null)
			{
				if (timerSpecialContractTime.itsTime(curTime) && !TaskController.CheckTaskName("runSpecialContract"))
				{
					specialContractResId = 0;
				}
				if (timerSpecialContractInterval.itsTime(curTime) && isWorking && !TaskController.CheckTaskName("runSpecialContract"))
				{
					updateSpecialContract();
				}
				if (!isWorking)
				{
					timerSpecialContractInterval.StopTimer();
				}
			}
			// Updates the countdown text each frame: remaining minutes times 60, so 2.5 minutes
			// shows 150 seconds. At zero the contract and product are cleared and the icons
			// redrawn.
			if (textName.renderer.enabled && convers_resource > 0)
			{
				touchFRI();
				double remainingTime = fri.convTime - (curTime - convers_start) / ((double)60000);
				if (remainingTime <= 0)
				{
					specialContractResId = 0;
					convers_resource = 0;
					updateIcons();
				}
				else
				{
					string seconds = Functions.TimeToShortString((int)(60 * remainingTime));
					textName.GetComponent<SceneText>().ResetText(seconds);
				}
			}
			// When the factory stops working, its product and contract offer are cleared once.
			if (isWorking != isWorkedOnPrevStep && !isWorking)
			{
				specialContractResId = 0;
				convers_resource = 0;
			}
			isWorkedOnPrevStep = isWorking;
		}
		else
		{
			// An immortal treasurer shows no countdown, so a text left over from a mortal one is
			// removed.
			if (curTime - treasurer < (TREASURER_TIME_INT * 60000) && immortalTreasurer && textTreasurerTimer != null)
			{
				Destroy(textTreasurerTimer);
				textTreasurerTimer = null;
			}
			if (curTime - treasurer < (TREASURER_TIME_INT * 60000) || immortalTreasurer)
			{
				SetTreasurerEnabled(true);
				if (!isTextShifted)
				{
					updateIcons();
					textName.transform.Translate(0f, -0.3f, 0f);
					isTextShifted = true;
				}
				if (!immortalTreasurer)
				{
					// Seconds left are the duration in seconds minus whole seconds elapsed: 30
					// minutes started 100 s ago gives 1800 - 100 = 1700.
					int secondsLeft = 60 * TREASURER_TIME_INT - ((int)(curTime / 1000.0) - (int)(treasurer / 1000.0));
					textTreasurerTimer.GetComponent<SceneText>().ResetText(Functions.TimeToShortString(secondsLeft));
				}
			}
			else if (isTextShifted)
			{
				updateIcons();
				textName.transform.Translate(0f, 0.3f, 0f);
				SetTreasurerEnabled(false);
				isTextShifted = false;
			}
		}
		if (saluteActive)
		{
			// Ends the salute 60 seconds after StartSalute. Until then, another burst fires every
			// 1.6 seconds.
			if (Core.getTime() - saluteStarted >= SALUTE_TIME)
			{
				saluteActive = false;
				StopBang();
			}
			if (Core.getTime() / 1000.0 - prevSaluteTime > 1.6f)
			{
				Bang();
			}
		}
		base.OnUpdate();
	}

    /// <summary>
    /// Only records this station as clicked. The work happens in LateUpdate on the same frame,
    /// after other handlers have run.
    /// </summary>
    public override void OnMouseClickedHandler()
    {
        if (!CheckClickPermission())
        {
            return;
        }
        if (TrainIcon.isDragged)
        {
            return;
        }
        MouseHandler.SetClickedObject(this, 5);
    }

    /// <summary>
    /// Blocks station clicks and hovers after the tutorial state and while the camera is locked
    /// outside the tutorial. During the tutorial, clicks are blocked while the camera follows a
    /// train, when the task is unseen or at -1, during "addStation" and "setTrain", and except on
    /// station 3 for "setConverse" and station 2 for "sellResource".
    /// </summary>
    public bool CheckClickPermission()
    {
        if (TaskController.isAfterTutorialState)
        {
            return false;
        }
        if (CameraController.Instance.IsLocked() && !TaskController.IsTutorial())
        {
            return false;
        }
        if (TaskController.IsTutorial())
        {
            if (TaskCamera.followTrain)
            {
                return false;
            }
            Task currentTask = TaskController.GetCurrentTask();
            if (currentTask != null)
            {
                if (!currentTask.isViewed || currentTask.currentValToComplete == -1)
                {
                    return false;
                }
                if (currentTask.quest == "addStation" || currentTask.quest == "setTrain")
                {
                    return false;
                }
                if (currentTask.quest == "setConverse" && idOnServer != 3)
                {
                    return false;
                }
                if (currentTask.quest == "sellResource" && idOnServer != 2)
                {
                    return false;
                }
            }
        }
        return true;
    }

    public void LateUpdate()
    {
        // Acts only on the station recorded by OnMouseClickedHandler. Clearing the record first,
        // and restoring the hover scale, make the click count exactly once.
        if (MouseHandler.GetClickedObject() != (object)this)
            return;

        MouseHandler.ResetClickedObject();
        this.transform.localScale = scale;

        // Borrow a bag.
        if (Core.userInfoReset)
        {
            if (bagTaken)
            {
                return;
            }
            SoundManagerController.PlaySound(SoundType.onClick);
            Hashtable userInfo = Core.getRealUserInfo ();
            Hashtable userHT = (Hashtable)userInfo ["user"];
            int level = System.Convert.ToInt32((string)userHT ["level"]);
			
            Hashtable info = (Hashtable)Core.userInfo ["user"];
            string friendId = (string)info ["userid"];
            int countBags = DataServerCS.canGetBag(friendId);
            // Bags are limited to the lower of the game's bag maximum and the player's own level.
            if (countBags < Math.Min(Core.getCountMaxBag(), level))
            {
                if (Core.IsPlayingLastDays())
                {
                    bagTaken = true;
                    updateIcons();
                    // Adds the sum of the three decoration bonuses as a percent of the base
                    // reward: 100 coins with 15% in total gives 115.
                    int count = (int)(Core.getConstant("BAG_CLICK_MONEY_COUNT"));
                    int decorationBonusPercent = 0;
                    int decoPos;
                    decoPos = Decorations.GetIndexById(97U);
                    int backgroundIncome = GameInfo.GetDecorationCountByIdForSelf(97U) * System.Convert.ToInt32(Decorations.bonuses[decoPos].ToString());
                    decoPos = Decorations.GetIndexById(99U);
                    int animatedIncome = GameInfo.GetDecorationCountByIdForSelf(99U) * System.Convert.ToInt32(Decorations.bonuses[decoPos].ToString());
                    decoPos = Decorations.GetIndexById(98U);
                    int furnitureIncome = GameInfo.GetDecorationCountByIdForSelf(98U) * System.Convert.ToInt32(Decorations.bonuses[decoPos].ToString());
                    decorationBonusPercent = backgroundIncome + animatedIncome + furnitureIncome;
                    count = (int)(count * ((float)decorationBonusPercent / 100f + 1));
                    Core.addMoney(count, 1102);
                    Functions.fallingStars(count, 0, base.myTransform.position + new Vector3(0f, 2.5f, 0f));
                    TaskSignalReceiver.OnBagCollected (idOnServer, friendId);
                    DataServerCS.getBag (friendId);
                }
                else
                {
                    // Collection is refused here, with one of two localized messages chosen by a
                    // Core check.
                    DoAnimateStateIcon();
                    if (Core.IsUrbanAirshipIdAvaliable())
                        Functions.popupText(Initializer.Localize("UnableGetBagSleepingPlayer"), new Vector3(this.myTransform.position.x, this.myTransform.position.y + 2.6f, this.myTransform.position.z));
                    else
                        Functions.popupText(Initializer.Localize("UnableGetBagSleepingPlayerNoUrban"), new Vector3(this.myTransform.position.x, this.myTransform.position.y + 2.6f, this.myTransform.position.z));
                }
            }
            else
            {
                DoAnimateStateIcon();
                Functions.popupText(Initializer.Localize("noBags"), new Vector3(this.myTransform.position.x, this.myTransform.position.y + 2.6f, this.myTransform.position.z));
            }
            return;
        }

        // Clicking an unconnected station on an open map switches the menu to rail building, pans
        // the camera when the station lies beyond its view edge, shows a hint and preselects the
        // railway that would connect it.
        if (!isConnected)
        {
            if (!FogOfWar.mapIsOpened(mapId))
            {
                return;
            }
            MenuPanel.Instance.ResetStartTime();
            MenuPanel.Instance.ResetMapDoubleClick();
            DoAnimateStateIcon();
            if (MenuPanel.curState != menuStates.Rails)
            {
                if (!MenuPanel.IsShowing())
                {
                    CameraController cameraController = CameraController.Instance;
                    if (cameraController.transform.position.z + 1f < myTransform.position.z)
                    {
                        cameraController.OffsetBy(124f * Vector2.up);
                    }
                }
                MenuPanel.Instance.ActivateState("menuRailsBtn");
            }
            Vector3 pos = new Vector3();
            pos.x = myTransform.position.x;
            pos.y = 0.2f;
            pos.z = myTransform.position.z - 0.3f;
            Functions.popupText(Initializer.Localize("connectStation"), pos, SoundType.onFail);
            RailWay.setRailWayForBuild(AllStationsInfo.getConnectionRailWay(this));
            return;
        }

        // In rail mode, a click on either end of the railway being built is ignored so the dialog
        // does not open.
        if ((MenuPanel.curState == menuStates.Rails) && (RailWay.SelectedForBuild != null))
        {
            if ((RailWay.SelectedForBuild.station1 == this) || (RailWay.SelectedForBuild.station2 == this))
            {
                return;
            }
        }

        SoundManagerController.PlaySound(SoundType.onStation);
        CameraController.Instance.DeactivateMove();
        ActivateDialog();
    }

    /// <summary>
    /// Sums, for each building, the "votes" price from its current level through MAX_CITY_LEVEL
    /// inclusive, counting 2 where the price is 0. A store at level 6 adds the entries for 6 and 7.
    /// Factories return 0.
    /// </summary>
    public int GetFullCityBuildingCost()
    {
        if (!isCity)
        {
            return 0;
        }

        Hashtable shopInfo = Core.getShopInfo();
        int buildingCost = 0;
        Hashtable shops= (Hashtable)shopInfo["shops"];
        Hashtable level = new Hashtable();
        Hashtable buildingLevels;

        for (int i = storeLevel; i <= MAX_CITY_LEVEL; ++i)
        {
            buildingLevels = (Hashtable)shops["2"];
            level = (Hashtable)buildingLevels[i.ToString()];
            int cost = Convert.ToInt32(level["votes"]);
            if (cost == 0)
                buildingCost += 2;
            else
                buildingCost += cost;
        }

        for (int i = academyLevel; i <= MAX_CITY_LEVEL; ++i)
        {
            buildingLevels = (Hashtable)shops["3"];
            level = (Hashtable)buildingLevels[i.ToString()];
            int cost2 = Convert.ToInt32(level["votes"]);
            if (cost2 == 0)
                buildingCost += 2;
            else
                buildingCost += cost2;
        }

        for (int i = townhallLevel; i <= MAX_CITY_LEVEL; ++i)
        {
            buildingLevels = (Hashtable)shops["4"];
            level = (Hashtable)buildingLevels[i.ToString()];
            int cost3 = Convert.ToInt32(level["votes"]);
            if (cost3 == 0)
                buildingCost += 2;
            else
                buildingCost += cost3;
        }

        for (int i = shopLevel; i <= MAX_CITY_LEVEL; ++i)
        {
            buildingLevels = (Hashtable)shops["1"];
            level = (Hashtable)buildingLevels[i.ToString()];
            int cost4 = Convert.ToInt32(level["votes"]);
            if (cost4 == 0)
                buildingCost += 2;
            else
                buildingCost += cost4;
        }

        return buildingCost;
    }

    /// <summary>
    /// Reads the entry for the chosen building's current level and returns its "votes" price, or
    /// its "cost" price with isVotes false when votes is 0. Convert.ToInt32 turns a missing value
    /// into 0.
    /// </summary>
    public Coins GetBuildingCost(BuildType bType)
	{
		Hashtable result = Core.getShopInfo();
		Hashtable resultInfo = (Hashtable)result["shops"];
		Hashtable shops = new Hashtable();
		if (bType == BuildType.STORE)
		{
            Hashtable buildingLevels = (Hashtable)resultInfo["2"];
			shops = (Hashtable)buildingLevels[storeLevel.ToString()];
		}
		else if (bType == BuildType.ACADEMY)
		{
            Hashtable buildingLevels = (Hashtable)resultInfo["3"];
			shops = (Hashtable)buildingLevels[academyLevel.ToString()];
		}
		else if (bType == BuildType.TOWNHALL)
		{
            Hashtable buildingLevels = (Hashtable)resultInfo["4"];
			shops = (Hashtable)buildingLevels[townhallLevel.ToString()];
		}
		else if (bType == BuildType.SHOP)
		{
            Hashtable buildingLevels = (Hashtable)resultInfo["1"];
			shops = (Hashtable)buildingLevels[shopLevel.ToString()];
		}
		bool isVotes = true;
		int countMoney = System.Convert.ToInt32(shops["votes"]);
		if (countMoney == 0)
		{
			countMoney = System.Convert.ToInt32(shops["cost"]);
			isVotes = false;
		}

		return new Coins(countMoney, isVotes);
	}

    /// <summary>
    /// Opens the city or factory dialog. For a factory it also stops the contract-expiry timer so
    /// the offer cannot lapse while the dialog is open.
    /// </summary>
    public void ActivateDialog()
    {
        if (isCity)
        {
            DialogController.ShowCityDialog(idOnClient);
        }
        else
        {
            DialogController.ShowFactoryDialog(idOnClient);
            timerSpecialContractTime.StopTimer();
        }
    }

    /// <summary>
    /// Enlarges the station by iconZOrder on hover, starting from the cached scale so repeated
    /// enters do not stack. Over an open menu panel it only clears the inherited click state.
    /// </summary>
    public override void OnMouseEnterHandler()
    {
        if (!CheckClickPermission())
        {
            return;
        }

        if (MenuPanel.curState == menuStates.Rails || TrainIcon.isDragged || Core.userInfoReset ||
            GrowingButtonHandler.IsMouseOnButton() || RefuelTrainActivator.IsMouseOnBeep())
        {
            return;
        }
        if (MenuPanel.isMouseOnPanel() && MenuPanel.IsShowing())
        {
            isClicked = 0;
            return;
        }
        if (idOnClient == -1)
        {
            return;
        }
        myTransform.localScale = scale;
        myTransform.localScale += new Vector3(iconZOrder, iconZOrder, 0f);
    }

    /// <summary>
    /// Restores the cached scale under the same conditions the enter handler uses to enlarge it.
    /// </summary>
    public override void OnMouseExitHandler()
    {
        if (!CheckClickPermission())
        {
            return;
        }

        if (MenuPanel.curState == menuStates.Rails || TrainIcon.isDragged || Core.userInfoReset ||
            GrowingButtonHandler.IsMouseOnButton() || RefuelTrainActivator.IsMouseOnBeep() ||
            MenuPanel.isMouseOnPanel() && MenuPanel.IsShowing())
        {
            return;
        }
        if (idOnClient == -1)
        {
            return;
        }
        this.myTransform.localScale = scale;
    }

	/// <summary>
	/// Picks the x offset for the current visual tier: iconShift.x for 1, .y for 2 and .z for 3 or
	/// more.
	/// </summary>
	private float getIconShiftX()
	{
		int level = getLevel();
		if (level >= 3)
			return iconShift.z;
		if (level == 2)
			return iconShift.y;
		if (level == 1)
			return iconShift.x;
		else 
			return 0f;
	}

	private float getIconShiftY()
	{
		int level = getLevel();
		if (level >= 3)
			return iconShiftY.z;
		if (level == 2)
			return iconShiftY.y;
		if (level == 1)
			return iconShiftY.x;
		else 
			return 0f;
	}

	/// <summary>
	/// Chooses and places the single state icon. It hides the icon and then shows at most one, in
	/// order: the friend-mode bag icon, the rail icon for unconnected stations, and for cities the
	/// quest cargo, treasurer or full-store icon. A factory gets the idle question mark, or its
	/// product with a countdown and possibly a contract exclamation. Each icon is scaled to its
	/// pixels over the station scale and moved by the gap between the target and its current world
	/// position.
	/// </summary>
	public void updateIcons()
	{
		if (!isInited)
		{
			return;
		}
		stateIcon.renderer.enabled = false;
		double time = Core.getTime();
		Vector3 iconPosition = new Vector3();
        Texture icon;
        if ((isConnected && !bagTaken && Core.userInfoReset))
        {
            icon = AllStationsInfo.citysStoreIsFull;
			stateIcon.renderer.enabled = true;
			stateIcon.renderer.material.mainTexture = icon;
			stateIcon.renderer.material.SetTextureOffset("_MainTex", new Vector2(0f, 0f));
			stateIcon.renderer.material.SetTextureScale("_MainTex", new Vector2(1f, 1f));
			stateIcon.transform.localScale = new Vector3((float)icon.width / 100f / transform.localScale.x, (float)icon.height / 100f / myTransform.localScale.y, 1f);
			iconPosition.x = -stateIcon.transform.position.x + myTransform.position.x + getIconShiftX();
			iconPosition.y = -stateIcon.transform.position.y + iconZOrder;
			iconPosition.z = -stateIcon.transform.position.z + myTransform.position.z + getIconShiftY();
			// The icon is rotated like the text, so the world y/z difference is applied as local
			// (x, -z, y).
			stateIcon.transform.Translate(iconPosition.x, -iconPosition.z, iconPosition.y);
            if (itFirstAnim)
            {
                itFirstAnim = false;
            }
            else
            {
                AnimateStateIcon();
            }
		}

        if (Core.userInfoReset)
        {
            return;
        }

        if (!isConnected)
        {
            if (FogOfWar.mapIsOpened(mapId))
            {
                icon = AllStationsInfo.railIconForStations;
                stateIcon.renderer.enabled = true;
                stateIcon.renderer.material.mainTexture = icon;
                stateIcon.renderer.material.SetTextureOffset("_MainTex", new Vector2(0f, 0f));
                stateIcon.renderer.material.SetTextureScale("_MainTex", new Vector2(1f, 1f));
                stateIcon.transform.localScale = new Vector3((float)icon.width / 100f / transform.localScale.x, (float)icon.height / 100f / myTransform.localScale.y, 1f);
                iconPosition.x = (-stateIcon.transform.position.x + myTransform.position.x + getIconShiftX());
                iconPosition.y = -stateIcon.transform.position.y + iconZOrder;
                iconPosition.z = (-stateIcon.transform.position.z + myTransform.position.z + getIconShiftY());
                stateIcon.transform.Translate(iconPosition.x, -iconPosition.z, iconPosition.y);
            }
        }

        else if (isCity)
        {
            #region TransportationQuest
            bool hasSpecialCargo = false;
            bool isTrainStop = false;
            Task taskOfType = null;
            // Transport quest types 0 to 6 each select a different task id. Later type checks only
            // change the icon, size and salute.
            if (Quests.GetTransportQuestType() == 0)
            {
                taskOfType = QuestCreator.GetTaskById("TransportationQuest");
            }
            if (Quests.GetTransportQuestType() == 1)
            {
                taskOfType = QuestCreator.GetTaskById("CharacterMoveQuest");
            }
            if (Quests.GetTransportQuestType() == 2)
            {
                taskOfType = QuestCreator.GetTaskById("old_GiftMoveQuest");
            }
            if (Quests.GetTransportQuestType() == 3)
            {
                taskOfType = QuestCreator.GetTaskById("ArtistsMoveQuest");
            }
            if (Quests.GetTransportQuestType() == 4)
            {
                taskOfType = QuestCreator.GetTaskById("ValentineMoveManQuest");
            }
            if (Quests.GetTransportQuestType() == 5)
            {
                taskOfType = QuestCreator.GetTaskById("ValentineMoveWomanQuest");
            }
            if (Quests.GetTransportQuestType() == 6)
            {
                taskOfType = QuestCreator.GetTaskById("VictoryQuest");
            }
            if (taskOfType != null)
            {
                // A city shows cargo when it holds the special-transport button and no transport
                // has started, or when it is the destination at the final value with the transport
                // under way, objName "1". The button city is otherwise a stop and shows cargo only
                // with IsSpecialTransport.
                if ((this.idOnServer == taskOfType.GetCityWithSpecialTransportBtn())
                 && (Quests.GetTransportTaskStartId() == -1)
                 && (taskOfType.objName != "1"))
                {
                    hasSpecialCargo = true;
                }

                if (((taskOfType.currentValToComplete == taskOfType.localValsToComplete[0] - 1) ||
                    (taskOfType.currentValToComplete == taskOfType.valToComplete - 1)) &&
                    ((this.idOnServer == taskOfType.GetSpecialTransportDestinationCity()) && (Quests.GetTransportTaskStartId() == -1) && (taskOfType.objName == "1")))
                {
                    hasSpecialCargo = true;
                }
                else if (this.idOnServer == taskOfType.GetCityWithSpecialTransportBtn())
                {
                    if (IsSpecialTransport)
                    {
                        hasSpecialCargo = true;
                    }
                    isTrainStop = true;
                }

                // Without cargo here, any running salute on this city is stopped.
                if (!hasSpecialCargo)
                {
                    saluteActive = false;
                    StopBang();
                }
            }

			
			if (hasSpecialCargo && !Core.userInfoReset)
			{
                icon = AllStationsInfo.specialCargo;

                #region Quest type
                if (Quests.GetTransportQuestType() == 1 || Quests.GetTransportQuestType() == 6)
                    icon = AllStationsInfo.characterHat;
                if (Quests.GetTransportQuestType() == 2)
                    icon = AllStationsInfo.presentHat;
                if (Quests.GetTransportQuestType() == 3)
                {
                    icon = AllStationsInfo.artistsHat;
                    StartSalute();
                }
                if (Quests.GetTransportQuestType() == 4)
                {
                    icon = AllStationsInfo.valentineHat;
                    StartSalute();
                }
                if (Quests.GetTransportQuestType() == 5)
                {
                    icon = AllStationsInfo.valentineHat;
                    StartSalute();
                }
                #endregion

                stateIcon.renderer.enabled = true;
                stateIcon.renderer.material.mainTexture = icon;
                stateIcon.renderer.material.SetTextureOffset("_MainTex", new Vector2(0f, 0f));
                stateIcon.renderer.material.SetTextureScale("_MainTex", new Vector2(1f, 1f));
                Vector2 scaleStation = new Vector2(1f, 1f);
                // Types 2, 4 and 5 draw the icon at 75% size, and type 2 also moves it 0.07 left
                // and 0.15 deeper.
                if (Quests.GetTransportQuestType() == 2)
                {
                    scaleStation = new Vector2(0.75f, 0.75f);
                }
                if (Quests.GetTransportQuestType() == 4)
                {
                    scaleStation = new Vector2(0.75f, 0.75f);
                }
                if (Quests.GetTransportQuestType() == 5)
                {
                    scaleStation = new Vector2(0.75f, 0.75f);
                }
                stateIcon.transform.localScale = new Vector3(scaleStation.x * icon.width / 100f / myTransform.localScale.x, scaleStation.y * icon.height / 100f / myTransform.localScale.y, 1f);
                iconPosition.x = -stateIcon.transform.position.x + myTransform.position.x + getIconShiftX();
                iconPosition.y = -stateIcon.transform.position.y + iconZOrder;
                iconPosition.z = -stateIcon.transform.position.z + myTransform.position.z + getIconShiftY();
                if (Quests.GetTransportQuestType() == 2)
                {
                    iconPosition.x -= 0.07f;
                    iconPosition.z += 0.15f;
                }
                stateIcon.transform.Translate(iconPosition.x, -iconPosition.z, iconPosition.y);
                if (itFirstAnim)
                {
                    itFirstAnim = false;
                }
                else
                {
                    AnimateStateIcon();
                }
                // The cargo icon takes priority, so the treasurer and full-store icons are
                // skipped.
                return;
			}

			else if( IsSpecialTransport && isTrainStop && !Core.userInfoReset && !Quests.TransportTaskNotification)
			{
				Functions.popupText(Initializer.Localize("SpecialTransportWaitingForTrain"), new Vector3(this.myTransform.position.x, this.myTransform.position.y + 2.6f, this.myTransform.position.z));
				Quests.TransportTaskNotification = true;
                RailWay railWayWithHat = taskOfType.GetSpecialTransportCurrentRoad ();
                if (railWayWithHat != null)
                {
                    Train trainOnRailway = railWayWithHat.GetTrain();
                    if (trainOnRailway != null)
                    {
                        trainOnRailway.WaitingAtCityForCargo = true;
                    }
                }
            }

			#endregion
			if (Core.getTime() - treasurer < (TREASURER_TIME_INT * 60000) || immortalTreasurer)
			{
				if (!hasSpecialCargo)
				{
					icon = AllStationsInfo.tresurer;
					stateIcon.renderer.enabled = true;
					stateIcon.renderer.material.mainTexture = icon;
					stateIcon.renderer.material.SetTextureOffset("_MainTex", new Vector2(0f, 0f));
					stateIcon.renderer.material.SetTextureScale("_MainTex", new Vector2(1f, 1f));
					stateIcon.transform.localScale = new Vector3((float)icon.width / 100f / transform.localScale.x, (float)icon.height / 100f / myTransform.localScale.y, 1f);
					// The treasurer icon ignores the level shifts: it sits 0.65 right (0.1 when
					// immortal) and at the title's depth.
					iconPosition.x = -stateIcon.transform.position.x + myTransform.position.x + ((!immortalTreasurer) ? 0.65f : iconZOrder);
					iconPosition.y = -stateIcon.transform.position.y + iconZOrder + iconZOrder;
					iconPosition.z = -stateIcon.transform.position.z + myTransform.position.z - renderer.material.mainTexture.height * 0.8f / 100f;
					stateIcon.transform.Translate(iconPosition.x, -iconPosition.z, iconPosition.y);
				}
			}
            else if (isStoreFull)
            {
                icon = AllStationsInfo.citysStoreIsFull;
                stateIcon.renderer.enabled = true;
                stateIcon.renderer.material.mainTexture = icon;
                stateIcon.renderer.material.SetTextureOffset("_MainTex", new Vector2(0f, 0f));
                stateIcon.renderer.material.SetTextureScale("_MainTex", new Vector2(1f, 1f));
                stateIcon.transform.localScale = new Vector3((float)icon.width / 100f / transform.localScale.x, (float)icon.height / 100f / myTransform.localScale.y, 1f);
                iconPosition.x = -stateIcon.transform.position.x + myTransform.position.x + getIconShiftX();
                iconPosition.y = -stateIcon.transform.position.y + iconZOrder;
                iconPosition.z = -stateIcon.transform.position.z + myTransform.position.z + getIconShiftY();
                stateIcon.transform.Translate(iconPosition.x, -iconPosition.z, iconPosition.y);
                if (itFirstAnim)
                {
                    itFirstAnim = false;
                }
                else
                {
                    AnimateStateIcon();
                }
            }
		}
		else
		{
			resIcon.renderer.enabled = false;
			textName.GetComponent<SceneText>().Hide();
            if (!isWorking)
            {
                icon = AllStationsInfo.question;
                stateIcon.renderer.enabled = true;
                stateIcon.renderer.material.mainTexture = icon;
                stateIcon.renderer.material.SetTextureOffset("_MainTex", new Vector2(0f, 0f));
                stateIcon.renderer.material.SetTextureScale("_MainTex", new Vector2(1f, 1f));
                stateIcon.transform.localScale = new Vector3((float)icon.width / 100f / transform.localScale.x, (float)icon.height / 100f / transform.localScale.y, 1f);
                iconPosition.x = (-stateIcon.transform.position.x + myTransform.position.x + getIconShiftX());
                iconPosition.y = -stateIcon.transform.position.y + iconZOrder;
                iconPosition.z = (-stateIcon.transform.position.z + myTransform.position.z + getIconShiftY());
                stateIcon.transform.Translate(iconPosition.x, -iconPosition.z, iconPosition.y);
                if (itFirstAnim)
                {
                    itFirstAnim = false;
                }
                else
                {
                    AnimateStateIcon();
                }
            }
			else
			{
				if (specialContractResId == 0)
				{
					stateIcon.renderer.enabled = false;
				}
				resIcon.renderer.enabled = true;
				resIcon.renderer.material.mainTexture = AllStationsInfo.resTexture;
				Rect uvs = Functions.PixelsToUV((Rect)AllStationsInfo.imageNameOfResourse[convers_resource - 1], AllStationsInfo.resTexture);
				resIcon.renderer.material.SetTextureOffset("_MainTex", new Vector2(uvs.x, uvs.y));
				resIcon.renderer.material.SetTextureScale("_MainTex", new Vector2(uvs.width, uvs.height));
				resIcon.transform.localScale = new Vector3(uvs.width * 1024f / 200f / myTransform.localScale.x, uvs.height * 1024f / 200f / myTransform.localScale.y, 1f);
				
				// When an Animation2D is present, the texture holds CountFrame.y rows, so only one
				// row's height is used to place the resource icon.
				float animatedMatMod = 1f;
				Animation2D animation2D = (Animation2D)gameObject.GetComponent("Animation2D");
				if(animation2D != null)
				{
					animatedMatMod = 1f/animation2D.CountFrame.y;
				}
				
				iconPosition.x = -resIcon.transform.position.x + myTransform.position.x + 0.55f;
				iconPosition.y = -resIcon.transform.position.y + iconZOrder + iconZOrder;
                iconPosition.z = -resIcon.transform.position.z + myTransform.position.z - renderer.material.mainTexture.height * animatedMatMod * 0.8f / 100f + titleShift;
				resIcon.transform.Translate(iconPosition.x, -iconPosition.z, iconPosition.y);
                
                touchFRI();
				
                // Remaining minutes, turned into seconds for the countdown text just as in Update.
                double remainingTime = fri.convTime - (time - convers_start) / ((double)60000);    // Remaining minutes
                textName.GetComponent<SceneText>().Show();

                string seconds = Functions.TimeToShortString((int)(60 * remainingTime));
                textName.GetComponent<SceneText>().ResetText(seconds);

                ArrayList sortedFabProd = (ArrayList)AllStationsInfo.factProd[libraryItemName];
				int contractWithPos = 0;
				// Finds the resource whose list position is specialContractResId + 4, so contract
				// 2 looks for position 6. The exclamation shows when a contract is offered and the
				// factory is not producing that resource.
				for (int j = 0; j < sortedFabProd.Count; j++)
				{
					if (((ResourseInfo)sortedFabProd[j]).pos == specialContractResId + 4)
					{
						contractWithPos = ((ResourseInfo)sortedFabProd[j]).typeID;
					}
				}
				if (specialContractResId != 0 && contractWithPos != convers_resource)
				{
					icon = AllStationsInfo.exclamation;
					stateIcon.renderer.enabled = true;
					stateIcon.renderer.material.mainTexture = icon;
					stateIcon.renderer.material.SetTextureOffset("_MainTex", new Vector2(0f, 0f));
					stateIcon.renderer.material.SetTextureScale("_MainTex", new Vector2(1f, 1f));
					stateIcon.transform.localScale = new Vector3((float)icon.width / 100f / myTransform.localScale.x, (float)icon.height / 100f / myTransform.localScale.y, 1f);
					iconPosition.x = -stateIcon.transform.position.x + myTransform.position.x + getIconShiftX();
					iconPosition.y = -stateIcon.transform.position.y + iconZOrder;
					iconPosition.z = -stateIcon.transform.position.z + myTransform.position.z + getIconShiftY();
					stateIcon.transform.Translate(iconPosition.x, -iconPosition.z, iconPosition.y);
                    if (itFirstAnim)
                    {
                        itFirstAnim = false;
                    }
                    else
                    {
                        AnimateStateIcon();
                    }
                }
            }
        }
	}

	/// <summary>
	/// Map and station registration run on every call. The rest runs once: it creates the name
	/// text, the state icon and, for factories, the resource icon from the scene object "question",
	/// then draws the level and icons and starts the bounce timer. Because updateAnim and
	/// updateIcons use those objects, they must be created first.
	/// </summary>
	public void Initialize()
	{
		isRestart = false;
		FogOfWar.setStationMapId(mapId, idOnServer);
		AllStationsInfo.addStation(this);
		if (isInited)
        {
            return;
        }
		isInited = true;
		if (FogOfWar.mapIsOpened(mapId))
		{
			AllStationsInfo.addTypeOpenedStation(AllStationsInfo.getStation(idOnServer).getLibraryName());
		}
		title = Initializer.Localize(nameObj);
		Vector3 offset = default(Vector3);
		offset.x = 0f;
		offset.y = 0f;
		offset.z = 0f;
        origTextNameScale = HelpPointers.Instance.nullTextObj.transform.localScale;
		textName = (GameObject)UnityEngine.Object.Instantiate(HelpPointers.Instance.nullTextObj, offset, Quaternion.identity);
		textName.transform.Rotate(90f, 0f, 180f);
		offset.x = -textName.transform.position.x - myTransform.position.x - ((!isCity) ? 0.24f : iconZOrder);
		offset.y = -textName.transform.position.y - (-0.5f);
		// Factories anchor the hidden countdown text by texture height; cities put the title a
		// fixed 1.2 up. Both add titleShift.
		offset.z = -textName.transform.position.z - myTransform.position.z + ((!isCity) ? (renderer.material.mainTexture.height * 0.8f / 100f) : 1.2f) + titleShift;
		if (!isCity)
		{
			textName.GetComponent<SceneText>().Hide();
			textName.GetComponent<SceneText>().SetTextAnchor(TextAnchor.MiddleLeft);
		}
		else
		{
			textName.GetComponent<SceneText>().ResetText(title);
		}
		textName.transform.Translate(offset.x, offset.z, offset.y);
		textName.transform.parent = myTransform;
		GameObject questionTemplate = GameObject.Find("question");
		stateIcon = (GameObject)UnityEngine.Object.Instantiate(questionTemplate, Vector3.zero, questionTemplate.transform.rotation);
		stateIcon.transform.parent = myTransform;
		stateIcon.renderer.enabled = false;
		if (!isCity)
		{
			resIcon = (GameObject)UnityEngine.Object.Instantiate(questionTemplate, Vector3.zero, questionTemplate.transform.rotation);
			resIcon.transform.parent = myTransform;	
			resIcon.renderer.enabled = false;
		}
		updateAnim();
		updateIcons();
		int stateIconAnimTime = System.Convert.ToInt32(Core.getConstant("TIME_STATE_ICON_ANIM"));
		// The bounce interval is 0.8 T plus a random value within ±0.3 T, so T = 10 gives 5 to 11.
		timer = new Timer(stateIconAnimTime * 0.8f + UnityEngine.Random.Range(0f - stateIconAnimTime * 0.3f, stateIconAnimTime * 0.3f));
		timer.StartTimer();
		scale = myTransform.localScale;
	}

	/// <summary>
	/// Yields once and does nothing; setup is synchronous in Initialize.
	/// </summary>
	public IEnumerator InitializeAsync()
	{
		yield return false;
	}

    /// <summary>
    /// Only cities can be renamed. The new name is drawn and saved at once.
    /// </summary>
    public void setName(string _title)
    {
        if (isCity)
        {
            title = _title;
            textName.GetComponent<SceneText>().ResetText(title);
            saveStationState();
        }
    }

    public string getName()
    {
        return title;
    }

    public string getTypeName()
    {
        return nameObj;
    }

    public string getLibraryName()
    {
        return libraryItemName;
    }

    public int getServerId()
    {
        return idOnServer;
    }

    /// <summary>
    /// Only a connected city reacts. For a train from another city it either ends a quest transport
    /// (SPECIAL_TRANSPORT cargo) or credits the other city's product over the span since the
    /// train's last conv_time. For a train from a factory it credits the train's resource, then
    /// resets the train's timer and saves both.
    /// </summary>
    public void trainVisit(Train _train)
    {
        if (!isConnected)
        {
            return;
        }

        if (isCity)
        {
            Station otherStation;
            if (_train.railWay.station1.idOnServer != idOnServer)
            {
                otherStation = _train.railWay.station1;
            }
            else
            {
                otherStation = _train.railWay.station2;
            }

            double curTime = Core.getTime();
            if (otherStation.isCity)
            {
                // The previous time is kept before conv_time is reset, because updateResCount
                // needs the start of the span.
                double locTime = _train.conv_time;
                _train.conv_time = curTime;
                _train.saveTrainState();
                if (isCity && _train.convers_resource == SPECIAL_TRANSPORT)
                {
                    IsSpecialTransport = false;
                    TaskSignalReceiver.OnSpecialTransportationEnded(_train.GetNearestStationId());
                    if (Quests.GetTransportQuestType() == 3)
                    {
                        TaskData.SetString("lastTimeSpectacle", (Core.getTime() / 1000.0).ToString());
                    }
                }
                else
                {
                    ResGetterForCitys.updateResCount(this, otherStation, _train.railWay, otherStation.convers_resource, curTime, locTime);
                }
            }
            else
            {
                ResGetterForCitys.updateResCount(this, otherStation, _train.railWay, _train.convers_resource, curTime, _train.conv_time);
                _train.conv_time = curTime;
                _train.saveTrainState();
                otherStation.saveStationState();
            }
            TaskSignalReceiver.OnTrainVisit(idOnServer);
        }
    }

    /// <summary>
    /// Loads the train as it leaves a connected station. A city toward a factory empties the train
    /// with addRes(-1). Otherwise the load is the wagon count of this station's current product. If
    /// a quest transport starts on a city-to-city run, the train carries 5 units marked
    /// SPECIAL_TRANSPORT, or the wagon count for quest type 1.
    /// </summary>
    public void trainLeave(Train _train)
    {
        if (!isConnected)
        {
            return;
        }

        Station otherStation = null;

        if (isCity)
        {
            if (_train.railWay.station1.idOnServer != idOnServer)
            {
                otherStation = _train.railWay.station1;
            }
            else
            {
                otherStation = _train.railWay.station2;
            }
            if (!otherStation.isCity)
            { 
                _train.addRes(-1);
                return;
            }
        }

        ArrayList sortedFabricResources = (ArrayList)AllStationsInfo.factProd[getLibraryName()];
        int local_convers_resource = convers_resource;
        int countRes = 0;
        bool itNormalTransportation = false;
        if (otherStation != null)
        {
            if (otherStation.isCity && isCity)
            {
                Task transportationTask = null;
                if (Quests.GetTransportQuestType() == 0)
                {
                    transportationTask = QuestCreator.GetTaskById("TransportationQuest");
                }
                if (Quests.GetTransportQuestType() == 1)
                {
                    transportationTask = QuestCreator.GetTaskById("CharacterMoveQuest");
                }
                if (Quests.GetTransportQuestType() == 2)
                {
                    transportationTask = QuestCreator.GetTaskById("old_GiftMoveQuest");
                }
                if (Quests.GetTransportQuestType() == 3)
                {
                    transportationTask = QuestCreator.GetTaskById("ArtistsMoveQuest");
                }
                if (Quests.GetTransportQuestType() == 4)
                {
                    transportationTask = QuestCreator.GetTaskById("ValentineMoveManQuest");
                }
                if (Quests.GetTransportQuestType() == 5)
                {
                    transportationTask = QuestCreator.GetTaskById("ValentineMoveWomanQuest");
                }
                if (Quests.GetTransportQuestType() == 6)
                {
                    transportationTask = QuestCreator.GetTaskById("VictoryQuest");
                }
                if ((transportationTask != null) || (Quests.GetTransportTaskStartId() != -1))
                {
                    if (!Core.userInfoReset)
                    {
                        int taskStartId = -1;
                        int taskDestId = -1;
                        if (transportationTask != null)
                        {
                            // While a transport is pending (either city flagged, or objName "1"),
                            // the start and destination come from the task's button and
                            // destination cities, but only once a start id is stored. Otherwise
                            // the stored start id and the "TransportationTaskDestId" preference
                            // are used.
                            if (IsSpecialTransport || otherStation.IsSpecialTransport || transportationTask.objName == "1")
                            {
                                if (Quests.GetTransportTaskStartId() != -1)
                                {
                                    taskStartId = transportationTask.GetCityWithSpecialTransportBtn();
                                    taskDestId = transportationTask.GetSpecialTransportDestinationCity();
                                }
                            }
                            else
                            {
                                taskStartId = Quests.GetTransportTaskStartId();
                                taskDestId = PlayerPrefs.GetInt("TransportationTaskDestId", -1);
                            }
                        }
                        else
                        {
                            taskStartId = Quests.GetTransportTaskStartId();
                            taskDestId = PlayerPrefs.GetInt("TransportationTaskDestId", -1);
                        }
                        if (_train.GetNearestStationId() == taskStartId)
                        {
                            int taskDestIdLocal;
                            if (taskStartId == idOnServer)
                            {
                                taskDestIdLocal = otherStation.idOnServer;
                            }
                            else
                            {
                                taskDestIdLocal = idOnServer;
                            }
                            // A transport starts only when the train leaves from the start city
                            // and this run's far end is the expected destination. The flag named
                            // itNormalTransportation is true only in that case.
                            if (taskDestIdLocal == taskDestId)
                            {
                                IsSpecialTransport = false;
                                TaskSignalReceiver.OnSpecialTransportationStarted(taskStartId, taskDestIdLocal);
                                itNormalTransportation = true;
                            }

                            updateIcons();
                        }
                    }
                }
            }
        }

        if (!itNormalTransportation || (itNormalTransportation && (Quests.GetTransportQuestType() == 1)))
        {
            for (int i = 0; i < sortedFabricResources.Count; i++)
            {
                if (((ResourseInfo)sortedFabricResources[i]).typeID == local_convers_resource)
                {
                    countRes = ((ResourseInfo)sortedFabricResources[i]).wagon;
                }
            }
        }
        else
        {
            countRes = 5;
        }
        _train.addRes(countRes);
        if (!itNormalTransportation)
        {
            _train.convers_resource = local_convers_resource;
        }
        else
        {
            _train.convers_resource = SPECIAL_TRANSPORT;
        }
    }

    /// <summary>
    /// Sells every stored resource without per-entry removal, so the table is not changed while
    /// being enumerated, then clears it once and saves.
    /// </summary>
    public void sellAllResInCity()
    {
        foreach (DictionaryEntry res in resInCity)
        {
            sellRes((int)res.Key, (float)res.Value, false);
        }
        resInCity.Clear();
        updateIcons();
        saveStationState();
    }

    /// <summary>
    /// Returns a copy, so callers cannot change the stored amounts.
    /// </summary>
    public ArrayHashtable getResInCity()
    {
        return (ArrayHashtable)resInCity.Clone();
    }

    public int[] sellRes(int resId, float countRes, bool needToRemove)
    {
        return sellRes(resId, countRes, 1, needToRemove);
    }

    /// <summary>
    /// Pays out money and experience for goods sold at this city, and returns {money, xp}, or {0,
    /// 0} in friend-visit mode. Ids under 5 are priced as this station's. Others use the
    /// neighbouring station whose product list contains the id, the last match winning.
    /// needToRemove also takes the goods from storage.
    /// </summary>
    public int[] sellRes(int resId, float countRes, float price, bool needToRemove)
    {
		if (Core.userInfoReset)
		{
			int[] result = {0, 0};
			return result;
		}
        Station fromStation = null;
        if (resId < 5)
        {
            fromStation = this;
        }
        else
        {
            for (int i = 0; i < railWays.Count; i++)
            {
                RailWay locRailway = (RailWay)railWays[i];
                Station otherStation;
                if (locRailway.station1.idOnServer != idOnServer)
                {
                    otherStation = locRailway.station1;
                }
                else
                {
                    otherStation = locRailway.station2;
                }
                string statLibName = otherStation.getLibraryName();
                ArrayList curFabRess = (ArrayList)AllStationsInfo.factProd[statLibName];
                for (int j = 0; j < curFabRess.Count; j++)
                {
                    ResourseInfo curResInfo = (ResourseInfo)curFabRess[j];
                    if (curResInfo.typeID == resId)
                    {
                        fromStation = otherStation;
                    }
                }
            }
        }
        touchFRI();
        float decorationSellBonus = Decorations.GetTotalBonusOnResource(resId) / 100f;
        float priceBonusOnResource = (1 + CollectionController.GetPriceBonusOnResource(resId, idOnServer) / 100f);

		if (fri != null)
        {
            fri = new FullResInfo(resId, fromStation);
        }
        // Money is price times count times cost over twice convTime, plus the decoration percent,
        // rounded up, then times the resource, shop, townhall and boost factors and truncated.
        // Price 1, count 10, cost 60, convTime 30 gives 10, then 11 with 10% decoration, then 11 ×
        // 1.2 × 1.1 = 14.52, so 14.
        float count = price * countRes * fri.cost / (2 * fri.convTime);
        count += count * decorationSellBonus;
        float fullXP = price * countRes * fri.fullExp / (2 * fri.convTime);
        fullXP += fullXP * decorationSellBonus;
        int ceilingCount = Mathf.CeilToInt(count);
        int ceilingXP = Mathf.CeilToInt(fullXP);
        Hashtable shopInfo = Core.getShopInfo();
        Hashtable shops = (Hashtable)shopInfo["shops"];
        Hashtable sty = (Hashtable)shops["1"];
        Hashtable store = (Hashtable)sty[shopLevel.ToString()];
        float shopMultiplier = (float)(1.0 + (double)System.Convert.ToInt32((string)store["bonus"]) / 100.0);

        Hashtable sty2 = (Hashtable)shops["3"];
        Hashtable store2 = (Hashtable)sty2[academyLevel.ToString()];
        float academyMultiplier = (float)(1.0 + (double)System.Convert.ToInt32((string)store2["bonus"]) / 100.0);

        Hashtable sty3 = (Hashtable)shops["4"];
        Hashtable store3 = (Hashtable)sty3[townhallLevel.ToString()];
        float townhallMultiplier = (float)(1.0 + (double)System.Convert.ToInt32((string)store3["bonus"]) / 100.0);

        float monMulByConsumable = BoostController.getCurrentMonFactor();

        ceilingCount = (int)(ceilingCount * priceBonusOnResource * shopMultiplier * townhallMultiplier * monMulByConsumable);
        Core.addMoney(ceilingCount, 800 + resId);
        // Experience uses the academy, townhall and experience-boost factors, and is not granted
        // when TaskController.ControllerState is 3.
        ceilingXP = (int)(ceilingXP * academyMultiplier * townhallMultiplier * BoostController.getCurrentExpFactor());
        if (TaskController.ControllerState != 3)
        {
            Core.addExp(ceilingXP, 800 + resId);
        }

		if (fri != null)
		{
		    Forex.OnSellResource(fri, countRes);
		}
        if (needToRemove)
        {
            removeRes(resId, countRes);
        }
        // The task signal gets count times CAPACITY_CONST, rounded and at least 1.
        float CAPACITY_CONST = Core.getConstant("CAPACITY_CONST");
        float xp = countRes * CAPACITY_CONST;
        if (xp < 1f)
        {
            xp = 1f;
        }
        else
        {
            xp = Mathf.Round(xp);
        }
        TaskSignalReceiver.OnResourceSold(resId, (int)xp * 1, idOnServer);
        updateIcons();
        // While the treasurer sells automatically, totals are summed for one delayed star burst in
        // Update instead of per sale.
        if (IsTreasurerActive() && isResGetterForCityAllredyWorked && !Core.userInfoReset)
        {
            accumMoney += ceilingCount;
            accumExp += ceilingXP;
            if (accumStart == 0)
            {
                accumStart = Core.getTime();
            }
        }
        int[] res = {ceilingCount, ceilingXP };
        return res;
    }

    /// <summary>
    /// Same money formula as sellRes, priced as this station's own resource, but with no
    /// experience, no removal from storage and no return value. The task signal gets the raw count,
    /// truncated.
    /// </summary>
    public void SellResForSkipper(int resId, float countRes)
    {
        float priceRate = 1;
        Station fromStation = this;
        touchFRI();
        float decorationSellBonus = Decorations.GetTotalBonusOnResource(resId) / 100f;
        float priceBonusOnResource = (1 + CollectionController.GetPriceBonusOnResource(resId, idOnServer) / 100f);
        if (fri != null)
        {
            fri = new FullResInfo(resId, fromStation);
        }
        float count = priceRate * countRes * fri.cost / (2 * fri.convTime);
        count += count * decorationSellBonus;
        float fullXP = priceRate * countRes * fri.fullExp / (2 * fri.convTime);
        fullXP += fullXP * decorationSellBonus;
        int ceilingCount = Mathf.CeilToInt(count);
        Hashtable shopInfo = Core.getShopInfo();
        Hashtable shops = (Hashtable)shopInfo["shops"];
        Hashtable sty = (Hashtable)shops["1"];
        Hashtable store = (Hashtable)sty[shopLevel.ToString()];
        float shopMultiplier = (float)(1.0 + (double)System.Convert.ToInt32((string)store["bonus"]) / 100.0);

        Hashtable sty3 = (Hashtable)shops["4"];
        Hashtable store3 = (Hashtable)sty3[townhallLevel.ToString()];
        float townhallMultiplier = (float)(1.0 + (double)System.Convert.ToInt32((string)store3["bonus"]) / 100.0);

        float monMulByConsumable = BoostController.getCurrentMonFactor();

        ceilingCount = (int)(ceilingCount * priceBonusOnResource * shopMultiplier * townhallMultiplier * monMulByConsumable);
        Core.addMoney(ceilingCount, 800 + resId);
        TaskSignalReceiver.OnResourceSold(resId, (int)(countRes * 1), idOnServer);
    }

    /// <summary>
    /// Subtracts the amount and keeps the entry only if more than 0.1 remains: 5 minus 4.95 drops
    /// the entry. Missing ids are ignored.
    /// </summary>
    void removeRes(int resId, float countRemovedRes)
    {
        if (!resInCity.Contains(resId))
        {
            return;
        }
        float calculatedRes = (float)resInCity[resId] - countRemovedRes;
        resInCity.Remove(resId);
        if (calculatedRes > 0.1f)
        {
            resInCity.Add(resId, calculatedRes);
        }
        saveStationState();
        updateIcons();
    }

    public bool DoHaveAirship()
	{
		return (airship_level == 3) || (airship_level == 1);
	}

    public bool IsFortuneActive()
    {
        return (airship_level == 3) || (airship_level == 2);
    }

	public bool IsTreasurerActive()
	{
		return Core.getTime() - treasurer < (TREASURER_TIME_INT * 60000) || immortalTreasurer;
	}

	public bool DoesContainSpecificResource(int resId)
	{
		if (isCity)
			return resInCity.Contains(resId);
		else
			return false;
	}

    /// <summary>
    /// Capacity is the store "bonus" for the current storeLevel, plus 5% for each promo key naming
    /// this city, rounded up, then times 1.5 if collection 5 is used, truncated. Base 100 with two
    /// keys gives 110, then 165.
    /// </summary>
    public float getMaxCountRes()
    {
        Hashtable shopInfo = Core.getShopInfo();
        Hashtable shops = (Hashtable)shopInfo["shops"];
        Hashtable sty = (Hashtable)shops["2"];
        Hashtable store = (Hashtable)sty[storeLevel.ToString()];
        int countResMax = System.Convert.ToInt32((string)store["bonus"]);

        float storageBonusMultiplier = 1.0f;

        if (PromoActions.OnGetCityForBonus("BonusCityKey_1") == idOnServer)
            storageBonusMultiplier += 0.05f;
        if (PromoActions.OnGetCityForBonus("BonusCityKey_2") == idOnServer)
            storageBonusMultiplier += 0.05f;
        if (PromoActions.OnGetCityForBonus("BonusCityKey_3") == idOnServer)
            storageBonusMultiplier += 0.05f;

        if (storageBonusMultiplier > 1.0f)
            countResMax = (int)System.Math.Ceiling(countResMax * storageBonusMultiplier);

        if (DataServerCS.isCollectionUsed(5))
        {
            countResMax = (int)(countResMax * 1.5f);
        }

        return countResMax;
    }

    public void addRes(int resId, float countAddedRes)
    {
        addRes(resId, countAddedRes, false);
    }

	/// <summary>
	/// Without an active treasurer, it caps the addition at the remaining capacity unless
	/// noMaxResLimit, stores it if above 0.01, notifies an open dialog for this city and saves.
	/// With 90 stored, capacity 100 and 15 added, only 10 is stored. With the treasurer active, the
	/// trader runs and the goods are sold at once.
	/// </summary>
	public void addRes(int resId, float countAddedRes, bool noMaxResLimit)
	{
        if (!(Core.getTime() - treasurer < (TREASURER_TIME_INT * 60000)) && (immortalTreasurer == false))
        {
            float lastCountRes = 0.0f;
            foreach (DictionaryEntry res in resInCity)
            {
                lastCountRes += (float)res.Value;
            }

            float countResMax = getMaxCountRes();

            if (!noMaxResLimit && (lastCountRes + countAddedRes) > countResMax)
            {
                countAddedRes -= lastCountRes + countAddedRes - countResMax;
                updateIcons();
            }

            if (countAddedRes > 0.01f)
            {
                if (resInCity.Contains(resId))
                {
                    float saveCountAddedRes = (float)resInCity[resId] + countAddedRes;
                    resInCity[resId] = saveCountAddedRes;
                }
                else
                {
                    resInCity.Add(resId, countAddedRes);
                }

                UICityDialog localCityDialog = DialogController.GetDialogByType<UICityDialog>();
                if (localCityDialog != null && localCityDialog.city == this)
                    localCityDialog.NotifyResourceAdded(new System.Collections.DictionaryEntry(resId, countAddedRes));
            }
            saveStationState();
        }
        else
        {
            traderWork(Core.getTime());
            sellRes(resId, countAddedRes, false);
        }

        updateIcons();
    }

    public ArrayList getFabricResources()
    {
        return (ArrayList)AllStationsInfo.factProd[libraryItemName];
    }

    /// <summary>
    /// Starts producing the resource at list index idRes. In the tutorial only the "setConverse"
    /// task's resource is accepted, and it advances the task. Trains' timers are reset so credit
    /// starts now. For positions under 5 the contract-offer interval starts: twice
    /// SPECIAL_CONTRACT_TIME for ordinary resources, and for listed special resources 30 at
    /// position 0, otherwise 30 times a random factor between 1 and 4.
    /// </summary>
    public void setClickedOnRes(int idRes)
    {
        ArrayList sortedFabProd = (ArrayList)AllStationsInfo.factProd[libraryItemName];
        if (TaskController.IsTutorial())
        {
            if (TaskController.GetTaskName() == "setConverse")
            {
                if (((ResourseInfo)sortedFabProd[idRes]).typeID - 1 == 81)
                {
                    ArrowController.ShowArrowOnRes(false);
                    ArrowController.ShowArrowOnOk(true);
                    TaskController.GetCurrentTask().localState = 2;
                }
                else
                {
                    return;
                }
            }
            else
            {
                return;
            }
        }
        TaskSignalReceiver.OnContractLaunched(((ResourseInfo)sortedFabProd[idRes]).typeID - 1, idRes);
        Forex.OnContractLaunched(((ResourseInfo)sortedFabProd[idRes]).typeID);
        convers_resource = ((ResourseInfo)sortedFabProd[idRes]).typeID;
        lastConversResource = convers_resource;
        convers_start = Core.getTime();
        dropConvTimeAllTrains();
        if (((ResourseInfo)sortedFabProd[idRes]).pos < 5)
        {
            int curSpecialContract = ((ResourseInfo)sortedFabProd[idRes]).pos + 1;
            int special_contract_time = System.Convert.ToInt32(Core.getConstant("SPECIAL_CONTRACT_TIME_" + curSpecialContract));
            bool isSpecialFirst = false;
            if (QuestCreator.specialContractIds.Contains(((ResourseInfo)sortedFabProd[idRes]).typeID))
            {
                isSpecialFirst = true;
            }
            if (!isSpecialFirst)
            {
                timerSpecialContractInterval.StartTimer(special_contract_time * 2, false);
            }
            else
            {
                float forcedInterval = 30f;
                if (((ResourseInfo)sortedFabProd[idRes]).pos != 0)
                {
                    float forcedIntervalMul = UnityEngine.Random.Range(1f, 4f);
                    if (forcedIntervalMul <= 0f || forcedIntervalMul > 4f)
                    {
                        forcedIntervalMul = 1f;
                    }
                    forcedInterval = forcedInterval * forcedIntervalMul;
                }
                timerSpecialContractInterval.StartTimer(forcedInterval, false);
            }
        }
        updateIcons();
        saveStationState();
    }

    /// <summary>
    /// Starts production of a resource by its type id directly, without the list lookup or the
    /// contract-offer timer.
    /// </summary>
    public void InternalClickedOnSpecialRes(int contractId)
    {
        TaskSignalReceiver.OnContractLaunched(contractId - 1, 0);
        Forex.OnContractLaunched(contractId);
        convers_resource = contractId;
        lastConversResource = convers_resource;
        convers_start = Core.getTime();
        dropConvTimeAllTrains();
        updateIcons();
        saveStationState();
    }

    /// <summary>
    /// Restarts the last product on factories when its id is above 3. Only the first ten list
    /// entries are searched, so the list must hold at least ten. The timer setup matches
    /// setClickedOnRes.
    /// </summary>
    public void RestartLastRes()
    {
        if (lastConversResource > 3 && !isCity)
        {
            ArrayList sortedFabProd = (ArrayList)AllStationsInfo.factProd[libraryItemName];
            int idRes = -1;
            for (int i = 0; i < 10; ++i)
            {
                if (((ResourseInfo)sortedFabProd[i]).typeID == lastConversResource)
                {
                    idRes = i;
                }
            }
            if (idRes > -1)
            {
                TaskSignalReceiver.OnContractLaunched(((ResourseInfo)sortedFabProd[idRes]).typeID - 1, idRes);
                Forex.OnContractLaunched(((ResourseInfo)sortedFabProd[idRes]).typeID);
                convers_resource = ((ResourseInfo)sortedFabProd[idRes]).typeID;
                lastConversResource = convers_resource;
                convers_start = Core.getTime();
                dropConvTimeAllTrains();
                if (((ResourseInfo)sortedFabProd[idRes]).pos < 5)
                {
                    int curSpecialContract = ((ResourseInfo)sortedFabProd[idRes]).pos + 1;
                    int special_contract_time = System.Convert.ToInt32(Core.getConstant("SPECIAL_CONTRACT_TIME_" + curSpecialContract));
                    bool isSpecialFirst = false;
                    if (QuestCreator.specialContractIds.Contains(((ResourseInfo)sortedFabProd[idRes]).typeID))
                    {
                        isSpecialFirst = true;
                    }
                    if (!isSpecialFirst)
                    {
                        timerSpecialContractInterval.StartTimer(special_contract_time * 2, false);
                    }
                    else
                    {
                        float forcedInterval = 30f;
                        if (((ResourseInfo)sortedFabProd[idRes]).pos != 0)
                        {
                            float forcedIntervalMul = UnityEngine.Random.Range(1f, 4f);
                            if (forcedIntervalMul <= 0f || forcedIntervalMul > 4f)
                            {
                                forcedIntervalMul = 1f;
                            }
                            forcedInterval = forcedInterval * forcedIntervalMul;
                        }
                        timerSpecialContractInterval.StartTimer(forcedInterval, false);
                    }
                }
                updateIcons();
                saveStationState();
            }
        }
    }

    /// <summary>
    /// Sends the station record, unless in friend-visit mode or before the scene is ready. The
    /// server reads it by position, so the order must not change. idOnServer appears twice, a
    /// default-named title is sent as "null", and one slot is a fixed 0.
    /// </summary>
    public void saveStationState()
    {
        if (Core.userInfoReset || !SceneLoader.isInited)
            return;

        ArrayList info = new ArrayList();
        info.Add(idOnServer);
        if (title == Initializer.Localize(nameObj))
        {
            info.Add("null");
        }
        else
        {
            info.Add(title);
        }

        info.Add(idOnServer);
        if (isCity)
        {
            info.Add(1);
        }
        else
        {
            info.Add(0);
        }

        info.Add(shopLevel);
        info.Add(storeLevel);
        info.Add(academyLevel);
        info.Add(townhallLevel);
        info.Add(convers_start);
        info.Add(resources_opened);
        info.Add(convers_resource);
        info.Add(last_store);
        info.Add(0);
        info.Add(friendid);
        info.Add(airship_level);
        info.Add(airship_time);
        info.Add(airship_friend);
        info.Add(treasurer);
        info.Add(lastConversResource);
        info.Add(airship_resource);
        if (airship_friend_resource != null)
        {
            info.Add(airship_friend_resource);
        }
        else
        {
            info.Add(string.Empty);
        }

        info.Add(resInCity.ToHashtable());

        info.Add(immortalTreasurer);
		
        info.Add(trader);
        info.Add(traderLastWorkingTime);
        info.Add(resForTrader);
        info.Add(immortalTrader);
		DataServerCS.setStationState(info);
    }

    /// <summary>
    /// Keeps a city's own product in step with its tier (resource 1, 2 or 3 for tiers 1, 2 and 3 or
    /// more), switching only when it is 0, is 1 at tier 2, or is 2 at tier 3 or more. A tier-3 city
    /// still on 1 matches none of these and keeps 1.
    /// </summary>
    public void updateResDevelop()
    {
        if (convers_resource == 0 || (convers_resource == 1 && getLevel() == 2) || (convers_resource == 2 && getLevel() >= 3))
        {
            convers_start = Core.getTime();
            dropConvTimeAllTrains();
            convers_resource = 1;
            if (getLevel() > 2)
            {
                convers_resource = 3;
            }
            else if (getLevel() > 1)
            {
                convers_resource = 2;
            }
            saveStationState();
        }
    }

    /// <summary>
    /// Resets every train on this station's railways to now, so resource credit restarts from the
    /// moment production changed.
    /// </summary>
    void dropConvTimeAllTrains()
    {
        double curTime = Core.getTime();
        foreach (RailWay rws in railWays)
        {
            Train tr = rws.GetTrain();
            if (tr != null)
            {
                tr.conv_time = curTime;
                tr.saveTrainState();
            }
        }
    }

    /// <summary>
    /// Finds the current transport task. If it is already at its final value with objName "1" (or,
    /// for "VictoryQuest", at its first local step's last value), it reports delivery. Otherwise it
    /// marks the transport pending, stores the start and destination cities, publishes the change
    /// and checks for a delivery train. Icons are refreshed and the station saved in every case.
    /// </summary>
    public void StartSpecialTransportation()
    {
        Task tempTask = null;
        if (Quests.GetTransportQuestType() == 0)
        {
            tempTask = QuestCreator.GetTaskById("TransportationQuest");
        }
        if (Quests.GetTransportQuestType() == 1)
        {
            tempTask = QuestCreator.GetTaskById("CharacterMoveQuest");
        }
        if (Quests.GetTransportQuestType() == 2)
        {
            tempTask = QuestCreator.GetTaskById("old_GiftMoveQuest");
        }
        if (Quests.GetTransportQuestType() == 3)
        {
            tempTask = QuestCreator.GetTaskById("ArtistsMoveQuest");
        }
        if (Quests.GetTransportQuestType() == 4)
        {
            tempTask = QuestCreator.GetTaskById("ValentineMoveManQuest");
        }
        if (Quests.GetTransportQuestType() == 5)
        {
            tempTask = QuestCreator.GetTaskById("ValentineMoveWomanQuest");
        }
        if (Quests.GetTransportQuestType() == 6)
        {
            tempTask = QuestCreator.GetTaskById("VictoryQuest");
        }
        if (tempTask != null)
        {
            if (((tempTask.currentValToComplete == tempTask.localValsToComplete[0] - 1) && (tempTask.DailyId == "VictoryQuest") ||
                (tempTask.currentValToComplete == tempTask.valToComplete - 1)) && (tempTask.objName == "1"))			
            {
                TaskSignalReceiver.OnTransportResourceSold(idOnServer);
            }
            else
            {
                convers_start = Core.getTime();
                dropConvTimeAllTrains();
                IsSpecialTransport = true;
                tempTask.objName = "1";
                Quests.SetTransportTaskStartId(tempTask.GetCityWithSpecialTransportBtn());
                Quests.SetCharacterMoveDestId(tempTask.GetSpecialTransportDestinationCity());
                QuestCreator.OnTaskUpdated(tempTask);
                StartCoroutine(CheckTrainForSpecialTransportation(tempTask));
            }
        }
        updateIcons();
        saveStationState();
    }

    /// <summary>
    /// After two seconds, looks for a railway from this station to the destination city that has no
    /// train. For the first one found, it places an owned train of the type returned by
    /// RailwayInfo.GetLastUnlockedTrainForRailway, or offers to buy one when none is owned. If
    /// every such railway has a train, nothing happens.
    /// </summary>
    public IEnumerator CheckTrainForSpecialTransportation(Task specialTransportTask)
    {
        yield return new WaitForSeconds(2f);

        bool haveDeliveryTrain = true;
        RailWay transportRailWay = null;
        int destCity = specialTransportTask.GetSpecialTransportDestinationCity();
        for (int i = 0; i < railWays.Count; ++i)
        {
            RailWay locRailWay = (RailWay)railWays[i];
            if (locRailWay.station1.idOnServer == destCity || locRailWay.station2.idOnServer == destCity)
            {
                Train train = locRailWay.GetTrain();
                if (train == null)
                {
                    haveDeliveryTrain = false;
                    transportRailWay = locRailWay;
                    break;
                }
            }
        }

        if (!haveDeliveryTrain && transportRailWay != null)
        {
            int newTrainId = RailwayInfo.GetLastUnlockedTrainForRailway(transportRailWay);
            int trainCount = GameInfo.GetTrainCountById(newTrainId);
            if (trainCount == 0)
            {
                DialogController.ShowBuySellTrainDialog(newTrainId, this, transportRailWay, true, SPECIAL_TRANSPORT);
            }
            else
            {
                RailwayInfo.SetTrainFromStoreOnRailwayByType(newTrainId, transportRailWay);
            }

        }
    }

    public void OnUpdateSpecialContract()
    {
        StartCoroutine(UpdatingSpecialContract(true));
    }

    public void OnUpdateSpecialContract(bool showArrow)
    {
        StartCoroutine(UpdatingSpecialContract(showArrow));
    }

    /// <summary>
    /// After half a second it may move the camera and arrow to station 4, or to the running
    /// tutorial task's station, setting that task's local state to 5, and then rolls for a contract
    /// offer.
    /// </summary>
    public IEnumerator UpdatingSpecialContract(bool showArrow)
    {
        yield return new WaitForSeconds(0.5f);

        if (showArrow)
        {
            TaskCamera.MoveToStation(4, false);
            ArrowController.MoveArrowOnStation(4);
        }
        if (TaskController.CheckTaskName("runSpecialContract"))
        {
            Task tsk = TaskController.GetTask("runSpecialContract");
            if (tsk != null)
            {
                ArrowController.MoveArrowOnStation(tsk.stationId);
                TaskCamera.MoveToStation(tsk.stationId, false);
                tsk.localState = 5;
            }
        }
        updateSpecialContract();
    }

    /// <summary>
    /// Rolls for a special-contract offer on the current product when its 1-based position is 1 to
    /// 5. The chance constant grows by decoration 101's percent: 20 with 50% gives 30. Listed
    /// special resources, and station 4's first contract in tutorial state 5, always win; the
    /// latter also stretches the time by 100. Without contract visibility the chance is 0.
    /// </summary>
    void updateSpecialContract()
    {
        if (convers_resource == 0)
        {
            return;
        }
        ArrayList sortedFabProd = (ArrayList)AllStationsInfo.factProd[libraryItemName];
        int pos = 0;
        int specialContractIndex = -1;
        for (int i = 0; i < sortedFabProd.Count; i++)
        {
            if (((ResourseInfo)sortedFabProd[i]).typeID == convers_resource)
            {
                pos = ((ResourseInfo)sortedFabProd[i]).pos + 1;
                specialContractIndex = i;
            }
        }
        if (pos >= 1 && pos <= 5)
        {
            int decoPos = Decorations.GetIndexById(101U);
            int specialLocateBonusPercent = GameInfo.GetDecorationCountByIdForSelf(101U) * System.Convert.ToInt32(Decorations.bonuses[decoPos].ToString());
            int chance = (int)(System.Convert.ToInt32(Core.getConstant("SPECIAL_CONTRACT_CHANCE_" + pos)) * (1 + specialLocateBonusPercent / 100f));
            int time = System.Convert.ToInt32(Core.getConstant("SPECIAL_CONTRACT_TIME_" + pos));
            float timeDiv = 1f;
            if (TaskController.canSeeSpecialContracts == 0)
            {
                chance = 0;
            }
            else
            {
                if (TaskController.CheckTaskName("runSpecialContract") && idOnServer == 4 && pos == 1)
                {
                    Task firstSpecialContractTask = TaskController.GetTask("runSpecialContract");
                    if (firstSpecialContractTask != null && firstSpecialContractTask.localState == 5)
                    {
                        chance = 100;
                        timeDiv = 100f;
                    }
                }

                if (specialContractIndex != -1)
                {
                    if (QuestCreator.specialContractIds.Contains(((ResourseInfo)sortedFabProd[specialContractIndex]).typeID))
                    {
                        chance = 100;
                    }
                }
            }

            if (UnityEngine.Random.Range(0f, 1f) < chance / 100f)
            {
                specialContractResId = pos;
                timerSpecialContractTime.StartTimer(time * timeDiv, true);
            }
        }
    }

    /// <summary>
    /// At the city, the airship sits slightly offset from the station with start time 0. Otherwise
    /// it spawns away from the map with the saved airship_time. Either way it becomes a child of
    /// the station.
    /// </summary>
    public void InitAirship(bool atCity)
    {
        if (atCity == true)
        {
            GameObject localAirship = (GameObject)UnityEngine.Object.Instantiate(AirshipPrefab, myTransform.position, myTransform.rotation);
            localAirship.transform.localPosition = new Vector3(localAirship.transform.position.x-0.3f, localAirship.transform.position.y-airshipZOrder, localAirship.transform.position.z - 0.9f);
            localAirship.transform.parent = this.myTransform;
            AirshipObj = localAirship;
            AirshipObj.GetComponent<AirshipScript>().setStartTime(0);
        }
        else
        {
            GameObject localAirship = (GameObject)UnityEngine.Object.Instantiate(AirshipPrefab, new Vector3(15, 15, 15), this.transform.rotation);
            localAirship.transform.parent = this.myTransform;
            AirshipObj = localAirship;
            AirshipObj.GetComponent<AirshipScript>().setStartTime(airship_time);
        }
    }

    /// <summary>
    /// Launches the airship and saves the launch second, so a reload restores it in flight.
    /// </summary>
    public void FlyAirship()
    {
        AirshipScript AirshipScrp = AirshipObj.GetComponent<AirshipScript>();
        AirshipScrp.fly = true;
        AirshipScrp.setStartTime((int)(Core.getTime() / 1000.0));
        airship_time = (int)(Core.getTime() / 1000.0);
        saveStationState();
    }

    /// <summary>
    /// Loads saved state from the server table, where values are strings. Building levels are
    /// clamped to 7, and a "scrooge" of "null" means no treasurer. Cities load stored goods
    /// (skipping id 0) and optional trader fields; a working factory restarts its contract interval
    /// at half the constant. Then it registers, marks the station connected, caches its scale,
    /// draws its icons and spawns an airship for levels 1 or 3.
    /// </summary>
    public void connectWithParam(Hashtable param)
    {
        if ((string)param["title"] != "null")
        {
            title = (string)param["title"];
            textName.GetComponent<SceneText>().ResetText(title);
        }
        idOnServer = System.Convert.ToInt32((string)param["parentid"]);
        int isCityInt = System.Convert.ToInt32((string)param["iscity"]);
        isCity = isCityInt == 1;
        shopLevel = System.Math.Min(System.Convert.ToInt32((string)param["shop_level"]), 7);
        storeLevel = System.Math.Min(System.Convert.ToInt32((string)param["depot_level"]), 7);
        academyLevel = System.Math.Min(System.Convert.ToInt32((string)param["academy_level"]), 7);
        townhallLevel = System.Math.Min(System.Convert.ToInt32((string)param["townhall_level"]), 7);
        convers_start = System.Convert.ToDouble((string)param["convers_start"]);
        for (int i = 0; i < ((ArrayList)param["resources_opened"]).Count; i++)
        {
            resources_opened.Add(System.Convert.ToInt32(((ArrayList)param["resources_opened"])[i].ToString()));
        }
        convers_resource = System.Convert.ToInt32((string)param["convers_resource"]);
        last_store = System.Convert.ToInt32((string)param["last_store"]);
        conv_time = Core.getTime();
        if (param.Contains("conv_time"))
        {
            conv_time = System.Convert.ToDouble((string)param["conv_time"]);
        }
        friendid = (string)param["friendid"];
        airship_level = System.Convert.ToInt32((string)param["airship_level"]);
        airship_time = System.Convert.ToInt32((string)param["airship_time"]);
        airship_friend = (string)param["airship_friend"];
        if ((string)param["scrooge"] == "null")
        {
            treasurer = 0.0;
        }
        else
        {
            treasurer = System.Convert.ToDouble((string)param["scrooge"]);
        }
        lastConversResource = System.Convert.ToInt32((string)param["lastConversResource"]);
        airship_resource = System.Convert.ToInt32((string)param["airship_resource"]);
        airship_friend_resource = (string)param["airship_friend_resource"];
        updateAnim();
        if (isCity)
        {
            updateResDevelop();
            foreach (DictionaryEntry res in (Hashtable)param["resourse"])
            {
                int resId = System.Convert.ToInt32(res.Key);
                float countRes = (float)System.Convert.ToDouble(res.Value);
                if (resId != 0)
                {
                    resInCity[resId] = countRes;
                }
            }

            if (param.Contains("immortalTreasurer"))
            {
                immortalTreasurer = System.Convert.ToBoolean(param["immortalTreasurer"].ToString());
            }
			
			if (param.Contains("trader"))
			{
				trader = System.Convert.ToDouble(param["trader"].ToString());
			}
			
			if (param.Contains("traderLastWorkingTime"))
			{
				traderLastWorkingTime = System.Convert.ToDouble(param["traderLastWorkingTime"].ToString());
			}
			
			if (param.Contains("resForTrader"))
			{
				resForTrader = System.Convert.ToInt32(param["resForTrader"].ToString());
			}
			
			if (param.Contains("immortalTrader"))
			{
				immortalTrader = System.Convert.ToBoolean(param["immortalTrader"].ToString());
			}
		}
        else if (isWorking && !Core.userInfoReset)
        {
            ArrayList sortedFabProd = (ArrayList)AllStationsInfo.factProd[libraryItemName];
            int idRes = -1;
            for (int i = 0; i < sortedFabProd.Count; ++i)
            {
                if (((ResourseInfo)sortedFabProd[i]).typeID == convers_resource)
                {
                    idRes = i;
                }
            }
            if (((ResourseInfo)sortedFabProd[idRes]).pos < 5)
            {
                int curSpecialContract = ((ResourseInfo)sortedFabProd[idRes]).pos + 1;
                int special_contract_time = System.Convert.ToInt32(Core.getConstant("SPECIAL_CONTRACT_TIME_" + curSpecialContract));
                bool isSpecialFirst = false;
                if (QuestCreator.specialContractIds.Contains(((ResourseInfo)sortedFabProd[idRes]).typeID))
                {
                    isSpecialFirst = true;
                }
                if (!isSpecialFirst)
                {
                    timerSpecialContractInterval.StartTimer(special_contract_time / 2f, false);
                }
                else
                {
                    float forcedInterval = 30f;
                    if (((ResourseInfo)sortedFabProd[idRes]).pos != 0)
                    {
                        float forcedIntervalMul = UnityEngine.Random.Range(1f, 4f);
                        if (forcedIntervalMul <= 0f || forcedIntervalMul > 4f)
                        {
                            forcedIntervalMul = 1f;
                        }
                        forcedInterval = forcedInterval * forcedIntervalMul;
                    }
                    timerSpecialContractInterval.StartTimer(forcedInterval, false);
                }
            }
        }
        if (isCity)
        {
            idOnClient = AllStationsInfo.addCity(this);
        }
        else
        {
            idOnClient = AllStationsInfo.addFabric(this);
        }
        isConnected = true;
        scale = transform.localScale;
        updateIcons();
        if ((airship_level == 1) || (airship_level == 3))
        {
            InitAirship(airship_time == 0);
        }
    }

    /// <summary>
    /// A second connection only reports to the task system. A first connection registers the
    /// station and resets it to starter values: positions 1 and 2 open, buildings at 1 and
    /// production starting now. It then tells the server, sets a city's own product, shows the
    /// connection dialog outside the tutorial, saves, and refreshes the rails and icons.
    /// </summary>
    public void connect(RailWay railway)
    {
		if (isConnected)
		{
            TaskSignalReceiver.OnStationConnected(getServerId(), railway.station1.isCity, railway.station2.isCity, true, railway.name);
			return;
		}
		if (isCity)
		{
			idOnClient = AllStationsInfo.addCity(this);
		}
		else
		{
			idOnClient = AllStationsInfo.addFabric(this);
		}
		isConnected = true;
		resources_opened.Add(1);
		resources_opened.Add(2);
		shopLevel = 1;
		storeLevel = 1;
		academyLevel = 1;
		townhallLevel = 1;
		convers_start = 0.0;
		conv_time = Core.getTime();
		convers_resource = 0;
		lastConversResource = 0;
		last_store = 0;
		airship_level = 0;
		airship_time = 0;
		friendid = string.Empty;
		airship_friend = string.Empty;
		treasurer = 0.0;
		immortalTreasurer = false;
		convers_start = Core.getTime();
		ArrayList param = new ArrayList();
		param.Add(idOnServer);
		if (isCity)
		{
			param.Add(1);
		}
		else
		{
			param.Add(0);
		}
		DataServerCS.addStation(param);
		if (isCity)
		{
			updateResDevelop();
		}
		CameraController.Instance.DeactivateMove();
        if (!TaskController.IsTutorial())
        {
		    DialogController.ShowNewStationConnectedDialog(libraryItemName, this);
        }
        saveStationState();
        TaskSignalReceiver.OnStationConnected(getServerId(), railway.station1.isCity, railway.station2.isCity, false, railway.name);
        GameInfo.OnStationConnected();

        UpdateRailRoad.updateVisibleAllRailRoad();
        updateIcons();
        scale = transform.localScale;
    }

    /// <summary>
    /// Dropping the first two characters of the object name gives the server id, so the name's tail
    /// must be an integer. Only "City" sets isCity; other names leave the current value unchanged.
    /// </summary>
    public void setParam(string _nameObj, string _libraryItemName, int _map)
    {
        mapId = _map;
        nameObj = _nameObj;
        libraryItemName = _libraryItemName;
        idOnServer = System.Convert.ToInt32(nameObj.Remove(0, 2));
        if (libraryItemName == "City")
        {
            isCity = true;
        }
        idOnClient = -1;
    }
}
