/*
 * Static helpers for a Unity railway and trade game. They pick stations, fabrics, resources,
 * railways, trains, boosts and decorations for generated quests, and they start the holiday-sale
 * coroutines. Data comes from AllStationsInfo, the Core.userInfo hashtables, BoostController,
 * Decorations and the children of the scene object "RailView". Many static members reach per-scene
 * state through the singleton Instance, which Start assigns: the last used station, the current
 * train, the road-search buffers, and coroutines. Instance must exist before they run. Most
 * pickers use UnityEngine.Random. When nothing qualifies, many of them return -1, null, or a
 * resource whose typeID is -1.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class GameInfo : MonoBehaviour {
	/// <summary>
	/// Score weights for progress items: rail part level, city building level, fabric level, owned
	/// train type, last unlocked train, last unlocked rail, decoration and gold decoration.
	/// CalcAllScore reads TRAIN_COEF and TRAIN_UNLOCK_COEF by name and uses equal literal values
	/// for the other weights.
	/// </summary>
	private const int RAILWAY_COEF = 40;
	private const int BUILDING_COEF = 30;
	private const int UNLOCK_GOODS_COEF = 80;
	private const int TRAIN_COEF = 70;
	private const int TRAIN_UNLOCK_COEF = 150;
	private const int RAIL_UNLOCK_COEF = 150;
	private const int DECOR_COEF = 40;
	private const int DECOR_GOLD_COEF = 70;
	
	/// <summary>
	/// Set only in Start. Any static member that reads Instance throws if it runs before this
	/// component has started.
	/// </summary>
	public static GameInfo Instance = null;
	
	/// <summary>
	/// The fabric behind the most recent successful random resource pick. It is written only when a
	/// pick succeeds, so after a failed pick it still holds the previous station.
	/// </summary>
	private Station lastUsedStation;
	/// <summary>
	/// The train the task camera follows. Write it through SetCurrentTrain so that the camera
	/// follow flag stays in step with it.
	/// </summary>
	private Train currentTrain;
	
	/// <summary>
	/// These remember the variant of the last sale quest created for each promo. They are static,
	/// so they last for the whole process and are not saved. The weighted pickers halve a variant's
	/// chance when it matches the stored value, which makes the same variant less likely twice in a
	/// row.
	/// </summary>
	private static int lastPatrickDaySaleQuestType;
	private static int lastFirstSpringDaySaleQuestType;
	private static int lastRedsSaleQuestType;
	private static int lastGrandSaleQuestType;
	
	/// <summary>
	/// Registers the singleton. With two GameInfo components in a scene, the one whose Start runs
	/// last wins.
	/// </summary>
	void Start() {
		Instance = this;
	}
	
	public static Station getLastUsedStation(){
		return Instance.lastUsedStation;
	}
	/// <summary>
	/// Returns the opened fabrics that no active unlockSpecificGoods or runSpecialContract task
	/// already targets. It returns null when AllStationsInfo returns null. Unlike GetFabrics, it
	/// ignores daily quests and does not exclude ids 31 and 32.
	/// </summary>
	public static List<Station> GetFabricsForUnlockGoods(){
		List<Station> fabrics = AllStationsInfo.getFabrics(true);
		if(fabrics == null){
			return null;
		}
		List<int> stations = new List<int>();
		List<Task> tasks = TaskController.GetCurrentTasksObjects();
		if(tasks != null){
			for(int i=0;i<tasks.Count;i++){
				// This is a substring test on the quest name, so any quest whose name contains
				// either marker counts. A stationId below zero means the task has no station and
				// adds nothing.
				if(tasks[i].quest.Contains("unlockSpecificGoods") || tasks[i].quest.Contains("runSpecialContract")){
					if(tasks[i].stationId >= 0){
						stations.Add(tasks[i].stationId);
					}
				}
			}
		}
		List<Station> fabrics7 = new List<Station>();
		for(int i=0;i<fabrics.Count;i++){
			if(!(stations.Contains(fabrics[i].idOnServer))){
				fabrics7.Add(fabrics[i]);
			}
		}
		return fabrics7;
	}
	/// <summary>
	/// Uses the default true, which filters out every station that a task or daily quest already
	/// uses.
	/// </summary>
	public static List<Station> GetFabrics(bool opened){
		return GetFabrics(opened, true);
	}
	/// <summary>
	/// When includeUsedStations is true, the result drops stations that active
	/// sellSpecificResource, unlockSpecificGoods or runSpecialContract tasks target, plus those in
	/// daily quests. When it is false, only ids 31 and 32 are dropped. If the station source
	/// returns null, so does this method.
	/// </summary>
	public static List<Station> GetFabrics(bool opened, bool includeUsedStations){
		List<Station> fabrics = AllStationsInfo.getFabrics(opened);
		if(fabrics == null){
			return null;
		}
		List<int> stations = new List<int>();
		List<Task> tasks = TaskController.GetCurrentTasksObjects();
		if(tasks != null){
			for(int i=0;i<tasks.Count;i++){
				if(includeUsedStations){
					if(tasks[i].quest.Contains("sellSpecificResource")  ||
						tasks[i].quest.Contains("unlockSpecificGoods") ||
						tasks[i].quest.Contains("runSpecialContract")){
						
						if(tasks[i].stationId >= 0){
							stations.Add(tasks[i].stationId);
						}
					}
				}
			}
		}
		// QuestCreator.dailyQuests must not be null here. A station id that repeats across tasks
		// and quests is harmless, because the later check only uses Contains.
		for(int i=0; i<QuestCreator.dailyQuests.Count;++i){
			if(QuestCreator.dailyQuests[i].stationId >= 0  && includeUsedStations){
				stations.Add(QuestCreator.dailyQuests[i].stationId);
				
			}
		}
		List<Station> fabrics7 = new List<Station>();
		for(int i=0;i<fabrics.Count;i++){
			// Ids 31 and 32 are removed whatever the flag says. GetConnectedFabricsToCity filters
			// out the same two ids.
			if(!(stations.Contains(fabrics[i].idOnServer)) && fabrics[i].idOnServer != 31 && fabrics[i].idOnServer != 32){
				fabrics7.Add(fabrics[i]);
			}
		}
		return fabrics7;
	}
	/// <summary>
	/// Returns the server id of a random opened fabric at the highest detailed level below 5, the
	/// fabric cap. The variable min actually tracks that highest level. The method returns -1 when
	/// every fabric is at 5 or there are none. Example: levels [5,3,4,4] start the first loop at
	/// index 1 (level 3). The second loop climbs to index 2 (level 4). The collected list holds
	/// indices 2 and 3, and one is returned at random.
	/// </summary>
	public static int GetFabricForFullUpgrade(){
		List<Station> fabrics = AllStationsInfo.getFabrics(true);
		int min = -1;
		for(int i=0; i<fabrics.Count;i++){
			if(fabrics[i].getDetailedLevel() < 5){
				min = i;
				break;
			}
		}
		if(min == -1){
			return min;
		}
		// Moves the candidate up to any fabric that is higher but still below 5. The result is the
		// highest level that can still be upgraded, not the lowest.
		for(int i=0; i<fabrics.Count;i++){
			if(fabrics[i].getDetailedLevel() > fabrics[min].getDetailedLevel() && fabrics[i].getDetailedLevel() < 5){
				min = i;
			}
		}
		List<Station> list = new List<Station>();
		for(int i=0; i<fabrics.Count;i++){
			// Gathers every fabric at exactly that level. The candidate itself always qualifies,
			// so the list has at least one entry.
			if(fabrics[i].getDetailedLevel() == fabrics[min].getDetailedLevel()){
				list.Add(fabrics[i]);
			}
		}
		if(list.Count == 0){
			return -1;
		}
		int rnd = Random.Range(0, list.Count);
		if(rnd >= 0 && rnd < list.Count)
			return list[rnd].idOnServer;
		return -1;
	}
	/// <summary>
	/// Works like GetFabricForFullUpgrade, but over connected cities with a cap of 7. Example:
	/// levels [7,2,6] give index 2 (level 6), which is the only match, so its id is returned.
	/// </summary>
	public static int GetCityForFullUpgrade(){
		List<Station> fabrics = AllStationsInfo.getConnectedCities();
		int min = -1;
		for(int i=0; i<fabrics.Count;i++){
			if(fabrics[i].getDetailedLevel() < 7){
				min = i;
				break;
			}
		}
		if(min == -1){
			return min;
		}
		for(int i=0; i<fabrics.Count;i++){
			if(fabrics[i].getDetailedLevel() > fabrics[min].getDetailedLevel() && fabrics[i].getDetailedLevel() < 7){
				min = i;
			}
		}
		List<Station> list = new List<Station>();
		for(int i=0; i<fabrics.Count;i++){
			if(fabrics[i].getDetailedLevel() == fabrics[min].getDetailedLevel()){
				list.Add(fabrics[i]);
			}
		}
		if(list.Count == 0){
			return -1;
		}
		int rnd = Random.Range(0, list.Count);
		if(rnd >= 0 && rnd < list.Count)
			return list[rnd].idOnServer;
		return -1;
	}
	
	public static List<Station> GetClosedStations()
	{
		return AllStationsInfo.getClosedStations();
	}

	public static List<Station> GetClosedFabrics()
	{
		return AllStationsInfo.getClosedFabrics();
	}
	/// <summary>
	/// resources_opened holds 1-based slot numbers, so slot posId is unlocked when posId + 1 is in
	/// the list. When the list is empty, slots 0 and 1 count as unlocked by default. Example: list
	/// [1,2,3] with posId 2 looks for 3 and returns true; posId 3 returns false.
	/// </summary>
	public static bool IsUnlocked(Station _station, int posId){
		if(_station.resources_opened.Count == 0 && posId < 2)
			return true;
		
		for(int i = 0; i < _station.resources_opened.Count; i++){
			if((int)_station.resources_opened[i] == posId + 1){
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Returns true only when the station's "stat_upgr" shop table has an entry for the 1-based
	/// slot that holds resource resId, meaning an unlock for it exists to buy. If the resource
	/// list, the station's shop table, the resource or the slot entry is missing, it returns false.
	/// </summary>
	public static bool IsResourceLockedInStation(Station st, int resId){
		ArrayList resources = st.getFabricResources();
		Hashtable shopItems = (Hashtable)((Hashtable)Core.getShopItems("stat_upgr"))[st.idOnServer.ToString()];
		
		if(resources == null || shopItems == null)
		{
			return false;
		}
		int sResPos = -1;
		// If no typeID matches, the loop ends with sResPos equal to resources.Count. The range
		// check below turns that case into false.
		for(sResPos = 0; sResPos < resources.Count; sResPos++){
			if(resId == ((ResourseInfo)resources[sResPos]).typeID){
				break;
			}
		}
		if(sResPos >= 0 && sResPos < resources.Count){
			sResPos = ((ResourseInfo)resources[sResPos]).pos;
		}else{
			return false;
		}
		
		// The table is keyed by the 1-based slot as a string. For example, a resource at pos 2 is
		// looked up under "3".
		Hashtable item = (Hashtable)shopItems[((sResPos + 1)).ToString ()];
		if( item == null){
			return false;
		}
		return true;
	}

	/// <summary>
	/// Finds the lowest detailed level among opened fabrics and picks a random fabric at that
	/// level. It returns the zero-based id (typeID - 1) of that fabric's resource whose pos equals
	/// the level, which is the next slot still locked. Example: a fabric at level 3 has pos 0 to 2
	/// unlocked, so pos 3 is returned. The method records the fabric in lastUsedStation. It returns
	/// -1 when there are no fabrics, when all are at the cap 5, or when no resource sits at that
	/// slot.
	/// </summary>
	public static int GetRandomLockedResource(bool openedOrClosed){
		List<Station> fabrics = AllStationsInfo.getFabrics(true);
		if(fabrics.Count == 0){
			return -1;
		}

		int minIndex = 0;
		for(int i=0; i<fabrics.Count; i++){
			if (fabrics[i].getDetailedLevel() < fabrics[minIndex].getDetailedLevel())
				minIndex = i;
		}
		if(fabrics[minIndex].getDetailedLevel() == 5)
			return -1;

		List<Station> fabrics7 = new List<Station>();
		for(int i=0; i<fabrics.Count; i++){
			if (fabrics[i].getDetailedLevel() == fabrics[minIndex].getDetailedLevel())
				fabrics7.Add(fabrics[i]);
		}
		if(fabrics7.Count == 0)
			return -1;
		// Scales a float draw down to an index into fabrics7.
		int rnd = (int)(Random.Range(0f, fabrics7.Count * 10f)/10f);

		ArrayList resources = fabrics7[rnd].getFabricResources();
		bool found = false;
		// The first entry is only a placeholder and needs a non-empty list. The found flag decides
		// whether a real match came out of the loop.
		ResourseInfo curInfo = (ResourseInfo)resources[0];
		for(int i=0; i<resources.Count && !found; i++){
			if(((ResourseInfo)resources[i]).pos == fabrics7[rnd].getDetailedLevel()){
				curInfo = (ResourseInfo)resources[i];
				found = true;
			}
		}
		if(!found)
			return -1;
		Instance.lastUsedStation = fabrics7[rnd];
		return curInfo.typeID-1;
	}

	/// <summary>
	/// Repeatedly picks a random opened fabric that is not used by a task. It collects that
	/// fabric's unlocked resources (pos + 1 &lt;= level) whose zero-based id is not in
	/// QuestCreator.usedResources. If some remain, it records the fabric and returns one at random.
	/// Otherwise it drops the fabric and tries again. Every pass either returns or shrinks the
	/// list, so the loop ends. Example: a level 2 fabric offers pos 0 and pos 1.
	/// </summary>
	public static ResourseInfo GetRandomResource(){
		List<Station> fabrics = GetFabrics(true);
		while(fabrics.Count > 0){
			int rnd = Random.Range(0, fabrics.Count);
			ArrayList resources = fabrics[rnd].getFabricResources();
			List<ResourseInfo> resourcesInFabric = new List<ResourseInfo>();
			
			for(int i=0; i<resources.Count; ++i){
				if(((ResourseInfo)resources[i]).pos + 1 <= fabrics[rnd].getDetailedLevel()){
					if(!QuestCreator.usedResources.Contains(((ResourseInfo)resources[i]).typeID - 1)){
						resourcesInFabric.Add((ResourseInfo)resources[i]);
					}
				}
			}
			if(resourcesInFabric.Count > 0){
				Instance.lastUsedStation = fabrics[rnd];
				int num = Random.Range(0, resourcesInFabric.Count);
				return resourcesInFabric[num];
			}
			fabrics.RemoveAt(rnd);
		}
		// A typeID of -1 tells callers that no fabric had a free unlocked resource.
		ResourseInfo res = new ResourseInfo(-1, 0, 0, 0, 0);
		return res;
	}
	
	/// <summary>
	/// The same search as GetRandomResource, limited to non-city stations joined by one rail to the
	/// city from Quests.GetLastCharacterCity(). It returns the typeID -1 sentinel when none
	/// qualify.
	/// </summary>
	public static ResourseInfo GetNearCityResource(){
		List<Station> fabrics = GetConnectedFabricsToCity(Quests.GetLastCharacterCity());
				
		while(fabrics.Count > 0){
			int rnd = Random.Range(0, fabrics.Count);
			ArrayList resources = fabrics[rnd].getFabricResources();
			List<ResourseInfo> resourcesInFabric = new List<ResourseInfo>();
			
			for(int i=0; i<resources.Count; ++i){
				if(((ResourseInfo)resources[i]).pos + 1 <= fabrics[rnd].getDetailedLevel()){
					if(!QuestCreator.usedResources.Contains(((ResourseInfo)resources[i]).typeID - 1)){
						resourcesInFabric.Add((ResourseInfo)resources[i]);
					}
				}
			}
			if(resourcesInFabric.Count > 0){
				Instance.lastUsedStation = fabrics[rnd];
				int num = Random.Range(0, resourcesInFabric.Count);
				return resourcesInFabric[num];
			}
			fabrics.RemoveAt(rnd);
		}
		ResourseInfo res = new ResourseInfo(-1, 0, 0, 0, 0);
		return res;
	}
	
	/// <summary>
	/// Collects the non-city far ends of the city's rails, leaving out ids 31 and 32. The first
	/// branch takes station1 when it is neither the city nor a city. Otherwise the second branch
	/// tests station2. A fabric reached by two rails appears twice, which slightly raises its
	/// chance in the random pickers.
	/// </summary>
	public static List<Station> GetConnectedFabricsToCity(int City){
		List<Station> fabrics = new List<Station>();
		
		Station curSt = AllStationsInfo.getStation(City);
		
		foreach(RailWay rail in curSt.railWays){
			if(rail.station1.idOnServer != City && !rail.station1.isCity){
				if(rail.station1.idOnServer != 31 && rail.station1.idOnServer != 32){
					fabrics.Add (rail.station1);
				}
			}else{
				if(rail.station2.idOnServer != City && !rail.station2.isCity){
					if(rail.station2.idOnServer != 31 && rail.station2.idOnServer != 32){
						fabrics.Add (rail.station2);
					}
				}
			}
		}
		
		return fabrics;
	}
	/// <summary>
	/// Draws like GetRandomResource, but unlock state comes from IsUnlocked on resources_opened,
	/// not from the detailed level. Only slots below 5 count. It also excludes typeID 12, resources
	/// already in QuestCreator.usedResources, and any resource whose typeID or typeID + 1 is a
	/// conversion resource of an opened fabric. Example: if converse holds 9, typeIDs 8 and 9 are
	/// both excluded. It returns the zero-based id or -1.
	/// </summary>
	public static int GetRandomResourceEmergencyTask(){
		List<Station> fabrics = GetFabrics(true);
		List<int> converseResources = GetConverseResources();
		while(fabrics.Count > 0){
			int rnd = Random.Range(0, fabrics.Count);
			ArrayList resources = fabrics[rnd].getFabricResources();
			List<ResourseInfo> resourcesInFabric = new List<ResourseInfo>();
			
			for(int i = 0; i < resources.Count; i++){
				if(((ResourseInfo)resources[i]).pos < 5 && IsUnlocked(fabrics[rnd], ((ResourseInfo)resources[i]).pos)){
					if(!QuestCreator.usedResources.Contains(((ResourseInfo)resources[i]).typeID - 1) && ((ResourseInfo)resources[i]).typeID != 12
						&& !converseResources.Contains(((ResourseInfo)resources[i]).typeID)
						&& !converseResources.Contains(((ResourseInfo)resources[i]).typeID + 1)){
						resourcesInFabric.Add((ResourseInfo)resources[i]);
					}
				}
			}
			if(resourcesInFabric.Count > 0){
				Instance.lastUsedStation = fabrics[rnd];
				int num = Random.Range(0, resourcesInFabric.Count);
				ResourseInfo res = (ResourseInfo)resourcesInFabric[num];
				return (res.typeID - 1);
			}
			fabrics.RemoveAt(rnd);
		}
		return -1;
	}
	/// <summary>
	/// Lists the convers_resource of every opened fabric that has one (value above 0). Values can
	/// repeat.
	/// </summary>
	public static List<int> GetConverseResources(){
		List<int> list = new List<int>();
		List<Station> fabrics = AllStationsInfo.getFabrics(true);
		for(int i=0; i<fabrics.Count; i++){
			if(fabrics[i].convers_resource > 0){
				list.Add(fabrics[i].convers_resource);
			}
		}
		return list;
	}
	public static bool isAllMapOpened() {
		// Asks FogOfWar about map area 8.
		return FogOfWar.mapIsOpened(8);
	}
	
	/// <summary>
	/// Core.getTime() is stored as a string under "lst_st_cnnctd" in the user hashtable.
	/// LastStationConnectedTime parses it back.
	/// </summary>
	public static void OnStationConnected(){//вызываем при подключении к станции. сохраняем время для того чтобы сделать на определенное время невозможным вбивание чит-кода
		Hashtable userInfo		= (Hashtable)Core.userInfo["user"];
		userInfo["lst_st_cnnctd"] = Core.getTime().ToString();
	}
	public static double LastStationConnectedTime(){
		Hashtable userInfo		= (Hashtable)Core.userInfo["user"];
		string saveValue		= (string)userInfo["lst_st_cnnctd"];
		double timeValue 		= System.Convert.ToDouble(saveValue);
		return timeValue;
	}	
	/// <summary>
	/// Returns the first "Train"-tagged object whose Train component reports isBroken, or null.
	/// FindGameObjectsWithTag returns only active objects.
	/// </summary>
	public static GameObject GetUnrefueledTrain(){
		GameObject[] trains = GameObject.FindGameObjectsWithTag("Train");
		foreach(GameObject train in trains){
			if(train != null){
				Train trainComponent = (Train)train.GetComponent(typeof(Train));
				if(trainComponent != null && trainComponent.isBroken){
					return train;
				}
			}
		}
		return null;
	}
	/// <summary>
	/// Reuses an already broken train if there is one. Otherwise it sends "unRepair" to the first
	/// tagged train and returns that train, so at most one train is affected per call. It returns
	/// null when no train exists.
	/// </summary>
	public static GameObject UnrefuelTrain(){
		GameObject unrefTrain = GetUnrefueledTrain();
		if(unrefTrain != null){
			return unrefTrain;
		}
		GameObject[] trains = GameObject.FindGameObjectsWithTag("Train");
		foreach(GameObject train in trains){
			if(train != null){
				train.SendMessage("unRepair");
				return train;
			}
		}
		return null;
	}
	/// <summary>
	/// Returns the first connected city, in list order, whose storeLevel and shopLevel are both
	/// below 5. It returns null if none qualify.
	/// </summary>
	public static Station GetCity() {
		List<Station> connectedCities = AllStationsInfo.getConnectedCities();
		
		for(int i = 0; i < connectedCities.Count; i++){
			if(((Station)connectedCities[i]).storeLevel < 5 && ((Station)connectedCities[i]).shopLevel < 5){
				return ((Station)connectedCities[i]);
			}
		}
		return null;
	}	
	
	public static void ResetCurrentTrain(){
		SetCurrentTrain(null);
	}
	
	public static Train GetCurrentTrain(){
		return Instance.currentTrain;
	}

	/// <summary>
	/// Every assignment also switches camera follow, on for a train and off for null.
	/// ResetCurrentTrain depends on this.
	/// </summary>
	public static void SetCurrentTrain(Train train){
		Instance.currentTrain = train;
		if(train != null)
		{
			TaskCamera.SetCameraFollowStatus(true);
		}
		else
		{
			TaskCamera.SetCameraFollowStatus(false);
		}
	}
	
	public void UnfollowCamera(){
		// The current train is cleared only outside controller state 0, so in state 0 the followed
		// train stays selected. Bird follow stops in every case.
		if(TaskController.ControllerState != 0)
			ResetCurrentTrain();
		TaskCamera.StopFollowBird();
	}
	/// <summary>
	/// In controller state 0 with no current train, it falls back to the train on the fixed railway
	/// object "railviews/railview-2-3" and makes that train current. It returns the train position
	/// with z reduced by 1, for example (3,0,5) becomes (3,0,4), or Vector3.zero when there is no
	/// train.
	/// </summary>
	public static Vector3 GetCameraPositon(){
		string railview = string.Empty;
		
		if(TaskController.ControllerState == 0)
		{
			railview = "railviews/railview-2-3";
		}

		if(GetCurrentTrain() == null){
			SetCurrentTrain(GetTrainByRailway(railview));
		}	
		if(GetCurrentTrain() == null){
			return Vector3.zero;
		}
		Vector3 pos = Instance.currentTrain.GetPosition();
		return new Vector3(pos.x, pos.y, pos.z - 1);
	}
	
	/// <summary>
	/// Returns the train on the named RailWay object, or null if the object or component is
	/// missing.
	/// </summary>
	public static Train GetTrainByRailway(string railWayName){
		GameObject rail = GameObject.Find(railWayName);
		if(rail != null){
			RailWay railWay = (RailWay)rail.GetComponent(typeof(RailWay));
			if(railWay != null){
				return railWay.GetTrain();
			}
		}
		return null;
	}
	/// <summary>
	/// put_limit is the highest train type from 1 to 6 in the comma-separated unlocks string.
	/// Example: "2,5" gives 5. If the player owns no train of that type off the rails (both
	/// stations 0), the method returns the shop cost at index put_limit - 1. Otherwise it returns
	/// 0, because a stored train can be placed for free.
	/// </summary>
	public static int GetPossibleTrainPutCost(){
		int put_limit 		= 1;
		ArrayList unlocks 	= new ArrayList(((string)((Hashtable)Core.userInfo["user"])["unlocks"]).Split(new char[]{','}));
		for(int i = 0; i  < 6; ++i){
			if(unlocks.IndexOf((i + 1).ToString()) != -1){
				put_limit = i+1;
			}
		}
		int count = 0;
		Hashtable info		= Core.getUserInfo();
		ArrayList trains	= (ArrayList)info["trains"];
		for(int i = 0; i  < trains.Count; ++i){
			Hashtable train = (Hashtable)trains[i];
			if(System.Convert.ToInt32(train["station1"]) == 0 
				&& System.Convert.ToInt32(train["station2"]) == 0 
				&& System.Convert.ToInt32(train["type"]) == put_limit){
				++count;
			}
		}
		if(count == 0){
			ArrayList trains1	= (ArrayList)(Core.getShopInfo())["trains"];
			// The shop trains list is indexed by type minus one, so type 1 reads entry 0.
			Hashtable train1 	= (Hashtable)trains1[put_limit - 1];
			return System.Convert.ToInt32((string)train1["cost"]);
		}
		return 0;
	}
	public void OnShowBuildButtons(string railWay){
		OnShowBuildButtons(railWay, false);
	}
	public void OnShowBuildButtons(string railWay, bool doShowArrows){
		// The rail is marked for building at once. Only the arrow hint waits for the coroutine.
		ActivateRailRoadBuilding(railWay);
		
		StartCoroutine(ShowBuildButtons(railWay, doShowArrows));
	}
	
	/// <summary>
	/// Waits half a second so the menu can open. It shows arrows on the rail buttons only if they
	/// were asked for and the menu is showing in the Rails state.
	/// </summary>
	IEnumerator ShowBuildButtons(string railWay, bool doShowArrows){		
		yield return new WaitForSeconds(0.5f);
	    
    if(doShowArrows && MenuPanel.curState == menuStates.Rails 
      && MenuPanel.IsShowing())
    {
      ArrowController.ShowArrowOnRailButtons(railWay);
    }
  }
	
	public void OnShowBuildBridge(string railWay, string bridgeButton){
		OnShowBuildBridge(railWay, bridgeButton, false);
	}
	
	/// <summary>
	/// Unlike the rail-only variant, this overload marks the rail for building inside the
	/// coroutine, after the first delay.
	/// </summary>
	public void OnShowBuildBridge(string railWay, string bridgeButton, bool doShowArrow){
		StartCoroutine(ShowBuildButtons(railWay, bridgeButton, doShowArrow));
	}
	
	/// <summary>
	/// The steps are a 0.5 s wait, activating the rail, and another 0.5 s wait. Then, without
	/// arrows, the bridge button gets an "InvokeBridgeDialog" message that needs no receiver. With
	/// arrows, a localized arrow hint is placed on the button and the camera moves to it 0.3 s
	/// later.
	/// </summary>
	IEnumerator ShowBuildButtons(string railWay, string bridgeButton, bool doShowArrow){		
		yield return new WaitForSeconds(0.5f);
		ActivateRailRoadBuilding(railWay);
		yield return new WaitForSeconds(0.5f);
		
		if(!doShowArrow){
			GameObject bridge = GameObject.Find(bridgeButton);
			if(bridge != null){
				bridge.SendMessage("InvokeBridgeDialog", SendMessageOptions.DontRequireReceiver);
			}
		}
		else{
			ArrowController.MoveArrowOnObject(bridgeButton, Initializer.Localize("clickBbridgeIcon"),
				new Vector3(0.8f, 0.8f, 0.8f), new Vector3(0.11f, 0.11f, 0.11f));
			
			yield return new WaitForSeconds(0.3f);
			TaskCamera.MoveToObject(bridgeButton, false);
		}
	}

	/// <summary>
	/// Sets the static build target on RailWay when the named object has a RailWay component. It
	/// does nothing otherwise.
	/// </summary>
	public void ActivateRailRoadBuilding(string railName){
		GameObject pr = GameObject.Find(railName);
		if(pr != null){
			RailWay rail =  (RailWay)pr.GetComponent<RailWay>();
			if(rail != null){
				RailWay.setRailWayForBuild(rail);
			}
		}
	}

	/// <summary>
	/// The fog object name is "Fog0" plus the user's extnum. For example, extnum 3 looks for
	/// "Fog03" and returns the position of its "marker" child. It returns Vector3.zero when the fog
	/// object is missing.
	/// </summary>
	public static Vector3 GetFirstUnlockMapCoords(){
		int mapId = System.Convert.ToInt32(((Hashtable)Core.getUserInfo()["user"])["extnum"]);
		GameObject fogObj = GameObject.Find("Fog0"+mapId);
		if(fogObj != null){
			GameObject markerObj = Functions.GetChildByName(fogObj.transform, "marker").gameObject;
			if(markerObj != null){
				return markerObj.transform.position;
			}
		}
		return Vector3.zero;
	}
		
	/// <summary>
	/// Moves the camera to the marker of the extnum fog area. If showArrow is set, it also places
	/// an arrow at the lock icon's x, 0.8 above the gold button and 0.65 nearer in z.
	/// </summary>
	public static void MoveToFirstUnlockMapBtn(bool showArrow){
		int mapId = System.Convert.ToInt32(((Hashtable)Core.getUserInfo()["user"])["extnum"]);
		GameObject fogObj = GameObject.Find("Fog0"+mapId);
		if(fogObj != null){
			GameObject markerObj = Functions.GetChildByName(fogObj.transform, "marker").gameObject;
			if(markerObj != null){
				TaskCamera.MoveToGameObject(markerObj, false);
				
					GameObject goldButton 	= Functions.GetChildByName(FogOfWar.Instance.goldUnlock.transform, "goldUnlockButton").gameObject;
					GameObject lockIcon		= Functions.GetChildByName(FogOfWar.Instance.goldUnlock.transform, "lockIcon").gameObject;
					
					if(goldButton != null && lockIcon != null && showArrow){
						Vector3 pos = new Vector3(lockIcon.transform.position.x, goldButton.transform.position.y + 0.8f, goldButton.transform.position.z - 0.65f);
						ArrowController.MoveArrowOn(pos, new Vector3(0.7f, 0.7f, 0.7f), string.Empty);
					}
			}
		}
	}
	/// <summary>
	/// Returns the raw extnum value, which the fog lookups above also use as the map id.
	/// </summary>
	public static int GetFirstLockedTerritoryId(){
		int mapId = System.Convert.ToInt32(((Hashtable)Core.getUserInfo()["user"])["extnum"]);
		return mapId;
	}
	
	/// <summary>
	/// Switches the renderers of the gold and silver unlock buttons together.
	/// </summary>
	public void EnableMapBtn(bool enable){
		Functions.renderEnabler(FogOfWar.Instance.goldUnlock, enable);
		Functions.renderEnabler(FogOfWar.Instance.silverUnlock, enable);
	}
			
			
	/// <summary>
	/// Candidates are the indices below limitToShow whose votes value is 0. Locked ones also need a
	/// required level no higher than the player's; unlocked ones always qualify. The method returns
	/// the first candidate with no stored count and no fancy entry, which means not yet owned. It
	/// returns -1 when there is none.
	/// </summary>
	public static int GetDecorationToSet(){
		
		ArrayList unlocks 	= new ArrayList(((string)((Hashtable)Core.userInfo["user"])["unlocks"]).Split(new char[]{','}));
		if(unlocks == null){ 
			return -1;
		}
		
		List<int> votedButNotBought = new List<int>();
		int[] decID = Decorations.ids;
		for(int j = 0; j < Decorations.limitToShow; ++j){
			if(unlocks.IndexOf(decID[j].ToString()) == -1){
				if(Decorations.levels[j] <= Core.getLevel()
					&& Decorations.votes[j] == 0){
					votedButNotBought.Add(j);
				}
			}else{
				if(Decorations.votes[j] == 0)
					votedButNotBought.Add(j);
			}
		}
		if(votedButNotBought.Count == 0){
			return -1;
		}
		for(int i = 0; i < votedButNotBought.Count; ++i){
			bool badGift = false;
			// The fancy list is read again for each candidate. badGift becomes true when any
			// placed decoration has this candidate's id.
			ArrayList fancy	= (ArrayList)Core.userInfo["fancy"];
			foreach(System.Collections.Hashtable fncy in fancy){
				if(fncy != null){
					if(fncy["fancyid"] != null)
						if(System.Convert.ToInt32(fncy["fancyid"]) == Decorations.GetIdByIndex(votedButNotBought[i])){
							badGift = true;
						}
				}
			}
			if(Decorations.counts[votedButNotBought[i]] == 0 && !badGift){
				return votedButNotBought[i];
			}
		}
		return -1;
	}
	
	/// <summary>
	/// True only when both decoration indices are either stored or placed.
	/// </summary>
	public static bool IsSpringSaleAchieved(int decId, int decId_2){
		bool isAchieved = IsDecorationBoughtOrPlaced(decId);
		isAchieved = isAchieved && IsDecorationBoughtOrPlaced(decId_2);
		return isAchieved;
	}
	
	/// <summary>
	/// Returns false only when the stored count is zero and no fancy entry carries the id. A
	/// decoration that is placed but has zero stock still counts as owned.
	/// </summary>
	public static bool IsDecorationBoughtOrPlaced(int decorId){
		bool badGift = false;
		ArrayList fancy	= (ArrayList)Core.userInfo["fancy"];
		uint id = Decorations.GetIdByIndex(decorId);
		foreach(System.Collections.Hashtable fncy in fancy){
			if(fncy != null){
				if(fncy["fancyid"] != null){
					if(System.Convert.ToInt32(fncy["fancyid"]) == id){
						badGift = true;
					}
				}
			}
		}
		if(Decorations.counts[decorId] == 0 && !badGift){
			return false;
		}
		return true;
	}
	
	public static int GetDecorationCountByIndex(int decorId){
		uint id = Decorations.GetIdByIndex(decorId);
		return GetDecorationCountById(id);
	}
	
	/// <summary>
	/// Adds the fancy entries with this id to the stored count at the id's index. Example: 2
	/// entries plus counts 3 gives 5. An unknown id (index out of range) counts only the entries.
	/// </summary>
	public static int GetDecorationCountById(uint id){
		int result = 0;
		ArrayList userFires = (ArrayList)Core.userInfo["fancy"];
		foreach(System.Collections.Hashtable fire in userFires){
			if(fire != null){
				if(fire["fancyid"] != null){
					if(System.Convert.ToInt32(fire["fancyid"]) == id){
						result++;
					}
				}
			}
		}
		int decorIndex = Decorations.GetIndexById(id);
		if(decorIndex >= 0 && decorIndex < Decorations.counts.Length){
			result += Decorations.counts[decorIndex];
		}
		return result;
	}
	
	/// <summary>
	/// The same count as GetDecorationCountById, but the fancy list comes from
	/// Core.getRealUserInfo() instead of Core.userInfo.
	/// </summary>
	public static int GetDecorationCountByIdForSelf(uint id){
		int result = 0;
		ArrayList userFires = (ArrayList)Core.getRealUserInfo()["fancy"];
		foreach(System.Collections.Hashtable fire in userFires){
			if(fire != null){
				if(fire["fancyid"] != null){
					if(System.Convert.ToInt32(fire["fancyid"]) == id){
						result++;
					}
				}
			}
		}
		int decorIndex = Decorations.GetIndexById(id);
		if(decorIndex >= 0 && decorIndex < Decorations.counts.Length){
			result += Decorations.counts[decorIndex];
		}
		return result;
	}
	
	/// <summary>
	/// Counts the indices below limitToShow for which IsDecorationBoughtOrPlaced holds. Each kind
	/// counts once, however many copies exist.
	/// </summary>
	public static int GetAllDecorationsCount(){
		int result = 0;
		for(int i = 0; i < Decorations.limitToShow; ++i){
			if(IsDecorationBoughtOrPlaced(i) == true){
				++result;
			}
		}
		return result;
	}
	
	/// <summary>
	/// Returns the number of fancy entries with the id minus the stored count at its index.
	/// Example: 3 entries and count 1 give 2. It returns 0 for an id with no valid index.
	/// IsDecorationPlaced treats any value above 0 as placed.
	/// </summary>
	public static int IsDecorOfTypeOnMap(uint id){
		int result = 0;
		ArrayList userFires = (ArrayList)Core.userInfo["fancy"];
		foreach(System.Collections.Hashtable fire in userFires){
			if(fire != null){
				if(fire["fancyid"] != null){
					if(System.Convert.ToInt32(fire["fancyid"]) == id){
						result++;
					}
				}
			}
		}
		int decorIndex = Decorations.GetIndexById(id);
		if(decorIndex >= 0 && decorIndex < Decorations.counts.Length){
			int isPlaced = result - Decorations.counts[decorIndex];
			return isPlaced;
		}
		return 0;
	}
	
	public static bool IsDecorationPlaced(int decorId){
		uint id = Decorations.GetIdByIndex(decorId);
		return (IsDecorOfTypeOnMap(id)>0);
	}
	
	/// <summary>
	/// Returns the server id of a random connected city that has no airship. It returns -1 for a
	/// null or empty city list, or when every city already has one.
	/// </summary>
	public static int GetStationWithNoAirship(){
		List<Station> cities = AllStationsInfo.getConnectedCities();
		if(cities == null){
			return -1;
		}
		if(cities.Count == 0){
			return -1;
		}
		List<Station> citiesWithNoAirship = new List<Station>();
		for(int i=0; i<cities.Count; i++){
			if(!cities[i].DoHaveAirship()){
				citiesWithNoAirship.Add(cities[i]);
			}
		}
		if(citiesWithNoAirship.Count == 0){
			return -1;
		}
		int rnd = Random.Range(0, citiesWithNoAirship.Count);
		if(rnd >= 0 && rnd < citiesWithNoAirship.Count)
			return citiesWithNoAirship[rnd].idOnServer;
		return -1;
	}
	
	
	
	/// <summary>
	/// Eligible indices are below limitToShow with votes at most 4, and are either unlocked or
	/// within the player's level. The method returns one at random, or -1.
	/// </summary>
	public static int GetRandomDecorationIndex(){
		ArrayList unlocks 	= new ArrayList(((string)((Hashtable)Core.userInfo["user"])["unlocks"]).Split(new char[]{','}));
		
		List<int> fireTypesList		= new List<int>();
		
		int[] DecorIds				= Decorations.ids;
		for(int i = 0; i < Decorations.limitToShow; ++i){
			if(Decorations.votes[i] <= 4){
				if(unlocks.IndexOf(DecorIds[i].ToString()) == -1){
					int decorLevel = Decorations.levels[i];
					if(decorLevel <= Core.getLevel()){
						fireTypesList.Add(i);
					}
				}else{
					fireTypesList.Add(i);
				}
			}
		}
		if(fireTypesList.Count > 0){
			int typeIndex				= Random.Range(0, fireTypesList.Count);
			if(typeIndex >= 0 && typeIndex < fireTypesList.Count)
				return fireTypesList[typeIndex];
		}
		return -1;
	}
	
	/// <summary>
	/// Order matters: the server purchase comes first, then the local stored count is raised, then
	/// experience from Decorations.exp is granted with source code 300 + id, for example 307 for id
	/// 7, and finally the menu counter is refreshed.
	/// </summary>
	public static void BuyDecoration(uint decorId){
		int index	= Decorations.GetIndexById(decorId);
		DataServerCS.buyDecor(decorId);
		Decorations.counts[index]++;

		Core.addExp((long)Decorations.exp[index], (int)(300 + (int)decorId)); 
			
		MenuPanel.Instance.updateDecorCount();
	}
	public static void InformDontHaveMoney(double moneyNeeded, bool isGold){
		DialogController.ShowUpsDialog(isGold, moneyNeeded);
	}
	
	/// <summary>
	/// Returns the connected city at the highest detailed level still below the cap 7. On ties the
	/// earliest in list order wins, because only a strictly higher level replaces it. Example:
	/// [7,4,6,6] gives index 2. It returns null for an empty list or when every city is at 7.
	/// </summary>
	public static Station GetCityMostImproved(){
		List<Station> connectedCities = AllStationsInfo.getConnectedCities();
		int maxCityLevelId = -1;
		if(connectedCities.Count == 0){
			return null;
		}
		for(int i = 0; i < connectedCities.Count && maxCityLevelId == -1; i++){
			if(((Station)connectedCities[i]).getDetailedLevel() < 7){
				maxCityLevelId = i;
			}
		}
		
		if(maxCityLevelId == -1){
			return null;
		}
		
		for(int i = 0; i < connectedCities.Count; i++){
			if(((Station)connectedCities[i]).getDetailedLevel() > ((Station)connectedCities[maxCityLevelId]).getDetailedLevel()
				&& ((Station)connectedCities[i]).getDetailedLevel() < 7){
				maxCityLevelId = i;
	      	}
	 	}
		return (Station)connectedCities[maxCityLevelId];
	}
	
	/// <summary>
	/// The fabric version of GetCityMostImproved, with cap 5. It returns null when the list is
	/// null, empty, or fully upgraded.
	/// </summary>
	public static Station GetFabricMostImproved(){
		List<Station> connectedFabrics = AllStationsInfo.getFabrics(true);
		if(connectedFabrics == null){
			return null;
		}
		int maxFabricLevelId = -1;
		for(int i = 0; i < connectedFabrics.Count && maxFabricLevelId == -1; i++){
			if(((Station)connectedFabrics[i]).getDetailedLevel() < 5){
				maxFabricLevelId = i;
			}
		}
		
		if(maxFabricLevelId == -1){
			return null;
		}
		
		for(int i = 0; i < connectedFabrics.Count; i++){
			if(((Station)connectedFabrics[i]).getDetailedLevel() > ((Station)connectedFabrics[maxFabricLevelId]).getDetailedLevel()
				&& ((Station)connectedFabrics[i]).getDetailedLevel() < 5){
				maxFabricLevelId = i;
	      	}
	 	}
		return (Station)connectedFabrics[maxFabricLevelId];
	}
	
	/// <summary>
	/// Chooses a random city among those at the lowest detailed level, then a random building of
	/// that city among those at its lowest building level. It returns a StationBuilding with the
	/// city id and type. When there are no cities, or the lowest level is already 7, the id is -1
	/// with SHOP.
	/// </summary>
	public static StationBuilding GetStationBuildingToUpgrade(){
		StationBuilding result;
		result = new StationBuilding();
		List<Station> connectedCities = AllStationsInfo.getConnectedCities();
		int minCityLevelId = -1;
		if(connectedCities.Count > 0){
			minCityLevelId = 0;
		}else{
			result.SetParams(-1, Station.BuildType.SHOP);
			return result;
		}
		for(int i = 0; i < connectedCities.Count; i++){
			if(((Station)connectedCities[i]).getDetailedLevel() < ((Station)connectedCities[minCityLevelId]).getDetailedLevel()){
				minCityLevelId = i;
	      	}
	 	}
		if(((Station)connectedCities[minCityLevelId]).getDetailedLevel() == 7){
			result.SetParams(-1, Station.BuildType.SHOP);
			return result;
		}
		List<Station> fit7 = new List<Station>();
		int fitLevel = ((Station)connectedCities[minCityLevelId]).getDetailedLevel();
		for(int i = 0; i < connectedCities.Count; i++){
			if(((Station)connectedCities[i]).getDetailedLevel() == fitLevel){
				fit7.Add(((Station)connectedCities[i]));
			}
		}
		int rnd = Random.Range(0, fit7.Count);
		// From here on, minCityLevelId indexes fit7, not connectedCities.
		if(rnd >= 0 && rnd < fit7.Count)
			minCityLevelId = rnd;
		
		Dictionary<Station.BuildType, int> allLevels = new Dictionary<Station.BuildType, int>();
		allLevels.Add(Station.BuildType.SHOP, fit7[minCityLevelId].shopLevel);
		allLevels.Add(Station.BuildType.STORE, fit7[minCityLevelId].storeLevel);
		allLevels.Add(Station.BuildType.ACADEMY, fit7[minCityLevelId].academyLevel);
		allLevels.Add(Station.BuildType.TOWNHALL, fit7[minCityLevelId].townhallLevel);
		
		rnd = Random.Range(0, 4);
		Station.BuildType random;
		
		if(rnd == 0){
			random = Station.BuildType.SHOP;
		}else if(rnd == 1){
			random = Station.BuildType.STORE;
		}else if(rnd == 2){
			random = Station.BuildType.ACADEMY;
		}else{
			random = Station.BuildType.TOWNHALL;
		}
		// The start type is random, but the scan below replaces it with any strictly lower level,
		// so only the minimum value matters. Example: shop 2, store 1, academy 1, townhall 3 gives
		// minValue 1, and store and academy both enter the list.
		KeyValuePair<Station.BuildType, int> minLevel = new KeyValuePair<Station.BuildType, int>(random, allLevels[random]);
		
		foreach (KeyValuePair<Station.BuildType, int> entry in allLevels) {
			if(entry.Value < minLevel.Value){
				minLevel = entry;
			}
		}
		int minValue = minLevel.Value;
		
		List<KeyValuePair<Station.BuildType, int>> list = new List<KeyValuePair<Station.BuildType, int>>();
		
		foreach (KeyValuePair<Station.BuildType, int> entry in allLevels) {
			if(entry.Value == minValue){
				list.Add(entry);
			}
		}
		
		int min = 0;
		
		rnd = Random.Range(0, list.Count);
		// If the index were out of range, this returns the StationBuilding as constructed, without
		// calling SetParams.
		if(rnd >= 0 && rnd < list.Count)
			min = rnd;
		else
			return result;

		result.SetParams(fit7[minCityLevelId].idOnServer, list[min].Key);
		return result;
	}
	/// <summary>
	/// Collects the spade, oil can and brown coal boosts that are not in use and that the player
	/// has none of. It returns one at random, or null if all are owned or active.
	/// </summary>
	public static Boost GetSilverBoostForQuest(){
		List<Boost> boosts = new List<Boost>();
		if(!BoostController.spade.isUsing && BoostController.spade.count <= 0){
			boosts.Add(BoostController.spade);
		}
		if(!BoostController.oil_can.isUsing && BoostController.oil_can.count <= 0){
			boosts.Add(BoostController.oil_can);
		}
		if(!BoostController.brown_coal.isUsing && BoostController.brown_coal.count <= 0){
			boosts.Add(BoostController.brown_coal);
		}
		if(boosts.Count > 0){
			int rnd = Random.Range(0, boosts.Count);
			if(rnd >=0 && rnd < boosts.Count)
				return boosts[rnd];
		}
		return null;
	}
	
	/// <summary>
	/// First tries the spade, oil can and brown coal boosts that are not in use and were used fewer
	/// than 2 times today. Only when none qualify does it try shovel, big can and hard coal if not
	/// in use. If even those are all active, it returns the shovel.
	/// </summary>
	public static Boost GetBoostForQuestGroundhog(){
		List<Boost> boosts = new List<Boost>();
		//try to add silver boost
		if(!BoostController.spade.isUsing && BoostController.spade.usedToday < 2){
			boosts.Add(BoostController.spade);
		}
		if(!BoostController.oil_can.isUsing && BoostController.oil_can.usedToday < 2){
			boosts.Add(BoostController.oil_can);
		}
		if(!BoostController.brown_coal.isUsing && BoostController.brown_coal.usedToday < 2){
			boosts.Add(BoostController.brown_coal);
		}
		if(boosts.Count == 0){
			if(!BoostController.shovel.isUsing){
				boosts.Add(BoostController.shovel);
			}
			if(!BoostController.big_can.isUsing){
				boosts.Add(BoostController.big_can);
			}
			if(!BoostController.hard_coal.isUsing){
				boosts.Add(BoostController.hard_coal);
			}
		}
		if(boosts.Count > 0){
			int rnd = Random.Range(0, boosts.Count);
			if(rnd >=0 && rnd < boosts.Count)
				return boosts[rnd];
		}return BoostController.shovel;
	}
	
	/// <summary>
	/// Compares the name against each boost's name field and returns the first match, or null.
	/// </summary>
	public static Boost GetBoostObjByName(string name){
		if(name == BoostController.spade.name){
			return BoostController.spade;
		}else if(name == BoostController.shovel.name){
			return BoostController.shovel;
		}else if(name == BoostController.oil_can.name){
			return BoostController.oil_can;
		}else if(name == BoostController.big_can.name){
			return BoostController.big_can;
		}else if(name == BoostController.brown_coal.name){
			return BoostController.brown_coal;
		}else if(name == BoostController.hard_coal.name){
			return BoostController.hard_coal;
		}
		return null;
	}
	/// <summary>
	/// Maps a boost type to the name of its UIDialog texture. It returns an empty string for any
	/// other type.
	/// </summary>
	public static string GetBoostTextureName(Boost bst){
		if(bst.type == BoostType.spade){
			return UIDialog.spade.name;
		}else if(bst.type == BoostType.shovel){
			return UIDialog.shovel.name;
		}else if(bst.type == BoostType.oil_can){
			return UIDialog.oil.name;
		}else if(bst.type == BoostType.big_can){
			return UIDialog.can.name;
		}else if(bst.type == BoostType.brown_coal){
			return UIDialog.bur.name;
		}else if(bst.type == BoostType.hard_coal){
			return UIDialog.antracit.name;
		}
		return string.Empty;
	}

	/// <summary>
	/// Returns unbuilt rails (level 0) where both end maps are opened and exactly one end station
	/// is connected, so building one attaches a new station. It returns null when RailView is
	/// missing. Every RailView child is assumed to carry a RailWay component.
	/// </summary>
	public static List<RailWay> GetRailwaysForConnectSpecificStation(){
		List<RailWay> list = new List<RailWay>();
		GameObject railView = GameObject.Find("RailView");
		if(railView == null){ 
			return null;
		}
		foreach(Transform child in railView.transform){
			RailWay rail = ((RailWay)child.GetComponent<RailWay>());
			if(FogOfWar.mapIsOpened(rail.station1.mapId) && FogOfWar.mapIsOpened(rail.station2.mapId)){
				
				if((!rail.station1.isConnected && rail.station2.isConnected) ||
				   (rail.station1.isConnected && !rail.station2.isConnected)){
					if(rail.level == 0){
						list.Add(rail);
					}
				}
			}
		}
		return list;
	}
	
	/// <summary>
	/// Keeps rails between connected stations on opened maps whose level is below the requested
	/// level. For a level above 1, it also requires the rail to be built already. Example: level 3
	/// gives rails at level 1 or 2; level 1 gives rails at level 0.
	/// </summary>
	public static List<RailWay> GetRailwaysForBuild(int level){
		List<RailWay> list = new List<RailWay>();
		GameObject railView = GameObject.Find("RailView");
		if(railView == null){ 
			return null;
		}
		foreach(Transform child in railView.transform){
			RailWay rail = ((RailWay)child.GetComponent<RailWay>());
			if(FogOfWar.mapIsOpened(rail.station1.mapId) && FogOfWar.mapIsOpened(rail.station2.mapId) && 
				rail.station1.isConnected && rail.station2.isConnected && rail.level < level){
				if(level > 1 ? rail.level > 0 : true)
					list.Add(rail);
			}
		}
		return list;
	}
	
	/// <summary>
	/// Returns built rails (level &gt;= 1) between two connected stations on opened maps. It
	/// returns null when RailView is missing.
	/// </summary>
	public static List<RailWay> GetAllRailways(){
		List<RailWay> list = new List<RailWay>();
		GameObject railView = GameObject.Find("RailView");
		if(railView == null){ 
			return null;
		}
		foreach(Transform child in railView.transform){
			RailWay rail = ((RailWay)child.GetComponent<RailWay>());
			if(FogOfWar.mapIsOpened(rail.station1.mapId) && FogOfWar.mapIsOpened(rail.station2.mapId) && 
				rail.station1.isConnected && rail.station2.isConnected && rail.level >= 1){
				list.Add(rail);
			}
		}
		return list;
	}
	
	/// <summary>
	/// Returns true when RailView is missing, as well as when any rail has an obstacle. Fog and
	/// connection state are not checked.
	/// </summary>
	public static bool DoHaveAnyObstacle(){
		GameObject railView = GameObject.Find("RailView");
		if(railView == null){ 
			return true;
		}
		foreach(Transform child in railView.transform){
			RailWay rail = ((RailWay)child.GetComponent<RailWay>());
			if(rail.withObstacle){
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// The same scan as DoHaveAnyObstacle, but it needs the rail's obstacle object to carry an
	/// Obstacle of the given type. A rail flagged withObstacle must therefore have a non-null
	/// obstacle.
	/// </summary>
	public static bool DoHaveObstacleOfType(ObstacleType type){
		GameObject railView = GameObject.Find("RailView");
		if(railView == null){ 
			return true;
		}
		foreach(Transform child in railView.transform){
			RailWay rail = ((RailWay)child.GetComponent<RailWay>());
			if(rail.withObstacle){
				Obstacle obst = rail.obstacle.GetComponent<Obstacle>();
				if(obst != null && obst.type == type){
					return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// The same filter as GetAllRailways, minus rails that carry an obstacle.
	/// </summary>
	public static List<RailWay> GetAllRailwaysWithNoObstacles(){
		List<RailWay> list = new List<RailWay>();
		GameObject railView = GameObject.Find("RailView");
		if(railView == null){ 
			return null;
		}
		foreach(Transform child in railView.transform){
			RailWay rail = ((RailWay)child.GetComponent<RailWay>());
			if(FogOfWar.mapIsOpened(rail.station1.mapId) && FogOfWar.mapIsOpened(rail.station2.mapId) && 
				rail.station1.isConnected && rail.station2.isConnected && !rail.withObstacle && rail.level >= 1){
				list.Add(rail);
			}
		}
		return list;
	}
	
	/// <summary>
	/// Counts stored trains of the given type, meaning trains with station1 and station2 both 0.
	/// </summary>
	public static int GetTrainCountById(int trainId){
		int totalCount = 0;
		Hashtable info		= Core.getUserInfo();
		ArrayList trains	= (ArrayList)info["trains"];
		for(int j = 0; j  < trains.Count; ++j){
			Hashtable train = (Hashtable)trains[j];
			//если поезд лежит не на рельсах
			if(System.Convert.ToInt32(train["station1"]) == 0 
				&& System.Convert.ToInt32(train["station2"]) == 0){
				int trainType = System.Convert.ToInt32(train["type"]);
				if(trainType == trainId){
					++totalCount;
				}
			}
		}
		return totalCount;		
	}
	
	/// <summary>
	/// Counts every train of the type, on or off the rails.
	/// </summary>
	public static int GetTrainTotalCountById(int trainId){
		int totalCount = 0;
		Hashtable info		= Core.getUserInfo();
		ArrayList trains	= (ArrayList)info["trains"];
		for(int j = 0; j  < trains.Count; ++j){
			Hashtable train = (Hashtable)trains[j];
			{
				int trainType = System.Convert.ToInt32(train["type"]);
				if(trainType == trainId){
					++totalCount;
				}
			}
		}
		return totalCount;		
	}	
	
	/// <summary>
	/// Walks down from Train.TrainCount to 0, turning each level into a train id. It returns the
	/// first level of which the player owns a train. If the player owns none, the result is 1, not
	/// 0.
	/// </summary>
	public static int GetHighestTrainLevel(){
		int trainLevel = Train.TrainCount;
		while(trainLevel >= 0){
			if(GetTrainTotalCountById(Train.GetTrainIdForLevel(trainLevel)) > 0){
				return trainLevel;
			}
			--trainLevel;
		}
		return 1;
	}
	
	/// <summary>
	/// Counts bridges under "BridgesInit" whose isItBuilding() is true and whose type matches. It
	/// returns 0 when the container is missing.
	/// </summary>
	public static int GetBuildedBridgesObjCount(int requestedType){
		int total = 0;
		GameObject bridges = GameObject.Find("BridgesInit");
		if(bridges != null){
			foreach(Transform child in bridges.transform){
				Bridge bridgeObj = ((Bridge)child.GetComponent<Bridge>());
				if(bridgeObj != null){
					bool isItBuilding = bridgeObj.isItBuilding();
					if(isItBuilding){
						int type = bridgeObj.GetBridgeType();
						if(type == requestedType){
							++total;
						}
					}
				}	
			}
		}
		return total;
	}
	
	/// <summary>
	/// The price is the larger map id of the two ends, plus 2, plus the number of the rail's
	/// bridges whose isItBuilding() is false. Example: maps 1 and 3 with two such bridges give 3 +
	/// 2 + 2 = 7. It returns 0 when the rail is missing.
	/// </summary>
	public static int GetRoadAutoBuildPrice(string rail){
		GameObject pr = GameObject.Find(rail);
		if(pr == null){
			return 0;
		}
		RailWay railway = (RailWay)pr.GetComponent<RailWay>();
		if(railway == null){
			return 0;
		}
		int onWhichMap = (railway.station1.mapId > railway.station2.mapId ? railway.station1.mapId : railway.station2.mapId);
		ESDebug.Log("mapId = " + onWhichMap);
		int noNeedBuildOfIt = 0;
		foreach(GameObject bridges in railway.bridges){
			Bridge bridgeObj = bridges.GetComponent<Bridge>();
			if(bridgeObj != null && !bridgeObj.isItBuilding()){
				++noNeedBuildOfIt;
			}
		}
		int price = 	onWhichMap  + 2 + noNeedBuildOfIt;
		return price;
	}
	
	/// <summary>
	/// If any rail of the fabric already has a train, the contract starts right away. Otherwise the
	/// method needs a rail with no train and picks the highest unlocked train type from 1 to 10
	/// that the rail can take without an upgrade, falling back to 1. A stored train of that type is
	/// placed on the server and locally before the contract starts. Without one, the buy dialog
	/// opens.
	/// </summary>
	public static void InternalRunSpecialContract(Station fabric, int contractId){
		List<Train> trainsNearFabric = new List<Train>();
		for(int j = 0; j < fabric.railWays.Count; j++){
			Train train = ((RailWay)fabric.railWays[j]).GetTrain();
			if(train != null){
				trainsNearFabric.Add (train);
			}
		}
		if(trainsNearFabric.Count > 0){
			fabric.InternalClickedOnSpecialRes(contractId);
		}else{
			RailWay freeRailway = null;
			
			for(int j = 0; j < fabric.railWays.Count; ++j){
				if(((RailWay)fabric.railWays[j]).GetTrain() == null){
					freeRailway = (RailWay)fabric.railWays[j];
					break;
				}
			}
			
			// This only happens when the fabric has no rails at all, because with no trains nearby
			// the first rail is always free.
			if(freeRailway == null){
				ESDebug.Log("Error: Free railWay not found!");
				return;
			}
			//find max train id for user by level
			int dropTrainID = 1;
			ArrayList unlocks = new ArrayList(((string)((Hashtable)Core.userInfo["user"])["unlocks"]).Split(new char[]{','}));
			
			for(int trId = 0; trId < 10; ++trId){
				if(unlocks.IndexOf((trId + 1).ToString()) != -1 && !freeRailway.NeedUpgradeToDropTrainOfType(trId + 1)){
					dropTrainID = trId+1;
				}
			}
			int totalCount = 0;
			Hashtable info		= Core.getUserInfo();
			ArrayList trains	= (ArrayList)info["trains"];
			for(int j = 0; j  < trains.Count; ++j){
				Hashtable train = (Hashtable)trains[j];
				if(System.Convert.ToInt32(train["station1"]) == 0 
					&& System.Convert.ToInt32(train["station2"]) == 0 
					&& System.Convert.ToInt32(train["type"]) == dropTrainID){
						++totalCount;
					}
			}
			if(totalCount > 0){
				//put train		
				DataServerCS.setTrain(new ArrayList(){freeRailway.station1.idOnServer, freeRailway.station2.idOnServer, 0, 0, dropTrainID});
				freeRailway.SetTrain(dropTrainID);
				
				SoundManagerController.PlaySound(SoundType.onTrains);										
				TaskSignalReceiver.OnTrainDropped(freeRailway.station1.idOnServer, freeRailway.station2.idOnServer, freeRailway.name);
				MenuPanel.Instance.updateTrainCount();
				fabric.InternalClickedOnSpecialRes(contractId);
			}else{
				// The required level passed to the dialog is the pos of the fabric's factProd
				// resource whose typeID equals contractId. It stays 0 when none matches.
				ArrayList resArray 		= (ArrayList)AllStationsInfo.factProd[fabric.libraryItemName];
				int requiredLvl = 0;
				foreach(ResourseInfo r in resArray){
					if(r.typeID == contractId){
						requiredLvl = r.pos;
					}
				}
				DialogController.ShowBuySellTrainDialog(dropTrainID, fabric, freeRailway, true, requiredLvl);
			}
			
		}
	}
	
	/// <summary>
	/// Scratch state for the road search. GetRandomLongestRoadSequence rebuilds both fields on
	/// every call, and GoCity, GetBorderCities and GetOppositeCities read them. Those helpers are
	/// only valid during that call, and a nested call, such as the one in
	/// getAvailableStationTransport, overwrites the previous results.
	/// </summary>
	private List<List<Station>> citiesSequences;
	private List<RailWay> tmpTransportRailways;
	
	/// <summary>
	/// Builds the graph of built city-to-city rails and lists every simple path of up to
	/// maxSequenceLength cities. The search starts from border cities, or in strict mode only from
	/// startCityId. With fullRandom, it returns a random path starting at startCityId if one
	/// exists, otherwise any random path. Without it, it returns a random path among the longest.
	/// It returns null when RailView is missing or no path was found.
	/// </summary>
	public static List<Station> GetRandomLongestRoadSequence(int maxSequenceLength, bool fullRandom, int startCityId, bool strict = false){
		Instance.citiesSequences = new List<List<Station>>();
		GameObject railView = GameObject.Find("RailView");
		if(railView == null){ 
			Debug.Log("GetRandomLongestRoadSequence 1");
			return null;
		}
		Instance.tmpTransportRailways = new List<RailWay>();
		foreach(Transform child in railView.transform){
			RailWay rail = ((RailWay)child.GetComponent<RailWay>());
			if(rail.level > 0 && rail.station1.isCity && rail.station2.isCity){
				Instance.tmpTransportRailways.Add(rail);
			}
		}
		
		if(!strict){
			List<Station> cityBorderList = GetBorderCities();
		
			foreach(Station city in cityBorderList){
				GoCity(city, new List<Station>(), maxSequenceLength);
			}
		}else{
			foreach(Station city in AllStationsInfo.citys){
				if(city.idOnServer == startCityId){
					GoCity(city, new List<Station>(), maxSequenceLength);
				}
			}
		}
		// In non-strict mode a startCityId that is not a border city matches no path, so the
		// choice falls through to any path.
		if(fullRandom){
			if(Instance.citiesSequences.Count > 0){
				if(startCityId != -1){
					List<List<Station>> resSeqs = new List<List<Station>>();
					foreach(List<Station> stList in Instance.citiesSequences){
						if(stList.Count > 0 && stList[0].idOnServer == startCityId){
							resSeqs.Add (stList);
						}
					}
					if(resSeqs.Count > 0){
						int randomRes = Random.Range(0, resSeqs.Count);
						return resSeqs[randomRes];
					}
				}
				
				int random = (int)Random.Range(0, Instance.citiesSequences.Count + 0.0f);
				return Instance.citiesSequences[random];
			}
			ESDebug.Log("GetRandomLongestRoadSequence 2");
			return null;
		}
		// maxSeqLength ends as the greatest path length. The next loop then keeps only the paths
		// of exactly that length.
		int maxSeqLength = 0;
		for(int i = 0; i < Instance.citiesSequences.Count; i++){
			if(((List<Station>)Instance.citiesSequences[i]).Count >= maxSeqLength){
				maxSeqLength = ((List<Station>)Instance.citiesSequences[i]).Count;
			}
		}
		List<List<Station>> maxSeqList = new List<List<Station>>();
		foreach(List<Station> stList in Instance.citiesSequences){
			if(stList.Count == maxSeqLength){
				maxSeqList.Add (stList);
			}
		}
		
		if(maxSeqList.Count > 0){
			float random = Random.Range(0, maxSeqList.Count + 0.0f);
			List<Station> resSeq = (List<Station>)maxSeqList[(int)Mathf.Floor(random)];
			return resSeq;
		}
		Debug.Log("GetRandomLongestRoadSequence 3");
		return null;
	}
	
	
	/// <summary>
	/// Joins the station ids with commas, for example [3,1,4] becomes "3,1,4". It stores the result
	/// under "MoveCharacterLastWay" only when the list is non-empty, so an empty path keeps the
	/// previous value.
	/// </summary>
	private static void SaveLastFinalWay(List<Station> f){
		string list = string.Empty;
		for(int lw = 0; lw < f.Count; ++lw){
			list += f[lw].idOnServer.ToString();
			if(lw < f.Count - 1){
				list += ",";
			}
		}
		if(!string.IsNullOrEmpty(list)){
			PlayerPrefs.SetString("MoveCharacterLastWay", list);
		}
		UnityEngine.Debug.Log("WAY = " + list);
	}
	/// <summary>
	/// Parses the stored ids into a fixed array of five. Positions past the stored count stay 0. It
	/// returns null when nothing is stored.
	/// </summary>
	private static int[] GetLastFinalWay(){
		int[] finalWay = new int[5];
		if(string.IsNullOrEmpty(PlayerPrefs.GetString("MoveCharacterLastWay"))){
			return null;
		}
		string[] ss = PlayerPrefs.GetString("MoveCharacterLastWay", "-1").Split(',');
		for(int id = 0; id < ss.Length; ++id){
			UnityEngine.Debug.Log("I = " + id + " CITY  = " + ss[id]);
			finalWay[id] = System.Convert.ToInt32(ss[id]);
		}
		return finalWay;
	}

	/// <summary>
	/// A border city appears on exactly one transport rail. Example: rails A-B and B-C list
	/// A,B,B,C, so A and C are border cities. A closed loop has no border city, so non-strict mode
	/// finds no paths there.
	/// </summary>
	private static List<Station> GetBorderCities(){
		List<Station> CitysList = new List<Station>();
		List<Station> border = new List<Station>();
		foreach(RailWay pr in Instance.tmpTransportRailways){
			CitysList.Add(pr.station1);
			CitysList.Add(pr.station2);
		}
		foreach(Station city in CitysList){
			if(CitysList.IndexOf(city) == CitysList.LastIndexOf(city)){
				border.Add(city);
			}
		}
		return border;
	}
	
	/// <summary>
	/// Depth-first walk. It appends the city and records the path once it reaches
	/// maxSequenceLength. Otherwise it branches to every neighbour not yet on the path, and each
	/// branch gets its own copy so branches do not share state. A dead end is recorded only when
	/// the path has at least two cities. Example: chain A-B-C with max 4 records [A,B,C] from A.
	/// </summary>
	private static void GoCity(Station city, List<Station> resultList, int maxSequenceLength){
		resultList.Add(city);
		
		if(resultList.Count >= maxSequenceLength){
			Instance.citiesSequences.Add(resultList);
			return;
		}
		List<Station> oppositeCities = GetOppositeCities(city);
		List<Station> newOppositeCities = new List<Station>();
		foreach(Station oppCity in oppositeCities){
			if(!resultList.Contains (oppCity)){
				newOppositeCities.Add(oppCity);
			}
		}
		
		if(newOppositeCities.Count == 0){
			if(resultList.Count > 1){
				Instance.citiesSequences.Add(resultList);
			}
			return;
		}else{	
			foreach(Station oppositeCity in newOppositeCities){
				GoCity(oppositeCity, new List<Station>(resultList), maxSequenceLength);
			}
		}
	}
	
	/// <summary>
	/// Returns the other end of every transport rail that touches the city, matched by idOnServer.
	/// Parallel rails give duplicate neighbours and so duplicate paths.
	/// </summary>
	private static List<Station> GetOppositeCities(Station baseCity){
		List<Station> cities = new List<Station>();
		foreach(RailWay pr in Instance.tmpTransportRailways){
			if(pr.station1.idOnServer == baseCity.idOnServer){
				cities.Add(pr.station2);
			}else if(pr.station2.idOnServer == baseCity.idOnServer){
				cities.Add(pr.station1);
			}
		}
		return cities;
	}

	/// <summary>
	/// Counts built rails whose two ends are both cities. Fog and connection are not checked.
	/// </summary>
	public static int GetCountOfCityRoads(){
		List<RailWay> citiesRoads = new List<RailWay>();
		GameObject railView = GameObject.Find("RailView");
		if(railView == null){ 
			return 0;
		}
		foreach(Transform child in railView.transform){
			RailWay rail = ((RailWay)child.GetComponent<RailWay>());
			if(rail.level > 0 && rail.station1.isCity && rail.station2.isCity){
				citiesRoads.Add(rail);
			}
		}
		return citiesRoads.Count;
	}
	
	/// <summary>
	/// Recomputes the player score as a coroutine, yielding a frame after each RailView child to
	/// spread the work. Built rails add 40 per rail part level. Connected cities add 30 per
	/// building level. Connected fabrics add (level - 2) * 80, so level 4 adds 160. Each train adds
	/// its type * 70. The last unlocked train and the last unlocked rail each add id * 150.
	/// </summary>
	public IEnumerator CalcAllScore(){
		int totalScore = 0;
		
		GameObject railview = GameObject.Find("RailView");
		int index			= 0;
		if(railview != null){
			foreach(Transform child in railview.transform){
				index++;
				RailWay railway = ((RailWay)child.GetComponent<RailWay>());
				if(railway.level > 0){
					foreach(Rail r in railway.rails){
						totalScore += r.lvlRailPart * 40;
					}
				}
				yield return null;
			}
		}
		foreach(Station station in AllStationsInfo.allStations.Values){
			if(station.isConnected){
				if(station.isCity){
					totalScore += station.storeLevel * 30;
					totalScore += station.shopLevel * 30;
					totalScore += station.academyLevel * 30;
					totalScore += station.townhallLevel * 30;
				}else{
					totalScore += (station.getDetailedLevel() - 2) * 80;
				}
			}
		}
		Hashtable userInfo	= Core.getUserInfo();
		ArrayList trains	= (ArrayList)userInfo["trains"];
		for (int i = 0; i < trains.Count; i++){
			Hashtable train = (Hashtable)trains[i];
			int trainId = System.Convert.ToInt32(train["type"]);
			totalScore += trainId * TRAIN_COEF;
		}
		int lastTrainId = RailwayInfo.GetLastUnlockedTrain();
		totalScore += lastTrainId * TRAIN_UNLOCK_COEF;
		int lastRailId = RailwayInfo.GetLastUnlockedRail();
		totalScore += lastRailId * 150;
		
		yield return null;
		
		// Each placed decoration adds (index + 1) * 40. Stored ones add (index + 1) * 70 or * 40
		// per copy, the 70 applying when votes is above 0. Example: index 2 with 3 stored and
		// votes above 0 adds 3 * 70 * 3 = 630.
		ArrayList userDecors = (ArrayList)Core.userInfo["fancy"];
		foreach(System.Collections.Hashtable elem in userDecors){
			if(elem != null){
				if(elem["fancyid"] != null){
					uint id	= (uint)System.Convert.ToInt32(elem["fancyid"]);
					int decorIndex = Decorations.GetIndexById(id);
					totalScore += (decorIndex + 1) * 40;
				}
			}
		}
		for(int i = 0; i < Decorations.limitToShow; ++i){
			if(Decorations.counts[i] > 0){
				bool isGoldDecor	= Decorations.votes[i] > 0;
				int scoreToAdd		= 0;
				if(isGoldDecor){
					scoreToAdd = ((i + 1) * 70 * Decorations.counts[i]);
				}else{
					scoreToAdd = ((i + 1) * 40 * Decorations.counts[i]);
				}
				totalScore		+= scoreToAdd;
			}
		}
		// The score is written to the user hashtable and DataServerCS only when Core.userInfoReset
		// is false. It is logged either way.
		if(!Core.userInfoReset){
			Hashtable userInfo2	= (Hashtable)Core.userInfo["user"];
			userInfo2["score"] 	= totalScore.ToString();
			DataServerCS.totalScoreVal = totalScore;
		}
		ESDebug.Log("totalScore = " + totalScore);
	}
	/// <summary>
	/// Steps 0 to 3 check base stations 3, 1, 0 and 4. If that station is connected, the coroutine
	/// waits 1 s and forces a task check of type 45, but only when the custom independence quest
	/// does not exist yet. It then creates the clickable map object. Steps 4 and up, for players at
	/// level 6 or higher, wait 8 s, force the NewIndependentDaySale check, and destroy the
	/// clickable object.
	/// </summary>
	public IEnumerator OnIndependentDayQuestAddedInternal(int step){
		if(step < 4){
			Station baseStation = null;
			if(step == 0){
				baseStation = AllStationsInfo.getStation(3);
			}else if(step == 1){
				baseStation = AllStationsInfo.getStation(1);
			}else if(step == 2){
				baseStation = AllStationsInfo.getStation(0);
			}else if(step == 3){
				baseStation = AllStationsInfo.getStation(4);
			}
			if(baseStation != null && baseStation.isConnected){
				yield return new WaitForSeconds(1f);
				if(QuestCreator.GetTaskById("CustomSellResourceIndependenceQuest") == null){
					GameObject controller = GameObject.Find("TaskController");
					if(controller != null){
						controller.SendMessage("OnForceCheckTasksByTypeSignal", 45);
					}
				}
				GameObject obstObj = GameObject.Find("ObstaclesController");
				if(obstObj != null){
					obstObj.SendMessage("OnCreateClickableObjectSignal");
				}
			}else{
				ESDebug.Log("Unable to give action task : station not connected");
			}
		}else{
			if(Core.getLevel() >= 6){
				yield return new WaitForSeconds(8f);
				GameObject controller = GameObject.Find("TaskController");
				if(controller != null){
					controller.SendMessage("OnForceCheckTasksSignal", "NewIndependentDaySale");
				}
				GameObject obstObj = GameObject.Find("ObstaclesController");
				if(obstObj != null){
					obstObj.SendMessage("OnDestroyClickableObjectSignal");
				}
			}
		}
	}
	
	/// <summary>
	/// Runs on Instance, so the coroutine belongs to the singleton even when this is called on
	/// another GameInfo.
	/// </summary>
	public void OnIndependentDayQuestAdded(int step){
		Instance.StartCoroutine(OnIndependentDayQuestAddedInternal(step));
	}
	/// <summary>
	/// Schedules the independence sell quest for removal if it exists, and resets the saved step to
	/// 0.
	/// </summary>
	public static void OnRemoveIndependentDayQuest(){
		Task curTask = QuestCreator.GetTaskById("CustomSellResourceIndependenceQuest");
		if(curTask != null){
			TaskController.ScheduleForRemoval(curTask.quest, string.Empty);
		}
		if(PlayerPrefs.GetInt("IndependentDayStepKey", 0) != 0){
			PlayerPrefs.SetInt("IndependentDayStepKey", 0);
		}
	}
	public void OnNewElvisQuest(bool fromStartSale){
		OnNewElvisQuest(fromStartSale, -1);
	}
	public void OnNewElvisQuest(bool fromStartSale, int stationId){
		Instance.StartCoroutine(OnNewElvisQuestInternal(fromStartSale, stationId));
	}
	
	
	/// <summary>
	/// With fromStartSale and no NewElvisDaySale task, it resets the Elvis step to 0 and forces
	/// that sale. The step is read before the 2 s wait. A resource quest of type 26 is then forced
	/// only while the step is below 3 and no customSellSpecResource task exists.
	/// </summary>
	public IEnumerator OnNewElvisQuestInternal(bool fromStartSale, int stationId){
		if(fromStartSale){
			if(!TaskController.CheckTaskName("NewElvisDaySale"))
			{
				PromoActions.SetElvisDayStep(0);
				TaskController.OnForceCheckTasks("NewElvisDaySale");
			}
		}
		int step = PromoActions.GetElvisDayStep();
		yield return new WaitForSeconds(2f);
		if(step < 3 && QuestCreator.GetTaskById("customSellSpecResource") == null){
			TaskController.OnForceCheckTasksByType(26);
		}
	}
	/// <summary>
	/// Setting the step to 3 also stops OnNewElvisQuestInternal from forcing any further type 26
	/// quest.
	/// </summary>
	public static void OnRemoveNewElvisQuest(){
		Task curTask 			= QuestCreator.GetTaskById("customSellSpecResource");
		if(curTask != null){
			TaskController.ScheduleForRemoval(curTask.quest, string.Empty);
		}
		if(PromoActions.GetElvisDayStep() != 3){
			PromoActions.SetElvisDayStep(3);
		}
	}
	
	public static void OnBossQuestAdded(bool fromStartSale){
		Instance.StartCoroutine(Instance.OnBossQuestAddedInternal(fromStartSale));
	}
	/// <summary>
	/// Runs only when BossDaySale is not active yet. It tops loot1 up to 20 and loot2 up to 5 by
	/// adding the difference, so 12 whips receive 8. After 1 s it forces the sale.
	/// </summary>
	public IEnumerator OnBossQuestAddedInternal(bool fromStartSale){
		if(!TaskController.CheckTaskName("BossDaySale")){
			
			int whips	= Core.getAdditionalLoot("loot1");
			int cakes	= Core.getAdditionalLoot("loot2");
			Core.addAdditionalLoot(20 - whips, "loot1");
			Core.addAdditionalLoot(5 - cakes, "loot2");
			
			yield return new WaitForSeconds(1f);
			TaskController.OnForceCheckTasks("BossDaySale");
		}
	}
	
	public static void OnValentineMoveQuestAdded(bool fromStartSale){
		Instance.StartCoroutine(Instance.OnValentineMoveQuestAddedInternal(fromStartSale));
	}
	
	/// <summary>
	/// Waits 2 s, plus 1 s more when started by the sale. Then, if the sale task does not exist, it
	/// forces it and zeroes loot1 and loot2 by adding their negatives.
	/// </summary>
	public IEnumerator OnValentineMoveQuestAddedInternal(bool fromStartSale){
		yield return new WaitForSeconds(2f);

		if(fromStartSale){
			yield return new WaitForSeconds(1f);
			if(!TaskController.CheckTaskName("ValentineMoveDaySale")){
				TaskController.OnForceCheckTasks("ValentineMoveDaySale");
				int heart	= Core.getAdditionalLoot("loot1");
				int flower	= Core.getAdditionalLoot("loot2");
				Core.addAdditionalLoot(- heart, "loot1");
				Core.addAdditionalLoot(- flower, "loot2");
			}
		}
	}
	public static void OnValentineMoveQuest(){
		
	}
	/// <summary>
	/// Schedules both the man and the woman Valentine move quests for removal, each only if it
	/// exists.
	/// </summary>
	public static void OnRemoveValentineDayQuest(){
		Task curTask 			= QuestCreator.GetTaskById("ValentineMoveManQuest");
		if(curTask != null){
			TaskController.ScheduleForRemoval(curTask.quest, string.Empty);
		}
		Task curTask2			= QuestCreator.GetTaskById("ValentineMoveWomanQuest");
		if(curTask2 != null){
			TaskController.ScheduleForRemoval(curTask2.quest, string.Empty);
		}
	}
	
	public static void OnFathersDayQuestAdded(bool fromStartSale){
		Instance.StartCoroutine(Instance.OnFathersDayQuestAddedInternal(fromStartSale));
	}
	
	/// <summary>
	/// Zeroes only loot1, after forcing NewFathersDaySale when that task is missing.
	/// </summary>
	public IEnumerator OnFathersDayQuestAddedInternal(bool fromStartSale){
		yield return new WaitForSeconds(2f);

		if(fromStartSale){
			yield return new WaitForSeconds(1f);
			if(!TaskController.CheckTaskName("NewFathersDaySale")){
				TaskController.OnForceCheckTasks("NewFathersDaySale");
				int heart	= Core.getAdditionalLoot("loot1");
				Core.addAdditionalLoot(- heart, "loot1");
			}
		}
	}
	public static void OnVictoryDayQuestAdded(bool fromStartSale){
		Instance.StartCoroutine(Instance.OnVictoryDayQuestAddedInternal(fromStartSale));
	}
	/// <summary>
	/// Ensures the Victory quest exists after 2 s, whatever fromStartSale is. The sale task and the
	/// loot1 reset happen only from the sale start.
	/// </summary>
	public IEnumerator OnVictoryDayQuestAddedInternal(bool fromStartSale){
		yield return new WaitForSeconds(2f);
		OnVictoryDayQuest();
		if(fromStartSale){
			yield return new WaitForSeconds(1f);
			if(!TaskController.CheckTaskName("VictoryDaySale1")){
				TaskController.OnForceCheckTasks("VictoryDaySale1");
				int heart	= Core.getAdditionalLoot("loot1");
				Core.addAdditionalLoot(- heart, "loot1");
			}
		}
	}
	public static void OnVictoryDayQuest(){
		Task curTask 			= QuestCreator.GetTaskById("VictoryQuest");
		if(curTask == null){
			CreateVictoryDaySaleQuestLevel();
		}
	}
	
	/// <summary>
	/// Ends the special transport at the quest's station before scheduling the quest for removal.
	/// </summary>
	public static void OnRemoveVictoryDayQuest(){
		Task curTask 			= QuestCreator.GetTaskById("VictoryQuest");
		if(curTask != null){
			TaskSignalReceiver.OnSpecialTransportationEnded(curTask.stationId);
			TaskController.ScheduleForRemoval(curTask.quest, string.Empty);
		}
	}
	private static bool CanCreateVictoryDaySaleQuest(){
		return AllStationsInfo.getStation(4).isConnected || AllStationsInfo.getStation(0).isConnected;
	}
	
	/// <summary>
	/// Picks a random connected fort, 4 or 0, and maps a random resCount to a resource of that
	/// fort. Example: fort 0 with resCount 2 gives resource 32. The task goes to a city from
	/// getAvailableStationTransport with weight 10 and loot1. On success that city's icons are
	/// refreshed.
	/// </summary>
	public static void CreateVictoryDaySaleQuestLevel(){
		if(!CanCreateVictoryDaySaleQuest()){
			return;
		}
		int resCount 			= 0;
		int quest				= 0;
		List<int> possibleVictoryDaySaleForts = new List<int>();
		if(AllStationsInfo.getStation(4).isConnected){
			possibleVictoryDaySaleForts.Add(4);//Wagonworks
		}
		if(AllStationsInfo.getStation(0).isConnected){
			possibleVictoryDaySaleForts.Add(0);//Lumberwood station
		}
		if(possibleVictoryDaySaleForts.Count == 0){
			return;
		}
		int idx = Random.Range(0, possibleVictoryDaySaleForts.Count);
		quest			= idx;
		
		resCount = Random.Range(1, 3);
		SaleResourceInfo tmpRes = null;
		int fabId = (int)possibleVictoryDaySaleForts[quest];
		if(fabId == 4){ //Wagonworks
			if(resCount == 1){
				tmpRes = new SaleResourceInfo(9, 4, -1, false);//Train Engine
			}else if(resCount == 2){
				tmpRes = new SaleResourceInfo(7, 4, -1, false);//Train Wagon
			}else if(resCount == 3){
				tmpRes = new SaleResourceInfo(11, 4, -1, false);//Train Platform
			}
		}
		if(fabId == 0){//Lumberwood station
			if(resCount == 1){
				tmpRes = new SaleResourceInfo(30, 0, -1, false);
			}else if(resCount == 2){
				tmpRes = new SaleResourceInfo(32, 0, -1, false);//Cedar Plank
			}else if(resCount == 3){
				tmpRes = new SaleResourceInfo(24, 0, -1, false);//Spruce Plank
			}
		}
		if(tmpRes != null){
			int stationToSend	= Instance.getAvailableStationTransport();
			if(stationToSend != -1){
				bool res = TaskController.TryAddVictoryTask(stationToSend, tmpRes.resId, tmpRes.stationId, 10f, "loot1");
				if(res){
					Station victorySaleFabric	= AllStationsInfo.getStation(stationToSend);
					victorySaleFabric.updateIcons();
				}
			}
		}
	}
	
	public static void OnArtistsMoveQuestAdded(bool fromStartSale){
		Instance.StartCoroutine(Instance.OnArtistsMoveQuestAddedInternal(fromStartSale));
	}
	
	/// <summary>
	/// Lists cities in the open zone from which a strict road path of up to 4 cities exists, and
	/// returns one at random or -1. The float bound Count - 0.01 keeps the cast index below Count.
	/// Example: Count 3 gives a range of [0, 2.99], so index 0, 1 or 2.
	/// </summary>
	public int getAvailableStationTransport(){
		
		ArrayList list = new ArrayList();
		foreach(Station st in AllStationsInfo.citys){
			if(st.isInOpenZone && GetRandomLongestRoadSequence(4, true, st.idOnServer, true) != null){
				list.Add (st);
			}
		}
		
		if(list.Count == 0){
			return -1;
		}
		
		int rand = (int)Random.Range(0, list.Count - 0.01f);
		return ((Station)list[rand]).idOnServer;
	}

	/// <summary>
	/// Forces ArtistsMoveDaySale if it is missing, then zeroes loot1 and loot2.
	/// </summary>
	public IEnumerator OnArtistsMoveQuestAddedInternal(bool fromStartSale){
		yield return new WaitForSeconds(2f);
		
		if(fromStartSale){
			yield return new WaitForSeconds(1f);
			if(!TaskController.CheckTaskName("ArtistsMoveDaySale")){
				
				TaskController.OnForceCheckTasks("ArtistsMoveDaySale");
				int whips	= Core.getAdditionalLoot("loot1");
				int cakes	= Core.getAdditionalLoot("loot2");
				Core.addAdditionalLoot(-whips, "loot1");
				Core.addAdditionalLoot(-cakes, "loot2");
			}
		}
	}
	public static void OnArtistsMoveQuest(){
		
	}
	
	public static void OnGroundhogDayQuestAdded(bool fromStartSale){
		Instance.StartCoroutine(Instance.OnGroundhogDayQuestAddedInternal(fromStartSale));
	}
	
	/// <summary>
	/// Besides the missing-task check, the sale starts only above player level 5, and then loot1 is
	/// zeroed.
	/// </summary>
	public IEnumerator OnGroundhogDayQuestAddedInternal(bool fromStartSale){
		yield return new WaitForSeconds(2f);
		
		if(fromStartSale){
			yield return new WaitForSeconds(1f);
			if(!TaskController.CheckTaskName("old_GroundhogDaySale") && Core.getLevel() > 5){
				TaskController.OnForceCheckTasks("old_GroundhogDaySale");
				int hats	= Core.getAdditionalLoot("loot1");
				Core.addAdditionalLoot(-hats, "loot1");
			}
		}
	}
	
	public static void OnRemoveGroundhogDayQuest(){
		Task curTask 			= QuestCreator.GetTaskById("GroundhogDayQuest");
		if(curTask != null){
			TaskController.ScheduleForRemoval(curTask.quest, string.Empty);
		}
	}
	/// <summary>
	/// Schedules the named daily task for removal when it exists. It does nothing otherwise.
	/// </summary>
	public static void OnRemoveDayQuest(string dailyName){
		Task curTask 			= QuestCreator.GetTaskById(dailyName);
		if(curTask != null){
			TaskController.ScheduleForRemoval(curTask.quest, string.Empty);
		}
	}
	
	public static void OnNewYearQuestAdded(bool fromStartSale){
		Instance.StartCoroutine(Instance.OnNewYearQuestAddedInternal(fromStartSale));
	}
	
	public IEnumerator OnNewYearQuestAddedInternal(bool fromStartSale){
		yield return new WaitForSeconds(2f);
		
		if(fromStartSale){
			yield return new WaitForSeconds(1f);
			if(!TaskController.CheckTaskName("old_NewYearSale")){
				TaskController.OnForceCheckTasks("old_NewYearSale");
			}
		}
	}
	
	public static void OnNewYearQuest(){
		
	}
	
	public static void OnThanksgivingQuestAdded(bool fromStartSale){
		Instance.StartCoroutine(Instance.OnThanksgivingQuestAddedInternal(fromStartSale));
	}
	
	/// <summary>
	/// From the sale start, waits 1 s and forces ThanksgivingDaySale_Old when missing. After
	/// another second it fires a type 38 check once, guarded by the TaskData flag "38_fired".
	/// Whenever the sale task exists, a resource quest follows 2 s later.
	/// </summary>
	public IEnumerator OnThanksgivingQuestAddedInternal(bool fromStartSale){
		if(fromStartSale){
			yield return new WaitForSeconds(1f);
			if(!TaskController.CheckTaskName("ThanksgivingDaySale_Old")){
				TaskController.OnForceCheckTasks("ThanksgivingDaySale_Old");
				
				yield return new WaitForSeconds(1f);
				if(TaskData.GetInt(38 + "_fired", 0) == 0){
					TaskData.SetInt(38 + "_fired", 1);
					TaskController.OnForceCheckTasksByType(38);
				}
			}
		}
		if(TaskController.CheckTaskName("ThanksgivingDaySale_Old")){
			yield return new WaitForSeconds(2f);
			OnThanksgivingResourceQuest();
		}
	}
	
	/// <summary>
	/// Works only while the Thanksgiving sale exists and no promo sell task is active. A connected
	/// station 0 offers variant 2 with weight 0.4, and station 4 offers variant 1 with weight 0.6.
	/// Each weight is halved when it matches lastRedsSaleQuestType. A draw in [0, total] then walks
	/// the cumulative weights. Example: last = 1 gives 0.4 and 0.3, total 0.7, and a draw of 0.5
	/// lands in (0.4, 0.7], which is variant 1.
	/// </summary>
	public static void OnThanksgivingResourceQuest(){
		Task actionTask 		= QuestCreator.GetTaskById("PromoActionSellResource");
		Task specTask 			= QuestCreator.GetTaskById("PromoActionSellSpecialResource");
		Task generalTask		= TaskController.GetTask("ThanksgivingDaySale_Old");
ESDebug.Log ("!!!!!!!!!!!!!!!!!!!!! OnThanksgivingResourceQuest");
		if(actionTask == null && specTask == null && generalTask != null){
			int silver				= Core.getAdditionalLoot("loot1");
			int gold				= Core.getAdditionalLoot("loot2");
			
			List<int> possibleQuests = new List<int>();
			List<float> possibilities = new List<float>();
			
			if(AllStationsInfo.getStation(0).isConnected){
				possibleQuests.Add(2);// initialResourceSale_2 : 0
				float chance = 0.4f;
				if(lastRedsSaleQuestType == 2){
					chance /= 2f;
				}
				possibilities.Add(chance);
			}
			if(AllStationsInfo.getStation(4).isConnected){
				possibleQuests.Add(1);//initialResourceSale_1 : 4
				float chance = 0.6f;
				if(lastRedsSaleQuestType == 1){
					chance /= 2f;
				}
				possibilities.Add(chance);
			}
			
			if(possibleQuests.Count == 0){
				ESDebug.Log("Unable to create the quest for Reds Sale promo action");
				return;
			}
			
			float maxPossibility = 0;
			
			foreach(float fl in possibilities){
				maxPossibility += fl;
			}
			
			float random = Random.Range(0f, maxPossibility);
			float prev = 0;
			for(int i=0;i<possibilities.Count;i++){
				if(prev < random && prev + possibilities[i] >= random){
					if(possibleQuests[i] == 1){
						CreateThanksgivingSaleQuestFirstLevel();
					}else if(possibleQuests[i] == 2){
						CreateThanksgivingSaleQuestSecondLevel();
					}
					return;
				}
				prev += possibilities[i];
			}
		}
	}
	
	/// <summary>
	/// Chooses the fabric from a 0 to 100 draw. Station 4 is the default. A draw between 30 and 60
	/// switches to 22, and a draw above 60 switches to 27, each only if that station is connected.
	/// The slot index is random below the last value in resources_opened (1 when empty). A second
	/// draw below 80 gives the base resource; above 80 gives the special one, with its base id.
	/// </summary>
	public static void CreateThanksgivingSaleQuestFirstLevel(){
		bool makeInc						= true;
ESDebug.Log ("!!!!!!!!!!!!!!!!!!!!! CreateThanksgivingSaleQuestFirstLevel");
		List<SaleResourceInfo> possibleRes 	= new List<SaleResourceInfo>();
		int tmpCounter                  	= UnityEngine.PlayerPrefs.GetInt("ThanksgivingSale1", 1);
		
		float chance = Random.Range(0f, 100f);
		int thanksgivingFabricId = 4;
		Station currentFabric = AllStationsInfo.getStation(4);

		if(chance > 30 && chance < 60
		   && AllStationsInfo.getStation(22).isConnected){
			currentFabric = AllStationsInfo.getStation(22);
			thanksgivingFabricId = 22;
		}else if(chance > 60
		         && AllStationsInfo.getStation(27).isConnected){
			currentFabric = AllStationsInfo.getStation(27);
			thanksgivingFabricId = 27;
		}

		if(!currentFabric.isConnected){
			ESDebug.Log(" Station " + thanksgivingFabricId + " is not conected");
			return;
		}
		int maxThanksgivingLevel = 1;
		foreach(int opened in currentFabric.resources_opened){
			maxThanksgivingLevel = opened;
		}
		// The float bound max - 0.01 keeps the cast below max. Example: resources_opened [1,2,3]
		// gives max 3, so index 0, 1 or 2. Index 4 needs a value of at least 5.
		chance = Random.Range(0, maxThanksgivingLevel - 0.01f);
		int index = (int)chance;
		chance = Random.Range(0f, 100f);
		switch(index){
			case 0:
				possibleRes.Add(new SaleResourceInfo(chance < 80 ? 12 : 13, thanksgivingFabricId, chance > 80 ? 12 : -1,
						(chance > 80)));//Steam Engines
				break;
			case 1:
				possibleRes.Add(new SaleResourceInfo(chance < 80 ? 8 : 9, thanksgivingFabricId, chance > 80 ? 8 : -1,
						(chance > 80)));//Rail Vehicle Parts
				break;
			case 2:
				possibleRes.Add(new SaleResourceInfo(chance < 80 ? 10 : 11, thanksgivingFabricId, chance > 80 ? 10 : -1,
						(chance > 80)));//Train Wheels
				break;
			case 3:
				possibleRes.Add(new SaleResourceInfo(chance < 80 ? 6 : 7, thanksgivingFabricId, chance > 80 ? 6 : -1,
						(chance > 80)));//Train Platforms
				break;
			case 4:
				possibleRes.Add(new SaleResourceInfo(chance < 80 ? 14 : 15, thanksgivingFabricId, chance > 80 ? 14 : -1,
						(chance > 80)));//Passenger Railcars
				break;
		}
		if(possibleRes.Count == 0){
			ESDebug.Log("no resources for the quest of type : 1");
			return;
		}
		int resIdx 				                	= (int)Mathf.Floor( Random.Range(0f, possibleRes.Count) );
		SaleResourceInfo res		              	= possibleRes[resIdx];
		lastRedsSaleQuestType = 1;
		bool result =  TaskController.TryAddThanksgivingSaleTask(res.resId, res.baseResId, res.stationId, res.isSpecial, 8f, "loot1");
		// The counter in PlayerPrefs "ThanksgivingSale1" rises by one per successfully added task
		// and stops at 3.
		if(result && makeInc){
			if(tmpCounter < 3){
				tmpCounter					= tmpCounter + 1;
				UnityEngine.PlayerPrefs.SetInt("ThanksgivingSale1", tmpCounter);
			}
		}
	}
	
	/// <summary>
	/// Same scheme as the first level. Station 0 is the default, and a draw above 50 switches to
	/// station 6 when it is connected. Resources are wood goods, and the reward goes to loot2.
	/// </summary>
	public static void CreateThanksgivingSaleQuestSecondLevel(){
ESDebug.Log ("!!!!!!!!!!!!!!!!!!!!! CreateThanksgivingSaleQuestSecondLevel");
		bool makeInc						= true;
		List<SaleResourceInfo> possibleRes 	= new List<SaleResourceInfo>();
		int tmpCounter                  	= UnityEngine.PlayerPrefs.GetInt("ThanksgivingSale2", 1);
		
		float chance = Random.Range(0f, 100f);
		int thanksgivingFabricId = 0;
		Station currentFabric = AllStationsInfo.getStation(0);
		
		if(chance > 50
		   && AllStationsInfo.getStation(6).isConnected){
			currentFabric = AllStationsInfo.getStation(6);
			thanksgivingFabricId = 6;
		}
		
		if(!currentFabric.isConnected){
			return;
		}
		int maxThanksgivingLevel = 1;
		foreach(int opened in currentFabric.resources_opened){
			maxThanksgivingLevel = opened;
		}
		chance = Random.Range(0, maxThanksgivingLevel - 0.01f);
		int index = (int)chance;
		chance = Random.Range(0f, 100f);
		switch(index){
			case 0:
				possibleRes.Add(new SaleResourceInfo(chance < 80 ? 32 : 33, thanksgivingFabricId, chance > 80 ? 32 : -1,
						(chance > 80)));//Cedar Planks
				break;
			case 1:
				possibleRes.Add(new SaleResourceInfo(chance < 80 ? 28 : 29, thanksgivingFabricId, chance > 80 ? 28 : -1, 
						(chance > 80)));//Wooden Railroad Ties
				break;
			case 2:
				possibleRes.Add(new SaleResourceInfo(chance < 80 ? 34 : 35, thanksgivingFabricId, chance > 80 ? 34 : -1,
						(chance > 80)));//Fittings
				break;
			case 3:
				possibleRes.Add(new SaleResourceInfo(chance < 80 ? 26 : 27, thanksgivingFabricId, chance > 80 ? 26 : -1, 
						(chance > 80)));//Timber
				break;
			case 4:
				possibleRes.Add(new SaleResourceInfo(chance < 80 ? 30 : 31, thanksgivingFabricId, chance > 80 ? 30 : -1,
						(chance > 80)));//Pointed Posts
				break;
		}
		if(possibleRes.Count == 0){
			ESDebug.Log("no resources for the quest of type : 1");
			return;
		}
		int resIdx 				                	= (int)Mathf.Floor( Random.Range(0f, possibleRes.Count) );
		SaleResourceInfo res		              	= possibleRes[resIdx];
		lastRedsSaleQuestType = 1;
		bool result =  TaskController.TryAddThanksgivingSaleTask(res.resId, res.baseResId, res.stationId, res.isSpecial, 8f, "loot2");
		if(result && makeInc){
			if(tmpCounter < 3){
				tmpCounter					= tmpCounter + 1;
				UnityEngine.PlayerPrefs.SetInt("ThanksgivingSale2", tmpCounter);
			}
		}
	}
	
	
	public static void OnHalloweenQuestAdded(bool fromStartSale){
		Instance.StartCoroutine(Instance.OnHalloweenQuestAddedInternal(fromStartSale));
	}
	
	/// <summary>
	/// Runs only when HalloweenDaySale is not active yet. It tops loot1 up to 20 and loot2 up to 5,
	/// and forces the sale after 1 s.
	/// </summary>
	public IEnumerator OnHalloweenQuestAddedInternal(bool fromStartSale){
		if(!TaskController.CheckTaskName("HalloweenDaySale")){
			int broomSilver	= Core.getAdditionalLoot("loot1");
			int broomGold	= Core.getAdditionalLoot("loot2");
			Core.addAdditionalLoot(20 - broomSilver, "loot1");
			Core.addAdditionalLoot(5 - broomGold, "loot2");
			
			yield return new WaitForSeconds(1f);
			TaskController.OnForceCheckTasks("HalloweenDaySale");
		}
	}
	
	/// <summary>
	/// Instantiates the prefab, resets its local position, rotation and scale to identity, and
	/// copies the parent's layer onto the clone.
	/// </summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab){
		GameObject go = GameObject.Instantiate(prefab) as GameObject;
		if(go != null){
			Transform thransform = go.transform;
			thransform.localPosition = Vector3.zero;
			thransform.localRotation = Quaternion.identity;
			thransform.localScale	 = Vector3.one;
			go.layer 				 = parent.layer;
		}
		return go;
	}
	
	public static void OnAprilFoolsDayQuestAdded(bool fromStartSale){
		Instance.StartCoroutine(Instance.OnAprilFoolsDayQuestAddedInternal(fromStartSale));
	}
	
	/// <summary>
	/// After 4 s from the sale start, it forces AprilFoolsDaySale when missing. It then sets loot1
	/// to 0, loot2 to 2 and loot3 to 5 by adding target minus current. Example: 7 gold hammers get
	/// -5, leaving 2.
	/// </summary>
	public IEnumerator OnAprilFoolsDayQuestAddedInternal(bool fromStartSale){
		yield return new WaitForSeconds(2f);
		if(fromStartSale){
			yield return new WaitForSeconds(2f);
			if(!TaskController.CheckTaskName("AprilFoolsDaySale")){
				TaskController.OnForceCheckTasks("AprilFoolsDaySale");
				int starts	= Core.getAdditionalLoot("loot1");
				int hammerGold	= Core.getAdditionalLoot("loot2");
				int hammerSilver	= Core.getAdditionalLoot("loot3");
				Core.addAdditionalLoot(- starts, "loot1");
				Core.addAdditionalLoot(- hammerGold + 2, "loot2");
				Core.addAdditionalLoot(- hammerSilver + 5, "loot3");
			}
		}
	}
	
	public static void OnPatrickDayQuestAdded(bool fromStartSale){
		Instance.StartCoroutine(Instance.OnPatrickDayQuestAddedInternal(fromStartSale));
	}
	
	/// <summary>
	/// Tries the resource quest after 2 s on every call. From the sale start, 2 s later it forces
	/// PatrickDaySale when missing, then sets loot1 to 4 and loot2 to 0.
	/// </summary>
	public IEnumerator OnPatrickDayQuestAddedInternal(bool fromStartSale){
		yield return new WaitForSeconds(2f);
		OnPatrickDayResourceQuest();
		if(fromStartSale){
			yield return new WaitForSeconds(2f);
			if(!TaskController.CheckTaskName("PatrickDaySale")){
				TaskController.OnForceCheckTasks("PatrickDaySale");
				int shamrock	= Core.getAdditionalLoot("loot1");
				int hat			= Core.getAdditionalLoot("loot2");
				Core.addAdditionalLoot(- shamrock + 4, "loot1");
				Core.addAdditionalLoot(- hat, "loot2");
			}
		}
	}
	
	/// <summary>
	/// This guard and the matching ones in the other promos allow only one promo sell task at a
	/// time, normal or special.
	/// </summary>
	public static void OnPatrickDayResourceQuest(){
		Task actionTask 		= QuestCreator.GetTaskById("PromoActionSellResource");
		Task specTask 			= QuestCreator.GetTaskById("PromoActionSellSpecialResource");
		if(actionTask == null && specTask == null){
			CreatePatrickDaySaleQuestLevel();
		}
	}
	
	private static bool CanCreatePatrickDaySaleQuest(){
		return AllStationsInfo.getStation(4).isConnected || AllStationsInfo.getStation(14).isConnected
			|| AllStationsInfo.getStation(24).isConnected || AllStationsInfo.getStation(31).isConnected;
	}
	
	/// <summary>
	/// The connected forts are listed in the order 4, 14, 24, 31. A 0 to 99 draw aims at list
	/// position 0, 1, 2 or 3 for the bands up to 30, 60, 90 and above, and falls back to the last
	/// fort when the list is shorter. Example: forts [4,24] with a draw of 75 give position 1,
	/// which is 24. resCount 1 to 3 picks a base resource, and 4 to 6 picks the special one with
	/// its base id.
	/// </summary>
	public static void CreatePatrickDaySaleQuestLevel(){
		if(!CanCreatePatrickDaySaleQuest()){
			return;
		}
		
		int resCount 			= 0;
		int quest				= 0;

		List<int> possibleSaleForts = new List<int>();
		if(AllStationsInfo.getStation(4).isConnected){//Wagonworks
			possibleSaleForts.Add(4);
		}
		if(AllStationsInfo.getStation(14).isConnected){//Woodworks
			possibleSaleForts.Add(14);
		}
		if(AllStationsInfo.getStation(24).isConnected){//Frost Peak
			possibleSaleForts.Add(24);
		}
		if(AllStationsInfo.getStation(31).isConnected){//Wild West Trading Post
			possibleSaleForts.Add(31);
		}
		
		if(possibleSaleForts.Count == 0){
			return;
		}
		int idx = Random.Range(0, 100);
		if(idx <= 30){
			quest = 0;
		}else if(idx <= 60){
			if(possibleSaleForts.Count > 1){
				quest = 1;
			}else{
				quest = possibleSaleForts.Count - 1;
			}
		}else if(idx <= 90){
			if(possibleSaleForts.Count > 2){
				quest = 2;
			}else{
				quest = possibleSaleForts.Count - 1;
			}
		}else{
			if(possibleSaleForts.Count > 3){
				quest = 3;
			}else{
				quest = possibleSaleForts.Count - 1;
			}
		}
		
		resCount = Random.Range(1, 6);
		SaleResourceInfo tmpRes = null;
		int fabId = (int)possibleSaleForts[quest];
		if(fabId == 4){//Wagonworks
			if(resCount == 1){
				tmpRes = new SaleResourceInfo(12, 4, -1, false);//Steam Engine
			}else if(resCount == 2){
				tmpRes = new SaleResourceInfo(8, 4, -1, false);//Rail Vehicle Part
			}else if(resCount == 3){
				tmpRes = new SaleResourceInfo(10, 4, -1, false);//Train Wheel
			}else if(resCount == 4){
				tmpRes = new SaleResourceInfo(13, 4, 12, true);//Special Steam Engine
			}else if(resCount == 5){
				tmpRes = new SaleResourceInfo(9, 4, 8, true);//Special Rail Vehicle Part
			}else if(resCount == 6){
				tmpRes = new SaleResourceInfo(11, 4, 10, true);//Special Train Wheel
			}
		}
		if(fabId == 24){//Frost Peak
			if(resCount == 1){
				tmpRes = new SaleResourceInfo(70, 24, -1, false);//Coal
			}else if(resCount == 2){
				tmpRes = new SaleResourceInfo(74, 24, -1, false);//Lignite Coal
			}else if(resCount == 3){
				tmpRes = new SaleResourceInfo(72, 24, -1, false);//Petroleum
			}else if(resCount == 4){
				tmpRes = new SaleResourceInfo(71, 24, 70, true);//Special Coal
			}else if(resCount == 5){
				tmpRes = new SaleResourceInfo(75, 24, 74, true);//Special Lignite Coal
			}else if(resCount == 6){
				tmpRes = new SaleResourceInfo(73, 24, 72, true);//Special Petroleum
			}
		}
		if(fabId == 14){//Woodworks
			if(resCount == 1){
				tmpRes = new SaleResourceInfo(56, 14, -1, false);//Metal Cans
			}else if(resCount == 2){
				tmpRes = new SaleResourceInfo(60, 14, -1, false);//Track Re - laying Machine
			}else if(resCount == 3){
				tmpRes = new SaleResourceInfo(58, 14, -1, false);//Tar
			}else if(resCount == 4){
				tmpRes = new SaleResourceInfo(57, 14, 56, true);//Special Metal Cans
			}else if(resCount == 5){
				tmpRes = new SaleResourceInfo(61, 14, 60, true);//Special Track Re - laying Machine
			}else if(resCount == 6){
				tmpRes = new SaleResourceInfo(59, 14, 58, true);//Special Tar
			}
		}
		if(fabId == 31){//Wild West Trading Post
			if(resCount == 1){
				tmpRes = new SaleResourceInfo(126, 31, -1, false);//Soil Rammer
			}else if(resCount == 2){
				tmpRes = new SaleResourceInfo(128, 31, -1, false);//Mine Cart
			}else if(resCount == 3){
				tmpRes = new SaleResourceInfo(130, 31, -1, false);//Titanium Drill
			}else if(resCount == 4){
				tmpRes = new SaleResourceInfo(127, 31, 126, true);//Special Soil Rammer
			}else if(resCount == 5){
				tmpRes = new SaleResourceInfo(129, 31, 128, true);//Special Mine Cart
			}else if(resCount == 6){
				tmpRes = new SaleResourceInfo(131, 31, 130, true);//Special Titanium Drill
			}
		}
		// The result of TryAddGrandSaleTask is not used, so a failed add leaves no trace here.
		if(tmpRes != null){
			bool res = TaskController.TryAddGrandSaleTask(tmpRes.resId, tmpRes.baseResId, tmpRes.stationId, tmpRes.isSpecial, 10f, 
					"loot1");
		}
	}
	
	public static void OnFirstSpringDayQuestAdded(bool fromStartSale){
		Instance.StartCoroutine(Instance.OnFirstSpringDayQuestAddedInternal(fromStartSale));
	}
	
	/// <summary>
	/// Tries the resource quest after 2 s on every call. From the sale start, it forces
	/// FirstSpringDaySale 2 s later if it is missing.
	/// </summary>
	public IEnumerator OnFirstSpringDayQuestAddedInternal(bool fromStartSale){
		yield return new WaitForSeconds(2f);
		OnFirstSpringDayResourceQuest();
		if(fromStartSale){
			yield return new WaitForSeconds(2f);
			if(!TaskController.CheckTaskName("FirstSpringDaySale")){
				TaskController.OnForceCheckTasks("FirstSpringDaySale");
			}
		}
	}
	
	public static void OnFirstSpringDayResourceQuest(){
		Task actionTask 		= QuestCreator.GetTaskById("PromoActionSellResource");
		Task specTask 			= QuestCreator.GetTaskById("PromoActionSellSpecialResource");
		if(actionTask == null && specTask == null){
			CreateFirstSpringDaySaleQuestLevel();
		}
	}
	/// <summary>
	/// Schedules both promo sell tasks for removal, normal and special. Every promo here uses these
	/// same two task ids, not only Thanksgiving.
	/// </summary>
	public static void OnRemoveThanksgivingSellQuest(){
		Task actionTask 		= QuestCreator.GetTaskById("PromoActionSellResource");
		if(actionTask != null){
			TaskController.ScheduleForRemoval(actionTask.quest, string.Empty);
		}
		Task actionTask2 		= QuestCreator.GetTaskById("PromoActionSellSpecialResource");
		if(actionTask2 != null){
			TaskController.ScheduleForRemoval(actionTask2.quest, string.Empty);
		}
	}
	private static bool CanCreateFirstSpringDaySaleQuest(){
		return AllStationsInfo.getStation(8).isConnected || AllStationsInfo.getStation(0).isConnected;
	}

	/// <summary>
	/// With station 8 connected, a draw of 0 to 2 gives Paper (1), Special Paper (2) or Rope from
	/// station 0 (0). Without station 8 the method always offers Rope.
	/// </summary>
	public static void CreateFirstSpringDaySaleQuestLevel(){
		if(!CanCreateFirstSpringDaySaleQuest()){
			return;
		}
		int buildingId			= 0;
		
		if(AllStationsInfo.getStation(8).isConnected){
			buildingId				= Random.Range(0, 3);
		}
		SaleResourceInfo res;
		if(buildingId == 1){
			res = new SaleResourceInfo(104, 8, -1, false);//Paper
		}else if(buildingId == 2){
			res = new SaleResourceInfo(105, 8, 104, true);//Special Paper
		}else{
			res = new SaleResourceInfo(34, 0, -1, false);//Rope
		}
		bool resultTask				= TaskController.TryAddGrandSaleTask(res.resId, res.baseResId, res.stationId, res.isSpecial, 10f, 
				"loot1");
	}
	
	public static void OnRedsQuestAdded(bool fromStartSale){
		Instance.StartCoroutine(Instance.OnRedsQuestAddedInternal(fromStartSale));
	}
	
	/// <summary>
	/// Tries the resource quest after 2 s. From the sale start, it forces NewRedsDaySale 2 s later
	/// if it is missing and clears all three loot counters.
	/// </summary>
	public IEnumerator OnRedsQuestAddedInternal(bool fromStartSale){
		yield return new WaitForSeconds(2f);
		OnRedsResourceQuest();
		if(fromStartSale){
			yield return new WaitForSeconds(2f);
			if(!TaskController.CheckTaskName("NewRedsDaySale")){
				TaskController.OnForceCheckTasks("NewRedsDaySale");
				ClearLoot();
			}
		}
	}
	/// <summary>
	/// Variant 2 (weight 0.4) needs station 3 connected and loot2 below 25. Variant 1 (weight 0.6)
	/// needs station 0 or 25 connected and loot3 below 20. Each weight halves when it repeats the
	/// last variant. The cumulative walk then picks one, as in OnThanksgivingResourceQuest.
	/// </summary>
	public static void OnRedsResourceQuest(){
		Task actionTask 		= QuestCreator.GetTaskById("PromoActionSellResource");
		Task specTask 			= QuestCreator.GetTaskById("PromoActionSellSpecialResource");
		if(actionTask == null && specTask == null){
			int silver				= Core.getAdditionalLoot("loot1");
			int gold				= Core.getAdditionalLoot("loot2");
			int bolts				= Core.getAdditionalLoot("loot3");
			
			List<int> possibleQuests = new List<int>();
			List<float> possibilities = new List<float>();
			
			if(CanCreateRedsSaleSecondQuest() && Core.getAdditionalLoot("loot2") < 25){
				possibleQuests.Add(2);
				float chance = 0.4f;
				if(lastRedsSaleQuestType == 2){
					chance /= 2f;
				}
				possibilities.Add(chance);
			}
			if(CanCreateRedsSaleFirstQuest() && Core.getAdditionalLoot("loot3") < 20){
				possibleQuests.Add(1);
				float chance = 0.6f;
				if(lastRedsSaleQuestType == 1){
					chance /= 2f;
				}
				possibilities.Add(chance);
			}
			
			if(possibleQuests.Count == 0){
				ESDebug.Log("Unable to create the quest for Reds Sale promo action");
				return;
			}
			
			float maxPossibility = 0;
			
			foreach(float fl in possibilities){
				maxPossibility += fl;
			}
			
			float random = Random.Range(0f, maxPossibility);
			float prev = 0;
			for(int i=0;i<possibilities.Count;i++){
				if(prev < random && prev + possibilities[i] >= random){
					if(possibleQuests[i] == 1){
						CreateRedsSaleQuestFirstLevel();
					}else if(possibleQuests[i] == 2){
						CreateRedsSaleQuestSecondLevel();
					}
					return;
				}
				prev += possibilities[i];
			}
		}
	}
	
	static bool CanCreateRedsSaleFirstQuest(){
		return AllStationsInfo.getStation(0).isConnected || AllStationsInfo.getStation(25).isConnected;
	}
	
	static bool CanCreateRedsSaleSecondQuest(){
		return AllStationsInfo.getStation(3).isConnected;
	}
	
	/// <summary>
	/// Without station 25, it offers resource 30 from station 0 and does not advance the counter.
	/// With station 25, the counter "redsResQuestCount_1" (1 to 3) chooses 110, 112 or 114. The
	/// counter rises on each successful add and then stays at 3, so the third resource repeats.
	/// </summary>
	public static void CreateRedsSaleQuestFirstLevel(){
		bool makeInc						= true;
		List<SaleResourceInfo> possibleRes 	= new List<SaleResourceInfo>();
		int tmpCounter                  	= UnityEngine.PlayerPrefs.GetInt("redsResQuestCount_1", 1);
		if(CanCreateRedsSaleFirstQuest()){
			if(!AllStationsInfo.getStation(25).isConnected){
				makeInc = false;
				possibleRes.Add(new SaleResourceInfo(30, 0, -1, false));	
			}else{
				if(tmpCounter == 1){
					possibleRes.Add(new SaleResourceInfo(110, 25, -1, false));//Siberian Pine
				}else if(tmpCounter == 2){
					possibleRes.Add(new SaleResourceInfo(112, 25, -1, false));//Yukon Maple
				}else if(tmpCounter == 3){
					possibleRes.Add(new SaleResourceInfo(114, 25, -1, false));//Himalayan Rosewood
				}
			}
		}
		
		if(possibleRes.Count == 0){
			ESDebug.Log("no resources for the quest of type : 1");
			return;
		}
		
		int resIdx 				                	= (int)Mathf.Floor( Random.Range(0f, possibleRes.Count) );
		SaleResourceInfo res		              	= possibleRes[resIdx];
		lastRedsSaleQuestType = 1;
		bool result =  TaskController.TryAddGrandSaleTask(res.resId, res.baseResId, res.stationId, res.isSpecial, 8f, "loot3");
		if(result && makeInc){
			if(tmpCounter < 3){
				tmpCounter					= tmpCounter + 1;
				UnityEngine.PlayerPrefs.SetInt("redsResQuestCount_1", tmpCounter);
			}
		}
	}
	
	/// <summary>
	/// The counter "redsResQuestCount_2" (1 to 3) chooses 84, 80 or 78 from station 3, with weight
	/// 15 and reward in loot2. It advances on success and stays at 3.
	/// </summary>
	public static void CreateRedsSaleQuestSecondLevel(){
		int tmpCounter                  		= UnityEngine.PlayerPrefs.GetInt("redsResQuestCount_2", 1);
		List<SaleResourceInfo> possibleRes 		= new List<SaleResourceInfo>();
		
		if(CanCreateRedsSaleSecondQuest()){
			if(tmpCounter == 1){
				possibleRes.Add(new SaleResourceInfo(84, 3, -1, false));//PopLimbers
			}else if(tmpCounter == 2){
				possibleRes.Add(new SaleResourceInfo(80, 3, -1, false));
			}else if(tmpCounter == 3){
				possibleRes.Add(new SaleResourceInfo(78, 3, -1, false));//Red Rejects
			}
		}
		
		if(possibleRes.Count == 0){
			ESDebug.Log("no resources for the quest of type : 2");
			return;
		}
		
		int resIdx 				                = (int)Mathf.Floor( Random.Range(0f, possibleRes.Count) );
		SaleResourceInfo res		            = possibleRes[resIdx];
		lastRedsSaleQuestType = 2;
		bool result =  TaskController.TryAddGrandSaleTask(res.resId, res.baseResId, res.stationId, res.isSpecial, 15f, "loot2");
		if(result){
			if(tmpCounter < 3){
				tmpCounter					    = tmpCounter + 1;
				UnityEngine.PlayerPrefs.SetInt("redsResQuestCount_2", tmpCounter);
			}
		}
	}
	
	/// <summary>
	/// Zeroes loot1, loot2 and loot3 by adding the negative of each current value.
	/// </summary>
	void ClearLoot(){
		int whips	= Core.getAdditionalLoot("loot1");
		int cakes	= Core.getAdditionalLoot("loot2");
		int bolts	= Core.getAdditionalLoot("loot3");
		Core.addAdditionalLoot(-whips, "loot1");
		Core.addAdditionalLoot(-cakes, "loot2");
		Core.addAdditionalLoot(-bolts, "loot3");
	}
																							 
	public static void OnGrandparentsQuestAdded(bool fromStartSale){
		Instance.StartCoroutine(Instance.OnGrandparentsQuestAddedInternal(fromStartSale));
	}
	
	/// <summary>
	/// Besides the resource quest, this makes sure the clickable map object exists before the
	/// optional sale start and loot reset.
	/// </summary>
	public IEnumerator OnGrandparentsQuestAddedInternal(bool fromStartSale){
		yield return new WaitForSeconds(2f);
		OnResourceGrandparentQuest();
		if(!ObstaclesController.IsClickableObjectCreated()){
			ObstaclesController.CreateClickableObjectOnMap();
		}
		if(fromStartSale){
			yield return new WaitForSeconds(2f);
			if(!TaskController.CheckTaskName("NewGrandparentsSale")){
				TaskController.OnForceCheckTasks("NewGrandparentsSale");
				ClearLoot();
			}
		}
	}
	/// <summary>
	/// Variant 3 (weight 0.15) needs at least 10 silver and 5 gold. Variant 2 (0.3) needs gold
	/// below 20. Variant 1 (0.55) needs silver below 40. A repeat halves the weight. If no variant
	/// qualifies, the total is 0, the loop has nothing to walk, and no quest is made.
	/// </summary>
	public static void OnResourceGrandparentQuest(){
		Task actionTask 		= QuestCreator.GetTaskById("PromoActionSellResource");
		Task specTask 			= QuestCreator.GetTaskById("PromoActionSellSpecialResource");
		if(actionTask == null && specTask == null){
			int silver				= Core.getAdditionalLoot("loot1");
			int gold				= Core.getAdditionalLoot("loot2");
			int bolts				= Core.getAdditionalLoot("loot3");
			
			List<int> possibleQuests = new List<int>();
			List<float> possibilities = new List<float>();
			
			if(silver >= 10 && gold >= 5){
				possibleQuests.Add(3);
				float chance = 0.15f;
				if(lastGrandSaleQuestType == 3){
					chance /= 2f;
				}
				possibilities.Add(chance);
			}
			if(gold < 20){
				possibleQuests.Add(2);
				float chance = 0.3f;
				if(lastGrandSaleQuestType == 2){
					chance /= 2f;
				}
				possibilities.Add(chance);
			}
			if(silver < 40){
				possibleQuests.Add(1);
				float chance = 0.55f;
				if(lastGrandSaleQuestType == 1){
					chance /= 2f;
				}
				possibilities.Add(chance);
			}
			
			float maxPossibility = 0;
			
			foreach(float fl in possibilities){
				maxPossibility += fl;
			}
			
			float random = Random.Range(0f, maxPossibility);
			float prev = 0;
			for(int i=0;i<possibilities.Count;i++){
				if(prev < random && prev + possibilities[i] >= random){
					if(possibleQuests[i] == 1){
						CreateGrandparentsSaleQuestFirstLevel();
					}else if(possibleQuests[i] == 2){
						CreateGrandparentsSaleQuestSecondLevel();
					}else if(possibleQuests[i] == 3){
						CreateGrandparentsSaleQuestThirdLevel();
					}
					return;
				}
				prev += possibilities[i];
			}
		}
	}
	
	/// <summary>
	/// Offers one resource for each connected station among 8, 3 and 10 and picks one at random.
	/// The reward is weight 5 in loot1.
	/// </summary>
	public static void CreateGrandparentsSaleQuestFirstLevel(){
		Station siberianStation			= AllStationsInfo.getStation(8);
		Station indianStation			= AllStationsInfo.getStation(3);
		Station americanStation			= AllStationsInfo.getStation(10);
		
		List<SaleResourceInfo> possibleRes 	= new List<SaleResourceInfo>();
		
		if(siberianStation.isConnected){
			possibleRes.Add(new SaleResourceInfo(104, 8, -1, false));//Paper
		}
		
		if(indianStation.isConnected){
			possibleRes.Add(new SaleResourceInfo(83, 3, 82, true));//Special Ceramic Pots
		}
		
		if(americanStation.isConnected){
			possibleRes.Add(new SaleResourceInfo(88, 10, -1, false));//Utensils
		}
		
		if(possibleRes.Count == 0){
			ESDebug.Log("no resources for the quest of type : 1");
			return;
		}
		
		int resIdx 				                = (int)Mathf.Floor( Random.Range(0f, possibleRes.Count) );
		SaleResourceInfo res		            = possibleRes[resIdx];
		lastGrandSaleQuestType = 1;
		TaskController.TryAddGrandSaleTask(res.resId, res.baseResId, res.stationId, res.isSpecial, 5f, "loot1");
	}
	
	/// <summary>
	/// Station 8 adds two candidates and station 1 one special candidate. The reward is weight 15
	/// in loot2.
	/// </summary>
	public static void CreateGrandparentsSaleQuestSecondLevel(){
		Station siberianStation			= AllStationsInfo.getStation(8);
		Station germanStation			= AllStationsInfo.getStation(1);
		
		List<SaleResourceInfo> possibleRes 	= new List<SaleResourceInfo>();
		
		if(siberianStation.isConnected){
			possibleRes.Add(new SaleResourceInfo(100, 8, -1, false));//Equipment
			possibleRes.Add(new SaleResourceInfo(98, 8, -1, false));//Telegraph Poles
		}
		
		if(germanStation.isConnected){
			possibleRes.Add(new SaleResourceInfo(45, 1, 44, true));//Special blackboards
		}
		
		if(possibleRes.Count == 0){
			ESDebug.Log("no resources for the quest of type : 2");
			return;
		}
		
		int resIdx 				                = (int)Mathf.Floor( Random.Range(0f, possibleRes.Count) );
		SaleResourceInfo res		            = possibleRes[resIdx];
		lastGrandSaleQuestType = 2;
		TaskController.TryAddGrandSaleTask(res.resId, res.baseResId, res.stationId, res.isSpecial, 15f, "loot2");
	}
	
	/// <summary>
	/// Top variant, with the same stations as the first level but higher goods. The reward is
	/// weight 180 in loot3.
	/// </summary>
	public static void CreateGrandparentsSaleQuestThirdLevel(){
		Station siberianStation			= AllStationsInfo.getStation(8);
		Station indianStation			= AllStationsInfo.getStation(3);
		Station americanStation			= AllStationsInfo.getStation(10);
		
		List<SaleResourceInfo> possibleRes 	= new List<SaleResourceInfo>();
		
		if(siberianStation.isConnected){
			possibleRes.Add(new SaleResourceInfo(96, 8, -1, false));//Telescope
		}
		
		if(indianStation.isConnected){
			possibleRes.Add(new SaleResourceInfo(85, 3, 84, true));//Special PopLimbers
		}
		
		if(americanStation.isConnected){
			possibleRes.Add(new SaleResourceInfo(87, 10, 86, true));//Ploughman's Tractor
		}
		
		if(possibleRes.Count == 0){
			ESDebug.Log("no resources for the quest of type : 3");
			return;
		}
		
		int resIdx 				                = (int)Mathf.Floor( Random.Range(0f, possibleRes.Count) );
		SaleResourceInfo res		            = possibleRes[resIdx];
		lastGrandSaleQuestType = 3;
		TaskController.TryAddGrandSaleTask(res.resId, res.baseResId, res.stationId, res.isSpecial, 180f, "loot3");
	}
	
	/// <summary>
	/// Maps the clicked indices limitToShow - 8 up to limitToShow - 3 to a debug action on
	/// mouse-up: +100000 money, -10000 money, +10 gold, -1 gold, filling experience to the level
	/// maximum, or adding 1000 * 3600 = 3600000 to Core time. Each action uses source code 2100 and
	/// sets the returned shine time to now minus 400. Other indices return the input unchanged.
	/// </summary>
	public static double JournalistBuildFuncs(int clickedIndex, double lastClickForShine){
		if(clickedIndex == Decorations.limitToShow - 8){
			if(MouseHandler.GetMousePhase() == MouseHandler.MouseState.UP){ 
				lastClickForShine	= Core.getTime() - 400;
				SoundManagerController.PlaySound(SoundType.onMoney);
				Core.addMoney(100000, 2100);
			}
		}else if(clickedIndex == Decorations.limitToShow - 7){
			if(MouseHandler.GetMousePhase() == MouseHandler.MouseState.UP){ 
				lastClickForShine	= Core.getTime() - 400;
				SoundManagerController.PlaySound(SoundType.onMoney);
				Core.addMoney(-10000, 2100);
			}
		}else if(clickedIndex == Decorations.limitToShow - 6){
			if(MouseHandler.GetMousePhase() == MouseHandler.MouseState.UP){ 
				lastClickForShine	= Core.getTime() - 400;
				SoundManagerController.PlaySound(SoundType.onMoney);
				Core.addGold(10, 2100);
			}
		}else if(clickedIndex == Decorations.limitToShow - 5){
			if(MouseHandler.GetMousePhase() == MouseHandler.MouseState.UP){ 
				lastClickForShine	= Core.getTime() - 400;
				SoundManagerController.PlaySound(SoundType.onMoney);
				Core.addGold(-1, 2100);
			}
		}else if(clickedIndex == Decorations.limitToShow - 4){
			if(MouseHandler.GetMousePhase() == MouseHandler.MouseState.UP){ 
				lastClickForShine	= Core.getTime() - 400;
				SoundManagerController.PlaySound(SoundType.onMoney);
				int curLevel		= Core.getLevel();
				// The experience needed is the level maximum minus current experience. For
				// example, 5000 max and 4200 current add 800, which fills the level.
				double expToLevelFull	= Core.getMaxExpOnLevel(curLevel) - Core.GetUserCurrentExp();
				Core.addExp((long)(int)expToLevelFull, 2100);
			}
		}else if(clickedIndex == Decorations.limitToShow - 3){
			if(MouseHandler.GetMousePhase() == MouseHandler.MouseState.UP){ 
				lastClickForShine	= Core.getTime() - 400;
				SoundManagerController.PlaySound(SoundType.onMoney);
				Core.addTime((double)1000 * 3600);
			}
		}
		return lastClickForShine;
	}
	
	// Elvis day quest //
	public static List<CityResource> GetCityAndResourceForElvisAction(int requiredResPos, int requiredCount){
		bool unlockedReq 		= requiredResPos < 4;	
		List<CityResource> result = new List<CityResource>();
		List<Station> connectedCities = AllStationsInfo.getConnectedCities();
		List<int> usedCities = PromoActions.GetUsedCitiesForElvisAction();
		List<Station> list = new List<Station>();
		int availableCties = 0;
		List<Station> availableCitiesList = new List<Station>();
		foreach(Station st in connectedCities){
			if(!usedCities.Contains(st.idOnServer)){
				availableCties++;
				availableCitiesList.Add(st);
			}
		}
		if(availableCties == 0){
			PromoActions.ReleaseUsedCities();
			usedCities.Clear();
			availableCitiesList = connectedCities;
		}
		int max = 0;
		foreach(Station city in availableCitiesList){
			List<Station> fabrics = AllStationsInfo.getDeliveryFabrics(city);
			int count = 0;
			foreach(Station fb in fabrics){
				if(unlockedReq){
					if(requiredResPos + 1 <= fb.getDetailedLevel()){
						count ++;
					}
				}else{
					if(requiredResPos + 1 > fb.getDetailedLevel()){
						count ++;
					}
				}
			}
			// A city joins the list when it meets requiredCount or beats max. Any count different
			// from max clears the list first, so the last such city starts a new group.
			if(count >= requiredCount || count > max){
				if(count != max){
					list.Clear();
				}
				list.Add(city);
				max = count;
			}
		}
		if(list.Count == 0){
			list.AddRange(connectedCities);
		}
		int rnd1 = (int)UnityEngine.Random.Range(0f, list.Count);
		Station rndSt = list[rnd1];
		List<Station> fab3 = AllStationsInfo.getDeliveryFabrics(rndSt);
		
		List<Station> fabrics4 = new List<Station>();
		foreach(Station fb in fab3){
			if(unlockedReq){
				if(requiredResPos + 1 <= fb.getDetailedLevel()){
					fabrics4.Add(fb);
				}
			}else{
				if(requiredResPos + 1 > fb.getDetailedLevel()){
					fabrics4.Add(fb);
				}
			}
		}
		if(fabrics4.Count == 0){
			fabrics4.AddRange(fab3);
		}
		for(int k = 0; k < fabrics4.Count; k++){
		
			int curInd = k;
			List<ResourseInfo> resources = GetResourcesFromFabric(fabrics4[curInd], unlockedReq, requiredResPos);
			if(resources.Count == 0){
				// For slots 2 and 4 only, a fabric with no resource in the wanted state is tried
				// again with the opposite unlock state.
				if(requiredResPos == 2 || requiredResPos == 4){
					resources = GetResourcesFromFabric(fabrics4[curInd], !unlockedReq, requiredResPos);
				}
			}
			if(resources.Count > 0){
				int rnd2 = (int)UnityEngine.Random.Range(0f, resources.Count);
				CityResource cr = new CityResource();
				cr.City = rndSt;
				cr.Fabric = fabrics4[curInd];
				cr.inf = resources[rnd2];
				result.Add(cr);
			}
		}
		return result;
	}
	
	// Elvis day quest //
	public static List<ResourseInfo> GetResourcesFromFabric(Station fabric, bool unlockedReq, int requiredResPos){
		List<ResourseInfo> result = new List<ResourseInfo>();
		foreach(ResourseInfo inf in fabric.getFabricResources()){
			int cntFab			= inf.pos + 1;
			bool unl			= cntFab <= fabric.getDetailedLevel();
			if(unl == unlockedReq && requiredResPos == inf.pos){
				result.Add(inf);
			}
		}
		return result;
	}
	
	/// <summary>
	/// Holds one sale candidate. baseResId is -1 for a normal resource and names the plain resource
	/// for a special one. The constructor order is (resId, stationId, baseResId, isSpecial). The
	/// TryAdd calls pass resId, baseResId, stationId, isSpecial, so pass the fields by name, not by
	/// position.
	/// </summary>
	private class SaleResourceInfo{
		public int resId = -1;
		public int stationId = -1;
		public int baseResId = -1;
		public bool isSpecial;
		public SaleResourceInfo(int res, int station, int baseRes, bool special){
			resId = res;
			stationId = station;
			baseResId = baseRes;
			isSpecial = special;
		}
	}
}
