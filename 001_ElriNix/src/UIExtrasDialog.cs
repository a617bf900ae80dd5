/*
 * Builds and draws a menu dialog of six stacked action buttons, each with an icon overlaid on it.
 * Start loads the textures, sizes the buttons, registers their rectangles with the base dialog and
 * then calls Construct. On each GUI pass, DialogPreInit paints the window frame and DialogInit
 * draws the buttons and then their icons. Click handlers play a press sound and open a follow-up
 * dialog. The sell-all and news handlers act only while TaskController.ControllerState equals 1.
 * DataServerCS.hideBonusCode picks both the sixth button's icon here and its label in DialogInit,
 * but the same handler runs in either case.
 */
using UnityEngine;

public class UIExtrasDialog : UIDialog
{
	public UIExtrasDialog()
	{
	}

	private void Start()
	{
		this.isNO = false;
		base.LoadTextures();
		this.width = this.dlgWidth;
		this.height = this.dlgHeight;
		this.typeDialog = DialogTypes.EXTRAS;
		base.BasicStart();
		this.RestartTexture = base.UILoadTexture("GUI/buttons/menu/ikrelis");
		this.SellAllTexture = base.UILoadTexture("GUI/buttons/menu/ikkassa");
		this.RestartAllContractsTexture = base.UILoadTexture("GUI/buttons/menu/ikkey3");
		this.RepairAllTrainsTexture = base.UILoadTexture("GUI/buttons/menu/iktootall");
		this.NewsTexture = Core.loadTexture("GUI/buttons/menu/iknovosti");
		if (DataServerCS.hideBonusCode)
		{
			this.BonusCodeTexture = Core.loadTexture("GUI/buttons/menu/ikdrugi");
		}
		else
		{
			this.BonusCodeTexture = Core.loadTexture("GUI/buttons/menu/ikpodaroc");
		}
		// Width multiplier for button labels: 1.05 by default and 1.4 for the "ru" locale.
		float single = 1.05f;
		if (Initializer.locale == "ru")
		{
			single = 1.4f;
		}
		// If btnSilver1.width were 200, the button width is 200 × 1.15 × 1.3 × 1.05 ≈ 314, or
		// about 419 for "ru".
		float single1 = UIDialog.btnSilver1.width * 1.15f * 1.3f * single;
		// Moves the left edge left by half of the extra width, so wider buttons keep the same
		// midpoint. With a width of 200 under "ru", this is 200 × 1.495 × 0.4 × 0.5 = 59.8,
		// truncated to 59, so alignCenter goes from 155 to 96. Because this uses -=, it assumes
		// Start runs only once per component.
		this.alignCenter -= (int)((float)((float)UIDialog.btnSilver1.width) * 1.15f * 1.3f * (single - 1f) * 0.5f);
		// The rows are placed 70 px apart, starting at y = 55. The last row sits at 405, inside
		// the 480 px dialog height.
		this.RestartBtnRect = new Rect((float)this.alignCenter, 55f, single1, 1.15f * UIDialog.btnSilver1.height);
		this.SellAllBtnRect = new Rect((float)this.alignCenter, 125f, single1, 1.15f * UIDialog.btnSilver1.height);
		this.RestartAllContractsBtnRect = new Rect((float)this.alignCenter, 195f, single1, 1.15f * UIDialog.btnSilver1.height);
		this.RepairAllTrainsBtnRect = new Rect((float)this.alignCenter, 265f, single1, 1.15f * UIDialog.btnSilver1.height);
		this.NewsBtnRect = new Rect((float)this.alignCenter, 335f, single1, 1.15f * UIDialog.btnSilver1.height);
		this.BonusCodeBtnRect = new Rect((float)this.alignCenter, 405f, single1, 1.15f * UIDialog.btnSilver1.height);
		// These names register the same rectangles that DialogInit draws with.
		base.AddButton("RestartBtn", this.RestartBtnRect);
		base.AddButton("SellAllBtn", this.SellAllBtnRect);
		base.AddButton("NewsBtn", this.NewsBtnRect);
		base.AddButton("RestartAllContractsBtn", this.RestartAllContractsBtnRect);
		base.AddButton("RespairAllTrainsBtn", this.RepairAllTrainsBtnRect);
		base.AddButton("BonusCodeBtn", this.BonusCodeBtnRect);
		this.title = UIDialog._("extraServicesTitle");
		base.Construct();
	}

