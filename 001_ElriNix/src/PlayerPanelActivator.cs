/*
 * Opens the profile dialog for the current user's name.
 */
using UnityEngine;
using System.Collections;

public class PlayerPanelActivator : MonoBehaviour {
	public void Perform(){
		if(Core.userInfoReset)
			return; //block during tutorial
		if(TaskController.ControllerState == 0)
			return; //block during dialogs show
		DialogController.ShowProfileDialog(GetUserName());
	}
	
	private  string GetUserName(){
		// The name comes from the "user" table inside Core.getUserInfo().
		return ((Hashtable)((Hashtable)Core.getUserInfo() ["user"]))["name"].ToString();
	}
}
