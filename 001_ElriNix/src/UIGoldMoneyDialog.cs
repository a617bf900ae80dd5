/*
 * Draws the gold-purchase shop dialog: one row per payment item (buy button, gold amount, optional
 * bonus, dollar price), struck-out figures while a payment discount is active, and either a
 * free-coins button or a starter-kit panel plus free-coins button. Start sizes the dialog before
 * BasicStart, so the special-offer height must be decided there. DialogPreInit then draws the
 * frame and DialogInit draws the content. Buy clicks are forwarded with the index and the discount
 * flag that Activate set to the static handlers on UIMoneyDialog. While an object named
 * "DialogGetBonusCode(Clone)" exists, hover zoom is suppressed and the OK button is ignored.
 */
using System;
using UnityEngine;

public class UIGoldMoneyDialog : UIDialog
{
	public Rect MoneyInfo2Rect;

	public GUISkin smallFontSkin;

	private UITexture strikeout;

	public bool enableSpecialOffer;

	/// <summary>
	/// Decided once in Start and never cleared there; it selects the taller layout and the
	/// starter-kit branch of DialogInit.
	/// </summary>
	private bool specialOffer;

	private UITexture GirlDone;

	private UITexture dollagBag;

	/// <summary>
	/// Base layout size; Start adds 220 to the height when the starter-kit panel is shown, giving
	/// 735.
	/// </summary>
	private int dlgWidth = 745;

	private int dlgHeight = 515;

	private UITexture elrinixCoins;

	/// <summary>
	/// Set by Activate when the payment discount equals 200 and passed on every buy click; Activate
	/// never sets it back to false.
	/// </summary>
	private bool isTripleDiscount;

	public UIGoldMoneyDialog()
	{
	}

	public void LoadResources()
	{
		this.GirlDone = base.UILoadTexture("GUI/girl/deta4ca00");
		this.elrinixCoins = base.UILoadTexture("GUI/icons/icoin_black");
		this.dollagBag = base.UILoadTexture("GUI/icons/SpecialCargo");
	}

	/// <summary>
	/// Sizing has to happen before BasicStart because width and height are copied from dlgWidth and
	/// dlgHeight just before it runs. enableSpecialOffer can already be true from outside, and
	/// Start only ever turns it on. The extra height needs both that flag and map ID 0.
	/// </summary>
	private void Start()
	{
		base.LoadTextures();
		this.LoadResources();
		this.isNO = false;
		this.typeDialog = 12;
		if (DataServerCS.CanBuyStarterKit())
		{
			this.enableSpecialOffer = true;
		}
		if (this.enableSpecialOffer && FogOfWar.getMapID() == 0)
		{
			this.dlgHeight += 220;
			this.specialOffer = true;
		}
		this.width = this.dlgWidth;
		this.height = this.dlgHeight;
		base.BasicStart();
		// With the default width of 745 this puts x at about 454.45; the rows only use the y value
		// of 50.
		this.MoneyInfo2Rect.x = this.width * 0.61f;
		this.MoneyInfo2Rect.y = 50f;
		this.strikeout = base.UILoadTexture("GUI/panels/strikeout");
		this.title = DialogBase._("moneyTitle");
		base.Construct();
	}

	/// <summary>
	/// Centres the frame in a 1024-wide layout using integer division, so (1024 - 745) / 2 gives
	/// 139 before left is subtracted. The inner panel's height follows dlgHeight - 133, which is
	/// 382 normally and 602 with the starter kit.
	/// </summary>
	public override void DialogPreInit(int wnd)
	{
		this.TopDialogRealrect = new Rect((1024 - this.dlgWidth) / 2 - this.left, 10f, this.dlgWidth - 2, this.dlgHeight - 4);
		base.DrawWindowCenter(this.TopDialogRealrect);
		base.DrawWindowBorder(this.TopDialogRealrect);
		base.DrawWindowCenter(UIDialog.backWnd, new Rect(45f, 55f, this.dlgWidth - 55, this.dlgHeight - 133), 8f, 8f, 8f, 8f, new Rect(8f, 8f, 16f, 16f), false);
		base.DrawWindowBorder(UIDialog.backWnd, new Rect(45f, 55f, this.dlgWidth - 55, this.dlgHeight - 133), 8f, 8f, 8f, 8f);
	}

