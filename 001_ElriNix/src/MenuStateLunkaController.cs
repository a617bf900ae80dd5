/*
 * Toggles this GUI texture by object name: when vis is true only Slot1 is shown, when false it is
 * shown, and Slot8 then needs a screen at least 800 pixels wide and no user info reset.
 */
using UnityEngine;

public class MenuStateLunkaController : MonoBehaviour
{	
	public void updateVisibility(bool vis)
	{
		if (!SceneLoader.isInited)
			return;
		if (vis)
		{
			if(name == "Slot1"){
				guiTexture.enabled = vis;
			}else{
				guiTexture.enabled = !vis;
			}
		}
		else
		{ 
			guiTexture.enabled = true;
			if(name == "Slot5"){
				guiTexture.enabled = true;
			}
		}
		
		if(name == "Slot8"){
			bool b = false;
			b = Screen.width >= 800;
			guiTexture.enabled  = b && !Core.userInfoReset;
		}
	}
}
