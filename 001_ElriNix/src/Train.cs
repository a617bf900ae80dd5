/*
 * Drives one train on a railway between two stations. It picks which end of the rail list to start
 * from, moves along the rails each frame, and stops at stations. It also handles obstacles, shared
 * and crossing rails, breakdowns and boosts. Update is the hub: each frame it emits boost smoke,
 * advances the base movement, counts down breakingTime, lets updateTrainState recompute speed and
 * icons, and then runs one step of the state machine in modeTrain (1 moving, 2 and 3 stopped at a
 * station, 4 at an obstacle). setRailWay must run first, because Update skips everything while
 * railWay is null. Static fields hold prefabs, a smoke pool and counters shared by every train,
 * and repairs and state are reported through DataServerCS.
 */
using System.Collections;
using UnityEngine;

public class Train : TrainBase{
	
	public static int unRefueledTrainNumber = 0;
	/// <summary>
	/// Shared count of broken trains. updateTrainState raises it on a train's first broken frame,
	/// and doRepair lowers it when the repaired train's timer had run out.
	/// </summary>
	public static int brokenTrainNumber = 0;
	#region VARIABLES

	/// <summary>
	/// Local z offset given to every flag icon parented to the train.
	/// </summary>
	const float iconZOrder = 1;

	/// <summary>
	/// Shop train id, 1-based. Shop "trains" lists are indexed with trainType-1, and the value also
	/// picks the wagon count in addRes and the TRAIN_SIZE_ constant in setRailWay.
	/// </summary>
	int trainType = 1 ;
	/// <summary>
	/// Carried resource id. The value -10 makes updateTrainState show the cargo flag and makes a
	/// bandit only stop the train. A value above 0 is used to look up the boost length.
	/// </summary>
	public int convers_resource;
	
	/// <summary>
	/// Base speed. updateTrainState halves it while broken, doubles it while boosted, or multiplies
	/// it by 1.6 during the tutorial speed-up.
	/// </summary>
	float maxTrainSpeed = 0.8f;
	public bool waitOtherTrain = false;
	public bool isUnrefueled = false;
	public bool isBroken = false;			
	public bool isTrainDraging = false;
	public bool boostTrain = false;
	/// <summary>
	/// Sent as the last element by saveTrainState.
	/// </summary>
	public double conv_time = 0.0f;
	public RailWay railWay = null;
	/// <summary>
	/// Seconds a train stays at a station; it also scales how fast wagons hide and the random delay
	/// on the first factory stop.
	/// </summary>
	float pauseTime = 3;
	int modeTrain = 1;//1(train), 2(factory), 3(city) (on initialisation)
	/// <summary>
	/// Wagons behind this train, in order; each wagon follows the previous one and the first
	/// follows the train itself.
	/// </summary>
	ArrayList trucks = new ArrayList();
	/// <summary>
	/// -1 means no wagons; addRes rebuilds the wagons only when this value changes.
	/// </summary>
	private int wagonType = -1;
	/// <summary>
	/// Cleared by firstPoint and secondPoint so the station modes run their arrival step exactly
	/// once per stop.
	/// </summary>
	bool visitedStation = true;
	public static GameObject stateFlagObj = null;
	public static GameObject transportFlagObj = null;
	public static GameObject transportHatObj = null;
	public static GameObject transportPresentObj = null;
	public static GameObject transportArtistsObj = null;
	public static GameObject transportValentineObj = null;
	public static GameObject boostSmokeObj = null;
	public static GameObject guitarFlagObj = null;
	public static GameObject boostWhipObj = null;
	public static GameObject boostCakeObj = null;
	/// <summary>
	/// Together with cachedSmoke this forms a pool of inactive smoke objects; the pool is recreated
	/// when Initializer.initTimestamp changes, so objects from an earlier initialisation are not
	/// handed out.
	/// </summary>
	static double initTimestamp;
	static ArrayList cachedSmoke;
	GameObject stateFlag = null;
	GameObject transportFlag = null;
	GameObject guitarFlag = null;
	GameObject cakeFlag = null;
	GameObject whipFlag = null;
	/// <summary>
	/// Time.time of the last whip. Because it starts at -310, the 300 second check in
	/// updateTrainState lets the whip icon show from the start.
	/// </summary>
	double whipTimeLastUse = -310;
	/// <summary>
	/// Seconds until the train breaks. Update subtracts Time.deltaTime each frame, and zero or
	/// below means the train is broken.
	/// </summary>
	double breakingTime;
	/// <summary>
	/// Full breakdown interval, loaded from the saved train or rolled by getBrokenTime;
	/// breakingTime is refilled from it.
	/// </summary>
	double conditionTime;
	/// <summary>
	/// Time.time when the current whip or cake boost began.
	/// </summary>
	double boostTime;
	
	private float trainSpeed;
	/// <summary>
	/// Time.time at the end of the previous Update, or when the train was started; the distance
	/// moved is speed times the seconds since this value.
	/// </summary>
	private float prevTime;
	/// <summary>
	/// Arrival time at a station or start of a robbery. Zero means no visit yet, which enables the
	/// random offset on the first factory stop after userInfoReset.
	/// </summary>
	private float timeVisitStation;
	bool isStopped = true;
	/// <summary>
	/// Loaded from TRAIN_SIZE_ plus trainType; half of it is subtracted from the wagon start
	/// offsets.
	/// </summary>
	float trainSize = 1.0f;
	/// <summary>
	/// Set in Start while TaskController.ControllerState is 0, and cleared at the first city stop.
	/// </summary>
	bool tutorialSpeedUp=false;
	/// <summary>
	/// Set by setRailWay so the first station frame animates the train at once instead of waiting
	/// two thirds of pauseTime.
	/// </summary>
	bool isFirstTime;
	/// <summary>
	/// While true, Update also emits a toot puff each second the train is visible.
	/// </summary>
	public bool WaitingAtCityForCargo
	{
		get
		{
			return isWaitingAtCityForCargo;
		}
		set
		{
			isWaitingAtCityForCargo = value;
		}
	}

	public bool WaitingAtCityForCharacter
	{
		get
		{
			return isWaitingAtCityForCharacter;
		}
		set
		{
			isWaitingAtCityForCharacter = value;
		}
	}

	double prevBoostSmokeTime;
	double BoostSmokeTime;

	/// <summary>
	/// Codes for the three smoke looks; smoke maps showExp, showMon and showExpMon to materials 0,
	/// 1 and 2.
	/// </summary>
	int showExp = 0;
	int showMon = 1;
	int showExpMon = 2;

	/// <summary>
	/// Pending smoke codes. smoke refills the list from getSmoke when it is empty and removes one
	/// code per puff.
	/// </summary>
	ArrayList smokes = new ArrayList();
	
	/// <summary>
	/// Set by repair; Update then emits three toot puffs and clears it.
	/// </summary>
	public bool tootSmokeUp = false;
	/// <summary>
	/// Counts puffs of the current toot and resets at 3.
	/// </summary>
	int tootSmokeTimes=0;
	
	/// <summary>
	/// Obstacle type cached by mode 4 on its first frame.
	/// </summary>
	public ObstacleType obstType = ObstacleType.noObstacle;
	/// <summary>
	/// Loaded lazily from TRAIN_SLEEP_CHANCE; a random value must exceed it for an expired timer to
	/// restart instead of breaking the train.
	/// </summary>
	private float sleepChance = 0.0f;
	/// <summary>
	/// Limits the userInfoReset branch of repair to one bag per train object.
	/// </summary>
	private bool bagTaken = false;
	/// <summary>
	/// Set after bandits take the wagons; the city arrival step then skips trainVisit.
	/// </summary>
	public bool isRobbed = false;
	/// <summary>
	/// Keeps a troll from stopping the train twice while it is still at the bridge; cleared once
	/// isBridgeIntersect returns -1.
	/// </summary>
	private bool isTrollEventShown = false;
	private bool isWaitingAtCityForCargo = false;
	private bool isWaitingAtCityForCharacter = false;
	#endregion

	/// <summary>
	/// Mode 2 is the stop at a non-city station, entered from setRailWay, firstPoint or
	/// secondPoint.
	/// </summary>
	public bool IsAtFactory(){
		return (modeTrain == 2);
	}

