/*
 * Keeps one static stack of open dialogs and builds new dialogs from template objects. AddDialog
 * pushes a dialog, hiding the previous top when it is a UIDialog and stopping camera movement.
 * RemoveDialog destroys a dialog and restores the new top; once the stack is empty it may release
 * unused assets and lets the camera move again. OnGUI forwards GUI events only to the top dialog.
 * Each Show method clones a named child of uiDialogs through GetUIDialogObj, passes it data with
 * SendMessage and ends with an Activate message. The stack changes only through AddDialog,
 * RemoveDialog and Reset, and GetUIDialogObj needs Awake to have set Instance first.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Serves both as a scene component, supplying uiDialogs and OnGUI, and as a static API. All dialog
/// state is static, so every instance shares the same stack and counters.
/// </summary>
public class DialogController : MonoBehaviour
{
	/// <summary>
	/// Parent whose direct children are the dialog templates. GetUIDialogObj matches a child by its
	/// GameObject name and clones it, so the template itself is never shown or changed by the Show
	/// methods.
	/// </summary>
	public GameObject uiDialogs;
	
	/// <summary>
	/// Set in Awake. GetUIDialogObj reaches uiDialogs only through this reference, so no Show
	/// method can work before this component has woken.
	/// </summary>
	private static DialogController Instance;
	
	/// <summary>
	/// Bottom-to-top list of open dialogs, and the last element is the top. Entries arrive only
	/// through AddDialog, which takes a DialogBase, so the DialogBase casts in the lookups and
	/// OnGUI hold for every entry.
	/// </summary>
	private static ArrayList dialogStack = new ArrayList();
	
	public static double deltaDialogAppear = 100;
	
	/// <summary>
	/// Pending suppressions added by SuppressUnload. RemoveDialog consumes one each time it leaves
	/// the stack empty while any are pending.
	/// </summary>
	private static int suppressedUnloads = 0; // counter of suppressions
	/// <summary>
	/// Counts how many empty-stack events in a row consumed a suppression since the last unload.
	/// Once it reaches 2, the next empty stack unloads even if suppressions are still pending.
	/// </summary>
	private static int numSuppressedSequentially = 0; // number of suppressions in sequence
	
	/// <summary>
	/// Copy of the stack size, refreshed by AddDialog, RemoveDialog and Reset. OnGUI reads it to
	/// decide whether a top dialog exists.
	/// </summary>
	public static int dialogCountCache = 0;
	
    /// <summary>
    /// Asks a later empty-stack RemoveDialog to skip Core.unloadUnusedAssets. Calls add up, and
    /// each one covers one later empty stack, but numSuppressedSequentially stops more than two of
    /// them from applying in a row.
    /// </summary>
    public static void SuppressUnload()
    {
		suppressedUnloads++;
	}

	/**
		@brief Get reference to current (top) dialog.
		@return Returns NULL if there is no top dialog.
	*/
	public static DialogBase TopDialog()
    {
        // Reads the last element without removing it. An empty stack gives null instead of an
        // index error.
        if (dialogStack.Count > 0)
        {
            return dialogStack[dialogStack.Count - 1] as DialogBase;
        }
        else
            return null;
    }
	
	public static int getIdTopDialog()
	{
		// An empty stack returns 0, so a caller gets the same answer when no dialog is open and
		// when the top dialog's typeDialog is 0.
		if(dialogStack.Count == 0)
			return 0;
		else
			return TopDialog().typeDialog;
	}
	
	public static DialogBase GetDialogInStackById(int id)
	{
		// Scans from the bottom, so if several open dialogs share an ID, the lowest one in the
		// stack is returned.
		for (int i = 0; i < dialogStack.Count; i++)
		{
			if (((DialogBase)dialogStack[i]).ID == id)
			{
				return (DialogBase)dialogStack[i];
			}
		}
		// Null means no open dialog has this ID.
		return null;
	}
	
	public static T GetDialogByType<T>()
	{
		// T has no constraint, so any class or interface a dialog derives from can be matched. The
		// first match from the bottom wins, and default(T), which is null for reference types,
		// comes back when nothing matches.
		for (int i = 0; i < dialogStack.Count; i++)
		{
			if (dialogStack[i] is T)
			{
				return (T)dialogStack[i];
			}
		}
		return default(T);
	}

    public static void AddDialog(DialogBase dlg)
    {
		// The outgoing top is notified and hidden before the Add, because after it TopDialog would
		// return dlg instead.
		if (dialogStack.Count > 0)
		{
			TopDialog().onPushDown();
			// Only UIDialog tops are hidden. Other DialogBase tops stay active and only receive
			// onPushDown.
			if (TopDialog() is UIDialog)
			{
				//deactivate current dialog children
				foreach (Transform child in TopDialog().transform)
				{
					// Each direct child is switched off along with the dialog object. RemoveDialog
					// switches the same children back on when this dialog becomes the top again.
					child.gameObject.active = false;
				}
				TopDialog().gameObject.active = false;
			}
		}
		dialogStack.Add(dlg);
		
		// Keeping the cache in step lets OnGUI start forwarding to dlg on the next GUI event.
		dialogCountCache = dialogStack.Count;
        
        // Camera movement stays off while any dialog is open. RemoveDialog turns it back on only
        // when the stack returns to empty.
        CameraController.Instance.DeactivateMove();
    }
	
	/// <summary>
	/// Reads the live list count, while OnGUI relies on the cached copy instead.
	/// </summary>
	public static int GetDialogCount()
	{
		return dialogStack.Count;
	}

    public static void RemoveDialog(DialogBase dlg)
    {
        // For a null dlg nothing is destroyed or removed, and only the camera check at the end
        // runs.
        if (dlg != null)
        {
            // Unity defers Destroy until the end of the frame, so dlg is still a usable key for
            // the Remove below. Remove drops the first matching entry wherever it sits. If dlg is
            // not in the stack, nothing is removed, but the object is still destroyed.
            Destroy(dlg.gameObject);
            dialogStack.Remove(dlg);
			
			dialogCountCache = dialogStack.Count;
			
			// Whatever is now last is treated as the revealed dialog and receives onPopUp, even
			// when the removed dialog was not the top.
			if (dialogStack.Count > 0)
			{
				TopDialog().onPopUp();
				
				// Reverses AddDialog's hiding: the dialog object and its direct children become
				// active again.
				if (TopDialog() is UIDialog)
				{
					//reactivate current dialog children
					foreach (Transform child in TopDialog().transform)
					{
						child.gameObject.active = true;
					}
					TopDialog().gameObject.active = true;
				}
			}
			else
			{
				// If this is last dialog and we can - release unused assets
				if(numSuppressedSequentially >= 2 || suppressedUnloads == 0 && !CameraController.isCameraMoving)
				{
					Core.unloadUnusedAssets();
					// The run counter resets only here, so suppressed empties keep adding to it
					// until an unload actually happens.
					numSuppressedSequentially = 0;
				}
				
				// A pending suppression is consumed on every empty stack, even when the unload
				// above has just run. In that case the run restarts at 1 instead of 0.
				if(suppressedUnloads > 0)
				{
					suppressedUnloads--;
					numSuppressedSequentially++;
				}
			}
        }
        // This check also runs for a null dlg, so RemoveDialog(null) with an empty stack
        // re-enables camera movement.
        if (dialogStack.Count == 0)
        {
            CameraController.Instance.ActivateMove();
        }
    }

    public static GameObject GetUIDialogObj(string nameDialog)
    {
        // Ends up holding the last child whose name matches, because the loop does not stop at the
        // first hit.
        var tr = (Transform)null;

        // Only direct children of uiDialogs are searched. Deeper descendants with the same name
        // are never found.
        foreach (Transform t in Instance.uiDialogs.transform)
        {
            if (t.gameObject.name == nameDialog)
            {
                tr = t;
            }
        }

        if (tr != null)
        {
            // The clone, not the template, receives all the messages the Show methods send
            // afterwards.
            return (GameObject)Object.Instantiate(tr.gameObject);
        }
        else
        {
            // A missing name is logged and null is returned. The Show methods send messages to the
            // result straight away, so each one relies on its template name existing under
            // uiDialogs.
            ESDebug.Log("Cound not find UI dialog " + nameDialog);
            return null;
        }
    }

    public static void ShowScreenShotDialog(byte[] byteArray, Texture2D tex)
    {
        GameObject obj = DialogController.GetUIDialogObj("DialogScreenshot");

        // Data messages go out before Activate so the dialog already holds the bytes and texture
        // when it starts. With DontRequireReceiver, a message that no component handles is skipped
        // without an error.
        obj.SendMessage("SetBytes", byteArray, SendMessageOptions.DontRequireReceiver);
        obj.SendMessage("SetTex", tex, SendMessageOptions.DontRequireReceiver);

        obj.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowScreenShotDialogColorInt(Color32[] colorArray, int Screen_width, int Screen_height)
    {
        GameObject obj = DialogController.GetUIDialogObj("DialogScreenshot");

        // Pixel data and size are delivered before Activate, in the same order
        // ShowScreenShotDialog uses for its data.
        obj.SendMessage("SetColor32", colorArray, SendMessageOptions.DontRequireReceiver);
        obj.SendMessage("SetWidth", Screen.width, SendMessageOptions.DontRequireReceiver);
        obj.SendMessage("SetHeight", Screen.height, SendMessageOptions.DontRequireReceiver);

        obj.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowUpsDialog(bool isGold, double coinsCount)
    {
        // Shorthand that leaves out the showHoods message.
        ShowUpsDialog(isGold, coinsCount, false);
    }

    public static void ShowUpsDialog(bool isGold, double coinsCount, bool isAdditionalCurrency)
    {
        GameObject obj = DialogController.GetUIDialogObj("DialogUps");

        // The int cast truncates toward zero, so 12.9 coins arrive as 12. The dialog gets both
        // values in one Hashtable under the keys isGold and coinsCount.
        var sender = new Hashtable
        {
            {"isGold", isGold},
            {"coinsCount", (int)coinsCount},
        };

        obj.SendMessage("setUpsInfo", sender, SendMessageOptions.DontRequireReceiver);
        if (isAdditionalCurrency)
        {
            // showHoods goes out after setUpsInfo and before Activate, so the dialog already has
            // its currency info when this message arrives.
            obj.SendMessage("showHoods", SendMessageOptions.DontRequireReceiver);
        }
        obj.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowCongratulationsLevelUpDialog(LevelUpInfo levelUpInfo)
    {
        GameObject obj = DialogController.GetUIDialogObj("DialogCongratulationsLevelUp");
        // The message pair used here, SetInfo followed by Activate, is also used by
        // ShowEndGameDialog on a different template.
        obj.SendMessage("SetInfo", levelUpInfo, SendMessageOptions.DontRequireReceiver);
        obj.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowCongratulationsNewDecorationDialog(int goldBonus, int extraBonus, int stationId)
    {
        GameObject obj = DialogController.GetUIDialogObj("DialogCongratulationsNewDecotation");
        // The three bonus values arrive as separate messages, all before Activate.
        obj.SendMessage("SetGoldBonus", goldBonus, SendMessageOptions.DontRequireReceiver);
        obj.SendMessage("SetExtraBonus", extraBonus, SendMessageOptions.DontRequireReceiver);
        obj.SendMessage("SetBaseStationId", stationId, SendMessageOptions.DontRequireReceiver);
        obj.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowEndGameDialog(LevelUpInfo levelUpInfo)
    {
        var obj = GetUIDialogObj("DialogEndGame");
        obj.SendMessage("SetInfo", levelUpInfo, SendMessageOptions.DontRequireReceiver);
        obj.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowCongratulationsCollectionCollectedDialog(int collectionNumber, bool isComplite)
    {
        GameObject obj = DialogController.GetUIDialogObj("DialogCongratulationsCollectionCollected");
        // These two messages use the default RequireReceiver option, so Unity logs an error if no
        // component on the clone handles setParams or isComplite. Only Activate tolerates a
        // missing handler.
        obj.SendMessage("setParams", collectionNumber);
        if (isComplite == true)
        {
            obj.SendMessage("isComplite");   
        }
        obj.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowCongratulationsAchievementCollectedDialog(object achievement)
    {
        GameObject obj = DialogController.GetUIDialogObj("DialogCongratulationsAchievementCollected");
        // SetAchievement and SetIsFocus use the default option. This overload sends false for the
        // focus flag, and the offset overload sends true.
        obj.SendMessage("SetAchievement", achievement);
        obj.SendMessage("SetIsFocus", false);
        obj.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowCongratulationsAchievementCollectedDialog(object achievement, float offsetY)
    {
        GameObject obj = DialogController.GetUIDialogObj("DialogCongratulationsAchievementCollected");
        obj.SendMessage("SetAchievement", achievement);
        obj.SendMessage("SetIsFocus", true);
        // offsetY is delivered only in this focused variant, after the focus flag has been set.
        obj.SendMessage("SetoffsetY", offsetY);
        obj.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowGetBonusCodeDialog(int silver, double gold)
    {
        // Empty text makes the SetText branch below be skipped.
        ShowGetBonusCodeDialog(silver, gold, string.Empty, false);
    }

    public static void ShowGetBonusCodeDialog(int silver, double gold, string text, bool isPaid)
    {
        GameObject obj = DialogController.GetUIDialogObj("DialogGetBonusCode");
        // This method and the next two bonus-code builders omit DontRequireReceiver on every
        // message, including Activate. The DialogGetBonusCode template therefore has to handle
        // each message they send.
        obj.SendMessage("SetMoneyBonus", silver);
        obj.SendMessage("SetGoldBonus", gold);
        obj.SendMessage("SetIsPaid", isPaid);
        // Null and empty text both skip SetText.
        if (!string.IsNullOrEmpty(text))
        {
            obj.SendMessage("SetText", text);
        }
        obj.SendMessage("Activate");
    }

    public static void ShowGetBonusCodeDialog(int silver, double gold, int exp)
    {
        var obj = GetUIDialogObj("DialogGetBonusCode");
        obj.SendMessage("SetMoneyBonus", silver);
        obj.SendMessage("SetGoldBonus", gold);
        // Sends an experience bonus in place of the paid flag and text that the four-argument
        // overload sends.
        obj.SendMessage("SetExpBonus", exp);
        obj.SendMessage("Activate");
    }
	
	//! Показывает диалоговое окно с указанием количества полученных звезд шерифа.
	public static void ShowGetBonusCodeDialog(int sherifStars)
	{
		// Only the star count is passed, and no money or gold message is sent.
		GameObject obj = DialogController.GetUIDialogObj("DialogGetBonusCode");
        obj.SendMessage("SetSherifStarsBonus", sherifStars);
        obj.SendMessage("Activate");
	}

    public static void ShowBonusCodeDialog()
    {
        // Defaults to sending isNotInvite and skipping loadBugUserInfo.
        ShowBonusCodeDialog(true, false);
    }

    public static void ShowBonusCodeDialog(bool neadCallIsNotInvite)
    {
        // Keeps loadBugUserInfo off and lets the caller choose isNotInvite.
        ShowBonusCodeDialog(neadCallIsNotInvite, false);
    }

    public static void ShowHammerDialog()
    {
        GameObject obj = DialogController.GetUIDialogObj("DialogHammers");
        obj.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowBanditsDialog(Hashtable data)
    {
        GameObject obj = DialogController.GetUIDialogObj("DialogBandits");
        // The Hashtable goes through setParam as a single argument. The bandit, fallen tree and
        // troll builders share this shape and differ only in template name.
        obj.SendMessage("setParam", data, SendMessageOptions.DontRequireReceiver);
        obj.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowFallenTreeDialog(Hashtable data)
    {
        GameObject obj = DialogController.GetUIDialogObj("DialogFallenTree");
        obj.SendMessage("setParam", data, SendMessageOptions.DontRequireReceiver);
        obj.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowTrollDialog(Hashtable data)
    {
        GameObject obj = DialogController.GetUIDialogObj("DialogTroll");
        obj.SendMessage("setParam", data, SendMessageOptions.DontRequireReceiver);
        obj.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowBonusCodeDialog(bool neadCallIsNotInvite, bool itsForLoadBugUserInfo)
    {
        GameObject obj = DialogController.GetUIDialogObj("DialogBonusCode");

        // loadBugUserInfo is sent before isNotInvite, and both are sent before Activate.
        if (itsForLoadBugUserInfo)
        {
            obj.SendMessage("loadBugUserInfo", SendMessageOptions.DontRequireReceiver);
        }

        if (neadCallIsNotInvite)
        {
            obj.SendMessage("isNotInvite", SendMessageOptions.DontRequireReceiver);
        }
        obj.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowCollectionInfoDialog(int id, bool t)
    {
        GameObject obj = DialogController.GetUIDialogObj("DialogCollectionInfo");
        // When t is true, itsBuying is sent before setCollectionID.
        if (t)
        {
            obj.SendMessage("itsBuying", SendMessageOptions.DontRequireReceiver);   
        }
        obj.SendMessage("setCollectionID", id, SendMessageOptions.DontRequireReceiver);
        obj.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowCollectionGiftDialog(int id)
    {
        GameObject obj = DialogController.GetUIDialogObj("DialogCollectionGift");
        // The id travels in a message named setWishID.
        obj.SendMessage("setWishID", id, SendMessageOptions.DontRequireReceiver);
        obj.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowSpecialContractInfoDialog(string baseParams)
    {
        // These overloads fill the missing arguments with null or false and all end in the
        // ten-argument version. The first three go through the nine-argument overload, which adds
        // false for needCall_ShowElriNix.
        ShowSpecialContractInfoDialog(baseParams, null, null, false, false, false, null, false, false);
    }

    public static void ShowSpecialContractInfoDialog(string baseParams, bool needCall_changeUserIdNotification)
    {
        // needCall_changeUserIdNotification is passed in the needCall_ShowWithTimer position of
        // the nine-argument overload, so true here results in a ShowWithTimer message.
        ShowSpecialContractInfoDialog(baseParams, null, null, false, false, false, null, false, needCall_changeUserIdNotification);
    }

    public static void ShowSpecialContractInfoDialog(string baseParams, string texture)
    {
        ShowSpecialContractInfoDialog(baseParams, texture, null, false, false, false, null, false, false);
    }

    public static void ShowSpecialContractInfoDialog(string baseParams, string texture, string title)
    {
        ShowSpecialContractInfoDialog(baseParams, texture, title, false, false, false, null, false, false, false);
    }

    public static void ShowSpecialContractInfoDialog(string baseParams, string texture, string title, bool neadCall_isInternetConection)
    {
        ShowSpecialContractInfoDialog(baseParams, texture, title, neadCall_isInternetConection, false, false, null, false, false, false);
    }

    public static void ShowSpecialContractInfoDialog(string baseParams, string texture, string title, bool neadCall_isInternetConection, bool neadCall_inviteDialog)
    {
        ShowSpecialContractInfoDialog(baseParams, texture, title, neadCall_isInternetConection, neadCall_inviteDialog, false, null, false, false, false);
    }

    public static void ShowSpecialContractInfoDialog(string baseParams, string texture, string title, bool neadCall_isInternetConection, bool neadCall_inviteDialog, bool neadCall_visitFriend)
    {
        ShowSpecialContractInfoDialog(baseParams, texture, title, neadCall_isInternetConection, neadCall_inviteDialog, neadCall_visitFriend, null, false, false, false);
    }

    public static void ShowSpecialContractInfoDialog(string baseParams, string texture, string title, bool neadCall_isInternetConection, bool neadCall_inviteDialog, bool neadCall_visitFriend, string firendId)
    {
        ShowSpecialContractInfoDialog(baseParams, texture, title, neadCall_isInternetConection, neadCall_inviteDialog, neadCall_visitFriend, firendId, false, false, false);
    }

    public static void ShowSpecialContractInfoDialog(string baseParams, string texture, string title, bool neadCall_isInternetConection, bool neadCall_inviteDialog, bool neadCall_visitFriend, string firendId, bool isBuyHammer, bool needCall_ShowWithTimer)
    {
        // Adds false for needCall_ShowElriNix.
        ShowSpecialContractInfoDialog(baseParams, texture, title, neadCall_isInternetConection, neadCall_inviteDialog, neadCall_visitFriend, firendId, isBuyHammer, needCall_ShowWithTimer, false);
    }

    public static void ShowSpecialContractInfoDialog(string baseParams, string texture, string title, bool neadCall_isInternetConection, bool neadCall_inviteDialog, bool neadCall_visitFriend, string firendId, bool isBuyHammer, bool needCall_ShowWithTimer, bool needCall_ShowElriNix)
    {
        GameObject tmp = DialogController.GetUIDialogObj("DialogSpecialContractInfo");
        // InitBaseParams always goes first and Activate last. The optional messages in between
        // follow this fixed order no matter how the flags were set.
        tmp.SendMessage("InitBaseParams", baseParams, SendMessageOptions.DontRequireReceiver);
        if (texture != null)
        {
            // From here on the messages use the default option, so the template must handle each
            // one that is sent, Activate included.
            tmp.SendMessage("setTexture", texture);
        }
        if (title != null)
        {
            tmp.SendMessage("setTitle", title);
        }
        if (neadCall_isInternetConection)
        {
            tmp.SendMessage("isInternetConection");
        }
        if (neadCall_inviteDialog)
        {
            tmp.SendMessage("inviteDialog");
        }
        if (neadCall_visitFriend)
        {
            // firendId is forwarded as given, null included, whenever visitFriend is requested.
            tmp.SendMessage("visitFriend", firendId);
        }
        if (isBuyHammer)
        {
            tmp.SendMessage("buyHammer");
        }
        if (needCall_ShowWithTimer)
        {
            tmp.SendMessage("ShowWithTimer");
        }
        if(needCall_ShowElriNix)
        {
            tmp.SendMessage("ShowElriNix");
        }
        tmp.SendMessage("Activate");
    }

    public static void ShowCollectionDialog()
    {
        // -1 is passed but never sent, because setCollectionFocus goes out only when the focus
        // flag is true.
        ShowCollectionDialog(false, -1);
    }

    public static void ShowCollectionDialog(bool neadSetFocus)
    {
        ShowCollectionDialog(neadSetFocus, -1);
    }

    public static void ShowCollectionDialog(bool neadSetFocus, int idCollectionForFocus)
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogCollections");
        if (neadSetFocus)
        {
            // When focusing, idCollectionForFocus is sent as given, so ShowCollectionDialog(true)
            // sends -1.
            dlg.SendMessage("setCollectionFocus", idCollectionForFocus, SendMessageOptions.DontRequireReceiver);
        }
        dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowMoreGamesDialog()
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogMoreGames");
        dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowAchievementsDialog(bool needSetFocus, float offsetY)
    {
        // A Core.deflatio value above 1 selects the DialogAchievementsDeflatio template. Both
        // branches then send the same messages in the same order.
        if (Core.deflatio > 1)
        {
            GameObject dlg = DialogController.GetUIDialogObj("DialogAchievementsDeflatio");
            if (needSetFocus)
            {
                // offsetY travels in a message named setCollectionFocus.
                dlg.SendMessage("setCollectionFocus", offsetY, SendMessageOptions.DontRequireReceiver);
            }
            dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            GameObject dlg = DialogController.GetUIDialogObj("DialogAchievements");
            if (needSetFocus)
            {
                dlg.SendMessage("setCollectionFocus", offsetY, SendMessageOptions.DontRequireReceiver);
            }
            dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
        }
    }

    public static void ShowRestoreAccountDialog()
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogRestoreAccount");
        dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowFriendAddedDialog(Hashtable _userInfo, int goldValue, int silverValue)
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogFriendAdded");
        // Gold, money and user info are all set before Activate. None of these messages requires a
        // receiver.
        dlg.SendMessage("SetGoldBonus", goldValue, SendMessageOptions.DontRequireReceiver);
        dlg.SendMessage("SetMoneyBonus", silverValue, SendMessageOptions.DontRequireReceiver);
        dlg.SendMessage("SetUserInfo", _userInfo, SendMessageOptions.DontRequireReceiver);
        dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowBoostDialog()
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogBoost");
        dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowExtrasDialog()
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogExtras");
        dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowHelpDialog()
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogHelp");
        dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowCongraulationsSpecialOfferDialog()
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogSpecialOffer");
        dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowHighscoreDialog()
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogHighscore");
        dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowNewsDialog()
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogNews");
        dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowFortuneWheelDialog()
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogFortuneWheel");
        dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowFortuneWheelDialogFromPanel()
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogFortuneWheel");
        // runRoulettefromPanel is sent before Activate. This is the only difference from
        // ShowFortuneWheelDialog.
        dlg.SendMessage("runRoulettefromPanel", SendMessageOptions.DontRequireReceiver);
        dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowProfileDialog()
    {
        // Null means no setCurrentPlayerName message is sent.
        ShowProfileDialog(null);
    }

    public static void ShowProfileDialog(string currentPlayerName)
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogProfile");
        if (currentPlayerName != null)
        {
            dlg.SendMessage("setCurrentPlayerName", currentPlayerName, SendMessageOptions.DontRequireReceiver);
        }
        dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowAirshipReturnDialog(object station)
    {
        GameObject obj = DialogController.GetUIDialogObj("DialogAirshipReturn");
        // SendMessageUpwards calls matching methods on the clone and then on each of its
        // ancestors.
        obj.SendMessageUpwards("setParams", station, SendMessageOptions.DontRequireReceiver);
        obj.SendMessageUpwards("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowAirshipCongratulationsResourceDialog(Hashtable paramsToDialog)
    {
        var obj = GetUIDialogObj("DialogAirshipCongratulationsResource");
        obj.SendMessage("setParams", paramsToDialog, SendMessageOptions.DontRequireReceiver);
        obj.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowCongratulationsDailyDialog(int day)
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogCongratulationsDaily");
        // day is forwarded unchanged to SetActivePanel, and the daily decoration builder below
        // uses the same message.
        dlg.SendMessage("SetActivePanel", day, SendMessageOptions.DontRequireReceiver);
        dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowDailyDecorationBonusDialog(int day)
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogDailyDecorationBonus");
        dlg.SendMessage("SetActivePanel", day, SendMessageOptions.DontRequireReceiver);
        dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowMarathonPartDialog(bool neadSetIsDecoration)
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogMarathonPart");
        if (neadSetIsDecoration)
        {
            // Only true is ever sent here. A false flag sends nothing at all.
            dlg.SendMessage("SetIsDecoration", true, SendMessageOptions.DontRequireReceiver);
        }
        dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowWelcomeDialog()
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogWelcome");
        dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowTutorialEndedDialog()
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogTutorialEnded");
        dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowChestNotificationDialog(int moneyBonus, int expBonus)
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogChestNotification");
        // The title is looked up with the key chestDialogTitle through Initializer.Localize each
        // time the dialog is built.
        dlg.SendMessage("setTitle", Initializer.Localize("chestDialogTitle"), SendMessageOptions.DontRequireReceiver);
        dlg.SendMessage("SetMoneyBonus", moneyBonus, SendMessageOptions.DontRequireReceiver);
        dlg.SendMessage("SetExpBonus", expBonus, SendMessageOptions.DontRequireReceiver);
        dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowBuyDecorationDialog(int decorIndex)
    {
        ShowBuyDecorationDialog(decorIndex, false, false);
    }

    public static void ShowBuyDecorationDialog(int decorIndex, bool SetUnlockMode)
    {
        ShowBuyDecorationDialog(decorIndex, SetUnlockMode, false);
    }

    public static void ShowBuyDecorationDialog(int decorIndex, bool SetUnlockMode, bool SetShowMode)
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogBuyDecoration");
        // The index goes first, then SetShowMode, then SetUnlockMode, each mode only when its flag
        // is true.
        dlg.SendMessage("SetDecorIndex", decorIndex, SendMessageOptions.DontRequireReceiver);
        if (SetShowMode)
        {
            dlg.SendMessage("SetShowMode", SendMessageOptions.DontRequireReceiver);
        }
        if (SetUnlockMode)
        {
            dlg.SendMessage("SetUnlockMode", SendMessageOptions.DontRequireReceiver);
        }
        dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowTaskDialog(int state)
    {
        ShowTaskDialog(state, null);
    }

    public static void ShowTaskDialog(int state, object taskObj)
    {
        // A null taskObj returns before anything is cloned, so no dialog appears.
        if (taskObj == null)
            return;

        GameObject dlg = DialogController.GetUIDialogObj("DialogTask");
        dlg.SendMessage("SetState", state, SendMessageOptions.DontRequireReceiver);
        dlg.SendMessage("SetTaskObj", taskObj, SendMessageOptions.DontRequireReceiver);
        dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowNewStationsOpenedDialog(int MapId, ArrayList idStation)
    {
        // The defaults send no cost message and use -1 for both votes and cost.
        ShowNewStationsOpenedDialog(MapId, idStation, false, false, -1, -1);
    }

    public static void ShowNewStationsOpenedDialog(int MapId, ArrayList idStation, bool neadSetParams)
    {
        ShowNewStationsOpenedDialog(MapId, idStation, neadSetParams, false, -1, -1);
    }

    public static void ShowNewStationsOpenedDialog(int MapId, ArrayList idStation, bool neadSetParams, bool goldOrSilver)
    {
        ShowNewStationsOpenedDialog(MapId, idStation, neadSetParams, goldOrSilver, -1, -1);
    }

    public static void ShowNewStationsOpenedDialog(int MapId, ArrayList idStation, bool neadSetParams, bool goldOrSilver, int votes)
    {
        ShowNewStationsOpenedDialog(MapId, idStation, neadSetParams, goldOrSilver, votes, -1);
    }

    public static void ShowNewStationsOpenedDialog(int MapId, ArrayList idStation, bool neadSetCostParams, bool goldOrSilver, int votes, int cost)
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogNewStationsOpened");
        if (neadSetCostParams)
        {
            // Only one cost is sent. True sends votes as the gold cost, and false sends cost as
            // the silver cost. Example: arguments (…, true, true, 5, 200) send setGoldCost 5 and
            // ignore 200. Both cost messages use the default option.
            if (goldOrSilver)
            {
                dlg.SendMessage("setGoldCost", votes);
            }
            else
            {
                dlg.SendMessage("setSilverCost", cost);
            }
        }
        dlg.SendMessage("setMapId", MapId, SendMessageOptions.DontRequireReceiver);
        // The whole idStation list goes out in one setId message.
        dlg.SendMessage("setId", idStation, SendMessageOptions.DontRequireReceiver);
        dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowBuyHelpFriendsDialog()
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogHelpFriends");
        dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowSignHereDialog(Hashtable _par)
    {
        GameObject obj = DialogController.GetUIDialogObj("DialogSignHere");
        obj.SendMessage("SetInfo", _par, SendMessageOptions.DontRequireReceiver);
        obj.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowMoneyDialog()
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogMoney");
        dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }
    
    public static void ShowGoldMoneyDialog()
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogGoldMoney");
        dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }
    
    public static void ShowSilverMoneyDialog()
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogSilverMoney");
        dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }
    
    public static void ShowElriNixGoldMoneyDialog()
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogElriNixGoldMoney");
        dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowElriNixSilverMoneyDialog()
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogElriNixSilverMoney");
        dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowPlayerInfoDialog(bool progressView)
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogPlayerInfo");
        // setView uses the default option, while Activate does not.
        dlg.SendMessage("setView", progressView);
        dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowExitGameDialog()
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogExitGame");
        dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowRestoreExitDialog()
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogRestoreExit");
        dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowNewStationConnectedDialog(string libraryItemName, object station)
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogNewStationConnected");
        // All three messages here use the default option, so the template must handle each of
        // them.
        dlg.SendMessage("setStationLibraryName", libraryItemName);
        dlg.SendMessage("setStation", station);
        dlg.SendMessage("Activate");
    }

    public static void ShowCityDialog(int idOnClient)
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogCity");
        // The same setId message carries a client id here and in ShowFactoryDialog, on different
        // templates.
        dlg.SendMessage("setId", idOnClient, SendMessageOptions.DontRequireReceiver);
        dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowFactoryDialog(int idOnClient)
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogFactory");
        dlg.SendMessage("setId", idOnClient, SendMessageOptions.DontRequireReceiver);
        dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowBuyBoostDialog(object CurBoost)
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogBuyBoost");
        dlg.SendMessage("setCurrentValues", CurBoost, SendMessageOptions.DontRequireReceiver);
        dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowCancelAirshipDialog(bool setBridgeParamsOrSetParams, ArrayList _params)
    {
        ShowCancelAirshipDialog(setBridgeParamsOrSetParams, _params, false);
    }

    public static void ShowCancelAirshipDialog(bool setBridgeParamsOrSetParams, ArrayList _params, bool isDeleteFriend)
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogCancelAirship");
        if (isDeleteFriend)
        {
            // isDeleteFriend takes precedence over setBridgeParamsOrSetParams. Exactly one of the
            // three parameter messages is sent, always with the same _params list.
            dlg.SendMessageUpwards("setDeleteFriendParam", _params, SendMessageOptions.DontRequireReceiver);
        }
        else if (setBridgeParamsOrSetParams)
        {
            dlg.SendMessageUpwards("setBridgeParams", _params, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            dlg.SendMessageUpwards("setParams", _params, SendMessageOptions.DontRequireReceiver);
        }
        dlg.SendMessageUpwards("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowFriendBusyDialog()
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogFriendBusy");
        dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowBuyAirshipDialog(object city)
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogBuyAirship");
        dlg.SendMessageUpwards("setParams", city, SendMessageOptions.DontRequireReceiver);
        dlg.SendMessageUpwards("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowSendAirshipDialog()
    {
        // A null city skips setParams in the overload below.
        ShowSendAirshipDialog(null);
    }

    public static void ShowSendAirshipDialog(object city)
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogSendAirship");
        if (city != null)
        {
            dlg.SendMessageUpwards("setParams", city, SendMessageOptions.DontRequireReceiver);
        }
        dlg.SendMessageUpwards("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowRenameCityDialog(object city)
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogRenameCity");
        dlg.SendMessageUpwards("setCity", city, SendMessageOptions.DontRequireReceiver);
        dlg.SendMessageUpwards("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowImproveObjectDialog(ArrayList param)
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogImproveObject");
        dlg.SendMessage("setParam", param, SendMessageOptions.DontRequireReceiver);
        dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowScroogeDialog(object city)
    {
        ShowScroogeDialog(city, false, 0);
    }

    public static void ShowScroogeDialog(object city, bool immortalScroogeAvelible)
    {
       ShowScroogeDialog(city, immortalScroogeAvelible, 0);
    }

    public static void ShowScroogeDialog(object city, bool immortalScroogeAvelible, int type)
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogScrooge");
        // The dialog receives one list with fixed positions: city at 0, the flag at 1 and type at
        // 2. The order of these Adds is therefore part of the message's contract.
        var _params = new ArrayList();
        _params.Add(city);
        _params.Add(immortalScroogeAvelible);
        _params.Add(type);
        dlg.SendMessage("setParam", _params, SendMessageOptions.DontRequireReceiver);
        dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowScroogeDialog(int type)
    {
        // The type-only overload fills city with null and the flag with false.
        ShowScroogeDialog(null, false, type);
    }

    public static void ShowFortuneDialog(object city)
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogFortune");
        // The city is wrapped in a one-element list, the same setParam shape the Scrooge dialog
        // receives.
        var _params = new ArrayList();
        _params.Add(city);
        dlg.SendMessage("setParam", _params, SendMessageOptions.DontRequireReceiver);
        dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowWishListDialog()
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogWishList");
        dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowBuyCollectionItemDialog(int colId, int itemId)
    {
        ShowBuyCollectionItemDialog(colId, itemId, false);
    }

    public static void ShowBuyCollectionItemDialog(int colId, int itemId, bool isWish)
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogBuyCollectionItem");
        // Positions are colId at 0, itemId at 1 and isWish at 2. setParams uses the default
        // option.
        var p = new ArrayList();
        p.Add(colId);
        p.Add(itemId);
        p.Add(isWish);
        dlg.SendMessage("setParams", p);
        dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowBuyCollectionItemForChargeDialog(int id)
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogBuyCollectionItem");
        // Shares the DialogBuyCollectionItem template with the list-based builder, but sends a
        // single id through setItemForChargeId.
        dlg.SendMessage("setItemForChargeId", id);
        dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowBuyCollectionItemFriendDialog(int colId, int itemId, bool isWish)
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogBuyCollectionItemFriend");
        // Same three-position list as ShowBuyCollectionItemDialog, sent to the friend template.
        var p = new ArrayList();
        p.Add(colId);
        p.Add(itemId);
        p.Add(isWish);
        dlg.SendMessage("setParams", p);
        dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowBuyCollectionItemForChargeFriendDialog(int id)
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogBuyCollectionItemFriend");
        dlg.SendMessage("setItemForChargeId", id);
        dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowRestartDialog()
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogRestart");
        dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowUpdateDialog()
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogUpdate");
        dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowRestartAllContractsDialog()
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogRestartAllContracts");
        dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowRepairAllTrainsDialog()
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogRepairAllTrains");
        dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowTankUpAllTrainsDialog()
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogTankUpAllTrains");
        dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowSellAllGoodsDialog()
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogSellAllGoods");
        dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowBuySellTrainUnlockDialog(int buyTrainId)
    {
        // These overloads fill the missing arguments with null, false and 0, ending in the
        // five-argument version.
        ShowBuySellTrainUnlockDialog(buyTrainId, null, null, false, 0);
    }

    public static void ShowBuySellTrainUnlockDialog(int buyTrainId, object fabric)
    {
        ShowBuySellTrainUnlockDialog(buyTrainId, fabric, null, false, 0);
    }

    public static void ShowBuySellTrainUnlockDialog(int buyTrainId, object fabric, object railWay)
    {
        ShowBuySellTrainUnlockDialog(buyTrainId, fabric, railWay, false, 0);
    }

    public static void ShowBuySellTrainUnlockDialog(int buyTrainId, object fabric, object railWay, bool neadSetResId)
    {
        ShowBuySellTrainUnlockDialog(buyTrainId, fabric, railWay, neadSetResId, 0);
    }

    public static void ShowBuySellTrainUnlockDialog(int buyTrainId, object fabric, object railWay, bool neadSetResId, int resId )
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogBuySellTrain");
        // Differs from ShowBuySellTrainDialog only in this first message, unlockTrainId instead of
        // buyTrainId, on the same template.
        dlg.SendMessage("unlockTrainId", buyTrainId, SendMessageOptions.DontRequireReceiver);
        if (fabric != null)
        {
            dlg.SendMessage("setStation", fabric, SendMessageOptions.DontRequireReceiver);
        }
        if (neadSetResId)
        {
            // resId is sent only when the flag is set, which lets a resId of 0 be delivered on
            // purpose.
            dlg.SendMessage("setResId", resId, SendMessageOptions.DontRequireReceiver);
        }
        if (railWay != null)
        {
            dlg.SendMessage("setRailWay", railWay, SendMessageOptions.DontRequireReceiver);
        }
        dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowBuySellTrainDialog(int buyTrainId)
    {
        ShowBuySellTrainDialog(buyTrainId, null, null, false, 0);
    }

    public static void ShowBuySellTrainDialog(int buyTrainId, object fabric)
    {
        ShowBuySellTrainDialog(buyTrainId, fabric, null, false, 0);
    }

    public static void ShowBuySellTrainDialog(int buyTrainId, object fabric, object railWay)
    {
        ShowBuySellTrainDialog(buyTrainId, fabric, railWay, false, 0);
    }

    public static void ShowBuySellTrainDialog(int buyTrainId, object fabric, object railWay, bool neadSetResId)
    {
        ShowBuySellTrainDialog(buyTrainId, fabric, railWay, neadSetResId, 0);
    }

    public static void ShowBuySellTrainDialog(int buyTrainId, object fabric, object railWay, bool neadSetResId, int resId)
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogBuySellTrain");
        // The id goes first, then station, resource id and rail way in that order. Each optional
        // part is skipped on null or a false flag.
        dlg.SendMessage("buyTrainId", buyTrainId, SendMessageOptions.DontRequireReceiver);
        if (fabric != null)
        {
            dlg.SendMessage("setStation", fabric, SendMessageOptions.DontRequireReceiver);
        }
        if (neadSetResId)
        {
            dlg.SendMessage("setResId", resId, SendMessageOptions.DontRequireReceiver);
        }
        if (railWay != null)
        {
            dlg.SendMessage("setRailWay", railWay, SendMessageOptions.DontRequireReceiver);
        }
        dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowUnlockGoodDialog(ArrayList param)
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogUnlockGood");
        dlg.SendMessage("setParam", param, SendMessageOptions.DontRequireReceiver);
        dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowForceStopGoodDialog(ArrayList param)
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogForceStopGood");
        dlg.SendMessage("setParam", param, SendMessageOptions.DontRequireReceiver);
        dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowForceBuildBridgeDialog(object bridgeBuildButton)
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogForceBuildBridge");
        dlg.SendMessage("setParam", bridgeBuildButton, SendMessageOptions.DontRequireReceiver);
        dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowSureStopContractDialog(ArrayList param)
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogSureStopContract");
        dlg.SendMessage("setParams", param, SendMessageOptions.DontRequireReceiver);
        dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowSocialPopupDialog()
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogSocialPopup");
        dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowOpenRailDialog(int railType)
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogOpenRail");
        dlg.SendMessage("setRailType", railType, SendMessageOptions.DontRequireReceiver);
        dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowInviteDialog()
    {
        ShowInviteDialog(false, null);
    }

    public static void ShowInviteDialog(bool neadCall_setTab)
    {
        ShowInviteDialog(neadCall_setTab, null);
    }

    public static void ShowInviteDialog(bool neadCall_setTab, object tabState)
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogInvite");
        if (neadCall_setTab)
        {
            // tabState may be null and is sent as it is whenever the tab flag is set.
            dlg.SendMessage("setTab", tabState, SendMessageOptions.DontRequireReceiver);
        }
        dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowOfferDialog(OfferDialogType type)
    {
        ShowOfferDialog(type, null);
    }

    public static void ShowOfferDialog(OfferDialogType type, Hashtable parameters)
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogOffer");
        // The type goes out before the optional parameters, and both go out before Activate.
        dlg.SendMessage("SetType", type, SendMessageOptions.DontRequireReceiver);
        if (parameters != null)
        {
            dlg.SendMessage("SetParameters", parameters, SendMessageOptions.DontRequireReceiver);
        }
        dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowSocialClicksDialog(ArrayList parameters)
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogSocialClicks");
        dlg.SendMessage("SetParameters", parameters, SendMessageOptions.DontRequireReceiver);
        dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void ShowForceArtistsSpectacleDialog(object city)
    {
        GameObject dlg = DialogController.GetUIDialogObj("DialogForceArtistsSpectacle");
        dlg.SendMessage("SetCity", city, SendMessageOptions.DontRequireReceiver);
        dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }


    /// <summary>
    /// Empties the stack without the onPopUp calls, reactivation, asset unloading or camera changes
    /// that RemoveDialog performs.
    /// </summary>
    public static void Reset()
    {
        // Destroy all dialogs except the first one (splash)
        for (int i = 0; i < dialogStack.Count - 1; ++i)
            Destroy(((DialogBase)dialogStack[dialogStack.Count - 1 - i]).gameObject);

        // The loop above destroys entries from the top down to index 1. With three entries, i = 0
        // and 1 destroy indices 2 and 1, so index 0 survives as an object even though Clear drops
        // it from the stack.
        dialogStack.Clear();

        // With the cache at 0, OnGUI stops forwarding until AddDialog pushes again.
        dialogCountCache = 0;
    }

    #region MonoBehaviour
    void Awake()
    {
        // Each Awake overwrites Instance, so with more than one DialogController the last one to
        // wake supplies uiDialogs.
        Instance = this;

        // Turning off GUILayout for this behaviour skips Unity's layout pass before OnGUI. GUI
        // code reached through OnGUI here has to use fixed-position GUI calls rather than
        // GUILayout.
        useGUILayout = false;
    }
    #endregion

    public void OnGUI()
    {
        // The cached count is checked first, so the top entry is read only after a push. The top
        // dialog receives every GUI event routed here, and the dialogs below it receive none from
        // this method.
        if (dialogCountCache > 0)
        {
            ((DialogBase)dialogStack[dialogStack.Count - 1]).OnGuiHandler();
        }
    }

}
