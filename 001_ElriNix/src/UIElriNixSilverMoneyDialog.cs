/*
 * Shows a purchase dialog for silver coins, with one row per Bank payment item: a buy button, the
 * base amount, an optional bonus and an ElriNix-coin price, plus a button that switches to the
 * gold dialog. Start loads textures, decides whether the starter-kit panel is shown (which makes
 * the window taller), sizes the window, and then calls BasicStart and Construct. DialogPreInit
 * draws the outer frame and the inner panel, and DialogInit draws the contents. Activate refreshes
 * the Bank discount and marks a discount of 200 as triple, and every buy click passes that flag on
 * to the purchase page. While an object named "DialogGetBonusCode(Clone)" exists in the scene,
 * hover zoom is turned off and the OK button does nothing.
 */
using System;
using UnityEngine;

public class UIElriNixSilverMoneyDialog : UIDialog
{
	/// <summary>
	/// Static initializers run before instance ones, so addW is already 220 here and the width is
	/// 965.
	/// </summary>
	private int dlgWidth = 745 + addW;

	/// <summary>
	/// Grows by 220 to 735 in Start when the starter-kit panel is shown.
	/// </summary>
	private int dlgHeight = 515;

	private static int addW = 220;

	/// <summary>
	/// Only x and y are set, in Start; y (50) is the vertical origin for the header and every
	/// payment row.
	/// </summary>
	public Rect MoneyInfo2Rect;

	public GUISkin smallFontSkin;

	private UITexture strikeout;

	/// <summary>
	/// This is public, so it can be preset; Start also sets it when a starter kit can be bought,
	/// but the panel itself also needs map 0.
	/// </summary>
	public bool enableSpecialOffer;

	private bool specialOffer;

	private UITexture GirlDone;

	private UITexture dollagBag;

	private UITexture googleWallet;

	private UITexture elrinixCoins;

	/// <summary>
	/// Set in Activate when the Bank discount equals 200, and passed to every money purchase page.
	/// </summary>
	private bool isTripleDiscount;

	public void LoadResources()
	{
		GirlDone = UILoadTexture("GUI/girl/deta4ca00");
		googleWallet = UILoadTexture("GUI/icons/icon_googlewallet");
		elrinixCoins = UILoadTexture("GUI/icons/icoin_black");
		dollagBag = UILoadTexture("GUI/icons/SpecialCargo");
	}

	private void Start()
	{
		LoadTextures();
		LoadResources();
		base.isNO = false;
		typeDialog = 12;
		// Both conditions must hold for the taller layout, and specialOffer selects between the
		// two branches in DialogInit.
		if (DataServerCS.CanBuyStarterKit())
		{
			enableSpecialOffer = true;
		}
		if (enableSpecialOffer && FogOfWar.getMapID() == 0)
		{
			dlgHeight += 220;
			specialOffer = true;
		}
		// The size has to be assigned before BasicStart so the base dialog is built at the final
		// size.
		width = dlgWidth;
		height = dlgHeight;
		BasicStart();
		// With the width of 965, x is 965 * 0.61 = 588.65.
		MoneyInfo2Rect.x = width * 0.61f;
		MoneyInfo2Rect.y = 50f;
		strikeout = UILoadTexture("GUI/panels/strikeout");
		title = DialogBase._("moneyTitle");
		Construct();
	}

