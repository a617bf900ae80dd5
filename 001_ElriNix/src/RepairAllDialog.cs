/*
 * Asks whether to repair all trains for a gold price held in coins, which is public and starts at
 * 1. Awake sizes the window and registers the centred button; DialogInit draws the picture,
 * question, price and button each GUI pass. A click charges the gold and then repairs every train
 * through Train.repairAll.
 */
using UnityEngine;

public class RepairAllDialog : Dialog
{		
	public Texture TrainsPic;
	public Vector2 TrainsPicCoords;
	
	private Rect btnRect;
	
	public int coins = 1;
	
	private int dlgWidth = 513;
	private int dlgHeight = 360;
	
	void Awake()
	{
		
		LoadTextures();
		width = dlgWidth;
		height = dlgHeight;
		typeDialog = 21;
		BasicStart();
		// Horizontally centred: half the window width minus half the button width.
		btnRect = new Rect((right - left)/2f - btnGold1.width/2, bottom - (rect.height/2 - btnGold1.height*1.6f), btnGold1.width, btnGold1.height);
		AddButton("RepairAllBtn", btnRect);	
	}
	
	public void TankUpBtnOnMouseEnter()
	{
		TransformBtnRect(ref btnRect, true);
	}
	
	public void TankUpBtnOnMouseOut()
	{
		TransformBtnRect(ref btnRect, false);
	}
	
	public void RepairAllBtnOnMouseClicked()
	{
		// The price is passed negated; if addGold returns false nothing else happens and the
		// dialog stays open.
		if(Core.addGold(-coins, true))
		{
			Deactivate();
			Train.repairAll();
		}	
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
		btnStyle.normal.textColor = labelColor;
		btnStyle.hover.background = (Texture2D)btnGold2;
		btnStyle.hover.textColor = labelColor;
		btnStyle.alignment = TextAnchor.MiddleCenter;
		
		// The text sits 20 pixels right of the picture at the picture's size; the coin icon is
		// centred on its bottom edge, and the price label sits just left of the icon with a
		// 1-pixel gap.
		Rect textRect = new Rect(TrainsPicCoords.x + TrainsPic.width + 20, TrainsPicCoords.y - (TrainsPicCoords.y/4), TrainsPic.width, TrainsPic.height);
		
		Rect coinsDlgRect = new Rect(textRect.xMin + textRect.width/2 - coinsGold.width/2, 
			textRect.yMax - coinsGold.height , 
			 coinsGold.width, 
			  coinsGold.height);
		
		
		DrawWindowCenter(backWnd, new Rect(TrainsPicCoords.x - 28, TrainsPicCoords.y - 14, 460, 217),
			8,8,8,8, new Rect(8,8,16,16), false);
		DrawWindowBorder(backWnd, new Rect(TrainsPicCoords.x - 28, TrainsPicCoords.y - 14, 460, 217),
			8,8,8,8);
		
		GUI.DrawTexture(new Rect(TrainsPicCoords.x - rect.xMin - 15, TrainsPicCoords.y - rect.yMin, TrainsPic.width, TrainsPic.height), TrainsPic);
		GUI.Label(textRect, _("wantRepairAllTrains"));	
		GUI.DrawTexture(coinsDlgRect, coinsGold);
				
		
		Rect coinsMouseCursorRect = new Rect(coinsDlgRect.xMin - coinsDlgRect.width - 1, coinsDlgRect.yMin, coinsDlgRect.width, coinsDlgRect.height);
		GUI.Label(coinsMouseCursorRect, coins.ToString());
				
		if(GUI.Button(btnRect, new GUIContent(_("repairAll"),"RepairAllBtn"), btnStyle))
		{
			RepairAllBtnOnMouseClicked();
		}
	}
}
