/*
 * Shows the special contract info dialog with the localized no-internet title and message.
 */
using UnityEngine;

public class WishListActivator : MonoBehaviour {
	public void Perform(){
		SoundManagerController.PlaySound(SoundType.onClick);
		DialogController.ShowSpecialContractInfoDialog(Initializer.Localize("noInternetMsg"), "deta4ca03", Initializer.Localize("noInternetTitle"));
    }
}
