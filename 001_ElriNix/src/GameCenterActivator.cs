/*
 * Button that plays a click sound and opens the achievements dialog; it is hidden while
 * Core.userInfoReset is true.
 */
using UnityEngine;

public class GameCenterActivator : MonoBehaviour
{
    public void SetVisibility()
    {
        SetFriend(Core.userInfoReset);
    }   

	public void Perform()
    {
        SoundManagerController.PlaySound(SoundType.onClick);
        DialogController.ShowAchievementsDialog(false, 0); 
    }

        public void SetFriend(bool vis)
    {
        guiTexture.enabled = !vis;
    }
}
