/*
 * News button whose visibility and clickability flip together; the object named menuGoHomeBtn uses
 * the opposite sense.
 */
using UnityEngine;

public class NewsDialogActivator : MonoBehaviour {
	
	private bool isActive;
	
	void Awake(){
		// Starts with menuGoHomeBtn hidden and inactive, and any other such button shown and
		// active.
		SetFriend (false);
	}
	public void Perform(){
		
		
		if(TaskController.ControllerState == 0 || !isActive)
			return;
		DialogController.ShowNewsDialog();
		
	}
	
	
	public void SetFriend(bool vis){
		if(name == "menuGoHomeBtn"){
			((GUITexture)GetComponent("GUITexture")).enabled = vis;
			isActive = vis;
		}
		else{
			((GUITexture)GetComponent("GUITexture")).enabled =!vis;
			isActive = !vis;
		}
	}
}
