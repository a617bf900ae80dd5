/*
 * Coin shop dialog with two columns of six packages, silver on the left and gold on the right.
 * Each row shows the amount, an optional bonus, the price and a backdrop that lights up under the
 * pointer. When Bank reports a discount, the original amount is drawn struck out just below the
 * discounted one. An invisible button lies over each row; clicking it sends a product id to
 * MainSocialController and then closes the dialog. Activate refreshes the discount, so each
 * opening shows current prices.
 */
using UnityEngine;

public class MoneyDialog : Dialog
{
	public Rect MoneyInfo1Rect;
	public Rect MoneyInfo2Rect;
	/// <summary>
	/// DialogInit reads this skin's font on every pass, so it has to be assigned before the dialog
	/// draws.
	/// </summary>
	public GUISkin smallFontSkin;
	
	private int dlgWidth = 745;
	private int dlgHeight = 420;
	Texture strikeout;
	
	private void Awake()
	{
		isNO = false;
		typeDialog = 12;
		width = dlgWidth;
		height = dlgHeight;
		base.BasicStart();
		//инициализируем область с сообщениями слева и справа
		
		MoneyInfo1Rect.x = width * 0.14f;
		MoneyInfo1Rect.y = 60;
		
		MoneyInfo2Rect.x = width * 0.61f;
		MoneyInfo2Rect.y = 60;
		
		strikeout = Core.loadTexture("GUI/panels/strikeout");
		
		title =_("moneyTitle");
	}
	
	public override void DialogPreInit(int wnd)
	{
		TopDialogRealrect = new Rect(
			(1024 - dlgWidth) / 2 - left,
			10,
			dlgWidth - 2,
			dlgHeight - 4);
		DrawWindowCenter(TopDialogRealrect);
		DrawWindowBorder(TopDialogRealrect);
	}
	
	/// <summary>
	/// Draws the label, then a bar about 10% of the text height thick through the middle of rc. The
	/// bar runs past each end of the text by 5% of that height. For 80x20 left-aligned text at x
	/// 100, the bar starts at x 99, is 82 wide and 2 high.
	/// </summary>
	void DrawStrikedOutText(Rect rc, string text, GUIStyle tStyle)
	{
		Vector2 sz = tStyle.CalcSize(new GUIContent(text));
		GUI.Label(rc, text, tStyle);
		switch(tStyle.alignment)
		{
			case TextAnchor.MiddleLeft:
				GUI.DrawTexture(new Rect(rc.xMin - sz.y * 0.05f, rc.yMin + rc.height * 0.5f - sz.y * 0.05f, sz.x + sz.y * 0.1f, sz.y * 0.1f), strikeout);
				break;
			case TextAnchor.MiddleRight:
				GUI.DrawTexture(new Rect(rc.xMax - sz.x - sz.y * 0.05f, rc.yMin + rc.height * 0.5f - sz.y * 0.05f, sz.x + sz.y * 0.1f, sz.y * 0.1f), strikeout);
				break;
			// Only MiddleLeft and MiddleRight are handled; every call here passes a style set to
			// MiddleRight.
			default:
				throw new System.Exception("Fuck");
		}
	}
	