	public override void Activate()
	{
		ArrowController.HideArrowOnPanel();
		base.onActivated();
	}

	public void BonusCodeBtnOnMouseClicked()
	{
		SoundManagerController.PlaySound(SoundType.onPress);
		DialogController.ShowBonusCodeDialog();
	}

	public override void Deactivate()
	{
		this.onDeactivated();
	}

	public override void DialogInit(int wnd)
	{
		// The buttons are drawn before the icons, so each icon is painted on top of its button.
		base.GUIButton(this.RestartBtnRect, UIDialog.btnGold1, UIDialog._("restartGame"), new UIDialog.ButtonHandler(this.RestartBtnOnMouseClicked));
		base.GUIButton(this.RestartAllContractsBtnRect, UIDialog.btnGold1, UIDialog._("restartContracts"), new UIDialog.ButtonHandler(this.RestartAllContractsBtnOnMouseClicked));
		base.GUIButton(this.RepairAllTrainsBtnRect, UIDialog.btnGold1, UIDialog._("repairTrains"), new UIDialog.ButtonHandler(this.RepairAllTrainsBtnOnMouseClicked));
		base.GUIButton(this.SellAllBtnRect, UIDialog.btnGold1, UIDialog._("sellAll"), new UIDialog.ButtonHandler(this.SellAllBtnOnMouseClicked));
		base.GUIButton(this.NewsBtnRect, UIDialog.btnGold1, UIDialog._("newsBtn"), new UIDialog.ButtonHandler(this.NewsBtnOnMouseClicked));
		// The flag only changes the label key here. BonusCodeBtnOnMouseClicked handles both cases.
		if (!DataServerCS.hideBonusCode)
		{
			base.GUIButton(this.BonusCodeBtnRect, UIDialog.btnGold1, UIDialog._("BonusCode"), new UIDialog.ButtonHandler(this.BonusCodeBtnOnMouseClicked));
		}
		else
		{
			base.GUIButton(this.BonusCodeBtnRect, UIDialog.btnGold1, UIDialog._("FriendCode"), new UIDialog.ButtonHandler(this.BonusCodeBtnOnMouseClicked));
		}
		// The icon offsets from alignCenter and the row y are per-icon pixel tweaks and do not
		// scale with the locale width.
		base.GUIDrawTexture(new Rect((float)(this.alignCenter - 20), this.RestartBtnRect.y + 10f, (float)this.RestartTexture.width, (float)this.RestartTexture.height), this.RestartTexture);
		base.GUIDrawTexture(new Rect((float)(this.alignCenter - 15), this.SellAllBtnRect.y - 3f, (float)this.SellAllTexture.width, (float)this.SellAllTexture.height), this.SellAllTexture);
		base.GUIDrawTexture(new Rect((float)(this.alignCenter - 10), this.RestartAllContractsBtnRect.y + 8f, (float)this.RestartAllContractsTexture.width, (float)this.RestartAllContractsTexture.height), this.RestartAllContractsTexture);
		base.GUIDrawTexture(new Rect((float)(this.alignCenter - 15), this.RepairAllTrainsBtnRect.y - 3f, (float)this.RepairAllTrainsTexture.width, (float)this.RepairAllTrainsTexture.height), this.RepairAllTrainsTexture);
		base.GUIDrawTexture(new Rect((float)(this.alignCenter - 10), this.NewsBtnRect.y + 3f, (float)this.NewsTexture.width, (float)this.NewsTexture.height), this.NewsTexture, -1);
		base.GUIDrawTexture(new Rect((float)(this.alignCenter - 15), this.BonusCodeBtnRect.y + 5f, (float)this.BonusCodeTexture.width, (float)this.BonusCodeTexture.height), this.BonusCodeTexture, -1);
		// This extra button appears only in debug builds. It opens the bonus code dialog with the
		// arguments (false, true).
		if (Core.isDebug)
		{
			base.GUIButton(new Rect(-100f, 200f, 120f, 120f), UIDialog.btnGold1, "Load buged userInfo", new UIDialog.ButtonHandler(this.LoadBugUIBtnOnMouseClicked));
		}
	}

