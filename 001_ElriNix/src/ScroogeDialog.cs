/*
 * Asks the player to hire a treasurer for one station at a fixed gold price, which is read from
 * the SCROOGE_COST constant when the dialog wakes. setParam must supply the station before OK is
 * pressed. A successful payment through Core.addGold stamps the hire time, sells the station's
 * resources, saves it, and notifies the task and collection systems and any open city dialog.
 */
using System;
using System.Collections;
using UnityEngine;

public class ScroogeDialog : Dialog
{
	#region Variables

	private int dlgWidth = 513;
	private int dlgHeight = 320;

	public Texture scrooge;
	private string mCoinsValue;
	Station city;

	public Vector2 SellPicCoords;

	#endregion

	#region Functions

	private void Awake()
	{
		LoadTextures();

		height = dlgHeight;
		width = dlgWidth;
		typeDialog = 20;

		BasicStart();
		title = _("addScrooge");

		GetInfo();
	}// Awake()

	public void setParam(ArrayList param)
	{
		// The first element of the list must be a Station; any other type makes the cast throw.
		this.city = (Station)param[0];
	}// setParam()

	private void GetInfo()
	{
		// The price is kept as text for drawing and is turned back into a number with
		// Convert.ToInt32 when paying.
		mCoinsValue = Core.getConstant("SCROOGE_COST").ToString();
	}// GetInfo()

	public override void DialogPreInit(int wnd)
	{
		TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, 10f, dlgWidth - 2, dlgHeight - 4);

		DrawWindowCenter(TopDialogRealrect);
		DrawWindowBorder(TopDialogRealrect);
	}// DialogPreInit()

	public override void DialogInit(int wnd)
	{
		DrawWindowCenter(backWnd,
				new Rect(dlgWidth / 2.320f, SellPicCoords.y + 24, 270.58823f, 210f), 8f, 8f, 8f, 8f,
				new Rect(8f, 8f, 16f, 16f));

		DrawWindowBorder(backWnd,
		                 new Rect(dlgWidth / 2.320f, SellPicCoords.y + 24, 270.58823f, 210f), 8f, 8f, 8f, 8f);

		// The picture's bottom edge lines up with dlgHeight, so taller textures start higher.
		GUI.DrawTexture(new Rect(SellPicCoords.x - rect.xMin + 20, dlgHeight - scrooge.height,scrooge.width, scrooge.height), scrooge);
		Rect labelPos = new Rect(SellPicCoords.x + scrooge.width + 50f, SellPicCoords.y - 35f, scrooge.width * 1.3f, scrooge.height);
		Rect coinsPos = new Rect((dlgWidth / 2.22f) + 135.29411f - coinsGold.width / 3f, labelPos.yMax/1.2f - coinsGold.height - 10, coinsGold.width, coinsGold.height);

		GUI.Label(labelPos, _("treasurerInfo"));
		GUI.DrawTexture(coinsPos, coinsGold);

		// The price text sits directly left of the coin icon, one unit apart and the same size.
		Rect coinsLabelRect = new Rect(coinsPos.xMin - coinsPos.width - 1f, coinsPos.yMin, coinsPos.width, coinsPos.height);

		GUI.Label(coinsLabelRect, mCoinsValue.ToString());
	}

	public override void OnOkBtnClicked()
	{
		SoundManagerController.PlaySound(SoundType.onClick);

		// addGold receives a negative change; when it returns false nothing below runs and the
		// dialog stays open.
		if (Core.addGold(-Convert.ToInt32(mCoinsValue),true))
		{
			// The hire time is set and the resources sold before saveStationState, so the saved
			// state includes both changes.
			city.treasurer = Core.getTime();
			city.sellAllResInCity();
			Deactivate();
			city.saveStationState();
			CollectionController.TryGetItem(city, new Vector2(Screen.width / 2, Screen.height / 2), 65f, false);
			TaskSignalReceiver.OnScroogeHired();
			// A city dialog found by its clone name is told to refresh, so it shows the new
			// treasurer state.
			GameObject tmpGameObj = GameObject.Find("DialogCity(Clone)");
			if (tmpGameObj != null)
			{
				tmpGameObj.SendMessage("setInfoCity");
			}
		}
	}// OnOkBtnClicked()

	#endregion
}// class ScroogeDialog
