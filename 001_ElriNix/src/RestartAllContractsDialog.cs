/*
 * Asks whether to restart the contracts of every station in AllStationsInfo.fabrics for a gold
 * price held in coins, public and 0 by default. The registered button and the OK button both lead
 * to SellBtnOnMouseClicked. It charges the gold and, only if that succeeds, closes the dialog and
 * calls RestartLastRes on each of those stations. DialogInit draws the picture, question and price
 * but no button of its own.
 */
using UnityEngine;

public class RestartAllContractsDialog : Dialog
{		
	public Texture SellPic;
	public Vector2 SellPicCoords;
	
	private Rect btnRect;
	
	public int coins = 0;
	private int dlgWidth = 513;
	private int dlgHeight = 320;
	
	public string Text;
	
	private void Awake()
	{		
		LoadTextures();
		width = dlgWidth;
		height = dlgHeight;
		typeDialog = 21;
		BasicStart();
		// (right - left) / 1.2 minus the button width puts the button's right edge at five sixths
		// of the window width.
		btnRect = new Rect((right - left)/1.2f - btnGold1.width, bottom - (rect.height/2 - btnGold1.height*1.6f), btnGold1.width, btnGold1.height);
		AddButton("SellBtn", btnRect);
		
		title = _("restartAllContractsTitle");
		Text = _("restartAllContractsQuestion");
	}
	
	public void SellBtnOnMouseEnter()
	{
		TransformBtnRect(ref btnRect, true);
	}
	
	public void SellBtnOnMouseOut()
	{
		TransformBtnRect(ref btnRect, false);
	}
	
	public void SellBtnOnMouseClicked()
	{
		if(Core.addGold(-coins, true))
		{
			Deactivate();
			foreach(Station s in AllStationsInfo.fabrics)
			{
				s.RestartLastRes();
			}			
		}
	}
	
	public override void DialogPreInit (int wnd)
	{		
		TopDialogRealrect = new Rect((1024 - dlgWidth)/2 - left, 10, dlgWidth - 2, dlgHeight - 4);
		DrawWindowCenter(TopDialogRealrect);
		DrawWindowBorder(TopDialogRealrect);
	}
	
	public override void DialogInit (int wnd)
	{			
		GUIStyle btnStyle = new GUIStyle();		
		btnStyle.normal.background = (Texture2D)btnGold1;
		btnStyle.normal.textColor = labelColor;
		btnStyle.hover.background = (Texture2D)btnGold2;
		btnStyle.hover.textColor = labelColor;
		btnStyle.alignment = TextAnchor.MiddleCenter;
		
		Rect EngText = new Rect(SellPicCoords.x + SellPic.width + 50, SellPicCoords.y - 35, SellPic.width * 1.3f, SellPic.height);
		DrawWindowCenter(backWnd, new Rect(dlgWidth/2.32f, SellPicCoords.y + 24, 270.58823f, 210),
			8,8,8,8, new Rect(8,8,16,16), false);
		DrawWindowBorder(backWnd, new Rect(dlgWidth/2.32f, SellPicCoords.y + 24, 270.58823f, 210),
			8,8,8,8);
		// Scaled to 95%, with y set so the picture's bottom edge meets the dialog's height.
		GUI.DrawTexture(new Rect(SellPicCoords.x - rect.xMin + 20 , dlgHeight - SellPic.height * 0.95f, 
			SellPic.width * 0.95f, SellPic.height * 0.95f), SellPic);
		GUI.Label(EngText, Text);
		Rect coinsDlgRect = new Rect(dlgWidth/2.22f + 135.29411f - coinsGold.width/3f, 
			EngText.yMax/1.2f - coinsGold.height , 
			 coinsGold.width, 
			  coinsGold.height);
		GUI.DrawTexture(coinsDlgRect, coinsGold);		
		// The price label is one icon width to the left of the coin icon, with a 1-pixel gap.
		Rect coinsMouseCursorRect = new Rect(coinsDlgRect.xMin - coinsDlgRect.width - 1, coinsDlgRect.yMin, coinsDlgRect.width, coinsDlgRect.height);
		GUI.Label(coinsMouseCursorRect, coins.ToString());
	}
	
	public override void OnOkBtnClicked()
	{
		SellBtnOnMouseClicked();
	}
}
