/*
 * Shows a purchase dialog for silver coins. Start sizes the window, loads its textures and decides
 * whether to add a starter-kit section, and DialogInit then lays out one buy row per payment item
 * from Bank, striking out the old amounts when a discount is active. Buy clicks and the
 * starter-kit click go to static handlers on UIMoneyDialog, with the row index and a flag that
 * Activate sets from the current discount. While an object named DialogGetBonusCode(Clone) exists
 * in the scene, hover zoom is turned off and the OK button does nothing.
 */
using UnityEngine;
using System;

public class UISilverMoneyDialog : UIDialog {

	/// <summary>
	/// Base size of the dialog; with the special offer the height grows by 220, from 515 to 735,
	/// and the backing panel in DialogPreInit grows with it.
	/// </summary>
	private int dlgWidth = 745;
	private int dlgHeight = 515;
	public Rect MoneyInfo2Rect;
	public GUISkin smallFontSkin;
	private UITexture strikeout;

	public bool enableSpecialOffer;
	/// <summary>
	/// Set in Start only when enableSpecialOffer holds and the map id is 0; DialogInit reads it to
	/// choose between the two layouts.
	/// </summary>
	private bool specialOffer;
	private UITexture GirlDone;
    private UITexture dollagBag;
    private UITexture elrinixCoins;
	/// <summary>
	/// Set in Activate and passed to every buy click through BuyButtonOnClick.
	/// </summary>
	private bool isTripleDiscount;
    
	public void LoadResources() {
		GirlDone = UILoadTexture("GUI/girl/deta4ca00");
        elrinixCoins = UILoadTexture("GUI/icons/icoin_black");
        dollagBag = UILoadTexture("GUI/icons/SpecialCargo");
    }

	/// <summary>
	/// The height is adjusted before it is copied into this.height, so the size is final when
	/// BasicStart runs.
	/// </summary>
	void Start () {
		LoadTextures();
        LoadResources();
		
		isNO = false;
		typeDialog = 12;
		
		// enableSpecialOffer is public, so it can already be true before Start; this check can
		// only turn it on.
		if(DataServerCS.CanBuyStarterKit())
			enableSpecialOffer = true;
		
		if(enableSpecialOffer && FogOfWar.getMapID() == 0)
		{
			dlgHeight += 220;
			specialOffer = true;
		}
		
		this.width = dlgWidth;
		this.height = dlgHeight;
		BasicStart();
		
		// With width 745 this gives x = 454.45, and y = 50 is the vertical anchor for every buy
		// row.
		this.MoneyInfo2Rect.x = this.width * 0.61f;
		this.MoneyInfo2Rect.y = 50;

		this.strikeout = UILoadTexture("GUI/panels/strikeout");
		this.title = _("moneyTitle");
		Construct();
	}
	
	public override void DialogPreInit(int wnd)
	{
		// Centers the window on a 1024-wide layout with integer division, e.g. (1024 - 745) / 2 =
		// 139, then subtracts this.left; the inner panel is Rect(45, 55, 690, 382), or a height of
		// 602 with the offer.
		this.TopDialogRealrect = new Rect((1024 - this.dlgWidth) / 2 - this.left, 10, dlgWidth - 2, dlgHeight - 4);
		DrawWindowCenter(TopDialogRealrect);
		DrawWindowBorder(TopDialogRealrect);

		DrawWindowCenter(backWnd, new Rect(45, 55, dlgWidth - 55, dlgHeight - 133), 8f, 8f, 8f, 8f, new Rect(8f, 8f, 16f, 16f), false);
		DrawWindowBorder(backWnd, new Rect(45, 55, dlgWidth - 55, dlgHeight - 133), 8f, 8f, 8f, 8f);
	}

