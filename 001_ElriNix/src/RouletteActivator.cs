/*
 * Opens the fortune wheel dialog unless a tutorial is running, and hides its button while
 * Core.userInfoReset is set.
 */
using UnityEngine;

public class RouletteActivator : MonoBehaviour {
	
	public void Perform(){
		if(TaskController.IsTutorial())
			return; //block during tutorial
		
		DialogController.ShowFortuneWheelDialogFromPanel();
		SoundManagerController.PlaySound(SoundType.onClick);
	}
	
	
	public void SetFriend(){
		guiTexture.enabled = !Core.userInfoReset;
	}
	
}
