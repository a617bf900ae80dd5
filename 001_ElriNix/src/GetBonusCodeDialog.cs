/*
 * Shows the silver and gold bonus received. Each setter credits its amount through Core as soon as
 * it is called, so every call adds the amount again. DialogInit only draws the stored amounts next
 * to coin icons.
 */
using UnityEngine;

public class GetBonusCodeDialog : Dialog
{
	private const int dlgWidth = 450;
	private const int dlgHeight = 200;
	
	private string infoText = string.Empty;

	private int moneyBonus;
	private int goldBonus;

	private void Awake()
	{
		LoadTextures();
		
		width = dlgWidth;
		height = dlgHeight;
		typeDialog = 126;
		// Only the OK button is offered.
		isNO = false;
	    BasicStart();
		
		infoText = _("youReciveBonus");
	}
	
	public void SetMoneyBonus(int _moneyBonus)
	{
		moneyBonus = _moneyBonus;
		// The money is credited when it is set, before anything is drawn, so calling this twice
		// credits twice.
		Core.addMoney(moneyBonus,true);
	}
	
	public void SetGoldBonus(int _goldBonus)
	{
		goldBonus = _goldBonus;
		Core.addGold(goldBonus,true);
	}
	
	public override void DialogPreInit(int wnd)
	{		
		TopDialogRealrect = new Rect((1024 - dlgWidth)/2 - left,
			                        10,
			                        dlgWidth - 2,
			                        dlgHeight + 8);	
		DrawWindowCenter(TopDialogRealrect);
		DrawWindowBorder(TopDialogRealrect);
	}
	
	public override void DialogInit(int wnd)
	{		
		// This changes the skin's shared label style: the colour becomes the highlight colour, and
		// the alignment is switched here and reset at the end of the pass.
		GUIStyle labelStyle = GUI.skin.label;
		Color defLabelColor = labelStyle.normal.textColor;
		labelStyle.normal.textColor = highlightColor;
        GUI.Label(new Rect(60, 50, 350, 60), infoText);
		labelStyle.alignment = TextAnchor.MiddleRight;
		
		DrawWindowCenter( backWnd, new Rect(60, 55, dlgWidth - 80, 130), 8, 8, 8, 8, new Rect(8,8,16,16) , false);
		DrawWindowBorder( backWnd, new Rect(60, 55, dlgWidth - 80, 130), 8, 8, 8, 8 );

		if(moneyBonus > 0)
		{
			int offset = 0;
			// The offsets place a lone bonus in the same spot: silver alone gets 95 + 80 = 175 for
			// the text and 260 for the coin, and gold alone gets 255 - 80 = 175 and 260.
			if(goldBonus == 0)
			{
				offset = 80;
			}
			//позиция и размер монетки
			Rect text = new Rect(95 + offset, 112, 80, 50);
			GUI.Label(text, "+" + moneyBonus.ToString());
			Rect coin = new Rect(180 + offset, 116, coinsSilver.width, coinsSilver.height);
			GUI.DrawTexture(coin, coinsSilver);
		}
		if(goldBonus > 0)
		{
			int offset = 0;
			if(moneyBonus == 0)
			{
				offset = -80;
			}
			//позиция и размер монетки
			Rect text = new Rect(255 + offset, 112, 80, 50);
			GUI.Label(text, "+" + goldBonus.ToString());
			Rect coin = new Rect(340 + offset, 116, coinsGold.width, coinsGold.height);
			GUI.DrawTexture(coin, coinsGold);
		}
		labelStyle.alignment = TextAnchor.MiddleCenter;
	}
}