	/// <summary>
	/// Draws the label and then a thin strikeout bar over it. The text width is estimated as 9 per
	/// character at a height of 20, so "1000" gets a bar 36 + 2 = 38 wide and 2 thick, starting 1
	/// unit before the text. Only MiddleLeft and MiddleRight are handled; any other alignment
	/// throws.
	/// </summary>
	private void DrawStrikedOutText(Rect rc, string text, UITextStyle tStyle) {
		Vector2 textSize = new Vector2(text.Length*9, 20);
		switch(tStyle.alignment) {
		case TextAnchor.MiddleLeft:
			GUILabel(rc, text, tStyle);
			GUIDrawTexture(new Rect(rc.xMin - textSize.y*0.05f, rc.yMin+rc.height*0.5f - textSize.y*0.05f, textSize.x + textSize.y*0.1f, textSize.y*0.1f), strikeout);
			break;
		case TextAnchor.MiddleRight:
			GUILabel(rc, text, tStyle);
			// For right-aligned text the bar starts at xMax minus the estimated width, so it lines
			// up with the end of the text.
			GUIDrawTexture(new Rect(rc.xMax - textSize.x - textSize.y*0.05f, rc.yMin+rc.height*0.5f - textSize.y*0.05f, textSize.x + textSize.y*0.1f, textSize.y*0.1f), strikeout);
			break;
		default:
			throw new Exception("Fuck");
		}
	}
    