	public bool IsAtCity(){
		return (modeTrain == 3);
	}

	/// <summary>
	/// Cached renderer. Update, OnStartDrag and OnFinishDrag toggle or read its enabled flag to
	/// hide the train while it is dragged.
	/// </summary>
	Renderer _myRenderer;
	public Renderer myRenderer{
		get{
			if (_myRenderer == null) {
				_myRenderer = this.renderer;
			}
			return _myRenderer;
		}
	}

	/// <summary>
	/// Maps a 1-based level to a train id through the shop trainsOrder list, so level 1 reads
	/// element 0; a level outside the list makes the ArrayList indexer throw.
	/// </summary>
	public static int GetTrainIdForLevel (int level){
		ArrayList trainsOrder = (ArrayList)Core.shopInfo ["trainsOrder"];
		return (System.Convert.ToInt32( trainsOrder[level-1].ToString()));		
	}

	/// <summary>
	/// Reverse of GetTrainIdForLevel. The ids -1 and 0 pass through unchanged; any other id returns
	/// its 1-based position within the first TrainCount entries, or -1. Example: with trainsOrder
	/// 5, 2, …, id 2 gives 2.
	/// </summary>
	public static int GetTrainLevelForId (int id){
		if ((id == -1) || (id == 0)) {
			return id;
		}
		ArrayList trainsOrder = (ArrayList)Core.shopInfo ["trainsOrder"];
		for (int i = 0; i < TrainCount; i++) {
			if (id == System.Convert.ToInt32( trainsOrder[i].ToString())) {
				return i+1;
			}
		}
		return -1;
	}

	#region properties
	
	/// <summary>
	/// Filled by InitTrainsCount, which must run before GetTrainLevelForId loops over this count.
	/// </summary>
	static int _TrainCount;
	
	public static int TrainCount {
		get {
			return _TrainCount;
		}
		set {
			_TrainCount = value;
		}
	}

	static int _TrainToRender;
	
	public static int TrainToRender {
		get {
			return _TrainToRender;
		}
		set {
			_TrainToRender = value;
		}
	}

	#endregion

	/// <summary>
	/// Reads both counts from shop info; the values are converted with Convert.ToInt32, so a
	/// missing key gives 0.
	/// </summary>
	public static void InitTrainsCount (){
		_TrainCount = System.Convert.ToInt32(Core.shopInfo ["trainCount"]);
		_TrainToRender = System.Convert.ToInt32(Core.shopInfo ["trainToRender"]);
	}
	#region TRAIN MOVEMENT
	
	// Use this for initialization
	void Start (){
		// Unity start hook. It sets the speed, offsets the transform and scales the texture to one
		// cell of a colCount by rowCount sheet; for example, 4 by 2 gives a scale of 0.25 by 0.5.
		// It then loads each flag and smoke prefab once into the static fields, so later trains
		// reuse them.
		trainSpeed = maxTrainSpeed;
		transform.Translate(0, trainZOrder, 1.1f);
		Vector2 textureRect = new Vector2(1.0f / colCount, 1.0f / rowCount);
		myRenderer.material.SetTextureScale("_MainTex", textureRect);
		base.OnStart();
		UpdatePosition();

		if (stateFlagObj == null)
		{
			stateFlagObj = (GameObject)Resources.Load("StateFlag");
		}

		if (boostSmokeObj == null)
		{
			boostSmokeObj = (GameObject)Resources.Load("BoostSmoke");
		}

		if (transportFlagObj == null)
		{
			transportFlagObj = (GameObject)Resources.Load("CargoFlag");
		}

		if (transportHatObj == null)
		{
			transportHatObj = (GameObject)Resources.Load("HatFlag");
		}

		if (transportPresentObj == null)
		{
			transportPresentObj = (GameObject)Resources.Load("PresentFlag");
		}

		if (transportArtistsObj == null)
		{
			transportArtistsObj = (GameObject)Resources.Load("SunFlag");
		}

		if (guitarFlagObj == null)
		{
			guitarFlagObj = (GameObject)Resources.Load("GuitarFlag");
		}
		if (transportValentineObj == null)
		{
			transportValentineObj = (GameObject)Resources.Load("ValentineFlag");
		}
		if (boostWhipObj == null)
		{
			boostWhipObj = (GameObject)Resources.Load("WhipFlag");
		}
		if (boostCakeObj == null)
		{
			boostCakeObj = (GameObject)Resources.Load("CakeFlag");
		}

		// Core.getTime is divided by 1000 here and in Update, so smoke timing is kept in seconds.
		prevBoostSmokeTime = (int)(Core.getTime()/1000);
		BoostSmokeTime = (int)(Core.getTime()/1000);

		// While ControllerState is 0, updateTrainState speeds the train to 1.6 times its base
		// during the setConverse task until the first city stop.
		if (TaskController.ControllerState == 0)
		{
			tutorialSpeedUp = true;
		}
	}
	
	public int getTrainType (){
		return trainType;
	}
	
	public float getTrainSpeed(){
		return trainSpeed;
	}

	/// <summary>
	/// Reads the "power" field of the 1-based train type's shop entry as a percentage; power 150
	/// gives 1.5.
	/// </summary>
	public static float getBoostCoef(int _trainType){
		ArrayList trains = (ArrayList)Core.getShopInfo()["trains"];
		Hashtable trainsState = (Hashtable)trains [_trainType-1];
		return System.Convert.ToInt32(trainsState["power"])/100.0f;
	}
	
	/// <summary>
	/// Repairs the train after a click. In the userInfoReset branch it pays out one bag of money,
	/// or shows a popup and stops early; otherwise it gives 10 experience. Both paths toot smoke,
	/// try to drop a collection item and call doRepair, which restarts the timer and tells the
	/// server.
	/// </summary>
	public void  repair (){
		if (railWay == null) {
			return;
		}
		// A tutorial arrow that follows this train is stopped once the train is repaired.
		if (HelpPointers.Instance.DoArrowFollowTrain) {
			ArrowController.StopArrowFollowTrain();
		}
		if (Core.userInfoReset){
	 		int bagLoot = 0;
			Hashtable userInfo = (Hashtable)Core.getRealUserInfo()["user"];
			string userId = (string)((Hashtable)Core.userInfo["user"])["userid"];
			int bable_uroven = System.Convert.ToInt32((string)userInfo["level"]);
			// A bag is allowed only while canGetBag stays below the smaller of getCountMaxBag and
			// bable_uroven, and this train has not given one yet.
			if ((DataServerCS.canGetBag(userId)) < Mathf.Min(Core.getCountMaxBag(),bable_uroven) && !bagTaken){//если ,можно подобрать мешок
				// When IsPlayingLastDays is false, no bag is given: a popup chosen by
				// IsUrbanAirshipIdAvaliable explains why, and the method returns before doRepair,
				// so the train stays broken.
				if ( !Core.IsPlayingLastDays() )
				{
					if ( Core.IsUrbanAirshipIdAvaliable() )
					{
						Functions.popupText(Initializer.Localize("UnableGetBagSleepingPlayer"), new Vector3(transform.position.x, transform.position.y+2.6f, transform.position.z));
					}
					else
					{
						Functions.popupText(Initializer.Localize("UnableGetBagSleepingPlayerNoUrban"), new Vector3(transform.position.x, transform.position.y+2.6f, transform.position.z));
					}
					return;
				}

	 			bagTaken = true;
				bagLoot = (int)Core.getConstant("BAG_CLICK_MONEY_COUNT");

				// decoration
				int decorationFirstEffect = GameInfo.GetDecorationCountByIdForSelf(97U) * System.Convert.ToInt32(Decorations.bonuses[Decorations.GetIndexById(97U)].ToString());
				int decorationSecondEffect = GameInfo.GetDecorationCountByIdForSelf(99U) * System.Convert.ToInt32(Decorations.bonuses[Decorations.GetIndexById(99U)].ToString());
				int decorationThirdEffect = GameInfo.GetDecorationCountByIdForSelf(98U) * System.Convert.ToInt32(Decorations.bonuses[Decorations.GetIndexById(98U)].ToString());
				// Three decoration bonuses add percentages to the bag: if the effects sum to 25
				// and the base is 100, bagLoot becomes (int)(100 * 1.25) = 125.
				bagLoot = (int)(bagLoot*((decorationFirstEffect+decorationSecondEffect+decorationThirdEffect)/100.0f+1f));

				DataServerCS.getBag(userId);
            	Core.addMoney(bagLoot, 1102);
				Functions.fallingStars(bagLoot, 0, myTransform.position + new Vector3(0,2.5f,-0.5f));
			}else{//нельзя подобрать мешок
				// With no bag available the method returns before doRepair, so the train stays
				// broken.
				Functions.popupText(Initializer.Localize("noBags"), new Vector3(transform.position.x, transform.position.y+2.6f, transform.position.z));
				SoundManagerController.PlaySound(SoundType.onFail);
				return;	
				
			}
			// get sound
			SoundManagerController.PlaySound(SoundType.onSteam);
			tootSmokeUp = true;
			// Task progress is reported only in the userInfoReset branch.
			TaskSignalReceiver.OnFriendWakeCollected(userId);
		}
		else{
			SoundManagerController.PlaySound(SoundType.onSteam);
			tootSmokeUp = true;
			Functions.fallingStars(0, 10, myTransform.position + new Vector3(0, 2.5f, -0.5f));

			Core.addExp(10, 2103);
		}
		
		// The icon start is converted to screen space, and y is flipped so it is measured from the
		// top of the screen.
		Vector3 iconStartPosition = myTransform.position + new Vector3(0, 1, -0.5f);
		iconStartPosition = Camera.main.WorldToScreenPoint(iconStartPosition);
		iconStartPosition.y = Screen.height - iconStartPosition.y;
		CollectionController.TryGetItem(this, iconStartPosition, 3f);
		
		doRepair();
		TaskSignalReceiver.OnTrainRepaired();
	}
	
