/*
 * Confirmation dialog that repairs every train for a fixed gold price. Start loads the icon,
 * registers SellBtn, sets the price to 3 and builds the dialog. DialogInit draws the icon, the
 * question and the price beside a gold coin. The SellBtn click and OK both end in
 * SellBtnOnMouseClicked, which closes the dialog and repairs only after addGold accepts the
 * deduction.
 */
using UnityEngine;

public class UIRepairAllTrainsDialog : UIDialog
{
	public int coins;

	public string Text;

	public Texture SellPic;

	public Vector2 SellPicCoords;

	private Rect btnRect;

	private int dlgWidth = 513;

	private int dlgHeight = 320;

	private void Start()
	{
		LoadTextures();
		SellPic = Core.loadTexture("GUI/icons/allTrains");
		width = dlgWidth;
		height = dlgHeight;
		typeDialog = 21;
		BasicStart();
		// The x position puts the button's right edge at the right-left span divided by 1.2. The y
		// position is bottom minus (half the dialog height minus 1.6 button heights).
		btnRect = new Rect((right - left) / 1.2f - (float)btnGold1.width, bottom - (rect.height / 2f - (float)btnGold1.height * 1.6f), btnGold1.width, btnGold1.height);
		AddButton("SellBtn", btnRect);
		title = _("repairAllTrainsTitle");
		Text = _("repairAllTrainsQuestion");
		coins = 3;
		Construct();
	}

	public void SellBtnOnMouseClicked()
	{
		// If the deduction fails, nothing else happens and the dialog stays open.
		if (Core.addGold(-coins, 2402))
		{
			Deactivate();
			SoundManagerController.PlaySound(SoundType.onClick);
			Train.repairAll();
		}
	}

	public override void DialogPreInit(int wnd)
	{
		TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, 10f, dlgWidth - 2, dlgHeight - 4);
		DrawWindowCenter(TopDialogRealrect);
		DrawWindowBorder(TopDialogRealrect);
	}

	public override void DialogInit(int wnd)
	{
		// The text box sits 50 px right of the icon's width. Its height is 85% of dlgHeight,
		// truncated: 320 × 0.85 = 272.
		Rect rect = new Rect(SellPicCoords.x + (float)SellPic.width + 50f, SellPicCoords.y - 35f, (float)SellPic.width * 1.3f, (float)(int)((float)(int)((float)dlgHeight * 0.85f)));
		// The coin's x is 513 / 2.22 ≈ 231.08 plus 135.29, minus a third of the coin width. Its y
		// is the text box bottom divided by 1.2, minus one coin height.
		Rect rect2 = new Rect((float)dlgWidth / 2.22f + 135.29411f - (float)coinsGold.width / 3f, rect.yMax / 1.2f - (float)(int)(float)coinsGold.height, coinsGold.width, coinsGold.height);
		DrawWindowCenter(backWnd, new Rect((float)dlgWidth / 2.32f, SellPicCoords.y + 24f, 270.58823f, 210f), 8f, 8f, 8f, 8f, new Rect(8f, 8f, 16f, 16f));
		DrawWindowBorder(backWnd, new Rect((float)dlgWidth / 2.32f, SellPicCoords.y + 24f, 270.58823f, 210f), 8f, 8f, 8f, 8f);
		GUIDrawTexture(new Rect(SellPicCoords.x + 70f, SellPicCoords.y + 40f, (float)(int)((float)SellPic.width * 0.75f), (float)(int)((float)SellPic.height * 0.75f)), SellPic);
		GUILabel(rect, Text);
		GUIDrawTexture(rect2, coinsGold);
		Rect position = new Rect(rect2.xMin - rect2.width - 1f, rect2.yMin, rect2.width, rect2.height);
		// The label shows coins scaled by Core.deflatio and truncated; for example, 3 × 1.5 shows
		// 4. The deduction above uses the unscaled coins value.
		GUILabel(position, ((int)((float)coins * Core.deflatio)).ToString());
	}

	public override void OnOkBtnClicked()
	{
		SoundManagerController.PlaySound(SoundType.onClick);
		SellBtnOnMouseClicked();
	}

	/// <summary>
	/// Overridden to call onActivated only, and Deactivate likewise calls onDeactivated only.
	/// </summary>
	public override void Activate()
	{
		onActivated();
	}

	public override void Deactivate()
	{
		onDeactivated();
	}
}
