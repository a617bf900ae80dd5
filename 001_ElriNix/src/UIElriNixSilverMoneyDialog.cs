using System;
using UnityEngine;

public class UIElriNixSilverMoneyDialog : UIDialog
{
	/// <summary>
	/// Static fields are initialized before instance fields, so addW is already 220 here and
	/// dlgWidth starts at 965.
	/// </summary>
	private int dlgWidth = 745 + addW;

	private int dlgHeight = 515;

	private static int addW = 220;

	public Rect MoneyInfo2Rect;

	public GUISkin smallFontSkin;

	private UITexture strikeout;

	public bool enableSpecialOffer;

	private bool specialOffer;

	private UITexture GirlDone;

	private UITexture dollagBag;

	private UITexture googleWallet;

	private UITexture elrinixCoins;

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
		if (DataServerCS.CanBuyStarterKit())
		{
			enableSpecialOffer = true;
		}
		// The starter kit panel only shows on map 0, and it makes the window 220 pixels taller
		// (515 becomes 735).
		if (enableSpecialOffer && FogOfWar.getMapID() == 0)
		{
			dlgHeight += 220;
			specialOffer = true;
		}
		// width and height must be set before BasicStart, which lays the window out from them.
		width = dlgWidth;
		height = dlgHeight;
		BasicStart();
		// Runs after BasicStart so it uses the final width. For example, 965 * 0.61 gives an x of
		// about 588.
		MoneyInfo2Rect.x = (float)width * 0.61f;
		MoneyInfo2Rect.y = 50f;
		strikeout = UILoadTexture("GUI/panels/strikeout");
		title = DialogBase._("moneyTitle");
		Construct();
	}

	public override void DialogPreInit(int wnd)
	{
		// Centres the window on a 1024-wide layout. (1024 - 965) / 2 = 29, minus left.
		TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, 10f, dlgWidth - 2, dlgHeight - 4);
		DrawWindowCenter(TopDialogRealrect);
		DrawWindowBorder(TopDialogRealrect);
		DrawWindowCenter(UIDialog.backWnd, new Rect(45f, 55f, dlgWidth - 55, dlgHeight - 133), 8f, 8f, 8f, 8f, new Rect(8f, 8f, 16f, 16f));
		DrawWindowBorder(UIDialog.backWnd, new Rect(45f, 55f, dlgWidth - 55, dlgHeight - 133), 8f, 8f, 8f, 8f);
	}

	/// <summary>
	/// Draws the label, then a strikeout bar across its text. Only left and right alignment are
	/// handled, and any other alignment throws.
	/// </summary>
	private void DrawStrikedOutText(Rect rc, string text, UITextStyle tStyle)
	{
		// Text width is estimated at 9 pixels per character with a 20-pixel line height. The bar
		// is 2 pixels thick (10% of 20) and overhangs the text by 1 pixel on each side.
		Vector2 vector = new Vector2((float)text.Length * 9f, 20f);
		switch (tStyle.alignment)
		{
		case TextAnchor.MiddleLeft:
			GUILabel(rc, text, tStyle);
			GUIDrawTexture(new Rect(rc.xMin - vector.y * 0.05f, rc.yMin + rc.height * 0.5f - vector.y * 0.05f, vector.x + vector.y * 0.1f, vector.y * 0.1f), strikeout);
			break;
		case TextAnchor.MiddleRight:
			GUILabel(rc, text, tStyle);
			GUIDrawTexture(new Rect(rc.xMax - vector.x - vector.y * 0.05f, rc.yMin + rc.height * 0.5f - vector.y * 0.05f, vector.x + vector.y * 0.1f, vector.y * 0.1f), strikeout);
			break;
		default:
			throw new Exception("Fuck");
		}
	}

	public override void DialogInit(int wnd)
	{
		UITextStyle uITextStyle = new UITextStyle(UIDialog.smallStyle);
		uITextStyle.alignment = TextAnchor.MiddleLeft;
		uITextStyle.color = DialogBase.labelColor;
		UITextStyle uITextStyle2 = new UITextStyle(UIDialog.titleStyle);
		uITextStyle2.alignment = TextAnchor.MiddleCenter;
		UITextStyle uITextStyle3 = new UITextStyle(UIDialog.titleStyle);
		uITextStyle3.alignment = TextAnchor.MiddleRight;
		uITextStyle3.color = DialogBase.shadowColor;
		Rect position = new Rect(45f, MoneyInfo2Rect.y + 15f, 342f, 100f);
		GUILabel(position, DialogBase._("gj_earnFree"), uITextStyle2);
		GUIDrawTexture(new Rect(285f, 180f, (float)dollagBag.width * 1.5f, (float)dollagBag.height * 1.5f), dollagBag);
		int num = 60;
		for (int i = 0; i < Bank.GetNumberOfPaymentItems(); i++)
		{
			// Copies the loop index so that each button's delegate captures its own row. Capturing
			// i directly would leave every button sharing one variable.
			int iButton = i;
			float scale = 2f;
			// Rows are 60 pixels apart (num), starting 20 pixels below MoneyInfo2Rect.y.
			Rect rc = new Rect(375f, MoneyInfo2Rect.y + 20f + (float)(num * i), (float)UIDialog.btnGold1.width * scale + 20f + (float)addW, UIDialog.btnGold1.height);
			UIZoomButton uIZoomButton = (UIZoomButton)GUIButton(rc, UIDialog.btnGold1, delegate
			{
				BuyButtonOnClick(iButton, false);
			}, BuyButtonOnEnter);
			uIZoomButton.animationTargetScale = new Vector3(1.1f, 1.1f, 1.1f);
		}
		int num2 = 200;
		int num3 = 5;
		int num4 = 460;
		int num5 = 585;
		int num6 = 640;
		int num7 = 0;
		// Each row has three columns. The base amount is right-aligned to end at x 460 (num4), the
		// bonus ends at 585 (num5), and the offer price starts at 640 (num6). Each amount has a
		// coin icon 5 pixels (num3) to its right.
		while (num7 < Bank.GetNumberOfPaymentItems())
		{
			// The alignment is reset on every pass because the price labels below switch the
			// shared style back to left.
			uITextStyle.alignment = TextAnchor.MiddleRight;
			Rect rc2 = new Rect(num4 - num2, MoneyInfo2Rect.y + 20f + (float)(num * num7), num2, UIDialog.btnGold1.height);
			// With no active discount, only the current amount is shown. Otherwise the
			// undiscounted amount (active: false) is shown struck out, with the current amount
			// above it.
			if (Bank.GetPaymentDiscount() == 0)
			{
				GUILabel(rc2, Bank.GetPaymentMoneyBase(num7).ToString(), uITextStyle);
			}
			else
			{
				// The struck-out value moves down 10% of the row height. The next line moves the
				// rect up 20%, so the current value sits 10% above the row's original position.
				rc2.y += rc2.height * 0.1f;
				DrawStrikedOutText(rc2, Bank.GetPaymentMoneyBase(num7, false).ToString(), uITextStyle);
				rc2.y -= rc2.height * 0.2f;
				GUILabel(rc2, Bank.GetPaymentMoneyBase(num7).ToString(), uITextStyle);
			}
			GUIDrawTexture(new Rect(num4 + num3, MoneyInfo2Rect.y + 25f + (float)(num * num7), UIDialog.coinsSilver.width, UIDialog.coinsSilver.height), UIDialog.coinsSilver);
			// The bonus column is drawn only for packs that have a positive bonus.
			if (Bank.GetPaymentMoneyBonus(num7) > 0)
			{
				Rect rc3 = new Rect(num5 - num2, MoneyInfo2Rect.y + 20f + (float)(num * num7), num2, UIDialog.btnGold1.height);
				if (Bank.GetPaymentDiscount() == 0)
				{
					GUILabel(rc3, "+ " + Bank.GetPaymentMoneyBonus(num7), uITextStyle);
				}
				else
				{
					rc3.y += rc3.height * 0.1f;
					DrawStrikedOutText(rc3, "+ " + Bank.GetPaymentMoneyBonus(num7, false), uITextStyle);
					rc3.y -= rc3.height * 0.2f;
					GUILabel(rc3, "+ " + Bank.GetPaymentMoneyBonus(num7), uITextStyle);
				}
				GUIDrawTexture(new Rect(num5 + num3, MoneyInfo2Rect.y + 25f + (float)(num * num7), UIDialog.coinsSilver.width, UIDialog.coinsSilver.height), UIDialog.coinsSilver);
			}
			// The price icon sits at 585 + 5 + 65 + 80 = 735. It is scaled to 80% and raised 2
			// pixels relative to the coin icons.
			GUIDrawTexture(new Rect(num5 + num3 + 65 + 80, MoneyInfo2Rect.y + 25f - 2f + (float)(num * num7), (float)elrinixCoins.width * 0.8f, (float)elrinixCoins.height * 0.8f), elrinixCoins);
			uITextStyle.alignment = TextAnchor.MiddleLeft;
			GUILabel(new Rect(num6, MoneyInfo2Rect.y + 20f + (float)(num * num7), 90f, UIDialog.btnGold1.height), Bank.GetElriNixPaymentPrice(num7).ToString(), uITextStyle3);
			GUILabel(new Rect(num6 + 110, MoneyInfo2Rect.y + 20f + (float)(num * num7), 180f, UIDialog.btnGold1.height), DialogBase._("gj_free"), uITextStyle3);
			num7++;
		}
		if (specialOffer)
		{
			// The starter kit panel and the gold store button below rely on the extra 220 pixels
			// of height added in Start.
			DrawWindowCenter(UIDialog.backWnd, new Rect(170 + addW, 430f, 550f, 215f), 8f, 8f, 8f, 8f, new Rect(8f, 8f, 16f, 16f));
			DrawWindowBorder(UIDialog.backWnd, new Rect(170 + addW, 430f, 550f, 215f), 8f, 8f, 8f, 8f);
			GUIDrawTexture(new Rect(-10f, 178f, 369f, 556.2f), GirlDone);
			GUILabel(new Rect((float)(290 + addW - 10), 440f, 350f, 30f), DialogBase._("StarterKit"), uITextStyle2);
			float scale = 2f;
			Rect rc4 = new Rect((float)(345 + addW - 10 - 150), 467f, (float)UIDialog.btnGold1.width * scale + 190f, UIDialog.btnGold1.height);
			UIZoomButton uIZoomButton2 = (UIZoomButton)GUIButton(rc4, UIDialog.btnGold1, delegate
			{
				SpecialOfferButtonClick();
			}, BuyButtonOnEnter);
			UITextStyle uITextStyle4 = new UITextStyle(UIDialog.titleStyle);
			uITextStyle4.color = DialogBase.shadowColor;
			uITextStyle4.alignment = TextAnchor.MiddleLeft;
			GUILabel(new Rect((float)(360 + addW - 10 - 120), 467f, 490f, 50f), DialogBase._("buyStraterKit") + "   " + Bank.GetElriNixStarterKitPrice(), uITextStyle4);
			GUILabel(new Rect((float)(360 + addW - 10 + 220 - 50), 467f, 490f, 50f), DialogBase._("gj_free"), uITextStyle4);
			GUIDrawTexture(new Rect((float)(400 + addW - 10 + 80), 469f, (float)elrinixCoins.width * 0.8f, (float)elrinixCoins.height * 0.8f), elrinixCoins);
			UITexture uITexture = UILoadTexture("emptyPanel");
			// Five item slots are spaced 100 pixels apart, each half the size of the emptyPanel
			// texture.
			GUIDrawTexture(new Rect(210 + addW - 10, 525f, uITexture.width / 2, uITexture.height / 2), uITexture);
			GUIDrawTexture(new Rect(240 + addW - 10, 545f, UIDialog.coinsSilver.width, UIDialog.coinsSilver.height), UIDialog.coinsSilver);
			Label3D(new Rect(208 + addW, 580f, uITexture.width / 2, 50f), Core.getConstant("SpecialOfferSilver").ToString(), DialogBase.shadowColor);
			GUIDrawTexture(new Rect(310 + addW - 10, 525f, uITexture.width / 2, uITexture.height / 2), uITexture);
			GUIDrawTexture(new Rect(340 + addW - 10, 545f, UIDialog.coinsGold.width, UIDialog.coinsGold.height), UIDialog.coinsGold);
			Label3D(new Rect(308 + addW - 10, 580f, uITexture.width / 2, 50f), Core.getConstant("SpecialOfferGold").ToString(), DialogBase.shadowColor);
			GUIDrawTexture(new Rect(410 + addW - 10, 525f, uITexture.width / 2, uITexture.height / 2), uITexture);
			UITexture uITexture2 = UILoadTexture("GUI/trains/parr4");
			GUIDrawTexture(new Rect(410 + addW - 10, 530f, (float)uITexture2.width / 1.9f, (float)uITexture2.height / 1.9f), uITexture2);
			Label3D(new Rect(410 + addW - 10, 580f, uITexture.width / 2, 50f), "x5", DialogBase.shadowColor);
			GUIDrawTexture(new Rect(510 + addW - 10, 525f, uITexture.width / 2, uITexture.height / 2), uITexture);
			UITexture uITexture3 = UILoadTexture("GUI/unlock_rails_dialog/railtype2");
			GUIDrawTexture(new Rect(515 + addW - 10, 540f, uITexture3.width, uITexture3.height), uITexture3);
			Label3D(new Rect(510 + addW - 10, 580f, uITexture.width / 2, 50f), DialogBase._("unlock"), DialogBase.shadowColor);
			GUIDrawTexture(new Rect(610 + addW - 10, 525f, uITexture.width / 2, uITexture.height / 2), uITexture);
			UITexture uITexture4 = UILoadTexture("GUI/task/townhall_upgrade");
			GUIDrawTexture(new Rect(625 + addW - 10, 530f, (float)uITexture4.width / 1.1f, (float)uITexture4.height / 1.1f), uITexture4);
			Label3D(new Rect(610 + addW - 10, 581f, uITexture.width / 2, 50f), DialogBase._("Upgrade"), DialogBase.shadowColor);
			UIZoomButton uIZoomButton3 = (UIZoomButton)GUIButton(new Rect(200f, 670f, 500 + addW, UIDialog.btnGold1.height), UIDialog.btnGold1, delegate
			{
				// The gold store dialog is opened before this one deactivates.
				DialogController.ShowGoldMoneyDialog();
				Deactivate();
			}, BuyButtonOnEnter);
			uIZoomButton3.animationTargetScale = new Vector3(1.1f, 1.1f, 1.1f);
			UITextStyle uITextStyle5 = new UITextStyle(UIDialog.titleStyle);
			uITextStyle5.color = DialogBase.shadowColor;
			uITextStyle5.alignment = TextAnchor.MiddleCenter;
			GUILabel(new Rect(200f, 660f, 500 + addW, (float)UIDialog.btnGold1.height * 1.25f), DialogBase._("gj_googleWallet"), uITextStyle5);
			GUIDrawTexture(new Rect(215f, 670f, googleWallet.width, googleWallet.height), googleWallet);
		}
		else
		{
			// Without the special offer, the picture is drawn smaller, and the gold store button
			// sits 220 pixels higher, at y 450 instead of 670.
			GUIDrawTexture(new Rect(20f, 143f, 246f, 370.8f), GirlDone);
			UIZoomButton uIZoomButton4 = (UIZoomButton)GUIButton(new Rect(200f, 450f, 500 + addW, UIDialog.btnGold1.height), UIDialog.btnGold1, delegate
			{
				DialogController.ShowGoldMoneyDialog();
				Deactivate();
			}, BuyButtonOnEnter);
			uIZoomButton4.animationTargetScale = new Vector3(1.1f, 1.1f, 1.1f);
			UITextStyle uITextStyle6 = new UITextStyle(UIDialog.titleStyle);
			uITextStyle6.color = DialogBase.shadowColor;
			uITextStyle6.alignment = TextAnchor.MiddleCenter;
			GUILabel(new Rect(200f, 440f, 500 + addW, (float)UIDialog.btnGold1.height * 1.25f), DialogBase._("gj_googleWallet"), uITextStyle6);
			GUIDrawTexture(new Rect(215f, 450f, googleWallet.width, googleWallet.height), googleWallet);
		}
	}

	private void SpecialOfferButtonClick()
	{
		startUp.Instance.showElriNixPageWith_StarterKit();
	}

	private void BuyButtonOnEnter(UIButton button)
	{
		// While a bonus code dialog is open, hovering does not enlarge the buttons.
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
		startUp.Instance.showElriNixPageWith_Money(selGridInt, isGold, isTripleDiscount);
	}

	public override void OnOkBtnClicked()
	{
		// Clicking OK does nothing while a bonus code dialog is open.
		if (!(GameObject.Find("DialogGetBonusCode(Clone)") != null))
		{
			base.OnOkBtnClicked();
		}
	}

	public override void Activate()
	{
		// The discount is refreshed every time the dialog activates, so the amounts drawn in
		// DialogInit use the current value.
		Bank.UpdatePaymentDiscount();
		// A discount value of exactly 200 sets isTripleDiscount, which BuyButtonOnClick passes on
		// to the offer page. Nothing shown here sets it back to false.
		if (Bank.GetPaymentDiscount() == 200)
		{
			isTripleDiscount = true;
		}
		isActive = true;
		onActivated();
	}

	public override void Deactivate()
	{
		onDeactivated();
	}
}