	/// <summary>
	/// Text width is estimated at 9 px per character with a nominal height of 20, so the bar is 2
	/// px thick, sits about 1 px above the cell's vertical middle and overhangs each end by 1 px.
	/// For "1200" the width is 36 and the bar is 38 wide; right-aligned, it starts at xMax - 37.
	/// Only MiddleLeft and MiddleRight are handled, and any other alignment throws.
	/// </summary>
	private void DrawStrikedOutText(Rect rc, string text, UITextStyle tStyle)
	{
		Vector2 textSize = new Vector2(text.Length * 9f, 20f);
		switch (tStyle.alignment)
		{
			case TextAnchor.MiddleLeft:
			{
				base.GUILabel(rc, text, tStyle);
				base.GUIDrawTexture(new Rect(rc.xMin - textSize.y * 0.05f, rc.yMin + rc.height * 0.5f - textSize.y * 0.05f, textSize.x + textSize.y * 0.1f, textSize.y * 0.1f), this.strikeout);
				break;
			}
			case TextAnchor.MiddleRight:
			{
				base.GUILabel(rc, text, tStyle);
				base.GUIDrawTexture(new Rect(rc.xMax - textSize.x - textSize.y * 0.05f, rc.yMin + rc.height * 0.5f - textSize.y * 0.05f, textSize.x + textSize.y * 0.1f, textSize.y * 0.1f), this.strikeout);
				break;
			}
			default:
			{
				throw new Exception("Fuck");
			}
		}
	}

