/*
 * Opens the highscore dialog on click and hides its button while Core.userInfoReset is set.
 */
using UnityEngine;

public class HighscoreDialogActivator : MonoBehaviour {
	
	public void SetVisibility(){
		SetFriend (Core.userInfoReset);
	}
	
	public void Perform(){
		if(TaskController.ControllerState == 0)
			return;
		SoundManagerController.PlaySound(SoundType.onClick);
		DialogController.ShowHighscoreDialog();
	}
	
	public void SetFriend(bool vis){
		guiTexture.enabled = !vis;
	}
}
