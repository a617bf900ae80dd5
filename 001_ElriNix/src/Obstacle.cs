/*
 * Runs on a spawned bandit, fallen-tree or troll obstacle on a railway. The Show methods attach a
 * flag icon with a type-specific texture. RemoveChanges clears the obstacle in order: it deletes
 * the server record, restarts the railway's train, grants rewards by type, and destroys the icon
 * and the object. changePositionForFuture arms a timer; when it expires, Update removes this
 * obstacle without gold and spawns a bandit on a random free railway. stayOnThisRailWay disarms
 * that timer.
 */
using System.Collections;
using UnityEngine;

public class Obstacle : MonoBehaviour
{
	public RailWay railway;
	public Train train;
	public ObstacleType type;
	int obstacleTime = 0;
	public GameObject ObstacleIcon;
		
	/// <summary>
	/// Holds the Core.getTime value from when the removal timer was armed; -1 means it is not
	/// armed.
	/// </summary>
	double timeDeleteTrain = -1;
	
	/// <summary>
	/// The type and railway name in this table identify the obstacle to the server and to the
	/// dialogs.
	/// </summary>
	public Hashtable getObstData ()
	{
		Hashtable data = new Hashtable ();
		data ["type"] = type;
		data ["railway"] = railway.name;
		return data;
	}
	
	/// <summary>
	/// All three Show methods instantiate the same ObstacleFlag prefab under this obstacle and
	/// differ only in offset and texture. Each call overwrites ObstacleIcon, so DestroyObstacleIcon
	/// removes only the most recent icon.
	/// </summary>
	public void ShowRevolver ()
	{
		GameObject flag = (GameObject)Resources.Load ("ObstacleFlag");
		ObstacleIcon = (GameObject)Instantiate (flag);
		ObstacleIcon.transform.parent = transform;
		ObstacleIcon.transform.localPosition = new Vector3 (0.2f, 0.8f, 1.0f);
		Texture tex = Core.loadTexture ("GUI/buttons/revolver");
		
		ObstacleIcon.transform.renderer.material.mainTexture = tex;
	}
	
	public void ShowWoodWorker ()
	{
		GameObject flag = (GameObject)Resources.Load ("ObstacleFlag");
		ObstacleIcon = (GameObject)Instantiate (flag);
		ObstacleIcon.transform.parent = transform;
		ObstacleIcon.transform.localPosition = new Vector3 (0.1f, 0.8f, 0.0f);
		Texture tex = Core.loadTexture ("GUI/buttons/axe");
		ObstacleIcon.transform.renderer.material.mainTexture = tex;
	}
	
	public void ShowTrollFlag ()
	{
		GameObject flag = (GameObject)Resources.Load ("ObstacleFlag");
		ObstacleIcon = (GameObject)Instantiate (flag);
		ObstacleIcon.transform.parent = transform;
		ObstacleIcon.transform.localPosition = new Vector3 (0.3f, 0.8f, 0.0f);
		Texture tex = Core.loadTexture ("GUI/buttons/food");
		ObstacleIcon.transform.renderer.material.mainTexture = tex;
	}
	
	public void DestroyObstacleIcon ()
	{
		Destroy (ObstacleIcon);
	}
	
	/// <summary>
	/// The railway passed by name is used for the train and signals. The obstacle type and the
	/// server record, however, come from this obstacle's own railway field. isGold chooses whether
	/// the bandit's stolen money goes into the falling-stars effect.
	/// </summary>
	public void RemoveChanges (string railwayName, bool isGold)
	{
		GameObject cityObject2 = GameObject.Find (railwayName);
		RailWay railway2 = cityObject2.GetComponent<RailWay> ();
		Obstacle obst = railway.obstacle.GetComponent<Obstacle> ();
		ObstacleType type = obst.type;
		Hashtable railw = new Hashtable ();
		railw ["railway"] = railway2.name;
		railw ["type"] = type;
		
		// The server record is removed first, and the railway is marked free before any train
		// lookup or reward.
		DataServerCS.RemoveObstacle (getObstData ());
		TaskSignalReceiver.OnObstacleRemoved (railway2);
		
		railway2.withObstacle = false;
		Train currentTrain = GameInfo.GetTrainByRailway (railway2.name);
		// Train restart and all rewards require a train on the railway; the icon and the object
		// are destroyed in either case.
		if (currentTrain != null) {
			currentTrain.start ();
			currentTrain.obstType = ObstacleType.noObstacle;
			
			if (type == ObstacleType.bandit) {
				currentTrain.isRobbed = false;
				BanditScript bandit = this.gameObject.GetComponent<BanditScript> ();
				// With gold, the first falling-stars amount is the bandit's stolen money; without
				// gold it is 0. The second argument is 100 in both cases.
				if (isGold)
					Functions.fallingStars (bandit.stolenMoney, 100, this.gameObject.transform.position);
				else
					Functions.fallingStars (0, 100, this.gameObject.transform.position);
				
				if (TaskController.CheckTaskName ("NewIndependentDaySale"))
					if (UnityEngine.Random.Range(0f, 100f) < PromoActions.GetIndependentDayLootDropChance(isGold)) {
						Core.addAdditionalLoot (1, "loot1");
						Functions.fallingStars (1, 0, gameObject.transform.position, PanelObjects.Instance.addLootTexture_1);
					}
				
				if (TaskController.CheckTaskName ("NewFathersDaySale"))
					if (UnityEngine.Random.Range(0, 100) < 100) {
						Core.addAdditionalLoot (1, "loot1");
						Functions.fallingStars (1, 0, gameObject.transform.position, PanelObjects.Instance.addLootTexture_1);
					}
				
				Quests.OnBanditCaught(isGold);
			}
			if (type == ObstacleType.fallenTree) {
				Functions.fallingStars (0, 50, this.gameObject.transform.position);
				if (TaskController.CheckTaskName ("NewRedsDaySale"))
					if (UnityEngine.Random.Range(0f, 100f) < PromoActions.GetRedsDayWoodDropChance ()) {
						Core.addAdditionalLoot (1, "loot2");
						Vector3 pos = gameObject.transform.position;
						Functions.fallingStars (1, 0, new Vector3 (pos.x - 0.75f, pos.y, pos.z), FallingStars.AddLootTex_2);
					}
			}
		}
		
		ItemForChargeVisualizer.instance.tryStartItem (transform.position);
		DestroyObstacleIcon ();
		Destroy (this.gameObject);
	}
	
	public void changePositionForFuture ()
	{
		timeDeleteTrain = Core.getTime ();
	}
	
	public void stayOnThisRailWay ()
	{
		timeDeleteTrain = -1;
	}
	
	void Update ()
	{
		// Fires once when more than 120000 Core.getTime units have passed since arming. The timer
		// is reset before RemoveChanges, which destroys this object.
		if (timeDeleteTrain > 0 && Core.getTime () - timeDeleteTrain > 2 * 60 * 1000) {
			timeDeleteTrain = -1;
			RemoveChanges (railway.name, false);
			
			// The replacement is always a bandit, whatever type this obstacle was.
			ObstaclesController.CreateObstacleOnRandomRailWay (ObstacleType.bandit);
		}
	}
}