	public override void DialogInit(int wnd)
	{
		UITextStyle rowStyle = new UITextStyle(UIDialog.smallStyle)
		{
			alignment = TextAnchor.MiddleLeft,
			color = DialogBase.labelColor
		};
		UITextStyle headerStyle = new UITextStyle(UIDialog.titleStyle)
		{
			alignment = TextAnchor.MiddleCenter
		};
		base.GUILabel(new Rect(45f, this.MoneyInfo2Rect.y + 15f, 342f, 100f), DialogBase._("GoldMoneyInfo"), headerStyle);
		base.GUIDrawTexture(new Rect(285f, 180f, this.dollagBag.width * 1.5f, this.dollagBag.height * 1.5f), this.dollagBag);
		int rowPitch = 60;
		// One zoom button per payment item, stepped down 60 px per row from MoneyInfo2Rect.y + 20.
		for (int i = 0; i < Bank.GetNumberOfPaymentItems(); i++)
		{
			// The loop variable is copied into a per-iteration local because a for-loop variable
			// is shared by all closures; without the copy every button would buy with the final
			// value of i.
			int packIndex = 0;
			packIndex = i;
			float scale = 2f;
			UIZoomButton buyButton = (UIZoomButton)base.GUIButton(new Rect(395f, this.MoneyInfo2Rect.y + 20f + rowPitch * i, UIDialog.btnGold1.width * scale, UIDialog.btnGold1.height), UIDialog.btnGold1, () => this.BuyButtonOnClick(packIndex, true), new Action<UIButton>(this.BuyButtonOnEnter));
			buyButton.animationTargetScale = new Vector3(1.1f, 1.1f, 1.1f);
		}
		int columnWidth = 200;
		int coinGap = 5;
		int amountRight = 470;
		int bonusRight = 595;
		int priceLeft = 650;
		// Second pass over the same items draws the amount column, which is right-aligned and ends
		// at x = 470. rowStyle is switched to MiddleRight here and back to MiddleLeft for the
		// price, because the same style object is reused by every row.
		for (int j = 0; j < Bank.GetNumberOfPaymentItems(); j++)
		{
			rowStyle.alignment = TextAnchor.MiddleRight;
			Rect cellRect = new Rect(amountRight - columnWidth, this.MoneyInfo2Rect.y + 20f + rowPitch * j, columnWidth, UIDialog.btnGold1.height);
			// With a discount, the cell moves down 10% of its height and the figure fetched with
			// false is struck out there. It then moves up by 20% (a net 10% above the row), and
			// the default figure is drawn over it. Values are scaled by Core.deflatio and
			// truncated to int.
			if (Bank.GetPaymentDiscount() != 0)
			{
				cellRect.y = cellRect.y + cellRect.height * 0.1f;
				this.DrawStrikedOutText(cellRect, ((int)((float)Bank.GetPaymentGoldBase(j, false) * Core.deflatio)).ToString(), rowStyle);
				cellRect.y = cellRect.y - cellRect.height * 0.2f;
				base.GUILabel(cellRect, ((int)((float)Bank.GetPaymentGoldBase(j) * Core.deflatio)).ToString(), rowStyle);
			}
			else
			{
				base.GUILabel(cellRect, ((int)((float)Bank.GetPaymentGoldBase(j) * Core.deflatio)).ToString(), rowStyle);
			}
			base.GUIDrawTexture(new Rect(amountRight + coinGap, this.MoneyInfo2Rect.y + 25f + rowPitch * j, UIDialog.coinsGold.width, UIDialog.coinsGold.height), UIDialog.coinsGold);
			// The bonus column, ending at x = 595, is drawn only for a positive bonus, so rows
			// without one leave that space empty.
			if (Bank.GetPaymentGoldBonus(j) > 0)
			{
				cellRect = new Rect(bonusRight - columnWidth, this.MoneyInfo2Rect.y + 20f + rowPitch * j, columnWidth, UIDialog.btnGold1.height);
				if (Bank.GetPaymentDiscount() != 0)
				{
					cellRect.y = cellRect.y + cellRect.height * 0.1f;
					this.DrawStrikedOutText(cellRect, string.Concat("+ ", ((int)((float)Bank.GetPaymentGoldBonus(j, false) * Core.deflatio)).ToString()), rowStyle);
					cellRect.y = cellRect.y - cellRect.height * 0.2f;
					base.GUILabel(cellRect, string.Concat("+ ", ((int)((float)Bank.GetPaymentGoldBonus(j) * Core.deflatio)).ToString()), rowStyle);
				}
				else
				{
					base.GUILabel(cellRect, string.Concat("+ ", ((int)((float)Bank.GetPaymentGoldBonus(j) * Core.deflatio)).ToString()), rowStyle);
				}
				base.GUIDrawTexture(new Rect(bonusRight + coinGap, this.MoneyInfo2Rect.y + 25f + rowPitch * j, UIDialog.coinsGold.width, UIDialog.coinsGold.height), UIDialog.coinsGold);
			}
			rowStyle.alignment = TextAnchor.MiddleLeft;
			// The price is left-aligned from x = 650 and written as "= $" followed by the price
			// value.
			base.GUILabel(new Rect(priceLeft, this.MoneyInfo2Rect.y + 20f + rowPitch * j, columnWidth, UIDialog.btnGold1.height), string.Concat("= $", Bank.GetPaymentPrice(j).ToString()), rowStyle);
		}
		// Without the starter kit, the free-coins button sits at y = 445 inside the 515-high
		// dialog. Clicking it opens the other gold dialog and deactivates this one.
		if (!this.specialOffer)
		{
			base.GUIDrawTexture(new Rect(20f, 143f, 246.00002f, 370.80002f), this.GirlDone);
			UIZoomButton freeCoinsButton = (UIZoomButton)base.GUIButton(new Rect(200f, 445f, 500f, UIDialog.btnGold1.height + 10), UIDialog.btnGold1, () => {
				DialogController.ShowElriNixGoldMoneyDialog();
				this.Deactivate();
			}, new Action<UIButton>(this.BuyButtonOnEnter));
			freeCoinsButton.animationTargetScale = new Vector3(1.1f, 1.1f, 1.1f);
			UITextStyle freeCoinsStyle = new UITextStyle(UIDialog.titleStyle)
			{
				color = DialogBase.shadowColor,
				alignment = TextAnchor.MiddleCenter
			};
			base.GUILabel(new Rect(200f, 440f, 500f, UIDialog.btnGold1.height * 1.25f), DialogBase._("gj_freeCoins"), freeCoinsStyle);
			base.GUIDrawTexture(new Rect(235f, 450f, this.elrinixCoins.width, this.elrinixCoins.height), this.elrinixCoins, -1);
		}
		else
		{
			// The starter-kit panel at y = 430 with height 215 fits the 220 extra pixels Start
			// added; the free-coins button moves down to y = 665.
			base.DrawWindowCenter(UIDialog.backWnd, new Rect(180f, 430f, 540f, 215f), 8f, 8f, 8f, 8f, new Rect(8f, 8f, 16f, 16f), false);
			base.DrawWindowBorder(UIDialog.backWnd, new Rect(180f, 430f, 540f, 215f), 8f, 8f, 8f, 8f);
			base.GUIDrawTexture(new Rect(-10f, 178f, 369f, 556.2f), this.GirlDone);
			base.GUILabel(new Rect(330f, 440f, 350f, 30f), DialogBase._("StarterKit"), headerStyle);
			float scale = 2f;
			base.GUIButton(new Rect(345f, 467f, UIDialog.btnGold1.width * scale, UIDialog.btnGold1.height), UIDialog.btnGold1, () => this.SpecialOfferButtonClick(), new Action<UIButton>(this.BuyButtonOnEnter));
			UITextStyle buttonLabelStyle = new UITextStyle(UIDialog.titleStyle)
			{
				color = DialogBase.shadowColor,
				alignment = TextAnchor.MiddleCenter
			};
			base.GUILabel(new Rect(360f, 467f, 300f, 50f), string.Concat(DialogBase._("buy"), "!    $", Bank.GetStarterKitPrice().ToString()), buttonLabelStyle);
			// Five reward tiles follow at 100 px steps from x = 210, each the panel texture at
			// half size with a Label3D caption. The tile textures are loaded inside DialogInit, so
			// the load calls repeat on each call.
			UITexture emptyPanel = base.UILoadTexture("emptyPanel");
			base.GUIDrawTexture(new Rect(210f, 525f, emptyPanel.width / 2, emptyPanel.height / 2), emptyPanel);
			base.GUIDrawTexture(new Rect(240f, 545f, UIDialog.coinsSilver.width, UIDialog.coinsSilver.height), UIDialog.coinsSilver);
			base.Label3D(new Rect(208f, 580f, emptyPanel.width / 2, 50f), Core.getConstant("SpecialOfferSilver").ToString(), DialogBase.shadowColor);
			base.GUIDrawTexture(new Rect(310f, 525f, emptyPanel.width / 2, emptyPanel.height / 2), emptyPanel);
			base.GUIDrawTexture(new Rect(340f, 545f, UIDialog.coinsGold.width, UIDialog.coinsGold.height), UIDialog.coinsGold);
			base.Label3D(new Rect(308f, 580f, emptyPanel.width / 2, 50f), Core.getConstant("SpecialOfferGold").ToString(), DialogBase.shadowColor);
			base.GUIDrawTexture(new Rect(410f, 525f, emptyPanel.width / 2, emptyPanel.height / 2), emptyPanel);
			UITexture trainIcon = base.UILoadTexture("GUI/trains/parr4");
			base.GUIDrawTexture(new Rect(410f, 530f, (float)trainIcon.width / 1.9f, (float)trainIcon.height / 1.9f), trainIcon);
			base.Label3D(new Rect(410f, 580f, emptyPanel.width / 2, 50f), "x5", DialogBase.shadowColor);
			base.GUIDrawTexture(new Rect(510f, 525f, emptyPanel.width / 2, emptyPanel.height / 2), emptyPanel);
			UITexture railIcon = base.UILoadTexture("GUI/unlock_rails_dialog/railtype2");
			base.GUIDrawTexture(new Rect(515f, 540f, railIcon.width, railIcon.height), railIcon);
			base.Label3D(new Rect(510f, 580f, emptyPanel.width / 2, 50f), DialogBase._("unlock"), DialogBase.shadowColor);
			base.GUIDrawTexture(new Rect(610f, 525f, emptyPanel.width / 2, emptyPanel.height / 2), emptyPanel);
			UITexture townhallIcon = base.UILoadTexture("GUI/task/townhall_upgrade");
			base.GUIDrawTexture(new Rect(625f, 530f, (float)townhallIcon.width / 1.1f, (float)townhallIcon.height / 1.1f), townhallIcon);
			base.Label3D(new Rect(610f, 581f, emptyPanel.width / 2, 50f), DialogBase._("Upgrade"), DialogBase.shadowColor);
			UIZoomButton freeCoinsButton = (UIZoomButton)base.GUIButton(new Rect(200f, 665f, 500f, UIDialog.btnGold1.height + 10), UIDialog.btnGold1, () => {
				DialogController.ShowElriNixGoldMoneyDialog();
				this.Deactivate();
			}, new Action<UIButton>(this.BuyButtonOnEnter));
			freeCoinsButton.animationTargetScale = new Vector3(1.1f, 1.1f, 1.1f);
			base.GUILabel(new Rect(200f, 660f, 500f, UIDialog.btnGold1.height * 1.25f), DialogBase._("gj_freeCoins"), buttonLabelStyle);
			base.GUIDrawTexture(new Rect(235f, 670f, this.elrinixCoins.width, this.elrinixCoins.height), this.elrinixCoins, -1);
		}
	}

