/*
 * Asks whether to restore the previous account. On accept, it shows a loading object that survives
 * scene changes and marks the user info for unloading. It then has DataServer fetch the full info
 * for the current user id and keeps the DataServer, Core and Initializer objects across the scene
 * change. A coroutine then waits for Core.userInfoReset before loading the train scene. Decline
 * only closes the dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIRestoreAccountDialog : UIDialog
{
	public GameObject podgruzka;

	private string Text;

	private Rect btnRect;

	private Rect btnRectCancel;

	private int dlgWidth = 513;

	private int dlgHeight = 360;

	private void Start()
	{
		LoadTextures();
		typeDialog = 37;
		isOK = false;
		height = dlgHeight;
		width = dlgWidth;
		BasicStart();
		// The accept button ends at the horizontal centre and the cancel button below starts
		// there, so the two sit side by side.
		btnRect = new Rect((right - left) / 2f - (float)btnGold1.width, bottom - (rect.height / 2f - (float)btnGold1.height * 1.6f), btnGold1.width, btnGold1.height);
		btnRectCancel = new Rect((right - left) / 2f, bottom - (rect.height / 2f - (float)btnGold1.height * 1.6f), btnGold1.width, btnGold1.height);
		Text = _("restorePrevAccount");
		Construct();
	}

	public override void DialogPreInit(int wnd)
	{
		Rect realrect = new Rect((1024 - dlgWidth) / 2 - left, 10f, dlgWidth - 2, dlgHeight - 4);
		DrawWindowCenter(realrect);
		DrawWindowBorder(realrect);
	}

	public override void DialogInit(int wnd)
	{
		GUILabel(new Rect(70f, 100f, 420f, 80f), Text);
		GUIButton(btnRect, btnGold1, _("accept"), OnRestorationAccepted);
		GUIButton(btnRectCancel, btnGold1, _("decline"), OnRestorationDeclined);
	}

	private void OnRestorationAccepted()
	{
		CameraController.Instance.DeactivateMoveHighPriority();
		GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(podgruzka);
		UnityEngine.Object.DontDestroyOnLoad(gameObject);
		Core.setUnloadUserInfo();
		Initializer.SmallReset();
		GameObject gameObject2 = GameObject.Find("DataServer");
		// SendMessage calls getFullInfoRaw by name on DataServer's components. The user id is read
		// from the "user" table in Core.userInfo and cast to string.
		gameObject2.SendMessage("getFullInfoRaw", (string)((Hashtable)Core.userInfo["user"])["userid"]);
		DialogController.Reset();
		UnityEngine.Object.DontDestroyOnLoad(GameObject.Find("DataServer"));
		UnityEngine.Object.DontDestroyOnLoad(GameObject.Find("Core"));
		UnityEngine.Object.DontDestroyOnLoad(GameObject.Find("Initializer"));
		StartCoroutine(WaitUserInfo());
		ESDebug.Log("before Deactivate ");
		Deactivate();
	}

	/// <summary>
	/// This is a do-while loop, so it always waits at least one second. It loads the scene once
	/// userInfoReset is true or after 20 one-second waits, whichever comes first.
	/// </summary>
	private IEnumerator WaitUserInfo()
	{
		int timeWait = 0;
		do
		{
			yield return new WaitForSeconds(1f);
			timeWait++;
		}
		while (!Core.userInfoReset && timeWait < 20);
		UnityEngine.Application.LoadLevel("train");
	}

	private void OnRestorationDeclined()
	{
		Deactivate();
	}
}
