/*
 * Shows the wantTankUpAllTrains question next to a train picture, with the gold cost in coins
 * printed beside a coin icon. Awake places a single gold button and registers it as TankUpBtn, and
 * the two mouse handlers pass that button's rect to TransformBtnRect when the pointer enters or
 * leaves.
 */
using UnityEngine;

public class TankUpAllDialog : Dialog
{
	private int dlgWidth = 513;
	private int dlgHeight = 360;
	public int coins = 0;

	public Texture TrainsPic;
	public Vector2 TrainsPicCoords;

	private Rect btnRect;

    void Awake()
    {
		Dialog.LoadTextures();
		width=dlgWidth;
		height=dlgHeight;
		typeDialog = 21;
		
		BasicStart();

		// Centres the button horizontally and places it up from the bottom edge by half the rect's
		// height minus 1.6 button heights.
		btnRect = new Rect((right - left)/2.0f-btnGold1.width/2, (bottom - (rect.height / 2.0f - btnGold1.height*1.6f)), btnGold1.width, btnGold1.height);
		AddButton("TankUpBtn", btnRect);
	}

	public void TankUpBtnOnMouseEnter()
	{
		TransformBtnRect (ref btnRect, true);
	}

	public void TankUpBtnOnMouseOut()
	{
		TransformBtnRect (ref btnRect, false);
	}
	
	public override void DialogPreInit(int wnd)
	{
		Rect dlg = new Rect((1024-dlgWidth)/2 - left,10,dlgWidth-2,dlgHeight-4);
		DrawWindowCenter(dlg);
		DrawWindowBorder(dlg);
	}

	public override void DialogInit(int wnd)
	{
		GUIStyle btnStyle = new GUIStyle();
		btnStyle.normal.background = (Texture2D)btnGold1;
		btnStyle.normal.textColor = DialogBase.labelColor;
		btnStyle.hover.background = (Texture2D)btnGold2;
		btnStyle.hover.textColor = DialogBase.labelColor;
		btnStyle.alignment = TextAnchor.MiddleCenter;

		// The label sits 20 pixels right of the picture and a quarter of its y higher; for
		// example, a y of 80 gives 60.
		Rect labelRect = new Rect(TrainsPicCoords.x + TrainsPic.width + 20.0f , TrainsPicCoords.y - TrainsPicCoords.y/4.0f , TrainsPic.width, TrainsPic.height);
		Rect iconRect = new Rect(labelRect.xMin + labelRect.width / 2.0f - coinsGold.width/2, labelRect.yMax - coinsGold.height, coinsGold.width, coinsGold.height);

		DrawWindowCenter(backWnd,     new Rect(TrainsPicCoords.x - 28, TrainsPicCoords.y - 14,460, 217),
					8f, 8f, 8f, 8f, new Rect(8, 8, 16, 16));
		
		DrawWindowBorder(backWnd,     new Rect(TrainsPicCoords.x - 28, TrainsPicCoords.y - 14,460, 217),
						8f, 8f, 8f, 8f);

		GUI.DrawTexture(new Rect(TrainsPicCoords.x - rect.xMin - 15, TrainsPicCoords.y - rect.yMin, TrainsPic.width, TrainsPic.height), TrainsPic);

		GUI.Label(labelRect, _("wantTankUpAllTrains"));
		GUI.DrawTexture(iconRect, coinsGold);
		// The coin count goes one icon-width to the left of the icon, with a 1-pixel gap.
		Rect coinsLabelRect = new Rect(iconRect.xMin - iconRect.width - 1, iconRect.yMin, iconRect.width, iconRect.height);
		GUI.Label(coinsLabelRect, coins.ToString());
	}
}