	private void SpecialOfferButtonClick()
	{
		UIMoneyDialog.staticSpecialOfferButtonClick();
	}

	/// <summary>
	/// Zoom is forced to 1 while the bonus-code object is found by name, so buttons under that
	/// overlay do not react to hover.
	/// </summary>
	private void BuyButtonOnEnter(UIButton button)
	{
		if (GameObject.Find("DialogGetBonusCode(Clone)") != null)
		{
			(button as UIZoomButton).animationTargetScale = Vector3.one;
		}
		else
		{
			(button as UIZoomButton).animationTargetScale = new Vector3(1.1f, 1.1f, 1.1f);
		}
	}

	protected override void OkBtnOnMouseEnter(UIButton button)
	{
		if (GameObject.Find("DialogGetBonusCode(Clone)") != null)
		{
			(button as UIZoomButton).animationTargetScale = Vector3.one;
		}
		else
		{
			(button as UIZoomButton).animationTargetScale = this.buttonZoom;
		}
	}

	private void BuyButtonOnClick(int selGridInt, bool isGold)
	{
		UIMoneyDialog.staticBuyButtonOnClick(selGridInt, isGold, this.isTripleDiscount);
	}

	/// <summary>
	/// Clicks are swallowed while the bonus-code object exists; otherwise the base handling runs.
	/// </summary>
	public override void OnOkBtnClicked()
	{
		if (GameObject.Find("DialogGetBonusCode(Clone)") != null)
		{
			return;
		}
		base.OnOkBtnClicked();
	}

	/// <summary>
	/// Refreshes the discount before reading it, so the flag reflects the value at activation time
	/// rather than when the dialog was built.
	/// </summary>
	public override void Activate()
	{
		Bank.UpdatePaymentDiscount();
		if (Bank.GetPaymentDiscount() == 200)
		{
			this.isTripleDiscount = true;
		}
		this.isActive = true;
		base.onActivated();
	}

	/// <summary>
	/// Only forwards to onDeactivated; isActive is not changed here.
	/// </summary>
	public override void Deactivate()
	{
		this.onDeactivated();
	}
}