	/// <summary>
	/// Sends both station ids, the type, a freshly rolled condition time and conv_time. railWay
	/// must be set. conditionTime is replaced, but breakingTime keeps counting from its old value.
	/// </summary>
	public void saveTrainState(  ){
		ArrayList arrayList = new ArrayList();
		arrayList.Add(railWay.station1.idOnServer);
		arrayList.Add(railWay.station2.idOnServer);
		arrayList.Add(trainType);
		conditionTime = getBrokenTime(trainType);
		arrayList.Add(conditionTime);
		arrayList.Add(conv_time);
		
		DataServerCS.saveTrainState(arrayList);
	}
	
	/// <summary>
	/// Forces the broken state locally and reports it through repairTrain, with 1 as a fourth
	/// element.
	/// </summary>
	public void unRepair(){
		breakingTime = 0;
		isBroken = true;
		DataServerCS.repairTrain(new ArrayList(){railWay.station1.idOnServer,railWay.station2.idOnServer,trainType, 1});
	}
	
	/// <summary>
	/// Ends the broken state: rolls a new conditionTime, sends station ids, type and that time to
	/// the server, and restarts the countdown from it. The shared counter drops only if the timer
	/// had really run out, which matches when updateTrainState raised it.
	/// </summary>
	void  doRepair (){
		if (breakingTime <= 0.0f) {
			brokenTrainNumber --;
		}
		isBroken = false;
		ArrayList arrayList = new ArrayList();
		arrayList.Add(railWay.station1.idOnServer);
		arrayList.Add(railWay.station2.idOnServer);
		arrayList.Add(trainType);
		conditionTime = getBrokenTime(trainType);
		arrayList.Add(conditionTime);
		DataServerCS.repairTrain(arrayList);
		breakingTime = conditionTime;
		updateTrainState();
	}
	
	/// <summary>
	/// Reaches every train by message; setRailWay gives each train the "Train" tag that this search
	/// relies on.
	/// </summary>
	public static void repairAll (){
		foreach (GameObject trainStation in GameObject.FindGameObjectsWithTag("Train")){
			trainStation.SendMessage("doRepair");
		}
	}

	/// <summary>
	/// Repairs only when clicks are allowed, no boost is running and the timer has run out.
	/// </summary>
	public void onStateIconClicked ()
	{
		if (!CheckClickPermission ()) {
			return;
		}
		if (boostTrain) {
			return;
		}
		if (breakingTime <= 0.0f) {
			repair ();
		}
	}

	/// <summary>
	/// A broken train is repaired. A working train opens the Trains menu (outside userInfoReset and
	/// when no menu is showing) and marks its railway as the drop target.
	/// </summary>
	public void onTrainClicked ()
	{
		if (!CheckClickPermission ()) {
			return;
		}
		if (breakingTime <= 0.0f) {
			onStateIconClicked();
		} else if (!Core.userInfoReset && !MenuPanel.IsShowing ()) {
			SoundManagerController.PlaySound (SoundType.onTrains);
			if (MenuPanel.curState != menuStates.Trains || !MenuPanel.IsShowing ()) {
				MenuPanel.Instance.ActivateState ("menuTrainsBtn");
			}
			if (railWay != null) {
				RailWay.SelectedForDrop = railWay;
			}
		}
	}

	/// <summary>
	/// Caches DataServerCS.isCollectionUsed(3) for all trains until SetCollectionUsed clears the
	/// flag; updateTrainState asks every frame, so the query runs once per invalidation.
	/// </summary>
	public static bool cached = false;
	private static bool colUsed;

	public static void SetCollectionUsed(int colId)
	{
		cached = false;
	}

	private static bool CheckCollectionUsed()
	{
		if(!cached)
		{
			colUsed = DataServerCS.isCollectionUsed(3);
			cached = true;
		}
		return colUsed;
	}



	/// <summary>
	/// Creates the alarm flag as a child once and destroys it on disable. A repeated call with the
	/// same value changes nothing, which lets updateTrainState call it every frame.
	/// </summary>
	public void SetStateFlagEnabled(bool enabled) {
		if (enabled) {
						if (stateFlag == null) {
								stateFlag = (GameObject)Instantiate (stateFlagObj);
								stateFlag.transform.parent = transform;
								stateFlag.transform.localPosition = new Vector3 (0, 1.1f, iconZOrder);
						}
				} else {
						if (stateFlag != null) {
								stateFlag.active = false;
								Destroy (stateFlag);
								stateFlag = null;
						}
				}
	}

	/// <summary>
	/// The whip icon sits 0.47 left of centre and the cake icon 0.47 right of centre, both at
	/// height 0.8.
	/// </summary>
	public void SetWhipFlagEnabled(bool enabled) {
		if (enabled) {
			if (whipFlag == null) {
				whipFlag = (GameObject)Instantiate (boostWhipObj);
				whipFlag.transform.parent = transform;
				whipFlag.transform.localPosition = new Vector3 (0 - 0.47f, 0.8f, iconZOrder);
			}
		} else {
			if (whipFlag != null) {
				whipFlag.active = false;
				Destroy (whipFlag);
				whipFlag = null;
			}
		}
	}

	public void SetCakeFlagEnabled(bool enabled) {
		if (enabled) {
			if (cakeFlag == null) {
				cakeFlag = (GameObject)Instantiate (boostCakeObj);
				cakeFlag.transform.parent = transform;
				cakeFlag.transform.localPosition = new Vector3 (0 + 0.47f, 0.8f, iconZOrder);
			}
		} else {
			if (cakeFlag != null) {
				cakeFlag.active = false;
				Destroy (cakeFlag);
				cakeFlag = null;
			}
		}
	}

	/// <summary>
	/// Same create-once and destroy-on-disable pattern as the other flags, centred at height 0.8.
	/// </summary>
	public void SetGuitarFlagEnabled(bool enabled) {
		if (enabled) {
			if (guitarFlag == null) {
				guitarFlag = (GameObject)Instantiate (guitarFlagObj);
				guitarFlag.transform.parent = transform;
				guitarFlag.transform.localPosition = new Vector3 (0 , 0.8f, iconZOrder);
			}
		} else {
			if (guitarFlag != null) {
				guitarFlag.active = false;
				Destroy (guitarFlag);
				guitarFlag = null;
			}
		}
	}

