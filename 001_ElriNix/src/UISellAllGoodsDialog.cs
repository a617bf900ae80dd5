/*
 * Asks the player to pay a fixed 3 gold to sell the resources of every city at once. Start sets
 * the size, text and SellBtn rectangle; both that button and OK lead to SellBtnOnMouseClicked. The
 * shown price is the cost times Core.deflatio, truncated.
 */
using UnityEngine;

public class UISellAllGoodsDialog : UIDialog
{
    #region Constants
    #endregion

    private int dlgWidth = 513;
    private int dlgHeight = 320;

    public int coins = 0;
    #region Private data fields

	#endregion
    public string Text;
    public UITexture SellPic;
    public Vector2 SellPicCoords;
    Rect btnRect;
    #region DialogWindowBase implementation

	private void Start()
	{
		LoadTextures();
        SellPic = UILoadTexture("GUI/shopkeeper/shopkeeper");

        width = dlgWidth;
        height = dlgHeight;
        typeDialog = 21;
		BasicStart(); 
        

        btnRect = new Rect(((right - left) / 1.2f) - btnGold1.width, bottom - (rect.height / 2 - btnGold1.height * 1.6f), btnGold1.width, btnGold1.height);
        AddButton("SellBtn", btnRect);
        title = _("sellAllGoodsTitle");
        Text = _("sellAllGoodsQuestion");
        coins = 3;
        Construct();

       
	}


    /// <summary>
    /// Charges coins through Core.addGold and, only on success, closes and calls sellAllResInCity
    /// on each Station in AllStationsInfo.citys; on failure the dialog stays open.
    /// </summary>
    public void SellBtnOnMouseClicked()
    {
        if (Core.addGold(-coins, 2403) == true)
        {
            Deactivate();
            foreach (Station stInfo in AllStationsInfo.citys)
            {
                stInfo.sellAllResInCity();
            }
        }
    }

	public override void DialogPreInit(int wnd)
	{
        TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, 10, dlgWidth - 2, dlgHeight - 4);
		DrawWindowCenter(TopDialogRealrect);
		DrawWindowBorder(TopDialogRealrect);
	}

	/// <summary>
	/// Draw dialog's interior.
	/// </summary>
	public override void DialogInit( int wnd ) 
    {
        Rect rectCent = new Rect(SellPicCoords.x + SellPic.width + 50, SellPicCoords.y - 35, SellPic.width * 1.3f, SellPic.height);

        // The coin icon is placed from the text rectangle, and the price label sits one icon width
        // plus one pixel to its left.
        Rect coinsBox = new Rect((dlgWidth / 2.22f) + 135.29411f - coinsGold.width/3f, (rectCent.yMax / 1.2f) - coinsGold.height, coinsGold.width, coinsGold.height);
        #region Back Plate
        DrawWindowCenter(backWnd, new Rect(dlgWidth / 2.32f, SellPicCoords.y + 24, 270.58823f, 210), 8, 8, 8, 8, new Rect(8, 8, 16, 16), false);
        DrawWindowBorder(backWnd, new Rect(dlgWidth / 2.32f, SellPicCoords.y + 24, 270.58823f, 210), 8, 8, 8, 8);
        #endregion

        GUIDrawTexture(new Rect(SellPicCoords.x - rect.xMin + 20, dlgHeight - SellPic.height * 0.95f, SellPic.width * 0.95f, SellPic.height * 0.95f), SellPic);
        GUILabel(rectCent, Text);

        GUIDrawTexture(coinsBox, coinsGold);
        Rect coinsLabel = new Rect(coinsBox.xMin - coinsBox.width - 1, coinsBox.yMin, coinsBox.width, coinsBox.height);
        GUILabel(coinsLabel, ((int)(coins * Core.deflatio)).ToString());
        
    }
    #endregion

    public override void OnOkBtnClicked()
    {
        SellBtnOnMouseClicked();
    }

      /// <summary>
      /// Activate and Deactivate call only onActivated and onDeactivated, not the UIDialog
      /// versions.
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