	public override void DialogPreInit(int wnd)
	{
		// The frame is centred on a 1024-wide layout and then shifted by left. With dlgWidth 513,
		// x = 511 / 2 − left = 255 − left. The frame is 511 × 476.
		this.TopDialogRealrect = new Rect((float)((1024 - this.dlgWidth) / 2 - this.left), 10f, (float)((int)(this.dlgWidth - 2)), (float)((int)(this.dlgHeight - 4)));
		base.DrawWindowCenter(this.TopDialogRealrect);
		base.DrawWindowBorder(this.TopDialogRealrect);
	}

	public void LoadBugUIBtnOnMouseClicked()
	{
		SoundManagerController.PlaySound(SoundType.onPress);
		DialogController.ShowBonusCodeDialog(false, true);
	}

	public void NewsBtnOnMouseClicked()
	{
		SoundManagerController.PlaySound(SoundType.onPress);
		// The handler does nothing beyond the sound unless ControllerState is 1.
		if (TaskController.ControllerState == 1)
		{
			// Refreshes Core.isInternetConnection before it is read on the next line.
			Core.internetConnection();
			if (!Core.isInternetConnection)
			{
				DialogController.ShowSpecialContractInfoDialog(Initializer.Localize("noInternetMsg"), "deta4ca03", Initializer.Localize("noInternetTitle"));
			}
			else
			{
				JavaConnector.OnGameCenterClicked(5);
			}
			// Closes this dialog on both branches, whether the offline message was shown or the
			// external call was made.
			this.Deactivate();
		}
	}

	public void RepairAllTrainsBtnOnMouseClicked()
	{
		SoundManagerController.PlaySound(SoundType.onPress);
		DialogController.ShowRepairAllTrainsDialog();
	}

	public void RestartAllContractsBtnOnMouseClicked()
	{
		SoundManagerController.PlaySound(SoundType.onPress);
		DialogController.ShowRestartAllContractsDialog();
	}

	public void RestartBtnOnMouseClicked()
	{
		SoundManagerController.PlaySound(SoundType.onPress);
		DialogController.ShowRestartDialog();
	}

	public void SellAllBtnOnMouseClicked()
	{
		SoundManagerController.PlaySound(SoundType.onPress);
		// As with news, the confirmation dialog only opens when ControllerState is 1.
		if (TaskController.ControllerState == 1)
		{
			DialogController.ShowSellAllGoodsDialog();
		}
	}

	/// <summary>
	/// RestartTexture, RestartAllContractsTexture, RepairAllTrainsTexture and SellAllTexture are
	/// loaded through UILoadTexture. NewsTexture and BonusCodeTexture are loaded through
	/// Core.loadTexture and drawn with an extra -1 argument.
	/// </summary>
	private UITexture RestartTexture;

	private UITexture TankUpTexture;

	private UITexture RestartAllContractsTexture;

	private UITexture RepairAllTrainsTexture;

	private UITexture SellAllTexture;

	private Texture NewsTexture;

	private Texture BonusCodeTexture;

	private Rect RestartBtnRect;

	private Rect RestartAllContractsBtnRect;

	private Rect RepairAllTrainsBtnRect;

	private Rect SellAllBtnRect;

	private Rect NewsBtnRect;

	private Rect BonusCodeBtnRect;

	/// <summary>
	/// dlgWidth and dlgHeight are copied into width and height in Start. They are also used
	/// directly for the frame in DialogPreInit.
	/// </summary>
	private int dlgWidth = 513;

	private int dlgHeight = 480;

	/// <summary>
	/// This is the left x of every button and the base for the icon offsets. Start adjusts it once
	/// for the locale width.
	/// </summary>
	private int alignCenter = 155;
}
