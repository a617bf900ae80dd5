/*
 * Opens the wish list dialog; its button is shown only while Core.userInfoReset is set.
 */
using UnityEngine; 

public class WishsActivator : MonoBehaviour {
	public void SetVisibility(){
		SetFriend (Core.userInfoReset);
	}
	
	public void Perform(){
		SoundManagerController.PlaySound(SoundType.onClick);
		DialogController.ShowWishListDialog();
	}

	public void SetFriend(bool vis){
		guiTexture.enabled = vis;
	}
}