	public override void DialogPreInit(int wnd)
	{
		// The centring uses integer division: (1024 - 965) / 2 = 29, minus left. The frame is 963
		// wide and 511 or 731 high.
		TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, 10f, dlgWidth - 2, dlgHeight - 4);
		DrawWindowCenter(TopDialogRealrect);
		DrawWindowBorder(TopDialogRealrect);
		// The inner panel is 910 wide and 382 high, or 602 when the starter kit is shown.
		DrawWindowCenter(UIDialog.backWnd, new Rect(45f, 55f, dlgWidth - 55, dlgHeight - 133), 8f, 8f, 8f, 8f, new Rect(8f, 8f, 16f, 16f));
		DrawWindowBorder(UIDialog.backWnd, new Rect(45f, 55f, dlgWidth - 55, dlgHeight - 133), 8f, 8f, 8f, 8f);
	}

	/// <summary>
	/// Estimates the text width as 9 pixels per character and the height as 20. It draws a bar 2
	/// pixels thick, centred on the row, that reaches 1 pixel past each end. For example, "1000"
	/// gives a bar 38 by 2. Any alignment other than MiddleLeft or MiddleRight throws.
	/// </summary>
	private void DrawStrikedOutText(Rect rc, string text, UITextStyle tStyle)
	{
		Vector2 textSize = new Vector2(text.Length * 9f, 20f);
		switch (tStyle.alignment)
		{
		case TextAnchor.MiddleLeft:
			GUILabel(rc, text, tStyle);
			GUIDrawTexture(new Rect(rc.xMin - textSize.y * 0.05f, rc.yMin + rc.height * 0.5f - textSize.y * 0.05f, textSize.x + textSize.y * 0.1f, textSize.y * 0.1f), strikeout);
			break;
		case TextAnchor.MiddleRight:
			GUILabel(rc, text, tStyle);
			// For right-aligned text the bar is placed back from rc.xMax by the estimated width.
			GUIDrawTexture(new Rect(rc.xMax - textSize.x - textSize.y * 0.05f, rc.yMin + rc.height * 0.5f - textSize.y * 0.05f, textSize.x + textSize.y * 0.1f, textSize.y * 0.1f), strikeout);
			break;
		default:
			throw new Exception("Fuck");
		}
	}

	public override void DialogInit(int wnd)
	{
		UITextStyle rowStyle = new UITextStyle(UIDialog.smallStyle);
		rowStyle.alignment = TextAnchor.MiddleLeft;
		rowStyle.color = DialogBase.labelColor;
		UITextStyle headerStyle = new UITextStyle(UIDialog.titleStyle);
		headerStyle.alignment = TextAnchor.MiddleCenter;
		UITextStyle priceStyle = new UITextStyle(UIDialog.titleStyle);
		priceStyle.alignment = TextAnchor.MiddleRight;
		priceStyle.color = DialogBase.shadowColor;
		GUILabel(new Rect(45f, MoneyInfo2Rect.y + 15f, 342f, 100f), DialogBase._("gj_earnFree"), headerStyle);
		GUIDrawTexture(new Rect(285f, 180f, dollagBag.width * 1.5f, dollagBag.height * 1.5f), dollagBag);
		int rowPitch = 60;
		// iButton copies i so each delegate keeps its own row index; the for variable is shared
		// across iterations.
		for (int i = 0; i < Bank.GetNumberOfPaymentItems(); i++)
		{
			int iButton = i;
			float scale = 2f;
			// Rows are 60 pixels apart (rowPitch), starting 20 pixels below MoneyInfo2Rect.y.
			UIZoomButton buyButton = (UIZoomButton)GUIButton(new Rect(375f, MoneyInfo2Rect.y + 20f + rowPitch * i, UIDialog.btnGold1.width * scale + 20f + addW, UIDialog.btnGold1.height), UIDialog.btnGold1, delegate
			{
				BuyButtonOnClick(iButton, false);
			}, BuyButtonOnEnter);
			buyButton.animationTargetScale = new Vector3(1.1f, 1.1f, 1.1f);
		}
		int columnWidth = 200;
		int coinGap = 5;
		int amountRight = 460;
		int bonusRight = 585;
		int priceLeft = 640;
		int row = 0;
		// Each row has three columns. The base amount is right-aligned to end at x 460 (amountRight), the
		// bonus ends at 585 (bonusRight), and the offer price starts at 640 (priceLeft). Each amount has a
		// coin icon 5 pixels (coinGap) to its right.
		while (row < Bank.GetNumberOfPaymentItems())
		{
			rowStyle.alignment = TextAnchor.MiddleRight;
			Rect cellRect = new Rect(amountRight - columnWidth, MoneyInfo2Rect.y + 20f + rowPitch * row, columnWidth, UIDialog.btnGold1.height);
			// With a discount, the undiscounted amount is struck out 10% of the row height lower,
			// then the discounted amount is drawn 10% higher than the original. With a height of
			// 40, these are at +4 and -4.
			if (Bank.GetPaymentDiscount() == 0)
			{
				GUILabel(cellRect, Bank.GetPaymentMoneyBase(row).ToString(), rowStyle);
			}
			else
			{
				cellRect.y += cellRect.height * 0.1f;
				DrawStrikedOutText(cellRect, Bank.GetPaymentMoneyBase(row, false).ToString(), rowStyle);
				cellRect.y -= cellRect.height * 0.2f;
				GUILabel(cellRect, Bank.GetPaymentMoneyBase(row).ToString(), rowStyle);
			}
			GUIDrawTexture(new Rect(amountRight + coinGap, MoneyInfo2Rect.y + 25f + rowPitch * row, UIDialog.coinsSilver.width, UIDialog.coinsSilver.height), UIDialog.coinsSilver);
			// The bonus column and its coin are left out when the bonus is zero or negative.
			if (Bank.GetPaymentMoneyBonus(row) > 0)
			{
				Rect bonusRect = new Rect(bonusRight - columnWidth, MoneyInfo2Rect.y + 20f + rowPitch * row, columnWidth, UIDialog.btnGold1.height);
				if (Bank.GetPaymentDiscount() == 0)
				{
					GUILabel(bonusRect, "+ " + Bank.GetPaymentMoneyBonus(row), rowStyle);
				}
				else
				{
					bonusRect.y += bonusRect.height * 0.1f;
					DrawStrikedOutText(bonusRect, "+ " + Bank.GetPaymentMoneyBonus(row, false), rowStyle);
					bonusRect.y -= bonusRect.height * 0.2f;
					GUILabel(bonusRect, "+ " + Bank.GetPaymentMoneyBonus(row), rowStyle);
				}
				GUIDrawTexture(new Rect(bonusRight + coinGap, MoneyInfo2Rect.y + 25f + rowPitch * row, UIDialog.coinsSilver.width, UIDialog.coinsSilver.height), UIDialog.coinsSilver);
			}
			// The ElriNix coin sits at 585 + 5 + 145 = 735, between the price at 640 and the label
			// at 750.
			GUIDrawTexture(new Rect(bonusRight + coinGap + 65 + 80, MoneyInfo2Rect.y + 25f - 2f + rowPitch * row, elrinixCoins.width * 0.8f, elrinixCoins.height * 0.8f), elrinixCoins);
			rowStyle.alignment = TextAnchor.MiddleLeft;
			GUILabel(new Rect(priceLeft, MoneyInfo2Rect.y + 20f + rowPitch * row, 90f, UIDialog.btnGold1.height), Bank.GetElriNixPaymentPrice(row).ToString(), priceStyle);
			GUILabel(new Rect(priceLeft + 110, MoneyInfo2Rect.y + 20f + rowPitch * row, 180f, UIDialog.btnGold1.height), DialogBase._("gj_free"), priceStyle);
			row++;
		}
		// The starter-kit panel (x 390, y 430, 550 by 215) fills the extra 220 pixels added to
		// dlgHeight in Start.
		if (specialOffer)
		{
			DrawWindowCenter(UIDialog.backWnd, new Rect(170 + addW, 430f, 550f, 215f), 8f, 8f, 8f, 8f, new Rect(8f, 8f, 16f, 16f));
			DrawWindowBorder(UIDialog.backWnd, new Rect(170 + addW, 430f, 550f, 215f), 8f, 8f, 8f, 8f);
			GUIDrawTexture(new Rect(-10f, 178f, 369f, 556.2f), GirlDone);
			GUILabel(new Rect(290 + addW - 10, 440f, 350f, 30f), DialogBase._("StarterKit"), headerStyle);
			float scale = 2f;
			// The button spans the kit's title row, and the click opens the ElriNix page for the
			// starter kit.
			UIZoomButton starterKitButton = (UIZoomButton)GUIButton(new Rect(345 + addW - 10 - 150, 467f, UIDialog.btnGold1.width * scale + 190f, UIDialog.btnGold1.height), UIDialog.btnGold1, delegate
			{
				SpecialOfferButtonClick();
			}, BuyButtonOnEnter);
			UITextStyle offerStyle = new UITextStyle(UIDialog.titleStyle);
			offerStyle.color = DialogBase.shadowColor;
			offerStyle.alignment = TextAnchor.MiddleLeft;
			GUILabel(new Rect(360 + addW - 10 - 120, 467f, 490f, 50f), DialogBase._("buyStraterKit") + "   " + Bank.GetElriNixStarterKitPrice(), offerStyle);
			GUILabel(new Rect(360 + addW - 10 + 220 - 50, 467f, 490f, 50f), DialogBase._("gj_free"), offerStyle);
			GUIDrawTexture(new Rect(400 + addW - 10 + 80, 469f, elrinixCoins.width * 0.8f, elrinixCoins.height * 0.8f), elrinixCoins);
			// These textures are loaded on every DialogInit call, unlike the ones cached in
			// LoadResources.
			UITexture emptyPanel = UILoadTexture("emptyPanel");
			GUIDrawTexture(new Rect(210 + addW - 10, 525f, emptyPanel.width / 2, emptyPanel.height / 2), emptyPanel);
			GUIDrawTexture(new Rect(240 + addW - 10, 545f, UIDialog.coinsSilver.width, UIDialog.coinsSilver.height), UIDialog.coinsSilver);
			// The silver and gold amounts come from Core constants. The train count "x5" is a
			// literal.
			Label3D(new Rect(208 + addW, 580f, emptyPanel.width / 2, 50f), Core.getConstant("SpecialOfferSilver").ToString(), DialogBase.shadowColor);
			GUIDrawTexture(new Rect(310 + addW - 10, 525f, emptyPanel.width / 2, emptyPanel.height / 2), emptyPanel);
			GUIDrawTexture(new Rect(340 + addW - 10, 545f, UIDialog.coinsGold.width, UIDialog.coinsGold.height), UIDialog.coinsGold);
			Label3D(new Rect(308 + addW - 10, 580f, emptyPanel.width / 2, 50f), Core.getConstant("SpecialOfferGold").ToString(), DialogBase.shadowColor);
			GUIDrawTexture(new Rect(410 + addW - 10, 525f, emptyPanel.width / 2, emptyPanel.height / 2), emptyPanel);
			UITexture trainIcon = UILoadTexture("GUI/trains/parr4");
			GUIDrawTexture(new Rect(410 + addW - 10, 530f, (float)trainIcon.width / 1.9f, (float)trainIcon.height / 1.9f), trainIcon);
			Label3D(new Rect(410 + addW - 10, 580f, emptyPanel.width / 2, 50f), "x5", DialogBase.shadowColor);
			GUIDrawTexture(new Rect(510 + addW - 10, 525f, emptyPanel.width / 2, emptyPanel.height / 2), emptyPanel);
			UITexture railIcon = UILoadTexture("GUI/unlock_rails_dialog/railtype2");
			GUIDrawTexture(new Rect(515 + addW - 10, 540f, railIcon.width, railIcon.height), railIcon);
			Label3D(new Rect(510 + addW - 10, 580f, emptyPanel.width / 2, 50f), DialogBase._("unlock"), DialogBase.shadowColor);
			GUIDrawTexture(new Rect(610 + addW - 10, 525f, emptyPanel.width / 2, emptyPanel.height / 2), emptyPanel);
			UITexture townhallIcon = UILoadTexture("GUI/task/townhall_upgrade");
			GUIDrawTexture(new Rect(625 + addW - 10, 530f, (float)townhallIcon.width / 1.1f, (float)townhallIcon.height / 1.1f), townhallIcon);
			Label3D(new Rect(610 + addW - 10, 581f, emptyPanel.width / 2, 50f), DialogBase._("Upgrade"), DialogBase.shadowColor);
			// It sits 220 lower than in the other branch (670 against 450), matching the added
			// height.
			UIZoomButton walletButton = (UIZoomButton)GUIButton(new Rect(200f, 670f, 500 + addW, UIDialog.btnGold1.height), UIDialog.btnGold1, delegate
			{
				// Opens the gold dialog first, then deactivates this one.
				DialogController.ShowGoldMoneyDialog();
				Deactivate();
			}, BuyButtonOnEnter);
			walletButton.animationTargetScale = new Vector3(1.1f, 1.1f, 1.1f);
			UITextStyle walletStyle = new UITextStyle(UIDialog.titleStyle);
			walletStyle.color = DialogBase.shadowColor;
			walletStyle.alignment = TextAnchor.MiddleCenter;
			GUILabel(new Rect(200f, 660f, 500 + addW, UIDialog.btnGold1.height * 1.25f), DialogBase._("gj_googleWallet"), walletStyle);
			GUIDrawTexture(new Rect(215f, 670f, googleWallet.width, googleWallet.height), googleWallet);
		}
		else
		{
			// Without the offer, the girl image is drawn smaller (246 by 370.8) and higher up.
			GUIDrawTexture(new Rect(20f, 143f, 246f, 370.8f), GirlDone);
			UIZoomButton walletButton = (UIZoomButton)GUIButton(new Rect(200f, 450f, 500 + addW, UIDialog.btnGold1.height), UIDialog.btnGold1, delegate
			{
				DialogController.ShowGoldMoneyDialog();
				Deactivate();
			}, BuyButtonOnEnter);
			walletButton.animationTargetScale = new Vector3(1.1f, 1.1f, 1.1f);
			UITextStyle walletStyle = new UITextStyle(UIDialog.titleStyle);
			walletStyle.color = DialogBase.shadowColor;
			walletStyle.alignment = TextAnchor.MiddleCenter;
			GUILabel(new Rect(200f, 440f, 500 + addW, UIDialog.btnGold1.height * 1.25f), DialogBase._("gj_googleWallet"), walletStyle);
			GUIDrawTexture(new Rect(215f, 450f, googleWallet.width, googleWallet.height), googleWallet);
		}
	}

	private void SpecialOfferButtonClick()
	{
		startUp.Instance.showElriNixPageWith_StarterKit();
	}

	private void BuyButtonOnEnter(UIButton button)
	{
		// Hover zoom is turned off while the bonus-code dialog is open, so that buttons under it
		// don't react.
		if (GameObject.Find("DialogGetBonusCode(Clone)") != null)
		{
			((UIZoomButton)button).animationTargetScale = Vector3.one;
			return;
		}
		((UIZoomButton)button).animationTargetScale = new Vector3(1.1f, 1.1f, 1.1f);
	}

	protected override void OkBtnOnMouseEnter(UIButton button)
	{
		if (GameObject.Find("DialogGetBonusCode(Clone)") != null)
		{
			((UIZoomButton)button).animationTargetScale = Vector3.one;
			return;
		}
		((UIZoomButton)button).animationTargetScale = buttonZoom;
	}

	private void BuyButtonOnClick(int selGridInt, bool isGold)
	{
		// This dialog always passes isGold as false. The triple-discount flag comes from Activate.
		startUp.Instance.showElriNixPageWith_Money(selGridInt, isGold, isTripleDiscount);
	}

	public override void OnOkBtnClicked()
	{
		// The OK action is ignored while the bonus-code dialog is open.
		if (!(GameObject.Find("DialogGetBonusCode(Clone)") != null))
		{
			base.OnOkBtnClicked();
		}
	}

	public override void Activate()
	{
		// The discount is refreshed here, so the prices drawn in DialogInit and the triple flag
		// follow the Bank's current value.
		Bank.UpdatePaymentDiscount();
		if (Bank.GetPaymentDiscount() == 200)
		{
			isTripleDiscount = true;
		}
		isActive = true;
		onActivated();
	}

	public override void Deactivate()
	{
		// Only calls onDeactivated.
		onDeactivated();
	}
}
