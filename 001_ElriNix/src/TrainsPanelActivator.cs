/*
 * Rail icon with two click actions. In the Rails menu it picks its railway for building. In other
 * menus it selects the railway for placing a train and switches to the Trains menu.
 */
using UnityEngine;
using System.Collections;

public class TrainsPanelActivator : MouseHandler {
	
	private static double initTimestamp = 0;
	public static ArrayList allTrainsPanelActivator = new ArrayList();
	
	void Awake(){
		// A new initTimestamp means a fresh initialization, so instances registered before it are
		// dropped from the shared list.
		if(initTimestamp != Initializer.initTimestamp){
			initTimestamp = Initializer.initTimestamp;
			allTrainsPanelActivator.Clear();
		}
		allTrainsPanelActivator.Add(this);
	}
	
	public override void OnMouseClickedHandler(){
		if(Core.userInfoReset)
			return; //block during tutorial
		// With ControllerState 0, a click passes only in the Rails menu, and during the addStation
		// task only at localState 2.
		if(TaskController.ControllerState == 0)
			if (MenuPanel.curState != menuStates.Rails)
				return; //block during dialogs show
			else if (TaskController.GetTaskName() == "addStation" && TaskController.GetCurrentTask().localState != 2) 
				return;
		MenuPanel.Instance.ResetMapDoubleClick();
		// Hidden or faded icons, with alpha 0.9 or less, do not register a click.
		if (renderer.enabled)
		if (renderer.material.color.a > 0.9f) SetClickedObject(this, 19);
	}

	public void LateUpdate(){
		if(GetClickedObject() == this){
			ResetClickedObject();
			
			RailWay BindedRails = transform.parent.GetComponent<RailWay>();
			if(MenuPanel.curState == menuStates.Rails){
				SoundManagerController.PlaySound(SoundType.onClick);
				MenuPanel.Instance.ResetStartTime();
				RailWay.setRailWayForBuild(BindedRails);
				
				TaskSignalReceiver.OnRailwayClicked();
			}
			else{
				BindedRails.AnimateStateIcon();
				RailWay.SelectedForDrop = BindedRails;
				Vector3 center = BindedRails.GetRailsCenter();
				// Places the popup text above and in front of the railway centre.
				center.y +=2.01f;
				center.z -= 0.7f;
				Functions.popupText(Initializer.Localize("putTrain"), center, SoundType.onQuest);
				if (MenuPanel.curState != menuStates.Trains){
					if (!MenuPanel.IsShowing()){
						//OFFSET
						CameraController c = CameraController.Instance;
						// If no menu is showing and the railway lies more than one unit past the
						// camera's z, the camera is shifted by (0, 124).
						if(c.transform.position.z + 1 < BindedRails.GetRailsCenter().z ){
							c.OffsetBy(new Vector2(0, 124));
						}
					}
					MenuPanel.Instance.ActivateState("menuTrainsBtn");
				}
			}
		}
	}
	
	private void Update(){
		OnUpdate();
	}
}
