/*
 * Schedules and creates bandit, fallen-tree and troll obstacles on railways. Initialize rebuilds
 * saved obstacles from server data and sets loaded, and Update spawns nothing until then. Update
 * first polls the troll timer each frame. Then, once SpawnFlag is set and the static deadline has
 * passed, it picks a bandit or a tree. Timing state lives in static fields, and the static methods
 * reach the Obstacles prefab array, indexed by ObstacleType value, through Instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class ObstaclesController : MonoBehaviour
{
	public GameObject[] Obstacles;
	/// <summary>
	/// Next spawn deadline in Core.getTime units. timeTrollToAppear is kept in those units divided
	/// by 1000.
	/// </summary>
	static double timeObstacleToAppear = 0;
	static double timeTrollToAppear = 0;
	static bool spawnFlag = false;
	static bool spawnTrollFlag = false;
	
	public static bool SpawnFlag
	{
		get
		{ 
			return spawnFlag;
		}
		// When the deadline has passed, any assignment, true or false, schedules a new one 30000
		// to 70000 units ahead. Each decoration with id 103 adds 10 percent. A roll of 0.5 gives
		// 50000, and two decorations raise it to 60000.
		set
		{
			if (Core.getTime () >= timeObstacleToAppear) {
				double delay = 30000f + UnityEngine.Random.Range (0f, 1f)*40f*1000f;
				int decorationBonus=GameInfo.GetDecorationCountById (103);
				delay+=(delay*0.10f*decorationBonus);
				timeObstacleToAppear = Core.getTime() + delay;
			}
			
			spawnFlag = value;
		}
	}
	
	/// <summary>
	/// Before trolls are introduced, this calls CheckTroll every 60 and always returns false. After
	/// that, it sets spawnTrollFlag every 180 to 300 and returns the flag, which stays true until
	/// Update clears it.
	/// </summary>
	public bool SpawnTroll () {
		int currentTime = (int) (Core.getTime() / 1000); 
		if (IsTrollIntroduced()) {
			if (currentTime > timeTrollToAppear) {
				// Range(18, 30) × 10 gives a gap between 180 and 300.
				timeTrollToAppear = currentTime + (UnityEngine.Random.Range(18.0f, 30.0f) * 10);
				spawnTrollFlag = true;
			}
		} else {
			if (currentTime > timeTrollToAppear) {
				timeTrollToAppear = currentTime + 60;
				CheckTroll ();
			} 	
			return false;			
		}
		return spawnTrollFlag;
	}
	
	public static ObstaclesController Instance = null;
	void Awake ()
	{
		Instance = this;
	}
	
	private static GameObject clickableObjectMain;
	private static GameObject clickableObject;
	void Update ()
	{
		if (Core.userInfoReset || !SceneLoader.isInited) {
			return;
		}
		// loaded is set only after the saved obstacles are restored, so spawning cannot duplicate
		// them.
		if (loaded) {
			if (SpawnTroll()) {
				InvokeTroll ();
				spawnTrollFlag = false;
			}
			if (SpawnFlag == false) {
				return;
			}
		
			if (TaskController.IsTutorial () || TaskController.ControllerState == 3) {
				return;
			}

			// Setting SpawnFlag to false here also schedules the next deadline, because the
			// current one has passed.
			if (Core.getTime () >= timeObstacleToAppear) {
				SpawnFlag = false;
			
				// If bandits are not introduced yet, this spawn slot is used up without creating
				// anything.
				if (IsBanditsIntroduced () == false) {
					return;
				}
			
				TaskSignalReceiver.ContractsLaunched = 0;
				// The roll runs from 0 to 10. A value of 5 or less picks a bandit, about half the
				// time, or 2.5 or less during the promo, about a quarter. Otherwise a tree is
				// chosen, and that may still create nothing.
				float tmpRand = UnityEngine.Random.Range(0f, 10f);
				float limitRandTest = 5f;
				if (TaskController.CheckTaskName ("NewRedsDaySale"))
					limitRandTest = 2.5f;
				if (tmpRand <= limitRandTest) {
					InvokeBandit ();
				} else {
					InvokeTree ();
				}
			}
		}
	}

	/// <summary>
	/// Allows at most one obstacle of each type. Each Invoke returns false when one already exists
	/// or, for trees and trolls, when that type is not introduced.
	/// </summary>
	public static bool InvokeBandit ()
	{
		if (GameInfo.DoHaveObstacleOfType (ObstacleType.bandit) == false) {
			CreateObstacleOnRandomRailWay (ObstacleType.bandit);
			return true;
		}
		return false;
	}

	public static bool InvokeTree ()
	{
		if (IsFallenTreeIntroduced () == false) {
			return false;
		}
			
		if (GameInfo.DoHaveObstacleOfType (ObstacleType.fallenTree) == false) {
			CreateObstacleOnRandomRailWay (ObstacleType.fallenTree);
			return true;
		}
		return false;
	}
	
	public static bool InvokeTroll () {
		if (IsTrollIntroduced () == false) {
			return false;
		}
		
		if (GameInfo.DoHaveObstacleOfType (ObstacleType.troll) == false) {
			CreateObstacleOnRandomRailWay (ObstacleType.troll);
			return true;
		}
		return false;
	}
	
	public static void OnObstacleRemoved ()
	{
		TaskSignalReceiver.ContractsLaunched = 0;
	}
	
	public static bool IsBanditsIntroduced ()
	{
		bool wasBanditsIntroduced = TaskData.GetInt ("WasBanditsIntroduced", 0) == 1 ? true : false;
		return wasBanditsIntroduced;
	}
		
	public static bool IsFallenTreeIntroduced ()
	{
		bool wasFallenTreeIntroduced = TaskData.GetInt ("WasFallenTreeIntroduced", 0) == 1 ? true : false;
		return wasFallenTreeIntroduced;
	}
		
	public static bool IsTrollIntroduced ()
	{
		bool wasTrollIntroduced = TaskData.GetInt ("WasTrollIntroduced", 0) == 1 ? true : false;
		return wasTrollIntroduced;
	}
	
	public static void SetBanditsIntroduced ()
	{
		TaskData.SetInt ("WasBanditsIntroduced", 1);
		DataServerCSHelper.DoSaveTaskCoroutine ();
	}

	public static void SetFallenTreesIntroduced ()
	{
		TaskData.SetInt ("WasFallenTreeIntroduced", 1);
		DataServerCSHelper.DoSaveTaskCoroutine ();
	}
	
	public static void SetTrollIntroduced () {
		TaskData.SetInt ("WasTrollIntroduced", 1);
		DataServerCSHelper.DoSaveTaskCoroutine ();
	}
	
	public static void Initialize ()
	{
		if (Core.userInfoReset) {
			return;
		}
			
		InvokeUserObstacles ();
	}
	
	/// <summary>
	/// loaded becomes true only after every saved entry has been restored.
	/// </summary>
	private static void InvokeUserObstacles ()
	{
		ArrayList arr = DataServerCS.GetObstacles ();
		for (int i=0; i < arr.Count; i++) {
			Hashtable obst = (Hashtable)arr [i];
			InvokeObstacle (obst);
		}
		loaded = true;
		CheckTroll();
	}
	
	/// <summary>
	/// Convert.ToInt32 of a missing key returns 0, so entries without money, startTime or
	/// trollState pass 0 for those values.
	/// </summary>
	public static void InvokeObstacle (Hashtable obstacleData)
	{
		ObstacleType type = GetObstacleTypeByIndex (Convert.ToInt32 (obstacleData ["type"]));
		string railwayName = (string)obstacleData ["railway"];
		int money = Convert.ToInt32 (obstacleData ["money"]);
		string bonusType = (string)obstacleData ["name"];
		int startTime = Convert.ToInt32 (obstacleData["startTime"]);
		int trollState = Convert.ToInt32(obstacleData["trollState"]);
		
		GameObject cityObject2 = GameObject.Find (railwayName);
		RailWay railway2 = cityObject2.GetComponent<RailWay> ();
		railway2.InvokeObstacle (type, money, bonusType, startTime, trollState);
	}
	
	private static bool loaded = false;
	
	private static double timeForCheckTroll = 0;
	
	/// <summary>
	/// If the railway named railviews/railview-6-7 has level above 0 while trolls are not yet
	/// introduced, this forces a check of the daily_30 task.
	/// </summary>
	private static void CheckTroll () {
		List<RailWay> arr = new List<RailWay> ();
		arr = GameInfo.GetAllRailways ();
		for (int i = 0; i < arr.Count; i++) {
			if (arr [i].name == "railviews/railview-6-7") {
				RailWay rail = arr [i];
				if (rail.level > 0 && IsTrollIntroduced () == false) {
					TaskController.OnForceCheckTasks("daily_" + 30);
				}
			}
		}
	}
	
	public static bool IsSpaceAvailableForObstacle ()
	{
		List<RailWay> freeRails = GameInfo.GetAllRailwaysWithNoObstacles ();
		return freeRails.Count > 0;
	}
	
	/// <summary>
	/// During the promo, a roll above 6.5 gives a bandit, about 35 percent of the time. Otherwise a
	/// roll above 2.0 gives a bandit, about 80 percent. The remaining rolls give a fallen tree.
	/// </summary>
	public static void CreateBanditObstacleOnRailway (RailWay railway)
	{
		if (railway.withObstacle == true) {
			return;
		}

		if (TaskController.CheckTaskName ("NewRedsDaySale")) {
			if (UnityEngine.Random.Range (0.0f, 10.0f) > 6.5f) {
				railway.CreateObstacle (ObstacleType.bandit);
			} else {
				railway.CreateObstacle (ObstacleType.fallenTree);			
			}
		} else {
			if (UnityEngine.Random.Range (0.0f, 10.0f) > 2.0f) {
				railway.CreateObstacle (ObstacleType.bandit);
			} else {
				railway.CreateObstacle (ObstacleType.fallenTree);			
			}
		}
	}

	/// <summary>
	/// Trolls need a free railway with a train whose first bridge reports GetTrollBridge above 0,
	/// picked at random. For other types, it returns null when nothing is created.
	/// </summary>
	public static RailWay CreateObstacleOnRandomRailWay (ObstacleType type)
	{
		System.Random randomizer = new System.Random ();
		List<RailWay> freeRails = GameInfo.GetAllRailwaysWithNoObstacles ();
		
		if (freeRails.Count > 0) {
			if (type == ObstacleType.troll) {
				ArrayList railWithBridge = new ArrayList();
				for (int i = 0; i < freeRails.Count; i++) {
					RailWay rail = freeRails[i];
					if (rail.bridges.Length > 0 && rail.GetTrain() != null) {
						Bridge bridge = rail.bridges[0].GetComponent<Bridge>();
						if (bridge.GetTrollBridge() > 0) {
							railWithBridge.Add(rail);
						}
					}
				}
				if (railWithBridge.Count > 0) {
					RailWay railway3 = (RailWay)railWithBridge[UnityEngine.Random.Range (0, railWithBridge.Count)];
					railway3.CreateObstacle (type);	
					return railway3;
				} else {
					ESDebug.Log ("no bridge for troll");
				}
				return null;
			}
			
			for (int i = 0; i < freeRails.Count; i++) {
				// Makes as many random picks as there are free railways, with repeats, and takes
				// the first with a train. It can miss a railway that has one.
				RailWay railway3 = freeRails [UnityEngine.Random.Range (0, freeRails.Count)];
				if (railway3.GetTrain () != null) {
					railway3.CreateObstacle (type);
					return railway3;
				}	
			}

		} else {
			ESDebug.Log ("Unable to create an obstacle : no free rails");
		}
		return null;
	}
	
	/// <summary>
	/// Deterministic: takes the first free railway with a train, in list order.
	/// </summary>
	public static RailWay CreateBanditForQuest ()
	{
		List<RailWay> freeRails = GameInfo.GetAllRailwaysWithNoObstacles ();
		
		for (int i = 0; i < freeRails.Count; i++) {
			RailWay railway = freeRails [i];
			if (railway.GetTrain () != null) {
				railway.CreateObstacle (ObstacleType.bandit);
				return railway;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Instantiates and wires an obstacle without writing to the server; CreateObstacle also saves
	/// a record. The array order of Obstacles must match the ObstacleType values.
	/// </summary>
	public static GameObject ShowObstacle (ObstacleType type, Vector3 pos, Quaternion quat, RailWay railway, Train train)
	{
		GameObject baloonObject = (GameObject)Instantiate (Instance.Obstacles [(int)type], pos, quat);
		Obstacle obstacle = baloonObject.GetComponent<Obstacle> ();
		obstacle.train = train;
		obstacle.railway = railway;
		obstacle.type = type;
		return baloonObject;
	}
	
	public static GameObject CreateObstacle (ObstacleType type, Vector3 pos, Quaternion quat, RailWay railway, Train train)
	{
		GameObject baloonObject = (GameObject)Instantiate (Instance.Obstacles [(int)type], pos, quat);
		Obstacle obstacle = baloonObject.GetComponent<Obstacle> ();
		obstacle.train = train;
		obstacle.railway = railway;
		obstacle.type = type;
		
		Hashtable content = new Hashtable ();
		content ["railway"] = railway.name;
		content ["type"] = (int)type;
		// A bandit starts with 0 money and a random name from the space-separated localized list.
		// A troll stores its start time divided by 1000.
		if (type == ObstacleType.bandit) {
			content ["money"] = 0;
			string banditsNames = Initializer.Localize("BanditsNames");
			string[] banditNamesArray = banditsNames.Split(new char[]{' '});
			int randomIndex = UnityEngine.Random.Range(0, banditNamesArray.Length);
			content ["name"] = banditNamesArray[randomIndex];
		}
		if (type == ObstacleType.troll) {
			content["startTime"] = (int)(Core.getTime()/1000);
		}
		DataServerCS.SetObstacle (content);
		
		return baloonObject;
	}

	/// <summary>
	/// Each promo is checked separately. If both are active, clickableObject keeps only the second
	/// instance.
	/// </summary>
	public static void CreateClickableObjectOnMap ()
	{
		if (TaskController.CheckTaskName ("NewGrandparentsSale")) {
			GameObject cur = (GameObject)Resources.Load ("ClickableObj");
			clickableObject = (GameObject)Instantiate (cur);
		}

		if (TaskController.CheckTaskName ("NewIndependentDaySale")) {
			GameObject cur = (GameObject)Resources.Load ("ClickableObjIndep");
			clickableObject = (GameObject)Instantiate (cur);
			clickableObject.transform.position = new Vector3 ((-0.7626774f), (-1f), (-4.508373f));
			clickableObject.transform.localScale = new Vector3 (1f, 0.65f, 1f);
		}
	}
	
	public static void DestroyClickableObject ()
	{
		if (clickableObject != null) {
			Destroy (clickableObject);
		}
	}
	
	public static bool IsClickableObjectCreated () {
		return clickableObject != null;
	}
	
	/// <summary>
	/// The guard keeps a second clickable object from being created while one exists.
	/// </summary>
	public void OnCreateClickableObjectSignal () {
		if (!IsClickableObjectCreated()) {
			CreateClickableObjectOnMap ();
		}
	}
	
	public void OnDestroyClickableObjectSignal () {
		DestroyClickableObject ();
	}
	
	/// <summary>
	/// Enum.ToObject does not validate, so an undefined stored index still comes back as an
	/// ObstacleType value.
	/// </summary>
	public static ObstacleType GetObstacleTypeByIndex (int i)
	{
		return (ObstacleType)Enum.ToObject (typeof(ObstacleType), i);
	}
}