	/// <summary>
	/// Picks the prefab by Quests.GetTransportQuestType: 0 cargo, 1 and 6 hat, 2 present, 3 sun, 4
	/// and 5 valentine. Any other value leaves transportFlag null, so nothing shows and the next
	/// enabling call tries again.
	/// </summary>
	public void SetCargoFlagEnabled(bool enabled) {
		if (enabled) {
			if (transportFlag == null) {


				if(Quests.GetTransportQuestType() == 0)
					transportFlag = (GameObject)Instantiate (transportFlagObj);

				if (Quests.GetTransportQuestType() == 1)
					transportFlag = (GameObject)Instantiate (transportHatObj);

				if (Quests.GetTransportQuestType() == 2)
					transportFlag = (GameObject)Instantiate (transportPresentObj);
			
				if (Quests.GetTransportQuestType() == 3)
					transportFlag = (GameObject)Instantiate (transportArtistsObj);

				if (Quests.GetTransportQuestType() == 4)
					transportFlag = (GameObject)Instantiate (transportValentineObj);

				if ( Quests.GetTransportQuestType() == 5 )
					transportFlag = ( GameObject )Instantiate ( transportValentineObj );

				if ( Quests.GetTransportQuestType() == 6 )
					transportFlag = ( GameObject )Instantiate ( transportHatObj );

				if (transportFlag != null)
				{
					transportFlag.transform.parent = transform;
					transportFlag.transform.localPosition = new Vector3 (0, 1.1f, iconZOrder);
				}
			}
		} else {
			if (transportFlag != null) {
				transportFlag.active = false;
				Destroy (transportFlag);
				transportFlag = null;
			}
		}
	}

	/// <summary>
	/// Compares straight-line distances from the train to both stations. An exact tie returns -1,
	/// which callers comparing against station1's id treat as station2.
	/// </summary>
	public int GetNearestStationId ()
	{
		Vector3 station1Pos = new Vector3(railWay.station1.transform.position.x, railWay.station1.transform.position.y, railWay.station1.transform.position.z);
		Vector3 station2Pos = new Vector3(railWay.station2.transform.position.x, railWay.station2.transform.position.y, railWay.station2.transform.position.z);
		Vector3 trainPos = new Vector3(GetPosition().x, GetPosition().y, GetPosition().z);
		
		float distance1 = Vector3.Distance(station1Pos, trainPos);
		float distance2 = Vector3.Distance(station2Pos, trainPos);

		if (distance1 < distance2) {
			return railWay.station1.idOnServer;
		}
		if (distance1 > distance2) {
			return railWay.station2.idOnServer;
		}
		return -1;
	}

	/// <summary>
	/// The experience before rounding is (int)(factor * level * ln(level + 1)), which
	/// Functions.Round then takes with 10. Example: factor 1 at level 10 gives (int)(10 * 2.398) =
	/// 23.
	/// </summary>
	private void getExpStar (int factor)
	{
		int expCount = Functions.Round ((int)(factor * Core.getLevel () * Mathf.Log ((float)(Core.getLevel () + 1))), 10);
		Functions.fallingStars (0, expCount, myTransform.position + new Vector3(0, 2.5f, -0.5f));
		Core.addExp (expCount, 2103);
	}

	/// <summary>
	/// When getAdditionalLoot("loot1") returns 0, the method ends right after the addAdditionalLoot
	/// call. Otherwise it spends one whip, starts a boost, hides both boost icons, records the whip
	/// time so the whip icon returns only after 300 s, and awards experience with factor 1.
	/// </summary>
	public void onWhip ()
	{
		if (Core.getAdditionalLoot ("loot1") == 0) {
			Core.addAdditionalLoot (-1, "loot1");
			return;
		}
		Core.addAdditionalLoot (-1, "loot1");
		boostTrain = true;
		boostTime = Time.time;
		SetWhipFlagEnabled (false);
		SetCakeFlagEnabled (false);
		whipTimeLastUse = Time.time;

		getExpStar (1);

		// Random.Range(0, 1.99) exceeds 1 on about 0.99 / 1.99, roughly 50% of calls, which start
		// the charge visualizer; the rest go through CollectionController.
		if (Random.Range (0.0f, 1.99f) > 1f) {
			ItemForChargeVisualizer.instance.tryStartItem (transform.position, (int) ResourseController.SimpleResourceType.SUGAR);
		} else {
						CollectionController.TryGetItem (null, new Vector2 (Screen.height / 2, Screen.width / 2),
			                                 (int) ResourseController.SimpleResourceType.SUGAR);
				}
	}
	/// <summary>
	/// Same as onWhip but spends loot2, awards experience with factor 2 and the BOT resource, and
	/// leaves whipTimeLastUse unchanged.
	/// </summary>
	public void onCake()
	{
		if (Core.getAdditionalLoot ("loot2") == 0) {
						Core.addAdditionalLoot (-1, "loot2");
						return;
				}
		Core.addAdditionalLoot (-1, "loot2");
		boostTrain = true;
		boostTime = Time.time;
		SetWhipFlagEnabled (false);
		SetCakeFlagEnabled (false);

		getExpStar(2);

		if (Random.Range(0f, 1.99f) > 1f) {
			ItemForChargeVisualizer.instance.tryStartItem(transform.position, (int) ResourseController.SimpleResourceType.BOT);
		} else {
						CollectionController.TryGetItem (null, new Vector2 (Screen.height / 2, Screen.width / 2),
			                                 (int) ResourseController.SimpleResourceType.BOT);
				}
	}
	
	// show "stop" picture
	public void  updateTrainState (){
		// Called every frame from Update and after stop, start, doRepair and setRailWay. An
		// expired timer is refilled from conditionTime when trains cannot break, for trainType 12,
		// on a won sleep roll, when the collection is used, or during collectBags after
		// userInfoReset. Only when none of these applies does the train break and run at half
		// speed.
		if (sleepChance == 0f) {
			sleepChance = Core.getConstant("TRAIN_SLEEP_CHANCE");
		}
				trainSpeed = maxTrainSpeed;
				bool  alarmCondition = false;
				
				if (breakingTime <= 0.0f && (TaskController.canBreakTrains == 0 || trainType == 12)){
					breakingTime = conditionTime;
				}
				
				// The roll is made only while isBroken is false, so a train that breaks stays
				// broken until repaired. Example: sleepChance 0.3 lets about 70% of expiries
				// restart the timer.
				if (breakingTime <= 0.0f && !isBroken && TaskController.canBreakTrains == 1 && trainType != 12 && UnityEngine.Random.value > sleepChance){
					breakingTime = conditionTime;
				}

				if (breakingTime <= 0.0f && CheckCollectionUsed()){
			breakingTime = conditionTime;
		}

		if (Core.userInfoReset && TaskController.CheckTaskName("collectBags")){
					breakingTime = conditionTime;
				}
				
				// Clamps the timer to 0 and counts the train only on its first broken frame.
				if (breakingTime <= 0){
					breakingTime = 0;
					alarmCondition = true;
					if (!isBroken) {
						brokenTrainNumber ++;
					}
					isBroken = true;
					trainSpeed = maxTrainSpeed / 2;
				}

				// A boost lasts 30 s, or 50 s between two cities, or a share of the non-city
				// station's conversion time for the carried resource: 20% when the resource's pos
				// is below 2, else 10%, times 60. Example: convTime 5 with pos 1 gives 5 * 0.2 *
				// 60 = 60 s.
				if (boostTrain) {
			float boostTimeMax = 30.0f;
			FullResInfo fri = null;
			if(railWay.station1.isCity && railWay.station2.isCity) {
				boostTimeMax = 50.0f;
			}
			else if (convers_resource > 0) {
				
				if (!railWay.station1.isCity) {
					fri = new FullResInfo(convers_resource, railWay.station1);
				}
				else {
					fri = new FullResInfo(convers_resource, railWay.station2);
				}
				
				if (((ResourseInfo)AllStationsInfo.allProd[convers_resource]).pos < 2) {
					boostTimeMax = fri.convTime * 0.2f * 60;
				}
				else {
					boostTimeMax = fri.convTime * 0.1f * 60;
				}
			}
					// The frame in which the boost ends still runs at double speed; the next call
					// uses the base speed.
					if (Time.time - boostTime > boostTimeMax) {
						boostTrain = false;
					}
			
			trainSpeed = maxTrainSpeed * 2;
				}

				
				// Placed after the boost, so the tutorial speed overrides a boosted speed.
				if (TaskController.ControllerState == 0
					&& TaskController.GetTaskName() == "setConverse"
					&& tutorialSpeedUp){
					trainSpeed = maxTrainSpeed*1.6f;
				}

		// The alarm icon hides while the timer is still running, while the train is hidden, and in
		// the Rails and Decorations menus.
		if (breakingTime > 0 || !myRenderer.enabled)
		{
			alarmCondition = false;
		}
		if ((MenuPanel.curState == menuStates.Rails || MenuPanel.curState == menuStates.Decorations)) {
						alarmCondition = false;
				}

		bool showGuitar = false;
		if (showGuitar) {
			SetStateFlagEnabled(false);
			SetGuitarFlagEnabled(true);
		}
		else {
			SetGuitarFlagEnabled(false);
			SetStateFlagEnabled(alarmCondition);
		}

		// A value of -10 swaps the alarm icon for the cargo flag; otherwise the cargo flag is
		// removed and the alarm state is applied again.
		if (convers_resource == -10 && !showGuitar){
			SetStateFlagEnabled(false);
			SetCargoFlagEnabled(true);
		}
		else {
			SetCargoFlagEnabled(false);
			SetStateFlagEnabled(alarmCondition);
		}


		if (TaskController.CheckTaskName("BossDaySale") && !Core.userInfoReset) {
			SetStateFlagEnabled(false);
			SetGuitarFlagEnabled(false);
		}

		// During BossDaySale the cake icon shows whenever no boost runs, and the whip icon only
		// once more than 300 s have passed since whipTimeLastUse.
		if (TaskController.CheckTaskName("BossDaySale") && !boostTrain && !Core.userInfoReset) {
						SetCakeFlagEnabled (true);
			if (Time.time - whipTimeLastUse > 300) {
							SetWhipFlagEnabled (true);
							whipTimeLastUse = 0;
					}
				}
	}

