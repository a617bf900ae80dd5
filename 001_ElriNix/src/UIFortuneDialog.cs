/*
 * Offers to buy a "future" for one city for a gold price read from the FUTURE_COST constant.
 * setParam supplies the city, and Start loads the shopkeeper image, reads the price and builds the
 * layout. Paying changes the city's airship_level, saves the city, tries to grant a collection
 * item and refreshes any open city dialog.
 */
using System.Collections;
using UnityEngine;

public class UIFortuneDialog : UIDialog
{
	private string mCoinsValue;

	public UITexture scrooge;

	public Vector2 SellPicCoords;

	private Station city;

	private int dlgWidth = 513;

	private int dlgHeight = 320;

	public UIFortuneDialog()
	{
	}

	private void Start()
	{
		LoadTextures();
		scrooge = UILoadTexture("GUI/shopkeeper/gadalkabuy");
		height = dlgHeight;
		width = dlgWidth;
		typeDialog = 20;
		BasicStart();
		title = _("addFuture");
		GetInfo();
		Construct();
	}

	public void setParam(ArrayList param)
	{
		city = (Station)param[0];
	}

	private void GetInfo()
	{
		// The price is kept as a string and converted with Convert.ToInt32 each time it is shown
		// or paid.
		mCoinsValue = Core.getConstant("FUTURE_COST").ToString();
	}

	public override void DialogPreInit(int wnd)
	{
		TopDialogRealrect = new Rect((float)((1024 - dlgWidth) / 2) - left, 10f, dlgWidth - 2, dlgHeight - 4);
		DrawWindowCenter(TopDialogRealrect);
		DrawWindowBorder(TopDialogRealrect);
	}

	public override void DialogInit(int wnd)
	{
		DrawWindowCenter(UIDialog.backWnd, new Rect((float)dlgWidth / 2.32f, SellPicCoords.y + 24f, 270.58823f, 210f), 8f, 8f, 8f, 8f, new Rect(8f, 8f, 16f, 16f), false);
		DrawWindowBorder(UIDialog.backWnd, new Rect((float)dlgWidth / 2.32f, SellPicCoords.y + 24f, 270.58823f, 210f), 8f, 8f, 8f, 8f);
		GUIDrawTexture(new Rect(SellPicCoords.x - rect.xMin, dlgHeight - scrooge.height - 1, scrooge.width, scrooge.height), scrooge);
		Rect position = new Rect(SellPicCoords.x + (float)scrooge.width + 20f, SellPicCoords.y - 40f, (float)scrooge.width * 1.1f, scrooge.height);
		Rect coinsRect = new Rect((float)dlgWidth / 2.22f + 135.29411f - (float)UIDialog.coinsGold.width / 3f, position.yMax / 1.2f - (float)UIDialog.coinsGold.height + 20f, UIDialog.coinsGold.width, UIDialog.coinsGold.height);
		GUILabel(position, _("fortuneInfo"));
		GUIDrawTexture(coinsRect, UIDialog.coinsGold);
		Rect position2 = new Rect(coinsRect.xMin - coinsRect.width - 1f, coinsRect.yMin, coinsRect.width, coinsRect.height);
		// The shown price is multiplied by Core.deflatio and truncated. For example, 20 with a
		// factor of 1.5 shows 30.
		GUILabel(position2, ((int)((float)System.Convert.ToInt32(mCoinsValue) * Core.deflatio)).ToString());
	}

	public override void OnOkBtnClicked()
	{
		SoundManagerController.PlaySound(SoundType.onClick);
		// addGold reports whether the deduction happened. When it returns false, nothing else runs
		// here and the dialog stays open.
		if (Core.addGold(-System.Convert.ToInt32(mCoinsValue), 1001))
		{
			// Level 1 is raised to 3, and every other level is set to 2.
			if (city.airship_level == 1)
			{
				city.airship_level = 3;
			}
			else
			{
				city.airship_level = 2;
			}
			Deactivate();
			city.saveStationState();
			CollectionController.TryGetItem(this, new Vector2(Screen.width / 2, Screen.height / 2), 65f);
			UICityDialog dialogByType = DialogController.GetDialogByType<UICityDialog>();
			if (dialogByType != null)
			{
				dialogByType.setInfoCity();
			}
		}
	}
}
