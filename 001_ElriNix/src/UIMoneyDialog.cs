/*
 * Builds a shop dialog with one row per payment pack in a silver column and a gold column, and can
 * add a starter-kit offer panel underneath. Start sizes the dialog and turns the offer on when it
 * applies, then calls Construct. DialogPreInit draws the window frame and records startWait.
 * DialogInit lays out the buttons and amounts and starts a coroutine that later writes localized
 * prices read as JSON from PlayerPrefs. Until those prices are in place, or for at most 5 seconds,
 * Update spins a loader sprite. Every purchase click goes through static helpers that build a
 * store product id and either grant the pack directly in the editor or call ChangeCoins.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIMoneyDialog : UIDialog
{
	/// <summary>
	/// Spinner created hidden in DialogInit; Update shows and rotates it while prices are still
	/// pending.
	/// </summary>
	private UISprite loaderSprite;

	/// <summary>
	/// Only y is read by the layout code, as the top of the silver rows; the x set in Start is not
	/// used for placement.
	/// </summary>
	public Rect MoneyInfo1Rect;

	public Rect MoneyInfo2Rect;

	public GUISkin smallFontSkin;

	private UITexture strikeout;

	/// <summary>
	/// Forced to true when a starter kit can be bought; specialOffer also requires map id 0.
	/// </summary>
	public bool enableSpecialOffer;

	private bool specialOffer;

	/// <summary>
	/// Seconds value taken in DialogPreInit; Update measures the 5-second loader timeout from it.
	/// </summary>
	private double startWait;

	/// <summary>
	/// Set by Activate when the payment discount is exactly 200 and never cleared in this class; it
	/// selects the sale product ids.
	/// </summary>
	private bool isTripleDiscount;

	/// <summary>
	/// Stays false while localized prices are missing, so Update keeps the loader visible.
	/// </summary>
	private bool isInitedPrice;

	/// <summary>
	/// Base size; dlgHeight grows by 200 when the starter-kit panel is shown, e.g. 475 becomes 675.
	/// </summary>
	private int dlgWidth = 820;

	private int dlgHeight = 475;

	private void Start()
	{
		LoadTextures();
		isNO = false;
		typeDialog = 12;
		if (DataServerCS.CanBuyStarterKit())
		{
			enableSpecialOffer = true;
		}
		if (enableSpecialOffer && FogOfWar.getMapID() == 0)
		{
			dlgHeight += 200;
			specialOffer = true;
		}
		// width and height take the final dlgWidth/dlgHeight before BasicStart, so the offer's
		// extra height is included; with width 820 the column x values become 114.8 and 500.2.
		width = dlgWidth;
		height = dlgHeight;
		BasicStart();
		MoneyInfo1Rect.x = (float)width * 0.14f;
		MoneyInfo1Rect.y = 60f;
		MoneyInfo2Rect.x = (float)width * 0.61f;
		MoneyInfo2Rect.y = 60f;
		strikeout = UILoadTexture("GUI/panels/strikeout");
		title = DialogBase._("moneyTitle");
		Construct();
	}

	/// <summary>
	/// Waits 0 s if a price JSON is already cached, otherwise 5 s, then reads PlayerPrefs again and
	/// draws one silver and one gold price label per pack row.
	/// </summary>
	private IEnumerator ShowBuildButtons()
	{
		float timeWait = 0f;
		isInitedPrice = true;
		// With no cached prices, isInitedPrice is cleared so Update shows the loader during the
		// 5-second wait.
		if (string.IsNullOrEmpty(PlayerPrefs.GetString("ItemPriceLocalized", string.Empty)))
		{
			timeWait = 5f;
			isInitedPrice = false;
		}
		yield return new WaitForSeconds(timeWait);
		string itemPrice = PlayerPrefs.GetString("ItemPriceLocalized", string.Empty);
		int buttonSpace = 60;
		int textWidth = 200;
		int xMoneyPrice = 300;
		int xGoldPrice = 690;
		UITextStyle tStyle = new UITextStyle(smallStyle);
		tStyle.alignment = TextAnchor.MiddleLeft;
		tStyle.color = DialogBase.labelColor;
		// If the JSON is missing or does not decode to a Hashtable, priceLocalized is null and
		// every label shows "???".
		Hashtable priceLocalized = MiniJSON.jsonDecode(itemPrice) as Hashtable;
		for (int i = 0; i < Bank.GetNumberOfPaymentItems(); i++)
		{
			string priceText = "???";
			// Price keys are 1-based: row 0 reads "gold1" and "silver01", and row 2 reads "gold3"
			// and "silver03".
			int indexPrice = i + 1;
			if (priceLocalized != null && priceLocalized.ContainsKey("gold" + indexPrice))
			{
				priceText = priceLocalized["gold" + indexPrice].ToString();
			}
			// Uses the same 60-pixel row step as the buttons, so each price sits on its button;
			// gold prices start at x 690 and silver prices at x 300.
			GUILabel(new Rect((float)xGoldPrice, MoneyInfo2Rect.y + 20f + (float)(buttonSpace * i), textWidth, btnGold1.height), priceText, tStyle);
			string price_silver = "???";
			if (priceLocalized != null && priceLocalized.ContainsKey("silver0" + indexPrice))
			{
				price_silver = priceLocalized["silver0" + indexPrice].ToString();
			}
			GUILabel(new Rect((float)xMoneyPrice, MoneyInfo1Rect.y + 20f + (float)(buttonSpace * i), textWidth, btnGold1.height), price_silver, tStyle);
		}
		UITextStyle newStyle = new UITextStyle(titleStyle);
		newStyle.color = shadowColor;
		newStyle.alignment = TextAnchor.MiddleCenter;
		string priceTextStarterkit = "???";
		if (priceLocalized != null && priceLocalized.ContainsKey("starterkit"))
		{
			priceTextStarterkit = priceLocalized["starterkit"].ToString();
		}
		if (specialOffer)
		{
			// Written over the offer button, which DialogInit places at y 477.
			GUILabel(new Rect(320f, 485f, 420f, 50f), DialogBase._("buy") + "!    " + priceTextStarterkit, newStyle);
		}
	}

	public override void DialogPreInit(int wnd)
	{
		// Centred in a 1024-wide layout less left: (1024 - 820) / 2 = 102.
		TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, 10f, dlgWidth - 2, dlgHeight - 4);
		DrawWindowCenter(TopDialogRealrect);
		DrawWindowBorder(TopDialogRealrect);
		// Core.getTime is divided by 1000, giving seconds, which Update compares against 5.0.
		startWait = Core.getTime() / 1000.0;
	}

	/// <summary>
	/// Draws the label, then a bar across its middle. Text width is estimated as 9 px per
	/// character, with a height of 20. For "1500" the bar is 36 + 2 = 38 px wide and 2 px thick,
	/// starting 1 px before the text. For right alignment the bar is placed to end at rc.xMax.
	/// </summary>
	private void DrawStrikedOutText(Rect rc, string text, UITextStyle tStyle)
	{
		Vector2 textSize = new Vector2((float)text.Length * 9f, 20f);
		switch (tStyle.alignment)
		{
		case TextAnchor.MiddleLeft:
			GUILabel(rc, text, tStyle);
			GUIDrawTexture(new Rect(rc.xMin - textSize.y * 0.05f, rc.yMin + rc.height * 0.5f - textSize.y * 0.05f, textSize.x + textSize.y * 0.1f, textSize.y * 0.1f), strikeout);
			break;
		case TextAnchor.MiddleRight:
			GUILabel(rc, text, tStyle);
			GUIDrawTexture(new Rect(rc.xMax - textSize.x - textSize.y * 0.05f, rc.yMin + rc.height * 0.5f - textSize.y * 0.05f, textSize.x + textSize.y * 0.1f, textSize.y * 0.1f), strikeout);
			break;
		// Only MiddleLeft and MiddleRight are handled; any other alignment throws, so callers must
		// set one of them first.
		default:
			throw new Exception("Fuck");
		}
	}

	public override void DialogInit(int wnd)
	{
		MainSocialController.ChangeCoins(string.Empty);
		// Loader centred on (453, 340) and hidden; Update decides when it is shown.
		loaderSprite = GUIDrawTexture(new Rect((float)(453 - loader.width / 2), (float)(340 - loader.height / 2), loader.width, loader.height), loader, -5);
		loaderSprite.hidden = true;
		// Cleared here so the loader can run until ShowBuildButtons or the timeout marks prices as
		// ready.
		isInitedPrice = false;
		loaderSprite.gameObjectOriginInCenter = true;
		loaderSprite.updateVertPositions();
		UITextStyle tStyle = new UITextStyle(smallStyle);
		tStyle.alignment = TextAnchor.MiddleLeft;
		tStyle.color = DialogBase.labelColor;
		UITextStyle newStyle = new UITextStyle(labelStyle);
		newStyle.alignment = TextAnchor.MiddleCenter;
		GUILabel(new Rect(20f, 50f, 390f, 30f), DialogBase._("silverCoins"), newStyle);
		GUILabel(new Rect(420f, 50f, 390f, 30f), DialogBase._("goldCoins"), newStyle);
		int rowSpace = 60;
		for (int i = 0; i < Bank.GetNumberOfPaymentItems(); i++)
		{
			// Per-iteration copies: a C# for-loop variable is shared by all iterations, so
			// capturing i directly would give every button the final index.
			int iButton = i;
			int iButton2 = i;
			float buttonScale = 2.2f;
			// Rows start 20 px below MoneyInfo1Rect.y and step 60 px; with y 60, row 2 sits at 60
			// + 20 + 120 = 200.
			Rect silverButtonRect = new Rect(45f, MoneyInfo1Rect.y + 20f + (float)(rowSpace * i), btnGold1.width * buttonScale, btnGold1.height);
			UIZoomButton silverButton = (UIZoomButton)GUIButton(silverButtonRect, btnGold1, delegate
			{
				BuyButtonOnClick(iButton, false);
			}, BuyButtonOnEnter);
			silverButton.animationTargetScale = new Vector3(1.1f, 1.1f, 1.1f);
			Rect goldButtonRect = new Rect(435f, MoneyInfo2Rect.y + 20f + (float)(rowSpace * i), btnGold1.width * buttonScale, btnGold1.height);
			UIZoomButton goldButton = (UIZoomButton)GUIButton(goldButtonRect, btnGold1, delegate
			{
				BuyButtonOnClick(iButton2, true);
			}, BuyButtonOnEnter);
			goldButton.animationTargetScale = new Vector3(1.1f, 1.1f, 1.1f);
		}
		int labelWidth = 200;
		int iconGap = 5;
		int xSilverBase = 120;
		int xSilverBonus = 245;
		for (int j = 0; j < Bank.GetNumberOfPaymentItems(); j++)
		{
			tStyle.alignment = TextAnchor.MiddleRight;
			// Right-aligned box ending at x 120 (from -80 to 120), so the base amount ends just
			// before the coin icon at 125; bonus amounts end at 245.
			Rect silverRect = new Rect(xSilverBase - labelWidth, MoneyInfo1Rect.y + 20f + (float)(rowSpace * j), labelWidth, btnGold1.height);
			// With a discount, the undiscounted amount (second argument false) is drawn struck out
			// 10% of the row height lower. The current amount is then drawn at 10% higher, because
			// +0.1h and then -0.2h nets -0.1h.
			if (Bank.GetPaymentDiscount() == 0)
			{
				GUILabel(silverRect, Bank.GetPaymentMoneyBase(j).ToString(), tStyle);
			}
			else
			{
				silverRect.y += silverRect.height * 0.1f;
				DrawStrikedOutText(silverRect, Bank.GetPaymentMoneyBase(j, false).ToString(), tStyle);
				silverRect.y -= silverRect.height * 0.2f;
				GUILabel(silverRect, Bank.GetPaymentMoneyBase(j).ToString(), tStyle);
			}
			GUIDrawTexture(new Rect(xSilverBase + iconGap, MoneyInfo1Rect.y + 25f + (float)(rowSpace * j), coinsSilver.width, coinsSilver.height), coinsSilver);
			// Bonus text and icon appear only for packs with a positive bonus.
			if (Bank.GetPaymentMoneyBonus(j) > 0)
			{
				silverRect = new Rect(xSilverBonus - labelWidth, MoneyInfo1Rect.y + 20f + (float)(rowSpace * j), labelWidth, btnGold1.height);
				if (Bank.GetPaymentDiscount() == 0)
				{
					GUILabel(silverRect, "+ " + Bank.GetPaymentMoneyBonus(j), tStyle);
				}
				else
				{
					silverRect.y += silverRect.height * 0.1f;
					DrawStrikedOutText(silverRect, "+ " + Bank.GetPaymentMoneyBonus(j, false), tStyle);
					silverRect.y -= silverRect.height * 0.2f;
					GUILabel(silverRect, "+ " + Bank.GetPaymentMoneyBonus(j), tStyle);
				}
				GUIDrawTexture(new Rect(xSilverBonus + iconGap, MoneyInfo1Rect.y + 25f + (float)(rowSpace * j), coinsSilver.width, coinsSilver.height), coinsSilver);
			}
			tStyle.alignment = TextAnchor.MiddleLeft;
		}
		int xGoldBase = 510;
		int xGoldBonus = 635;
		for (int k = 0; k < Bank.GetNumberOfPaymentItems(); k++)
		{
			tStyle.alignment = TextAnchor.MiddleRight;
			Rect goldRect = new Rect(xGoldBase - labelWidth, MoneyInfo2Rect.y + 20f + (float)(rowSpace * k), labelWidth, btnGold1.height);
			if (Bank.GetPaymentDiscount() == 0)
			{
				// Gold amounts are multiplied by Core.deflatio and truncated by the int cast; for
				// example, 25 × 0.5 shows as 12.
				GUILabel(goldRect, ((int)((float)Bank.GetPaymentGoldBase(k) * Core.deflatio)).ToString(), tStyle);
			}
			else
			{
				goldRect.y += goldRect.height * 0.1f;
				DrawStrikedOutText(goldRect, ((int)((float)Bank.GetPaymentGoldBase(k, false) * Core.deflatio)).ToString(), tStyle);
				goldRect.y -= goldRect.height * 0.2f;
				GUILabel(goldRect, ((int)((float)Bank.GetPaymentGoldBase(k) * Core.deflatio)).ToString(), tStyle);
			}
			GUIDrawTexture(new Rect(xGoldBase + iconGap, MoneyInfo2Rect.y + 25f + (float)(rowSpace * k), coinsGold.width, coinsGold.height), coinsGold);
			if (Bank.GetPaymentGoldBonus(k) > 0)
			{
				goldRect = new Rect(xGoldBonus - labelWidth, MoneyInfo2Rect.y + 20f + (float)(rowSpace * k), labelWidth, btnGold1.height);
				if (Bank.GetPaymentDiscount() == 0)
				{
					GUILabel(goldRect, "+ " + ((int)((float)Bank.GetPaymentGoldBonus(k) * Core.deflatio)).ToString(), tStyle);
				}
				else
				{
					goldRect.y += goldRect.height * 0.1f;
					DrawStrikedOutText(goldRect, "+ " + ((int)((float)Bank.GetPaymentGoldBonus(k, false) * Core.deflatio)).ToString(), tStyle);
					goldRect.y -= goldRect.height * 0.2f;
					GUILabel(goldRect, "+ " + ((int)((float)Bank.GetPaymentGoldBonus(k) * Core.deflatio)).ToString(), tStyle);
				}
				GUIDrawTexture(new Rect(xGoldBonus + iconGap, MoneyInfo2Rect.y + 25f + (float)(rowSpace * k), coinsGold.width, coinsGold.height), coinsGold);
			}
			tStyle.alignment = TextAnchor.MiddleLeft;
		}
		// Started after the layout, so price labels appear either at once or after the 5-second
		// wait.
		StartCoroutine(ShowBuildButtons());
		if (specialOffer)
		{
			// The 740×215 panel at y 440 occupies the extra 200 px added to the height in Start.
			DrawWindowCenter(backWnd, new Rect(60f, 440f, 740f, 215f), 8f, 8f, 8f, 8f, new Rect(8f, 8f, 16f, 16f), false);
			DrawWindowBorder(backWnd, new Rect(60f, 440f, 740f, 215f), 8f, 8f, 8f, 8f);
			GUILabel(new Rect(290f, 450f, 350f, 30f), DialogBase._("StarterKit"), newStyle);
			float offerButtonScale = 2.6f;
			Rect offerButtonRect = new Rect(305f, 477f, btnGold1.width * offerButtonScale, btnGold1.height);
			GUIButton(offerButtonRect, btnGold1, SpecialOfferButtonClick, BuyButtonOnEnter);
			float offerOffset = 40f;
			UITexture panelTexture = UILoadTexture("emptyPanel");
			GUIDrawTexture(new Rect(210f + offerOffset, 535f, panelTexture.width / 2, panelTexture.height / 2), panelTexture);
			GUIDrawTexture(new Rect(240f + offerOffset, 555f, coinsSilver.width, coinsSilver.height), coinsSilver);
			// The silver amount is shown raw, while the gold amount below is scaled by
			// Core.deflatio in the same way as the pack rows.
			Label3D(new Rect(208f + offerOffset, 590f, panelTexture.width / 2, 50f), Core.getConstant("SpecialOfferSilver").ToString(), shadowColor);
			GUIDrawTexture(new Rect(310f + offerOffset, 535f, panelTexture.width / 2, panelTexture.height / 2), panelTexture);
			GUIDrawTexture(new Rect(340f + offerOffset, 555f, coinsGold.width, coinsGold.height), coinsGold);
			Label3D(new Rect(308f + offerOffset, 590f, panelTexture.width / 2, 50f), ((int)((float)Core.getConstant("SpecialOfferGold") * Core.deflatio)).ToString(), shadowColor);
			GUIDrawTexture(new Rect(410f + offerOffset, 535f, panelTexture.width / 2, panelTexture.height / 2), panelTexture);
			UITexture trainTexture = UILoadTexture("GUI/trains/parr4");
			GUIDrawTexture(new Rect(410f + offerOffset, 540f, (float)trainTexture.width / 1.9f, (float)trainTexture.height / 1.9f), trainTexture);
			Label3D(new Rect(410f + offerOffset, 590f, panelTexture.width / 2, 50f), "x5", shadowColor);
			GUIDrawTexture(new Rect(510f + offerOffset, 535f, panelTexture.width / 2, panelTexture.height / 2), panelTexture);
			UITexture railTexture = UILoadTexture("GUI/unlock_rails_dialog/railtype2");
			GUIDrawTexture(new Rect(515f + offerOffset, 550f, (float)railTexture.width, (float)railTexture.height), railTexture);
			Label3D(new Rect(510f + offerOffset, 590f, panelTexture.width / 2, 50f), DialogBase._("unlock"), shadowColor);
			GUIDrawTexture(new Rect(610f + offerOffset, 535f, panelTexture.width / 2, panelTexture.height / 2), panelTexture);
			UITexture upgradeTexture = UILoadTexture("GUI/task/townhall_upgrade");
			GUIDrawTexture(new Rect(625f + offerOffset, 540f, (float)upgradeTexture.width / 1.1f, (float)upgradeTexture.height / 1.1f), upgradeTexture);
			Label3D(new Rect(610f + offerOffset, 591f, panelTexture.width / 2, 50f), DialogBase._("Upgrade"), shadowColor);
			UITexture girlTexture = UILoadTexture("GUI/girl/deta4ca00");
			GUIDrawTexture(new Rect(55f, 436f, (float)girlTexture.width / 1.3f, (float)girlTexture.height / 1.3f), girlTexture);
		}
	}

	private void SpecialOfferButtonClick()
	{
		// Closes the dialog before starting the starter-kit purchase.
		OnOkBtnClicked();
		staticSpecialOfferButtonClick();
	}

	/// <summary>
	/// Static so it can be triggered from other places; it checks connectivity first. In the editor
	/// the kit is granted directly; otherwise ChangeCoins receives the "def" id when useDeflatio is
	/// set.
	/// </summary>
	public static void staticSpecialOfferButtonClick()
	{
		SoundManagerController.PlaySound(SoundType.onPress);
		Core.internetConnection();
		if (Core.isInternetConnection)
		{
			if (Application.isEditor)
			{
				MainSocialController.instance.OnAddMoneyFromInAppPurchase("com.talritec.myrailway.starterkitdef");
			}
			else if (DataServerCS.useDeflatio)
			{
				MainSocialController.ChangeCoins("com.talritec.myrailway.starterkitdef");
			}
			else
			{
				MainSocialController.ChangeCoins("com.talritec.myrailway.starterkit");
			}
		}
		else
		{
			// Without a connection only an info dialog is shown and nothing is bought.
			DialogController.ShowSpecialContractInfoDialog(Initializer.Localize("noInternetMsg"), "deta4ca03", Initializer.Localize("noInternetTitle"));
		}
	}

	private void BuyButtonOnEnter(UIButton button)
	{
		// While a bonus-code dialog instance exists, hover zoom is turned off so the buy buttons
		// look inactive.
		if (GameObject.Find("DialogGetBonusCode(Clone)") != null)
		{
			((UIZoomButton)button).animationTargetScale = Vector3.one;
		}
		else
		{
			((UIZoomButton)button).animationTargetScale = new Vector3(1.1f, 1.1f, 1.1f);
		}
	}

	protected override void OkBtnOnMouseEnter(UIButton button)
	{
		if (GameObject.Find("DialogGetBonusCode(Clone)") != null)
		{
			((UIZoomButton)button).animationTargetScale = Vector3.one;
		}
		else
		{
			((UIZoomButton)button).animationTargetScale = buttonZoom;
		}
	}

	private void BuyButtonOnClick(int selGridInt, bool isGold)
	{
		// Passes the discount flag Activate stored for this instance.
		staticBuyButtonOnClick(selGridInt, isGold, isTripleDiscount);
	}

	/// <summary>
	/// Ignored entirely while a bonus-code dialog exists. Gold ids are the prefix plus "gold" and
	/// the 1-based index, then "def" when useDeflatio is set, then the sale suffix when
	/// isTripleDiscount. For example, index 1 with both gives "gold2defspringsale".
	/// </summary>
	public static void staticBuyButtonOnClick(int selGridInt, bool isGold, bool isTripleDiscount)
	{
		if (GameObject.Find("DialogGetBonusCode(Clone)") != null)
		{
			return;
		}
		SoundManagerController.PlaySound(SoundType.onPress);
		ESDebug.Log("pressed " + selGridInt + " button " + (isGold ? "gold" : "silver") + "\n");
		Core.internetConnection();
		if (Core.isInternetConnection)
		{
			if (isGold)
			{
				// The editor grants the pack through OnAddMoneyFromInAppPurchase instead of a
				// store call, using the same id rules.
				if (Application.isEditor)
				{
					if (DataServerCS.useDeflatio)
					{
						if (!isTripleDiscount)
						{
							MainSocialController.instance.OnAddMoneyFromInAppPurchase("com.talritec.myrailway.gold" + (selGridInt + 1) + "def", isTripleDiscount);
						}
						else
						{
							MainSocialController.instance.OnAddMoneyFromInAppPurchase("com.talritec.myrailway.gold" + (selGridInt + 1) + "defspringsale", isTripleDiscount);
						}
					}
					else if (!isTripleDiscount)
					{
						MainSocialController.instance.OnAddMoneyFromInAppPurchase("com.talritec.myrailway.gold" + (selGridInt + 1), isTripleDiscount);
					}
					else
					{
						MainSocialController.instance.OnAddMoneyFromInAppPurchase("com.talritec.myrailway.gold" + (selGridInt + 1) + "springsale", isTripleDiscount);
					}
				}
				else if (DataServerCS.useDeflatio)
				{
					if (!isTripleDiscount)
					{
						MainSocialController.ChangeCoins("com.talritec.myrailway.gold" + (selGridInt + 1) + "def");
					}
					else
					{
						MainSocialController.ChangeCoins("com.talritec.myrailway.gold" + (selGridInt + 1) + "defspringsale");
					}
				}
				else if (!isTripleDiscount)
				{
					MainSocialController.ChangeCoins("com.talritec.myrailway.gold" + (selGridInt + 1));
				}
				else
				{
					MainSocialController.ChangeCoins("com.talritec.myrailway.gold" + (selGridInt + 1) + "springsale");
				}
			}
			else
			{
				// Silver ids ignore useDeflatio. Index 3 maps to "silver05" and index 4 to
				// "silver5"; the else-if keeps the renamed "silver05" from being renamed again.
				string text = "silver0" + (selGridInt + 1);
				if (text == "silver04")
				{
					text = "silver05";
				}
				else if (text == "silver05")
				{
					text = "silver5";
				}
				if (Application.isEditor)
				{
					if (!isTripleDiscount)
					{
						MainSocialController.instance.OnAddMoneyFromInAppPurchase("com.talritec.myrailway." + text);
					}
					else
					{
						MainSocialController.instance.OnAddMoneyFromInAppPurchase("com.talritec.myrailway." + text + "springsale");
					}
				}
				else if (!isTripleDiscount)
				{
					MainSocialController.ChangeCoins("com.talritec.myrailway." + text);
				}
				else
				{
					MainSocialController.ChangeCoins("com.talritec.myrailway." + text + "springsale");
				}
			}
		}
		else
		{
			DialogController.ShowSpecialContractInfoDialog(Initializer.Localize("noInternetMsg"), "deta4ca03", Initializer.Localize("noInternetTitle"));
		}
	}

	public override void OnOkBtnClicked()
	{
		// The dialog cannot be closed while a bonus-code dialog is open.
		if (GameObject.Find("DialogGetBonusCode(Clone)") != null)
		{
			return;
		}
		base.OnOkBtnClicked();
	}

	public override void Activate()
	{
		// The discount is refreshed on every activation; a value of exactly 200 switches purchases
		// to the sale ids.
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
		onDeactivated();
	}

	public override void Update()
	{
		base.Update();
		// The loader spins while prices are pending and less than 5 s have passed since startWait,
		// turning 540° per second with z decreasing.
		if (!isInitedPrice && Core.getTime() / 1000.0 - startWait < 5.0)
		{
			ESDebug.Log(startWait.ToString());
			loaderSprite.hidden = false;
			Vector3 rotation = new Vector3(loaderSprite.eulerAngles.x, loaderSprite.eulerAngles.y, loaderSprite.eulerAngles.z - 540f * Time.deltaTime);
			loaderSprite.eulerAngles = rotation;
		}
		else
		{
			// Once the timeout passes, the flag stays true, so the loader does not return even if
			// prices never arrive.
			isInitedPrice = true;
			if (loaderSprite != null)
			{
				loaderSprite.hidden = true;
			}
		}
	}
}