		/// <summary>
		/// Base time is max_nadezn * 15 seconds; the result is base + BROKEN_COEF * random(0,
		/// base). Example: max_nadezn 40 and coef 0.5 give 600 to 900 seconds.
		/// </summary>
		public static double getBrokenTime (int trainId)//длительность поломки в зависимости от типа поезда
		{
				ArrayList trains = (ArrayList)Core.getShopInfo ()["trains"];
				Hashtable trainsState = (Hashtable)trains [trainId - 1];

				double rnd = System.Convert.ToDouble (int.Parse ((string)trainsState ["max_nadezn"])) * 15;
				float coef = Core.getConstant ("BROKEN_COEF");
				double ret = rnd + coef * Random.Range (0f, (float)rnd);
				return ret;
		}

		/// <summary>
		/// Binds the train to a railway and type; Update does nothing until this has run. It
		/// restores the breakdown timer from the saved trains, chooses the station mode, picks the
		/// start end and direction, places the train and parents it to the railway.
		/// </summary>
		public void setRailWay (RailWay _railWay, int _trainType){//set the train Id and branch of the rail
				trainType = _trainType;
				railWay = _railWay;
				rails = railWay.rails;
				prevTime = Time.time;
				trainSize = Core.getConstant ("TRAIN_SIZE_" + trainType);
				tag = "Train";
				ArrayList userTrains = (ArrayList)Core.userInfo ["trains"];
		bool flag = false;
				// Saved entries match when both station ids agree in either order and the type
				// agrees. Remaining time is conditionTime minus (now in seconds - lastrepair):
				// conditionTime 600, lastrepair 1000 and now 1250 leave 350. Without a match only
				// an error is logged and breakingTime keeps its value.
				for (int nom = 0; nom < userTrains.Count; nom++) {
						Hashtable userTrainState = (Hashtable)userTrains [nom];
						int sId1 = System.Convert.ToInt32 ((string)userTrainState ["station1"]);
						int sId2 = System.Convert.ToInt32 ((string)userTrainState ["station2"]);
						int trType = System.Convert.ToInt32 ((string)userTrainState ["type"]);
						if (((sId1 == railWay.station1.idOnServer) && (sId2 == railWay.station2.idOnServer))
				            || ((sId1 == railWay.station2.idOnServer) && (sId2 == railWay.station1.idOnServer))){
								if (_trainType == trType) {
										conditionTime = System.Convert.ToDouble ((string)userTrainState ["conditionTime"]);
										double lastRepairTime = System.Convert.ToDouble ((string)userTrainState ["lastrepair"]);
										breakingTime = conditionTime - (Core.getTime () / 1000 - lastRepairTime);
										updateTrainState ();
										flag = true;
								}
						}
				}
		if (!flag) {
						ESDebug.LogError ("!!!!!!!!!!!!! train not found");
				}

				// The train starts parked: mode 3 when both ends are cities, else mode 2.
				modeTrain = 2;
				if(railWay.station1.isCity && railWay.station2.isCity) {
						modeTrain = 3;
				}
				
				// A railway joining the transport task's start and its destination (read from
				// PlayerPrefs) starts at the rail end nearest the task start. Any other railway
				// starts at the end nearest station2 when both ends are cities, and station1
				// otherwise.
				bool onTaskDir = false;
		int taskStartId = Quests.GetTransportTaskStartId ();
		int taskDestStation = PlayerPrefs.GetInt("TransportationTaskDestId", -1);
		if ((railWay.station1.idOnServer == taskStartId && railWay.station2.idOnServer == taskDestStation)
		    || (railWay.station1.idOnServer == taskDestStation && railWay.station2.idOnServer == taskStartId)) {
						onTaskDir = true;
		}

		if (onTaskDir) {

				Station taskStartStation;
				if (railWay.station1.idOnServer == taskStartId) {
						taskStartStation = railWay.station1;
				}
				else {
						taskStartStation = railWay.station2;
				}
				
				float dist1 = Vector3.Distance(taskStartStation.myTransform.position, ((Rail)railWay.rails[0]).pos);
				float dist2 = Vector3.Distance(taskStartStation.myTransform.position, ((Rail)railWay.rails[railWay.rails.Count-1]).pos);

				// Starting at index 0 moves toward higher indices (directionOfMotion true);
				// starting at the last index moves toward 0.
				if (dist1 < dist2) {
						i1 = 0;
						directionOfMotion = true;
				} 
				else {
						i1 = railWay.rails.Count-1;
						directionOfMotion = false;
				}
		
		} else {

				Station nestStation = railWay.station1.isCity ? (railWay.station2) : (railWay.station1);
				
				float dist1 = Vector3.Distance(nestStation.myTransform.position, ((Rail)railWay.rails[0]).pos);
				float dist2 = Vector3.Distance(nestStation.myTransform.position, ((Rail)railWay.rails[railWay.rails.Count-1]).pos);
				
				if (dist1 < dist2) {
						i1 = 0;
						directionOfMotion = true;
				} 
				else {
						i1 = railWay.rails.Count-1;
						directionOfMotion = false;
				}
		}
		// These two named railways use z 0.29 instead of trainZOrder.
		if (railWay.name == "railviews/railview-12-13" || railWay.name == "railviews/railview-10-11") {
			SetPosition (((Rail)railWay.rails [i1]).pos + new Vector3 (0, 0, .29f));
		} else {
			SetPosition (((Rail)railWay.rails [i1]).pos + new Vector3 (0, 0, trainZOrder));
		}
		myTransform.parent = railWay.transform;
				isFirstTime = true;
		}
	
	/// <summary>
	/// Returns every wagon to Wagon's pool under the current wagonType before the list is cleared,
	/// so call it before wagonType changes.
	/// </summary>
	public void  deleteAllWagon (){
		for (int i = 0; i < trucks.Count; i++) {
						Wagon.SetUnusedWagon ((Wagon)trucks [i], wagonType);
				}
		trucks.Clear ();
	}
	
