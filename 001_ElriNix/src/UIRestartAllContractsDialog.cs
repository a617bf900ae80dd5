/*
 * Confirmation dialog that restarts work at every station in AllStationsInfo.fabrics for a fixed
 * gold price. Start loads the shopkeeper picture, registers SellBtn, sets the price to 3 and
 * builds the dialog. DialogInit lays out the picture, the question and the price. Both SellBtn and
 * OK lead to SellBtnOnMouseClicked, which acts only after addGold accepts the deduction.
 */
using UnityEngine;

public class UIRestartAllContractsDialog : UIDialog
{
	public int coins;

	public string Text;

	public UITexture SellPic;

	public Vector2 SellPicCoords;

	private Rect btnRect;

	private int dlgWidth = 513;

	private int dlgHeight = 320;

	private void Start()
	{
		LoadTextures();
		SellPic = UILoadTexture("GUI/shopkeeper/shopkeeper");
		width = dlgWidth;
		height = dlgHeight;
		typeDialog = 21;
		BasicStart();
		btnRect = new Rect((right - left) / 1.2f - (float)btnGold1.width, bottom - (rect.height / 2f - (float)btnGold1.height * 1.6f), btnGold1.width, btnGold1.height);
		AddButton("SellBtn", btnRect);
		title = _("restartAllContractsTitle");
		Text = _("restartAllContractsQuestion");
		coins = 3;
		Construct();
	}

	public void SellBtnOnMouseClicked()
	{
		// A failed deduction leaves the dialog open and restarts nothing.
		if (Core.addGold(-coins, 2402))
		{
			Deactivate();
			// ToArray copies the list first, so the loop keeps working if the list changes while
			// RestartLastRes runs.
			Station[] fabrics = (Station[])AllStationsInfo.fabrics.ToArray(typeof(Station));
			foreach (Station station in fabrics)
			{
				station.RestartLastRes();
			}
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
		// The text box is 30% wider than the picture and as tall as it.
		Rect rect = new Rect(SellPicCoords.x + (float)SellPic.width + 50f, SellPicCoords.y - 35f, (float)SellPic.width * 1.3f, SellPic.height);
		Rect rect2 = new Rect((float)dlgWidth / 2.22f + 135.29411f - (float)coinsGold.width / 3f, rect.yMax / 1.2f - (float)(int)(float)coinsGold.height, coinsGold.width, coinsGold.height);
		DrawWindowCenter(backWnd, new Rect((float)dlgWidth / 2.32f, SellPicCoords.y + 24f, 270.58823f, 210f), 8f, 8f, 8f, 8f, new Rect(8f, 8f, 16f, 16f));
		DrawWindowBorder(backWnd, new Rect((float)dlgWidth / 2.32f, SellPicCoords.y + 24f, 270.58823f, 210f), 8f, 8f, 8f, 8f);
		// The picture is drawn at 95% size with its bottom near the dialog's bottom edge: y =
		// dlgHeight − 0.95 × height. For a 300 px picture, that gives 320 − 285 = 35.
		GUIDrawTexture(new Rect(SellPicCoords.x - this.rect.xMin + 20f, (float)dlgHeight - (float)(int)((float)SellPic.height * 0.95f), (float)(int)((float)SellPic.width * 0.95f), (float)(int)((float)SellPic.height * 0.95f)), SellPic);
		GUILabel(rect, Text);
		GUIDrawTexture(rect2, coinsGold);
		Rect position = new Rect(rect2.xMin - rect2.width - 1f, rect2.yMin, rect2.width, rect2.height);
		// The shown price is coins × Core.deflatio, truncated, while the charge uses coins as it
		// is.
		GUILabel(position, ((int)((float)coins * Core.deflatio)).ToString());
	}

	public override void OnOkBtnClicked()
	{
		SoundManagerController.PlaySound(SoundType.onClick);
		SellBtnOnMouseClicked();
	}

	public override void Activate()
	{
		onActivated();
	}

	public override void Deactivate()
	{
		onDeactivated();
	}
}
