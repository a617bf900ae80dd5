/*
 * Blog button handler: outside the tutorial, a click plays a sound, then calls into the Java side
 * when online or shows a no-internet dialog.
 */
using UnityEngine;

/// <summary>
/// Клик по кнопке блога
/// </summary>
public class BlogActivator : MonoBehaviour
{
    public void Perform()
    {
        if (TaskController.IsTutorial()) { return; }

        SoundManagerController.PlaySound(SoundType.onClick);

        Core.internetConnection();
        if (Core.isInternetConnection)
        {
            JavaConnector.OnGameCenterClicked(7);
        }
        else
        {
            DialogController.ShowSpecialContractInfoDialog(Initializer.Localize("noInternetMsg"), "deta4ca03", Initializer.Localize("noInternetTitle"));
        }
    }

    public void SetFriend()
    {
        // The button is hidden whenever Core.userInfoReset is true.
        guiTexture.enabled = !Core.userInfoReset;
    }
}