	/// <summary>
	/// Rebuilds wagons only when the type changes, and -1 leaves none. The count is 1 below
	/// trainType 3, 2 for types 3 to 5, and 3 from 6 up. Each wagon comes from Wagon's pool, chains
	/// to the previous wagon or the train, starts at rail 0 (or the last rail when station1 is not
	/// a city) and stays hidden and stopped until Update reveals it.
	/// </summary>
	public void  addRes (int _wagonType){
		if(wagonType != _wagonType) {
			deleteAllWagon ();
			wagonType = _wagonType;
			if (wagonType == -1) {
				return;
			}
			int countWagons = 1;
			if(trainType >= 6) {
				countWagons = 3;
			} else if(trainType >= 3) {
				countWagons = 2;
			}
			for (int i = 0; i < countWagons; i++) {
				int startId = 0;
				if (!railWay.station1.isCity) {
								startId = railWay.rails.Count - 1;
						}
				Wagon wagon = Wagon.GetUnusedWagon (_wagonType, myTransform.rotation);
				if (wagon != null) {
					wagon.setRailWay (railWay.rails, this, (i > 0) ? ((TrainBase)trucks [i - 1]) : ((TrainBase)this));
					wagon.SetPosition (((Rail)railWay.rails [startId]).pos);
					wagon.stopAnim ();
					wagon.setInvisible ();
					trucks.Add (wagon);
				}
			}
		}
	}
	
	public void  stop (){
		isStopped = true;
		for (int i = 0; i < trucks.Count; i++) {
			((Wagon)trucks [i]).stopAnim ();
		}
		updateTrainState();
	}
	
	/// <summary>
	/// Resets prevTime so the first move does not cover the time spent stopped.
	/// </summary>
	public void  start (){
		isStopped = false;
		modeTrain = 1;
		for (int i = 0; i < trucks.Count; i++) {
			((Wagon)trucks [i]).startAnim ();
		}
		
		
		
		prevTime = Time.time;
		updateTrainState();
	}

	#region colectMobileState
	/// <summary>
	/// Switches to mode 3 or 2 depending on whether the nearest station is a city, and clears
	/// visitedStation so the next Update runs that mode's arrival step.
	/// </summary>
	protected override void firstPoint ()
	{
		int stationIdNear = GetNearestStationId ();
		
		//остановка напротив фабрики
		Station nearStation = stationIdNear == railWay.station1.idOnServer ? railWay.station1 : railWay.station2;
		
		if (nearStation.isCity) {
			modeTrain = 3;
		} else {
			modeTrain = 2;
		}

		visitedStation = false;
	}

	/// <summary>
	/// Same handling as firstPoint for the other point.
	/// </summary>
	protected override void secondPoint ()
	{
		int stationIdNear = GetNearestStationId ();
		
		//остановка напротив фабрики
		Station nearStation = stationIdNear == railWay.station1.idOnServer ? railWay.station1 : railWay.station2;
		
		if (nearStation.isCity) {
			modeTrain = 3;
		} else {
			modeTrain = 2;
		}
		
		visitedStation = false;
	}
	#endregion

	/// <summary>
	/// Reuses the first pooled smoke object, reactivating it, or instantiates a new BoostSmoke
	/// object at the train.
	/// </summary>
	public GameObject acquireSmoke() {
		      if (cachedSmoke == null || initTimestamp != Initializer.initTimestamp) {
						  cachedSmoke = new ArrayList();
						  initTimestamp = Initializer.initTimestamp;
				  }
		      GameObject smoke;
		      if (cachedSmoke.Count > 0) {
						  smoke = (GameObject) cachedSmoke[0];
						  smoke.active = true;
						  cachedSmoke.RemoveAt(0);
				  }
		      else {
				      smoke = (GameObject)Instantiate (boostSmokeObj, transform.position, transform.rotation);
				  }
		      return smoke;
		  }
	/// <summary>
	/// Deactivates the object and returns it to the pool; acquireSmoke must already have run, since
	/// the pool is only created there.
	/// </summary>
	public static void releaseSmoke(GameObject smoke)
	{
		smoke.active = false;
		cachedSmoke.Add (smoke);
	}

	/// <summary>
	/// Emits one puff below the train, standing still outside mode 1. Each puff takes the next code
	/// from smokes in the order exp, money, both, and sets that material.
	/// </summary>
	public void  smoke (bool tootSmoke){
		GameObject boostSmokeExp = acquireSmoke();
		boostSmokeExp.transform.localPosition = new Vector3(transform.position.x, -1, transform.position.z-0.2f);
		BoostSmokeScript bossmokExp = boostSmokeExp.GetComponent<BoostSmokeScript> ();
		if (modeTrain != 1) {
						bossmokExp.stand ();
				}
			
		if (smokes.Count == 0) {
			smokes = getSmoke(tootSmoke);
		}

		if(smokes.Count != 0) {
			if (smokes.Contains (showExp)) {
				bossmokExp.setMaterial(0);
				smokes.Remove(showExp);
			}
			else if (smokes.Contains (showMon)) {
				bossmokExp.setMaterial(1);
				smokes.Remove(showMon);
			}
			else if (smokes.Contains (showExpMon)) {
				bossmokExp.setMaterial(2);
				smokes.Remove(showExpMon);
			}
		}
	}

	/// <summary>
	/// Toot smoke queues all three codes. Otherwise it queues one code for each active slot among
	/// useBoosts 0 to 2; with only slot 1 active the list is [showMon], so every puff uses material
	/// 1.
	/// </summary>
	private ArrayList getSmoke(bool tootSmoke){
		ArrayList temp = new ArrayList();
		if (tootSmoke) {
			temp.Add (showExp);
			temp.Add (showMon);
			temp.Add (showExpMon);
		} else {
			for (int i=0; i<3 ; i++){
				if(BoostController.useBoosts[i].type != BoostType.no_boost){
					if (i == 0){
						temp.Add (showExp);
					}
					if (i == 1) {
						temp.Add (showMon);
					}
					if (i == 2) {
						temp.Add (showExpMon);
					}
				}
			}
		}
		return temp;
	}
	
