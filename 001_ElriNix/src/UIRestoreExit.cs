/*
 * Exit dialog that shows a text beside the girl picture. The layout matches the restart dialog,
 * but the window is larger and the picture sits 51 px lower. OnOkBtnClicked tells JavaConnector
 * the app is exiting, saves PlayerPrefs and quits.
 */
using UnityEngine;

public class UIRestoreExit : UIDialog
{
	private string UpsText;

	private Texture Girl;

	private Vector2 GirlCoord;

	private Rect GirlRect;

	private bool isLoaded;

	private int offsetX;

	private int offsetY;

	private Rect btnRect;

	private int dlgWidth = 490;

	private int dlgHeight = 354;

	private void Start()
	{
		LoadTextures();
		typeDialog = 35;
		Girl = Core.loadTexture("GUI/girl/deta4ca02");
		title = _("restoreExitTitle");
		UpsText = _("restoreExitText");
		// Nothing in this class clears isLoaded, so once Start has run, DialogInit always draws
		// the panel and text.
		isLoaded = true;
		width = dlgWidth + (int)((float)Girl.width * 0.9f);
		height = dlgHeight + (int)((float)Girl.height * 0.9f / 3f);
		offsetY = (int)((float)Girl.height * 0.9f) / 6;
		offsetX = (int)((float)Girl.width * 0.9f) / 6;
		BasicStart();
		posFonY = (float)Girl.height * 0.9f / 3f - 12f;
		// The picture sits at offsetX + 30 and 51 px below offsetY, so it lines up under the
		// taller window frame.
		GirlRect = new Rect((float)offsetX + 30f, (float)offsetY + 51f, (float)Girl.width * 0.9f, (float)Girl.height * 0.9f);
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
		GUIDrawTexture(GirlRect, Girl, -1);
		if (isLoaded)
		{
			DrawWindowCenter(backWnd, new Rect((float)offsetX + 270f, 60f + (float)offsetY, 285f, 240f), 8f, 8f, 8f, 8f, new Rect(8f, 8f, 16f, 16f));
			DrawWindowBorder(backWnd, new Rect((float)offsetX + 270f, 60f + (float)offsetY, 285f, 240f), 8f, 8f, 8f, 8f);
			GUILabel(new Rect((float)offsetX + 290f, 90f + (float)offsetY, 245f, 180f), UpsText);
		}
	}

	public override void OnOkBtnClicked()
	{
		JavaConnector.OnUnityExit();
		// PlayerPrefs are written to disk before Quit ends the application.
		PlayerPrefs.Save();
		Application.Quit();
	}
}
