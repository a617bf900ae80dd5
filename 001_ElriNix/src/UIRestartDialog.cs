/*
 * Warning dialog that asks the player to confirm a full restart. Start widens the window by 90% of
 * the girl texture's width and raises it by a third of the scaled height. A sixth of each scaled
 * dimension becomes the layout offset. OnOkBtnClicked resets the static subsystems and the data
 * server, then destroys the three named root objects. It then loads the pre_loader scene, writes
 * starting values to PlayerPrefs and releases quests.
 */
using System;
using UnityEngine;

public class UIRestartDialog : UIDialog
{
	private string UpsText;

	private Texture Girl;

	private Vector2 GirlCoord;

	private Rect GirlRect;

	private int offsetX;

	private int offsetY;

	private Rect btnRect;

	private int dlgWidth = 450;

	private int dlgHeight = 294;

	private void Start()
	{
		LoadTextures();
		typeDialog = 35;
		Girl = Core.loadTexture("GUI/girl/deta4ca02");
		title = _("warning");
		UpsText = _("sureWantRestart");
		// For example, with a 200×300 girl: width = 450 + 180 = 630, height = 294 + 90 = 384,
		// offsetX = 180 / 6 = 30, offsetY = 270 / 6 = 45.
		width = dlgWidth + (int)((float)Girl.width * 0.9f);
		height = dlgHeight + (int)((float)Girl.height * 0.9f / 3f);
		offsetY = (int)((float)Girl.height * 0.9f) / 6;
		offsetX = (int)((float)Girl.width * 0.9f) / 6;
		BasicStart();
		// posFonY is set after BasicStart, so the value computed here overrides whatever
		// BasicStart left in it.
		posFonY = (float)Girl.height * 0.9f / 3f - 12f;
		GirlRect = new Rect((float)offsetX + 30f, offsetY - 6, (float)Girl.width * 0.9f, (float)Girl.height * 0.9f);
		Construct();
	}

	public override void DialogPreInit(int wnd)
	{
		TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, offsetY + 2, dlgWidth - 2, dlgHeight + 8);
		DrawWindowCenter(TopDialogRealrect);
		DrawWindowBorder(TopDialogRealrect);
	}

	public override void DialogInit(int wnd)
	{
		// The girl is drawn before the panel, so the panel and its text paint over any area where
		// they overlap.
		GUIDrawTexture(GirlRect, Girl, -1);
		DrawWindowCenter(backWnd, new Rect(270 + offsetX, 60 + offsetY, 245f, 180f), 8f, 8f, 8f, 8f, new Rect(8f, 8f, 16f, 16f));
		DrawWindowBorder(backWnd, new Rect(270 + offsetX, 60 + offsetY, 245f, 180f), 8f, 8f, 8f, 8f);
		GUILabel(new Rect(270 + offsetX, 60 + offsetY, 245f, 180f), UpsText);
	}

	public override void Activate()
	{
		onActivated();
	}

	public override void Deactivate()
	{
		onDeactivated();
	}

	public override void OnOkBtnClicked()
	{
		// These static resets run before the DataServer, Core and Initializer objects are
		// destroyed below, while those objects still exist.
		Initializer.Reset();
		FogOfWar.Reset();
		Station.isRestart = true;
		PlayerPrefs.DeleteKey("fbFriendsCount");
		PromoActions.ReleasePromoActions();
		TaskController.ReleaseTaskControllerData();
		Marathon.Release();
		DataServerCS.selfKill();
		DataServerCS.Reset();
		PlayerPrefs.SetInt("amCheater", 0);
		MenuPanel.Reset();
		Core.Reset();
		Core.ClearMessages();
		Achievements.Release();
		DialogController.Reset();
		TimeQuest.isActive = false;
		TimeQuest.canTouchSunduk = false;
		// A task dialog still open goes with the scene without closing, so its open flag and state are released here.
		UITaskDialog.isActive = false;
		UITaskDialog.State = 3;
		UnityEngine.Object.Destroy(GameObject.Find("DataServer"));
		UnityEngine.Object.Destroy(GameObject.Find("Core"));
		UnityEngine.Object.Destroy(GameObject.Find("Initializer"));
		// The scene load does not stop this method, so the PlayerPrefs writes below still run in
		// this call.
		Application.LoadLevel("pre_loader");
		// These keys return to their starting values so the new game does not carry over earlier
		// rewards, timers or flags.
		PlayerPrefs.DeleteKey("addTime");
		PlayerPrefs.SetInt("addedGoldForFB", 0);
		PlayerPrefs.SetInt("addedGoldForTW", 0);
		PlayerPrefs.SetInt("addedGoldForVK", 0);
		PlayerPrefs.SetInt("firstTimeWheelRotate", 1);
		PlayerPrefs.SetFloat("increaseRefreshCostTime", 0f);
		PlayerPrefs.SetInt("increaseRefreshCostValue", 0);
		PlayerPrefs.SetInt("isShowDeflatio", 0);
		PlayerPrefs.SetInt("useElriNix", 0);
		PlayerPrefs.SetInt("isElriNixInfoShow", 0);
		Quests.Release();
	}
}