	public override void DialogInit(int wnd)
	{
		GUIStyle s = new GUIStyle();
			
		s.alignment = TextAnchor.MiddleLeft;
		s.wordWrap = true;
		s.font = smallFontSkin.font;
		s.normal.textColor = labelColor;
			
		Vector2 posOrig = MouseHandler.GetControllerPosition();
		// The controller position is flipped from bottom-up screen y to top-down GUI y and taken
		// through the inverse GUI matrix. Subtracting left and top then makes it comparable with
		// the dialog-local row rects.
		Vector2 pos = GUI.matrix.inverse.MultiplyPoint(new Vector2(posOrig.x, Screen.height - posOrig.y));
		pos.x -= left;
		pos.y -= top;
		
		GUI.Label(MoneyInfo1Rect, _("silverCoins"));		
		GUI.Label(MoneyInfo2Rect, _("goldCoins"));
		
		#region кнопки
		
		// The backdrops are drawn with Graphics.DrawTexture, so this only runs during repaint
		// events.
		if (Event.current.type.Equals(EventType.repaint))
		{
			for(int i = 0; i < 6; i ++)
			{
				// Rows are 50 apart starting at y 60 + 20, which gives y 80, 130 and so on up to
				// 330.
				Rect horRect = new Rect(50, MoneyInfo1Rect.y + 20+ 50 * i, btnGold1.width * 1.95f, btnGold1.height);
				if (horRect.Contains(pos))
				{
					Graphics.DrawTexture(horRect, Dialog.btnGold2, 10, 10, 0, 0);
				}
				else
				{
					Graphics.DrawTexture(horRect, Dialog.btnGold1, 10, 10, 0, 0);
				}
			}
		}
		
		int deltaY = 200;
		int gap = 5;
		int offsetOldCoins = 125;
		int offsetBonus = 250;
		int offsetPrice = 305;
		for(int i = 0; i < 6; i ++)
		{
			s.alignment = TextAnchor.MiddleRight;
				
			// A rect 200 wide ending at x 125 holds the right-aligned amount, with the coin icon
			// placed 5 to its right.
			Rect r = new Rect(offsetOldCoins - deltaY, MoneyInfo1Rect.y + 20+ 50 * i, deltaY, btnGold1.height);
			if (Bank.GetPaymentDiscount() == 0)
			{
				GUI.Label(r, Bank.GetPaymentMoneyBase(i, true).ToString(), s);
			}
			else
			{
				// The struck-out old value sits 10% of the row height below the original position.
				// The rect is then moved up by 20%, so the discounted value sits 10% above it.
				// With a height of 40, they land at +4 and -4.
				r.y += r.height * 0.1f;
				DrawStrikedOutText(r, Bank.GetPaymentMoneyBase(i, false).ToString(), s);
				r.y -= r.height * 0.2f;
				GUI.Label(r, Bank.GetPaymentMoneyBase(i, true).ToString(), s);
			}
			GUI.DrawTexture(new Rect(offsetOldCoins + gap, MoneyInfo1Rect.y + 25 + 50 * i, coinsSilver.width, coinsSilver.height), coinsSilver);
			
			// The bonus column only appears when the discounted bonus is positive.
			if (Bank.GetPaymentMoneyBonus(i, true) > 0)
			{
				r = new Rect(offsetBonus - deltaY, MoneyInfo1Rect.y + 20+ 50 * i, deltaY, btnGold1.height);
				if (Bank.GetPaymentDiscount() == 0)
				{
					GUI.Label(r, "+ " + Bank.GetPaymentMoneyBonus(i, true).ToString(), s);
				}
				else
				{
					r.y += r.height * 0.1f;
					DrawStrikedOutText(r, "+ " + Bank.GetPaymentMoneyBonus(i, false).ToString(), s);
					r.y -= r.height * 0.2f;
					GUI.Label(r, "+ " + Bank.GetPaymentMoneyBonus(i, true).ToString(), s);
				}
				GUI.DrawTexture(new Rect(offsetBonus + gap, MoneyInfo1Rect.y + 25 + 50 * i, coinsSilver.width, coinsSilver.height), coinsSilver);
			}
			s.alignment = TextAnchor.MiddleLeft;
			// The price is left-aligned and starts at x 305, past the bonus icon.
			GUI.Label(new Rect(offsetPrice, MoneyInfo1Rect.y + 20+ 50 * i, deltaY, btnGold1.height), "= $" + Bank.GetPaymentPrice(i).ToString(), s);
		}
		
		if (Event.current.type.Equals(EventType.repaint))
		{
			for(int i = 0; i < 6; i ++)
			{
				Rect vertRect = new Rect(400, MoneyInfo2Rect.y + 20+ 50 * i, btnGold1.width * 1.95f, btnGold1.height);
				if (vertRect.Contains(pos))
				{
					Graphics.DrawTexture(vertRect, Dialog.btnGold2, 10, 10, 0, 0);
				}
				else
				{
					Graphics.DrawTexture(vertRect, Dialog.btnGold1, 10, 10, 0, 0);
				}
			}
		}
		
		int deltaX = 475;
		int offsetBonus2 = 600;
		int offsetPrice2 = 655;
		for(int i = 0; i < 6; i ++)
		{
			s.alignment = TextAnchor.MiddleRight;
			
			Rect r = new Rect(deltaX - deltaY, MoneyInfo2Rect.y + 20+ 50 * i, deltaY, btnGold1.height);
			if (Bank.GetPaymentDiscount() == 0)
			{
				GUI.Label(r, Bank.GetPaymentGoldBase(i, true).ToString(), s);
			}
			else
			{
				r.y += r.height * 0.1f;
				DrawStrikedOutText(r, Bank.GetPaymentGoldBase(i, false).ToString(), s);
				r.y -= r.height * 0.2f;
				GUI.Label(r, Bank.GetPaymentGoldBase(i, true).ToString(), s);
			}
			GUI.DrawTexture(new Rect(deltaX + gap, MoneyInfo2Rect.y + 25 + 50 * i, coinsGold.width, coinsGold.height), coinsGold);
			if (Bank.GetPaymentGoldBonus(i, true) > 0)
			{
				r = new Rect(offsetBonus2 - deltaY, MoneyInfo2Rect.y + 20+ 50 * i, deltaY, btnGold1.height);
				if (Bank.GetPaymentDiscount() == 0)
				{
					GUI.Label(r, "+ " + Bank.GetPaymentGoldBonus(i, true).ToString(), s);
				}
				else
				{
					r.y += r.height * 0.1f;
					DrawStrikedOutText(r, "+ " + Bank.GetPaymentGoldBonus(i, false).ToString(), s);
					r.y -= r.height * 0.2f;
					GUI.Label(r, "+ " + Bank.GetPaymentGoldBonus(i, true).ToString(), s);
				}
				GUI.DrawTexture(new Rect(offsetBonus2 + gap, MoneyInfo2Rect.y + 25 + 50 * i, coinsGold.width, coinsGold.height), coinsGold);
			}
			s.alignment = TextAnchor.MiddleLeft;
			GUI.Label(new Rect(offsetPrice2, MoneyInfo2Rect.y + 20 + 50 * i, deltaY, btnGold1.height), "= $" + Bank.GetPaymentPrice(i).ToString(), s);
		}
		#endregion
		
		#region Рисуем кнопки
		// Empty-content buttons are drawn after the rows, so they lie over the highlighted
		// backdrops. Both columns use the same row y, since both info rects start at 60.
		for(int i = 0; i < 6; i ++)
		{
			if (GUI.Button(new Rect(50, MoneyInfo2Rect.y + 20+ 50 * i, btnGold1.width * 1.9f, btnGold1.height), 
			               string.Empty))
			{
				buttonClick(i, false);
			}

			if (GUI.Button(new Rect(400, MoneyInfo2Rect.y + 20+ 50 * i, btnGold1.width * 1.9f, btnGold1.height), 
			               string.Empty))
			{
				buttonClick(i, true);
			}
		}
		#endregion
	}
	
	private void buttonClick(int selGridInt, bool isGold)
	{
	if (isGold)
		{
			// The row index becomes a 1-based product id, so row 0 sends "gold01".
			MainSocialController.ChangeCoins("gold0" + (selGridInt + 1).ToString());
		}
		else
		{
			string s = "silver0" + (selGridInt + 1).ToString(); 
			// Rows 4 and 5 are renamed: "silver04" becomes "silver05" and "silver05" becomes
			// "silver5". The else-if keeps the first rename from running into the second.
			if (s == "silver04") s = "silver05";
			else if (s == "silver05") s = "silver5";
			MainSocialController.ChangeCoins(s);
		}
		
		// The dialog closes after any purchase request.
		OnOkBtnClicked();
	}
	
	public override void Activate()
	{
		// Refreshed before drawing, so every discount check in DialogInit sees the current value.
		Bank.UpdatePaymentDiscount();
		isActive = true;
		onActivated();
	}
	
	public override void Deactivate()
	{
		// Unlike Activate, this does not touch isActive.
		onDeactivated();
	}
}