	// Update is called once per frame
	public void Update ()
	{
		// Runs only after setRailWay, while the train is visible and not being dragged. The order
		// is smoke, base movement, timer countdown, updateTrainState, then the mode step. prevTime
		// is set last, so the next move covers a single frame.
		if (railWay != null && myRenderer.enabled && !isTrainDraging) {
						// Boost smoke comes every 0.5 s, or 1.5 s on low-performance devices; a
						// toot is three puffs, and broken trains emit none.
						if (Core.getTime () / 1000 - prevBoostSmokeTime > (Core.isLowPerformance ? 1.5f : 0.5f)) {
								if (BoostController.realBoosts () || tootSmokeUp) {
										if (!isBroken) {
												BoostSmokeTime = Core.getTime () / 1000;
												if (tootSmokeUp) {
														smoke (true);
														tootSmokeTimes++;
														prevBoostSmokeTime = BoostSmokeTime;
														if (tootSmokeTimes == 3) {
																tootSmokeUp = false;
																tootSmokeTimes = 0;
														}
												} else {
														smoke (false);
														prevBoostSmokeTime = BoostSmokeTime;
												}
										}
								}
						}
						if (isWaitingAtCityForCargo && Core.getTime () / 1000 - prevBoostSmokeTime > 1 && myRenderer.enabled) {
								BoostSmokeTime = Core.getTime () / 1000;
								smoke (true);
								prevBoostSmokeTime = BoostSmokeTime;
						}

						UpdatePosition ();
						base.OnUpdate ();

						breakingTime -= Time.deltaTime;//time

						updateTrainState ();

						// i2 is the neighbouring rail in the direction of motion.
						if (directionOfMotion) {
								i2 = i1 + 1;
						} else {
								i2 = i1 - 1;
						}

						switch (modeTrain) {
						case 1:// движение поездов
								if (!isStopped) {
										// idMiddle is the obstacle's rail: the fallen-tree rail,
										// the railway centre for bandits, or exactly two rails
										// ahead while the troll's bridge is intersected. -1 falls
										// back to the list midpoint. Mode 4 starts when the rail
										// two ahead equals it; for bandits only with wagons, for
										// trolls only once per bridge pass.
										if (railWay.withObstacle) {
												int idMiddle = 0;
												Obstacle myObstacle = railWay.obstacle.GetComponent<Obstacle> ();
                    
												if (myObstacle.type == ObstacleType.troll) {
						
														int isUnderBridge = railWay.isBridgeIntersect(i1);
														if (isUnderBridge != -1) {
																idMiddle = i2 + (i2 - i1);
														} else {
																isTrollEventShown = false;
														}
												}

					if (myObstacle.type == ObstacleType.fallenTree) {
																idMiddle = railWay.idFallenTreeRail;
														}

														if (myObstacle.type == ObstacleType.bandit) {
																idMiddle = railWay.idCenterOfRailRoad;
														}

														if (idMiddle == -1) {
																idMiddle = (int)(railWay.rails.Count / 2);
														}

														// Looks two rails ahead: moving forward from i1 5
														// gives i2 6 and 8.
														int idNextRailNext = i2 + (i2 - i1);

														if (idNextRailNext == idMiddle) {
																if (trucks.Count != 0 && myObstacle.type == ObstacleType.bandit) {
																		modeTrain = 4;
																}
																if (myObstacle.type == ObstacleType.fallenTree) {
																		modeTrain = 4;
																}
																if (myObstacle.type == ObstacleType.troll && !isTrollEventShown) {
																		modeTrain = 4;
																}
														}
												}

												// The shared segment with intersectRailWay starts at
												// countCommonPart - 1 when itLeftIntersect is set,
												// else at Count - countCommonPart; with 20 rails and
												// 4 shared that is 16. Two rails before it the train
												// waits if the other railway holds the segment with
												// a train on it; otherwise it claims both railways'
												// entry rails. Once the rail trucks.Count + 1 steps
												// behind reaches the entry while moving away, it
												// releases them.
												waitOtherTrain = false;
												if (railWay.intersectRailWay != null) {
							
														int idNextRailNext = i2 + (i2 - i1);
							
														int idNextRailBefore = i1 - (i2 - i1) * (trucks.Count + 1);
							
														if (railWay.countCommonPart > 0) {
																int idCommonRailLeft = railWay.itLeftIntersect ? (railWay.countCommonPart - 1) : (railWay.rails.Count - railWay.countCommonPart);
																bool isNextTrain = railWay.itLeftIntersect ? (i1 > i2) : (i2 > i1);
									
									
																if ((idNextRailNext == idCommonRailLeft) && isNextTrain) {//заехали на общий путь
																		if (((Rail)railWay.rails [idCommonRailLeft]).activeCommonRailWay == railWay.intersectRailWay && railWay.intersectRailWay.trainObj != null) {
																				waitOtherTrain = true;
																		} else {
																				((Rail)railWay.rails [idCommonRailLeft]).activeCommonRailWay = railWay;
																				idCommonRailLeft = railWay.intersectRailWay.itLeftIntersect ? (railWay.intersectRailWay.countCommonPart - 1) : (railWay.intersectRailWay.rails.Count - railWay.intersectRailWay.countCommonPart);
																				((Rail)railWay.intersectRailWay.rails [idCommonRailLeft]).activeCommonRailWay = railWay;
																		}
																} else if (idNextRailBefore == idCommonRailLeft && !isNextTrain && ((Rail)railWay.rails [idCommonRailLeft]).activeCommonRailWay == railWay) {//выезд с общего пути
																		((Rail)railWay.rails [idCommonRailLeft]).activeCommonRailWay = null;
																		idCommonRailLeft = railWay.intersectRailWay.itLeftIntersect ? (railWay.intersectRailWay.countCommonPart - 1) : (railWay.intersectRailWay.rails.Count - railWay.intersectRailWay.countCommonPart);
																		((Rail)railWay.intersectRailWay.rails [idCommonRailLeft]).activeCommonRailWay = null;
																}
														}
												}

												// Crossing rails use the same claim, wait and
												// release scheme, looking one rail ahead and
												// releasing when the rail trucks.Count steps behind
												// is the crossing.
												if (railWay.crossingRailWay != null) {
							
														int idNextRailNext = i2;
							
														int idNextRailBefore = i1 - (i2 - i1) * (trucks.Count);
							
														if (railWay.indexCrossingPart > 0) {
																int idNextRailLeft = railWay.indexCrossingPart;
									
																if (idNextRailNext == idNextRailLeft) {//заехали на общий путь
																		if (((Rail)railWay.rails [idNextRailLeft]).activeCrossingRailWay == railWay.crossingRailWay && railWay.crossingRailWay.trainObj != null) {
																				waitOtherTrain = true;
																		} else {
																				((Rail)railWay.rails [idNextRailLeft]).activeCrossingRailWay = railWay;
											
																				idNextRailLeft = railWay.crossingRailWay.indexCrossingPart;
																				((Rail)railWay.crossingRailWay.rails [idNextRailLeft]).activeCrossingRailWay = railWay;
																		}
																} else if (idNextRailBefore == idNextRailLeft && ((Rail)railWay.rails [idNextRailLeft]).activeCrossingRailWay == railWay) {//выезд с общего пути
																		((Rail)railWay.rails [idNextRailLeft]).activeCrossingRailWay = null;
																		idNextRailLeft = railWay.crossingRailWay.indexCrossingPart;
																		((Rail)railWay.crossingRailWay.rails [idNextRailLeft]).activeCrossingRailWay = null;
																}
														}
												}
						
						
												// Example: speed 0.8 and 0.02 s since prevTime move
												// 0.016. If move returns true, Update returns before
												// the wagon step and before prevTime is updated.
												if (!waitOtherTrain) {
														float distanceMove = trainSpeed * (Time.time - prevTime);
							
							
							
														if (move (distanceMove)) {
								return;
							}
						}
					}

					// Passed to the wagons' startAnim: 0 while i1 is in the first half of the
					// list, otherwise the last index.
					int dirToMove = 0;
					if (i1 > (int)(railWay.rails.Count / 2)) {
							dirToMove = (int)railWay.rails.Count - 1;
					}
					
					// Wagons appear one at a time as passedWay passes trainZOrder, 0.6 and 0.9,
					// each with a start offset that places it further back; this is skipped while
					// any object is dragged.
					if (!MouseHandler.isDragging) {
							if ((passedWay) > trainZOrder && trucks.Count > 0 && !((Wagon)trucks [0]).isVisible ()) {
								   
									((Wagon)trucks [0]).setVisible ();
									((Wagon)trucks [0]).startAnim (dirToMove, (passedWay - trainSize / 2));
							}
							
							if ((passedWay) > 0.6f && trucks.Count > 1 && !((Wagon)trucks [1]).isVisible ()) {
								    
									((Wagon)trucks [1]).setVisible ();
									((Wagon)trucks [1]).startAnim (dirToMove, (passedWay - trainZOrder - trainSize / 2));
							}
							
							if ((passedWay) > 0.9f && trucks.Count > 2 && !((Wagon)trucks [2]).isVisible ()) {
								  
									((Wagon)trucks [2]).setVisible ();
									((Wagon)trucks [2]).startAnim (dirToMove, (passedWay - 0.6f - trainSize / 2));
							}
					}
					animTrain (i1, i2);
					break;
				// Non-city station stop. On arrival it visits the nearest station only if that
				// station is a city, records the arrival time, stops and hides the wagons. The
				// train leaves after pauseTime once the non-city station is working, except during
				// step 2 of the setConverse tutorial task.
				case 2:
					bool effectWorking = false;

					if (!visitedStation) {
						int stationIdNear = GetNearestStationId ();
							
							//остановка напротив фабрики
							Station nearStation = stationIdNear == railWay.station1.idOnServer ? railWay.station1 : railWay.station2;

							if (nearStation.isCity) {
									nearStation.trainVisit (this);
							}
							
							visitedStation = true;
							
							if (timeVisitStation == 0 && Core.userInfoReset) {
									// First stop after userInfoReset: Random.Range(-9, 9) for
									// pauseTime 3, truncated to whole seconds, staggers the
									// departure.
									timeVisitStation = Time.time + (int)Random.Range (-3 * pauseTime, 3 * pauseTime);;
							} else {
									timeVisitStation = Time.time;
							}

							stop ();
							
        				for (int i=0; i < trucks.Count; i++) {
							((Wagon)trucks [i]).stopAnim ();
							((Wagon)trucks [i]).setInvisible ();
						}
					}

					if (railWay.station1.isCity) {
							effectWorking = railWay.station2.isWorking; 
					} else {
							effectWorking = railWay.station1.isWorking; 
					}

    				if (effectWorking) {
							bool passCoLDArrow = false;
							if (TaskController.ControllerState == 0
								&& TaskController.GetTaskName () == "setConverse"
								&& TaskController.GetCurrentTask ().localState == 2) {
								passCoLDArrow = true;
							}
							if (Time.time - timeVisitStation > pauseTime && !passCoLDArrow) {

									prevTime = Time.time;

									modeTrain = 1;
									isStopped = false;

									if (railWay.station1.isCity) {
											railWay.station2.trainLeave (this);
									} else {
											railWay.station1.trainLeave (this);
									}
							}
					}
					// Animation resumes after two thirds of pauseTime, which is 2 s for 3.
					if (Time.time - timeVisitStation > pauseTime * 2 / 3 || isFirstTime) {
						isFirstTime = false;
						animTrain (i1, i2);
					}
					if(railWay.rails.Count != 0)
					{
					 	SetPosition (((Rail)railWay.rails [(i1)]).pos);
            		}
            		break;
				// City stop. Robbed trains skip trainVisit. Wagon i hides after pauseTime * (count
				// - i) / 7, so with three wagons and pauseTime 3 the last hides after 0.43 s and
				// the first after 1.29 s. After pauseTime the train leaves from the nearer
				// station.
				case 3:

					if (!visitedStation) {
							if (!isRobbed) {
									int stationIdNear = GetNearestStationId ();
									
									Station nearStation = stationIdNear == railWay.station1.idOnServer ? railWay.station1 : railWay.station2;
									if (nearStation.isCity) {
											nearStation.trainVisit (this);
									}
							}

							visitedStation = true;
							tutorialSpeedUp=false;
							timeVisitStation = Time.time;
							
							stop ();
							
        				for (int i=0; i < trucks.Count; i++) {
							   ((Wagon)trucks [i]).stopAnim ();
						}
					}
					

					for (int i=0; i < trucks.Count; i++) {
									if (Time.time - timeVisitStation > pauseTime * (trucks.Count - i)/7 && ((Wagon)trucks [i]).isVisible ()) {
												((Wagon)trucks [i]).hide ();
								}
					} 

					if (Time.time - timeVisitStation > pauseTime * 2 / 3 || isFirstTime) {
							    isFirstTime = false;
								animTrain (i1, i2);
					}

        			if (Time.time - timeVisitStation > pauseTime) {
							
						prevTime = Time.time;
	
						modeTrain = 1;
						isStopped = false;
	
						if (GetNearestStationId () == railWay.station1.idOnServer) {
							railWay.station1.trainLeave (this); 
						} else {
							railWay.station2.trainLeave (this); 
						}
            		}
            		SetPosition (((Rail)railWay.rails [(i1)]).pos);
            		break;
				// Obstacle mode; the obstacle type is cached on the first frame.
				case 4:

					if (obstType == ObstacleType.noObstacle) {
							if (railWay.obstacle != null) {
									Obstacle myObstacle = railWay.obstacle.GetComponent<Obstacle> ();
									obstType = myObstacle.type;
							}
					}

				
					// A cargo train (-10) only stops. With wagons, the train waits pauseTime from
					// its first stopped frame while the wagons hide; then the bandit takes money,
					// the wagons go back to the pool, the train restarts and frees any crossing
					// rail it held. Without wagons the train returns to moving.
					if (obstType == ObstacleType.bandit) {
						if (convers_resource == -10){
							stop ();
						}
						else if (trucks.Count > 0) {
								if (!isStopped) {
										timeVisitStation = Time.time;
								}
								stop ();
								for (int i=0; i < trucks.Count; i++) {
										((Wagon)trucks [i]).stopAnim ();
								}
		
								for (int i=0; i < trucks.Count; i++) {
										if (Time.time - timeVisitStation > pauseTime * (trucks.Count - i)/7 && ((Wagon)trucks [i]).isVisible ()) {
												((Wagon)trucks [i]).hide ();
										}
								} 

								if (Time.time - timeVisitStation > pauseTime && trucks.Count != 0) {
										if (railWay.obstacle != null) {
												BanditScript bndt = railWay.obstacle.GetComponent<BanditScript> ();
												bndt.AddMoney (this);
										}
										isRobbed = true;
										deleteAllWagon ();
										start ();
										if (railWay.crossingRailWay != null) {
												if (railWay.indexCrossingPart > 0) {
														int idNextRailLeft = railWay.indexCrossingPart;
														if (((Rail)railWay.rails [idNextRailLeft]).activeCrossingRailWay == railWay) {//заехали на общий путь
																((Rail)railWay.rails [idNextRailLeft]).activeCrossingRailWay = null;
																
																idNextRailLeft = railWay.crossingRailWay.indexCrossingPart;
																((Rail)railWay.crossingRailWay.rails [idNextRailLeft]).activeCrossingRailWay = null;
														}
												}
										}
								}

						} else {
								modeTrain = 1;
						}
					}
					// The train stays stopped in this mode each frame.
					if (obstType == ObstacleType.fallenTree) {
						stop ();
					}
					// Marks the event so it is not raised again at this bridge. With a silver or
					// gold bonus one of three cheer texts is chosen at random, then the train
					// moves on.
					if (obstType == ObstacleType.troll)  {
							TrollScript trl = railWay.obstacle.GetComponent<TrollScript> ();
							isTrollEventShown = true;
							if (trl.silverBonus || trl.goldBonus) {
									System.Random rnd = new System.Random();
									int rndNum = rnd.Next(0, 3);
									if (rndNum == 1) {
											Functions.popupText (Initializer.Localize ("TrollCheer1"), new Vector3 (transform.position.x, transform.position.y + 0.5f, transform.position.z - trainZOrder));
									}
									if (rndNum == 2) {
											Functions.popupText (Initializer.Localize ("TrollCheer2"), new Vector3 (transform.position.x, transform.position.y + 0.5f, transform.position.z - trainZOrder));
									}
									if (rndNum == 0) {
											Functions.popupText (Initializer.Localize ("TrollCheer3"), new Vector3 (transform.position.x, transform.position.y + 0.5f, transform.position.z - trainZOrder));
									}
							}
							modeTrain = 1;
							start ();
					}
					break;
				default:	
					ESDebug.Log (" Error Train ");
					break;
						}

						// Set after the mode step so the next frame's distance covers one frame
						// only.
						prevTime = Time.time;
				}
		}
	#endregion