	public override void DialogInit(int wnd) {
		UITextStyle normalStyle = new UITextStyle(smallStyle);
		normalStyle.alignment = TextAnchor.MiddleLeft;
		normalStyle.color = labelColor;
		
		UITextStyle centerTStyle = new UITextStyle(titleStyle);
		centerTStyle.alignment = TextAnchor.MiddleCenter;

		Rect headerRect = new Rect(45, MoneyInfo2Rect.y + 15, 342, 100);
		GUILabel(headerRect, _("SilverMoneyInfo"), centerTStyle);
        
        GUIDrawTexture(new Rect(285, 180, dollagBag.width * 1.5f, dollagBag.height * 1.5f), dollagBag);
        
		
		int spaceAmount = 60;
		int selItemSize = 200;
		int coinSize = 5;
		int xOffsetMoney = 480;
		int xOffsetBonus = 605;

		// Row i sits at y = 50 + 20 + 60 * i, so the third row (i = 2) is at 190; the buttons are
		// twice the width of btnGold1.
		for(int i = 0; i < Bank.GetNumberOfPaymentItems(); ++i) {
			// The loop variable is shared across iterations, so the delegate captures this
			// per-iteration copy; without it every button would buy the last index.
			int iButton = i;
			float scale = 2f;
			Rect buttonRect = new Rect(395, MoneyInfo2Rect.y + 20 + spaceAmount * i, UIDialog.btnGold1.width*(scale), UIDialog.btnGold1.height);
			UIZoomButton zBut = (UIZoomButton)GUIButton(buttonRect, UIDialog.btnGold1, delegate { BuyButtonOnClick(iButton, false); }, BuyButtonOnEnter);
			zBut.animationTargetScale = new Vector3(1.1f, 1.1f, 1.1f);
		}
	
		// Draws labels over the buttons placed by the loop above, with the coin amount
		// right-aligned, ending at x 480, then a coin icon after it.
		for(int i = 0; i < Bank.GetNumberOfPaymentItems(); ++i) {
			Rect buttRect;
			int tOffsY = 20;

			normalStyle.alignment = TextAnchor.MiddleRight;
			buttRect = (Rect)new Rect(xOffsetMoney-selItemSize, MoneyInfo2Rect.y + tOffsY + spaceAmount * i, selItemSize, UIDialog.btnGold1.height);
			if(Bank.GetPaymentDiscount() == 0) {
				GUILabel(buttRect, Bank.GetPaymentMoneyBase(i).ToString(), normalStyle);
			}
			else {
				// Moving down 10% and then up 20% puts the struck-out amount 10% below the row
				// center and the current amount 10% above it.
				buttRect.y += buttRect.height*0.1f;
				DrawStrikedOutText(buttRect, Bank.GetPaymentMoneyBase(i,false).ToString(), normalStyle);
				buttRect.y -= buttRect.height*0.2f;
				GUILabel(buttRect, Bank.GetPaymentMoneyBase(i).ToString(), normalStyle);
			}
			GUIDrawTexture(new Rect(xOffsetMoney+coinSize, MoneyInfo2Rect.y + tOffsY+5 + spaceAmount * i, UIDialog.coinsSilver.width, UIDialog.coinsSilver.height), UIDialog.coinsSilver);
			
			// The bonus column is drawn only for items with a positive bonus, using the same
			// discounted and struck-out layout as the base amount.
			if(Bank.GetPaymentMoneyBonus(i) > 0) {
				buttRect = (Rect)new Rect(xOffsetBonus - selItemSize, MoneyInfo2Rect.y + tOffsY + spaceAmount * i, selItemSize, UIDialog.btnGold1.height);
				if(Bank.GetPaymentDiscount() == 0) {
					GUILabel(buttRect, "+ " + Bank.GetPaymentMoneyBonus(i).ToString(), normalStyle);
				}
				else {
					buttRect.y += buttRect.height*0.1f;
					DrawStrikedOutText(buttRect,  "+ " + Bank.GetPaymentMoneyBonus(i,false).ToString(), normalStyle);
					buttRect.y -= buttRect.height*0.2f;
					GUILabel(buttRect,  "+ " + Bank.GetPaymentMoneyBonus(i).ToString(), normalStyle);
				}
				GUIDrawTexture(new Rect(xOffsetBonus+coinSize, MoneyInfo2Rect.y + tOffsY+5 + spaceAmount * i, UIDialog.coinsSilver.width, UIDialog.coinsSilver.height), UIDialog.coinsSilver);
			}
			
			const int xOffsetCurr = 660;
			
			// Resets to left alignment for the price label; the next iteration sets it back to
			// right alignment for the amounts.
			normalStyle.alignment = TextAnchor.MiddleLeft;

			GUILabel(new Rect(xOffsetCurr, MoneyInfo2Rect.y + tOffsY + spaceAmount * i, selItemSize, UIDialog.btnGold1.height), "= $" + Bank.GetPaymentPrice(i).ToString(), normalStyle);
		}
		
		
		//============================================================
		//SPECIAL OFFER
		if(specialOffer) {
			
			DrawWindowCenter(backWnd, new Rect(180f, 430f, 540, 215), 8f, 8f, 8f, 8f, new Rect(8f, 8f, 16f, 16f), false);
			DrawWindowBorder(backWnd, new Rect(180, 430, 540, 215), 8f, 8f, 8f, 8f);
			
			GUIDrawTexture(new Rect(-10, 178, 369, 556.2f), this.GirlDone);
			
			GUILabel(new Rect( 330, 440, 350, 30 ) , _("StarterKit"), centerTStyle);
			float scale2 = 2f;
			Rect buttonRect2 = new Rect(345, 467, UIDialog.btnGold1.width*(scale2), UIDialog.btnGold1.height);
			UIZoomButton zBut2 = (UIZoomButton)this.GUIButton(buttonRect2, UIDialog.btnGold1, delegate { SpecialOfferButtonClick(); }, BuyButtonOnEnter);
			
			UITextStyle mS = new UITextStyle(titleStyle);
			mS.color = shadowColor;
			mS.alignment = TextAnchor.MiddleCenter;
			GUILabel( new Rect( 360, 467, 300, 50 ) , _("buy") + "!" + "    $"+Bank.GetStarterKitPrice().ToString(), mS);
			
			// These textures are loaded again on every DialogInit call.
			UITexture empty = UILoadTexture("emptyPanel");
			GUIDrawTexture(new Rect(210,525,empty.width/2,empty.height/2), empty);
			GUIDrawTexture(new Rect(240, 545, UIDialog.coinsSilver.width, UIDialog.coinsSilver.height), UIDialog.coinsSilver);
			Label3D( new Rect( 208, 580, empty.width/2, 50 ) , Core.getConstant("SpecialOfferSilver").ToString(), shadowColor);
			GUIDrawTexture(new Rect(310,525,empty.width/2,empty.height/2), empty);
			GUIDrawTexture(new Rect(340, 545, UIDialog.coinsGold.width, UIDialog.coinsGold.height), UIDialog.coinsGold);
			Label3D( new Rect( 308, 580, empty.width/2, 50 ) , Core.getConstant("SpecialOfferGold").ToString(), shadowColor);
			
			GUIDrawTexture(new Rect(410,525,empty.width/2,empty.height/2), empty);
			UITexture parrot = UILoadTexture("GUI/trains/parr4");
			GUIDrawTexture(new Rect(410, 530, parrot.width/1.9f, parrot.height/1.9f), parrot);
			Label3D( new Rect( 410, 580, empty.width/2, 50 ) , "x5", shadowColor);
			
			GUIDrawTexture(new Rect(510,525,empty.width/2,empty.height/2), empty);
			UITexture railtype2 = UILoadTexture("GUI/unlock_rails_dialog/railtype2");
			GUIDrawTexture(new Rect(515, 540, railtype2.width, railtype2.height), railtype2);
			Label3D( new Rect( 510, 580, empty.width/2, 50 ) , _("unlock"), shadowColor);
			
			GUIDrawTexture(new Rect(610,525,empty.width/2,empty.height/2), empty);
			UITexture townhall_upgrade = UILoadTexture("GUI/task/townhall_upgrade");
			GUIDrawTexture(new Rect(625, 530, townhall_upgrade.width/1.1f, townhall_upgrade.height/1.1f), townhall_upgrade);
			Label3D( new Rect( 610, 581, empty.width/2, 50 ) , _("Upgrade"), shadowColor);

            //ElriNix silver coins button
            UIZoomButton zBut3 = (UIZoomButton)this.GUIButton(new Rect(200, 665, 500, UIDialog.btnGold1.height + 10), UIDialog.btnGold1, delegate {
                // Opens the other coin dialog first and then deactivates this one.
                DialogController.ShowElriNixSilverMoneyDialog();
                Deactivate();
            }, BuyButtonOnEnter);
            zBut3.animationTargetScale = new Vector3(1.1f, 1.1f, 1.1f);
            GUILabel(new Rect(200, 660, 500, UIDialog.btnGold1.height * 1.25f), _("gj_freeCoins"), mS);
            GUIDrawTexture(new Rect(235, 670, elrinixCoins.width, elrinixCoins.height), elrinixCoins);
        }
		else {
			GUIDrawTexture(new Rect(20, 143, 246.00002f, 370.8f), this.GirlDone);

            //ElriNix silver coins button
            UIZoomButton zBut33 = (UIZoomButton)this.GUIButton(new Rect(200, 445, 500, UIDialog.btnGold1.height + 10), UIDialog.btnGold1, delegate {
                DialogController.ShowElriNixSilverMoneyDialog();
                Deactivate();
            }, BuyButtonOnEnter);
            zBut33.animationTargetScale = new Vector3(1.1f, 1.1f, 1.1f);
            UITextStyle mS33 = new UITextStyle(titleStyle);
            mS33.color = shadowColor;
            mS33.alignment = TextAnchor.MiddleCenter;
            GUILabel(new Rect(200, 440, 500, UIDialog.btnGold1.height * 1.25f), _("gj_freeCoins"), mS33);
            GUIDrawTexture(new Rect(235, 450, elrinixCoins.width, elrinixCoins.height), elrinixCoins);
        }
	}

