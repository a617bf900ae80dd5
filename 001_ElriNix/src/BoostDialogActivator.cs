/*
 * Boosts button handler: a click opens the boost dialog, or an unlock notice when the player's
 * level is too low.
 */
using UnityEngine;

/// <summary>
/// Клик по кнопке boosts
/// </summary>
public class BoostDialogActivator : MonoBehaviour
{
    public void Perform()
    {
        // Clicks are ignored unless the controller is in state 1 and not in the after-tutorial
        // state.
        if (TaskController.ControllerState != 1
            || TaskController.isAfterTutorialState)
        { return; }

        SoundManagerController.PlaySound(SoundType.onClick);

        if (Core.getLevel() >= Core.getConstant("UNLOCK_BOOST_LEVEL"))
        {
            DialogController.ShowBoostDialog();
        }
        else
        {
            DialogController.ShowSpecialContractInfoDialog(Initializer.Localize("UnlockBoosts"));
        }
    }

    public void SetFriend(bool vis)
    {
        guiTexture.enabled = !vis;
    }
}
