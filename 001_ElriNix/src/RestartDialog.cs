/*
 * Confirms a full game restart and, on OK, ends the session. Outside the editor it first logs out
 * of the social accounts. It then resets the global game systems, clears saved keys, tells the
 * DataServer object to shut itself down and reset, and loads the "pre_loader" scene.
 */
using UnityEngine;

public class RestartDialog : Dialog
{			
	private string UpsText;
	private Texture Girl;
	private Vector2 GirlCoord;
	private Rect GirlRect;
	
	private int dlgWidth = 450;
	private int dlgHeight = 294;
	
	private int offsetX;
	private int offsetY;
	
	private Rect btnRect;
	
	void Awake()
	{		
		LoadTextures();
		typeDialog = 35;
		Girl = Core.loadTexture("GUI/girl/deta4ca02");
		title = _("warning");
		UpsText = _("sureWantRestart");
		// The window grows by 90% of the picture's width and by a third of its scaled height to
		// make room for the picture; the offsets are a sixth of the scaled size.
		width = dlgWidth + (int)(Girl.width * 0.9f);
		height = dlgHeight + (int)(Girl.height * 0.9f / 3);
		offsetY = ((int)(Girl.height * 0.9f))/6;
		offsetX = ((int)(Girl.width * 0.9f))/6;
		
		BasicStart();
		
		posFonY = Girl.height * 0.9f / 3 - 12;
		GirlRect = new Rect(offsetX + 30, offsetY - 1, Girl.width * 0.9f, Girl.height * 0.9f);
	}
	
	public override void DialogPreInit (int wnd)
	{	
		TopDialogRealrect = new Rect((1024 - dlgWidth)/2 - left, offsetY + 2, dlgWidth-2, dlgHeight + 8);
		DrawWindowCenter(TopDialogRealrect);
		DrawWindowBorder(TopDialogRealrect);
	}
	
	public override void DialogInit (int wnd)
	{
		GUIStyle btnStyle = new GUIStyle();		
		btnStyle.normal.background = (Texture2D)btnGold1;
		btnStyle.hover.background = (Texture2D)btnGold2;
		btnStyle.alignment = TextAnchor.MiddleCenter;
		
		DrawWindowCenter(backWnd, new Rect(270 + offsetX, 60 + offsetY, 245, 180),
			8,8,8,8, new Rect(8,8,16,16), false);
		DrawWindowBorder(backWnd, new Rect(270 + offsetX, 60 + offsetY, 245, 180),
			8,8,8,8);
		GUI.DrawTexture(GirlRect, Girl);
		GUI.Label(new Rect(270 + offsetX, 60 + offsetY, 245, 180), UpsText);
	}	
	
	public override void OnOkBtnClicked ()
	{
		if(!Application.isEditor)
		{
			MainSocialController.LogoutFacebook();
			GameObject.Find("Twitter").SendMessage("Logout", SendMessageOptions.DontRequireReceiver);
		}
		Initializer.Reset();
		FogOfWar.Reset();
		Station.isRestart = true;
		TaskController.ReleaseTaskControllerData(true);
		Marathon.Release();
		PlayerPrefs.DeleteKey("screenshotPicIndex");
		GameObject gameObject = GameObject.Find("DataServer");
		gameObject.SendMessage("selfKill");
		gameObject.SendMessage("Reset");
		PlayerPrefs.SetInt("amCheater", 0);
		MenuPanel.Reset();
		Core.Reset();
		DialogController.Reset();
		TimeQuest.isActive = false;
		TimeQuest.canTouchSunduk = false;
		Application.LoadLevel("pre_loader");
		// Application.LoadLevel finishes on the following frame, so this key is still deleted
		// before the scene changes.
		PlayerPrefs.DeleteKey("addTime");
	}
}