	private void SpecialOfferButtonClick() {
		UIMoneyDialog.staticSpecialOfferButtonClick();
	}
	
	/// <summary>
	/// Keeps buy buttons at normal scale while the bonus-code dialog object exists; otherwise they
	/// zoom to 1.1.
	/// </summary>
	private void BuyButtonOnEnter(UIButton button) {
        if (GameObject.Find("DialogGetBonusCode(Clone)") != null)
        { (button as UIZoomButton).animationTargetScale = Vector3.one; return; }

        (button as UIZoomButton).animationTargetScale = new Vector3(1.1f, 1.1f, 1.1f);
	}
	
    protected override void OkBtnOnMouseEnter(UIButton button)
    {
        if (GameObject.Find("DialogGetBonusCode(Clone)") != null)
        { (button as UIZoomButton).animationTargetScale = Vector3.one; return; }

        (button as UIZoomButton).animationTargetScale = buttonZoom;
    }

    /// <summary>
    /// Only passes its arguments on; every call in this file uses isGold = false.
    /// </summary>
    private void BuyButtonOnClick(int selGridInt, bool isGold) {
		UIMoneyDialog.staticBuyButtonOnClick(selGridInt, isGold, isTripleDiscount);
	}
    
	public override void OnOkBtnClicked() {
        // Ignores OK while the bonus-code dialog object is present.
        if (GameObject.Find("DialogGetBonusCode(Clone)") != null) { return; }
        base.OnOkBtnClicked();
	}
	
	public override void Activate()
	{
		// The discount is refreshed before it is compared, so a discount of exactly 200 is read
		// from the current value.
		Bank.UpdatePaymentDiscount();

		if(Bank.GetPaymentDiscount() == 200) {
			isTripleDiscount = true;
		}

		// onActivated is called only after isActive is set.
		isActive = true;
		this.onActivated();
	}
	
	public override void Deactivate()
	{
		this.onDeactivated();
	}
}
