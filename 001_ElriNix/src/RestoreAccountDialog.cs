/*
 * Offers to restore the player's previous account. Accepting freezes camera movement and spawns
 * the podgruzka object, kept across scene loads. It then clears the loaded user info, asks
 * DataServer for the full data of the current user id and resets dialogs. Finally it polls until
 * the new info arrives and loads the "train" scene. Declining just closes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RestoreAccountDialog : Dialog
{
	private string Text;
	
	private Rect btnRect;
	private Rect btnRectCancel;
	
	public GameObject podgruzka;
	
	private int dlgWidth = 513;
	private int dlgHeight = 360;
			
	private void Awake()
	{		
		LoadTextures();
		typeDialog = 37;
		isOK = false;
		height = dlgHeight;
		width = dlgWidth;
		BasicStart();
		// The two buttons meet at the window's centre, accept on the left and decline on the
		// right.
		btnRect = new Rect((right - left)/2f - btnGold1.width, bottom - (rect.height/2 - btnGold1.height*1.6f), btnGold1.width, btnGold1.height);
		btnRectCancel = new Rect((right - left)/2f, bottom - (rect.height/2 - btnGold1.height*1.6f), btnGold1.width, btnGold1.height);
		Text = _("restorePrevAccount");
	}	
	
	public override void DialogPreInit (int wnd)
	{		
		Rect newRect = new Rect((1024 - dlgWidth)/2 - left, 10, dlgWidth - 2, dlgHeight - 4);
		DrawWindowCenter(newRect);
		DrawWindowBorder(newRect);
	}
	
	public override void DialogInit (int wnd)
	{					
		GUIStyle btnStyle = new GUIStyle();	
		
		btnStyle.normal.background = (Texture2D)btnGold1;
		btnStyle.hover.background = (Texture2D)btnGold2;
		btnStyle.alignment = TextAnchor.MiddleCenter;		
		GUI.Label(new Rect(70, 100, 420, 80), Text);

		if(GUI.Button(btnRect, new GUIContent(_("accept"), "AcceptRestorationBtn"), btnStyle))
		{
			OnRestorationAccepted();
		}
		
		if(GUI.Button(btnRectCancel, new GUIContent(_("decline"), "DeclineRestorationBtn"), btnStyle))
		{
			OnRestorationDeclined();
		}						
	}	
	
	private void OnRestorationAccepted()
	{
		CameraController.Instance.DeactivateMoveHighPriority();
		GameObject podgruzkaObj = (GameObject)Instantiate(podgruzka);
		DontDestroyOnLoad(podgruzkaObj);
		
		Core.setUnloadUserInfo();
		Initializer.SmallReset();
		GameObject dataserver = GameObject.Find("DataServer");
		dataserver.SendMessage("getFullInfoRaw", (string)((Hashtable) Core.userInfo["user"])["userid"]);
		DialogController.Reset();
		// Keeps these three objects alive through the scene load that WaitUserInfo triggers.
		DontDestroyOnLoad(GameObject.Find("DataServer"));
		DontDestroyOnLoad(GameObject.Find("Core"));
		DontDestroyOnLoad(GameObject.Find("Initializer"));
		StartCoroutine(WaitUserInfo());
		
		Deactivate();
	}
	
	private IEnumerator WaitUserInfo()
	{
		int timeWait = 0;
		// Checks once per second and gives up after 20 tries, so the "train" scene loads after at
		// most about 20 seconds whether or not Core.userInfoReset became true.
		do
		{
			yield return new WaitForSeconds(1);
			timeWait++;
		}
		while(!Core.userInfoReset && timeWait < 20);
		Application.LoadLevel("train");
	}
	
	private void OnRestorationDeclined()
	{
		Deactivate();
	}
}
