/*
 * Offers to sell the goods of every station for a gold price that callers put into coins before
 * showing the dialog. The sell button and the OK button lead to the same handler. That handler
 * charges the price, and only if the charge succeeds does it close the dialog and call
 * sellAllResInCity on each station in AllStationsInfo.citys.
 */
using UnityEngine;

public class SellAllGoodsDialog : Dialog
{
	#region Variables

	private int dlgWidth = 513;
	private int dlgHeight = 320;
	private Rect btnRect;

	/// <summary>
	/// Price charged by SellBtnOnMouseClicked and shown next to the coin icon; it must be set
	/// before display.
	/// </summary>
	public int coins;
	public string Text;
	public Texture SellPic;

	public Vector2 SellPicCoords;

	#endregion

	#region Functions

	private void Awake()
	{
		LoadTextures();

		width = dlgWidth;
		height = dlgHeight;
		typeDialog = 21;

		BasicStart();

		// x = (right - left) / 1.2 - width puts the button's right edge at five sixths of the
		// span; e.g. a 500 span gives a right edge near 416.7.
		btnRect = new Rect((right - left) / 1.2f - btnGold1.width, bottom - (rect.height / 2 - btnGold1.height * 1.6f), btnGold1.width, btnGold1.height);
		AddButton("SellBtn", btnRect);

		title = _("sellAllGoodsTitle");
		Text = _("sellAllGoodsQuestion");
	}//Awake()

	public void SellBtnOnMouseEnter()
	{
		TransformBtnRect(ref btnRect, true);
	}

	public void SellBtnOnMouseOut()
	{
		TransformBtnRect(ref btnRect, false);
	}

	public void SellBtnOnMouseClicked()
	{
		// coins is negated because addGold takes a change; on failure the dialog stays open and no
		// station is sold.
		if (Core.addGold(-coins, true))
		{
			Deactivate();

			foreach (Station city in AllStationsInfo.citys)
			{
				city.sellAllResInCity();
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
		GUIStyle btnGoldStyle = new GUIStyle();
		btnGoldStyle.normal.background = (Texture2D)btnGold1;
		btnGoldStyle.normal.textColor = labelColor;
		btnGoldStyle.hover.background = (Texture2D)btnGold2;
		btnGoldStyle.hover.textColor = labelColor;
		btnGoldStyle.alignment = TextAnchor.MiddleCenter;
		// The question text starts 50 units right of the picture and 35 units above its anchor,
		// and is 1.3 times the picture's width.
		Rect labelPos = new Rect(SellPicCoords.x + SellPic.width + 50f, SellPicCoords.y - 35f, SellPic.width * 1.3f, SellPic.height);
		Rect coinsPos = new Rect((dlgWidth / 2.22f) + 135.29411f - coinsGold.width / 3f, labelPos.yMax/1.2f - coinsGold.height, coinsGold.width, coinsGold.height);


		DrawWindowCenter(backWnd,
			new Rect(dlgWidth / 2.320f, SellPicCoords.y + 24, 270.58823f, 210f), 8f, 8f, 8f, 8f,
			new Rect(8f, 8f, 16f, 16f));

		DrawWindowBorder(backWnd,
		                 new Rect(dlgWidth / 2.320f, SellPicCoords.y + 24, 270.58823f, 210f), 8f, 8f, 8f, 8f);

		// The picture is scaled to 95% and its bottom sits at dlgHeight.
		GUI.DrawTexture(new Rect(SellPicCoords.x - rect.xMin+20,dlgHeight -SellPic.height * 0.95f,SellPic.width * 0.95f, SellPic.height * 0.95f), SellPic);
		GUI.Label(labelPos, Text);
		GUI.DrawTexture(coinsPos, coinsGold);

		// The price text sits just left of the coin icon, one unit apart and the same size.
		Rect coinsLabelRect = new Rect(coinsPos.xMin - coinsPos.width - 1f, coinsPos.yMin, coinsPos.width, coinsPos.height);

		GUI.Label(coinsLabelRect, coins.ToString());
	}
    /// <summary>
    /// OK runs the same paid sell path as the sell button.
    /// </summary>
    public override void OnOkBtnClicked()
    {
        this.SellBtnOnMouseClicked();
    }

	#endregion
}// class SellAllGoodsDialog
