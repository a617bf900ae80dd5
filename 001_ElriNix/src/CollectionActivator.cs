/*
 * Collections button handler: a click clears the collection help arrows, opens the collection
 * dialog and shows a first-collection-item message while its flag is set. Visibility depends on
 * screen width and Core.userInfoReset: the button named menuCollectionsBtn shows on screens at
 * least 800 pixels wide, and any other copy only on narrower ones.
 */
using UnityEngine;

/// <summary>
/// Клик по кнопке коллекций
/// </summary>
public class CollectionActivator : MonoBehaviour
{
    public void SetVisibility()
    {
        SetFriend(Core.userInfoReset);
    }   
    
    public void Perform()
    {
        if (TaskController.ControllerState == 3) { return; }
        
        SoundManagerController.PlaySound(SoundType.onClick);

        ArrowController.IsShowCollectionArrow = false;
        if (HelpPointers.Instance.IsCollectionArrowActive)
        {
            HelpPointers.Instance.SetCollectionsArrow(false);
        }
        ArrowController.HideArrowOnPanel();

        DialogController.ShowCollectionDialog();

        // The flag is cleared below, so this message appears once until something sets it again.
        if (CollectionController.doNeedToShowInfoDialog)
        {
            string reason = string.Empty;
            if (Screen.width < 800)
            {
                reason = Initializer.Localize("gotFirstCollectionItemContinueRight");
            }
            else
            {
                reason = Initializer.Localize("gotFirstCollectionItemContinuePanel");
            }
            DialogController.ShowSpecialContractInfoDialog(Initializer.Localize("gotFirstCollectionItem") + reason);

            CollectionController.doNeedToShowInfoDialog = false;            
        }
    }

    public void SetFriend(bool vis)
    {
		bool sizeOK = false;
		if (this.name == "menuCollectionsBtn") {
			sizeOK = (Screen.width >= 800);
		} else {
			sizeOK = !(Screen.width >= 800);
		}
        guiTexture.enabled = sizeOK && (!vis);
    }
}
