/*
 * Handles clicks on an obstacle's flag icon. The click only records this object as clicked.
 * LateUpdate then acts once, resets the click and plays a sound. Depending on the parent
 * obstacle's type, it either spends a sheriff star to clear a bandit with money and experience
 * rewards, or opens the matching bandit, fallen-tree or troll dialog.
 */
using UnityEngine;

public class ObstacleFlagScript : MouseHandler {

	void Awake () {
		extra_height = 40;
	}

	public override void OnMouseClickedHandler () {
		MouseHandler.SetClickedObject(this, 18); 
	}
    
    public void LateUpdate() {
		if (MouseHandler.GetClickedObject() != this) {
			return;
		}
		SoundManagerController.PlaySound(SoundType.onClown);
		MouseHandler.ResetClickedObject();
		
		Obstacle obst = transform.parent.GetComponent<Obstacle> ();
		if (obst.type == ObstacleType.bandit) {
			if (DataServerCS.GetSheriffStarsCount() > 0) {
				GameObject cityObject2 = GameObject.Find(obst.railway.name);
		        RailWay railway2 = cityObject2.GetComponent<RailWay>();
		        GameObject obj = railway2.obstacle;
		        BanditScript bandit = obj.GetComponent<BanditScript>();
		    	int money = bandit.stolenMoney;
		    	int level = Core.getLevel();
		    	// Experience grows as level × ln(level + 1) × 10, truncated, rounded by
		    	// Functions.Round with 50 and floored at 50. For example, level 10 gives 10 × ln
		    	// 11 × 10 ≈ 239 before rounding.
		    	int energy = Functions.Round((int)(level * Mathf.Log(level+1) * 10), 50);
		    	if (energy < 50) {
					energy = 50;
		    	}
		    	Core.addMoney(money, 2802);
		    	Core.addExp(energy, 2800);
		    	Obstacle o = obj.GetComponent<Obstacle>();
		    	o.RemoveChanges(obst.railway.name, true);
				// The star is spent only after the bandit has been removed with gold.
				DataServerCS.SetSheriffStarsCount(DataServerCS.GetSheriffStarsCount() - 1);
				// When the last star is used and more than 3600 have passed since the stored
				// LastCreateSherifStarQuest value, it forces a check of task type 35.
				if (DataServerCS.GetSheriffStarsCount() == 0 && Core.getServerTime() - PlayerPrefs.GetFloat("LastCreateSherifStarQuest", 0) > 3600) {
					TaskController.OnForceCheckTasksByType(35);
				}
			} else {
				DialogController.ShowBanditsDialog(obst.getObstData());
			}
		}
		if (obst.type == ObstacleType.fallenTree) {
			DialogController.ShowFallenTreeDialog (obst.getObstData());
		}
		if (obst.type == ObstacleType.troll) {
			DialogController.ShowTrollDialog (obst.getObstData());
		}
	}
}