	#region mouse events
	/// <summary>
	/// Works only in the Trains menu and with click permission. It stops the train, hides its
	/// renderer (which also pauses Update) and passes the railway and type to TrainIcon for
	/// placing.
	/// </summary>
	public override void OnStartDrag (){	
		if (MenuPanel.curState != menuStates.Trains) {
			return;
		}
		if (!CheckClickPermission ()){
			return;
		}
		stop();
		
		MouseHandler.isDragging = true;
		myRenderer.enabled = false;
		isTrainDraging = true;
		
		TrainIcon.Instance.setRailWayForDrag(railWay);
		TrainIcon.Instance.Activate(trainType);
	}
	
	/// <summary>
	/// A visible renderer means no drag was started here, so the method returns without restarting
	/// the train.
	/// </summary>
	public override void OnFinishDrag(){
		if (myRenderer.enabled) {
			return;
		} 	
		MouseHandler.isDragging = false;
		start();
		isTrainDraging = false;
		myRenderer.enabled = true;
	}

	/// <summary>
	/// Clicks are ignored in the Trains, Rails and Decorations menus; otherwise the click is stored
	/// in MouseHandler and handled in LateUpdate.
	/// </summary>
	public override void OnMouseClickedHandler ()
	{
		if (MenuPanel.curState == menuStates.Trains || MenuPanel.curState == menuStates.Rails || MenuPanel.curState == menuStates.Decorations) {
			return;
		}
		if (!CheckClickPermission ())
						return;
		
		MouseHandler.SetClickedObject (this, (int)HudType.Train);
	}

	public void LateUpdate ()
	{
		// Resets the stored click before handling it, so each click is handled once after all
		// Updates have run.
		if (MouseHandler.GetClickedObject () == (System.Object)this) {
			MouseHandler.ResetClickedObject ();
			onTrainClicked ();
		}
	}

	/// <summary>
	/// Clicks are refused after the tutorial state flag is set or while ControllerState is 0.
	/// </summary>
	public bool CheckClickPermission ()
	{
		if (TaskController.isAfterTutorialState)
			return false;

		if (TaskController.ControllerState == 0) {
			return false;
		}

		return true;
	}
	#endregion

}
