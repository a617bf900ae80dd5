/*
 * Shows a detail panel for one inventory item: its picture, name and description text. Start loads
 * one texture per item kind, sets the dialog type and size, then calls BasicStart and Construct.
 * setInventoryID stores the id and sets the description, the name and the window title. DialogInit
 * picks the picture for that id and draws it beside the text box.
 */
using System;
using UnityEngine;

using Object=UnityEngine.Object;

public class UIInventoryInfoDialog : UIDialog
{
    #region Local Variables
    private Rect GirlRect;
    private string inventoryName;

    private UITexture dieselTex;
    private UITexture ballastTex;
    private UITexture dinamiteTex;
    private UITexture heliumTex;
    private UITexture metallTex;
    private UITexture rockTex;
    private UITexture woodTex;
    private UITexture inventoryTex;

    /// <summary>
    /// Read by DialogInit to choose the picture; 0 and unknown ids use the diesel texture.
    /// </summary>
    private int inventoryId = 0;

    private Rect resRectInTex;
    private Rect resRect;
    private Rect CollectionPanelRect;
    private int collectionId;
    private string inventoryInfoStr = string.Empty;
    #endregion

    #region Sizes

    private int dlgWidth    = 560;
    private int dlgHeight   = 239;
    #endregion

    // Use this for initialization
    void Start()
    {	
        base.LoadTextures();
		
        dieselTex = UILoadTexture("diesel_on.png");
        ballastTex = UILoadTexture("balast_on.png");
        dinamiteTex = UILoadTexture("diesel_on.png");
        heliumTex = UILoadTexture("Helium_on.png");
        metallTex = UILoadTexture("diesel_on.png");
        rockTex = UILoadTexture("diesel_on.png");
        woodTex = UILoadTexture("diesel_on.png");
	
        typeDialog = DialogTypes.INVENTORY_INFO_PANEL;

        width = dlgWidth;
        height = dlgHeight;
        this.BasicStart();

        this.Construct();
    }

    private void setInventoryID(int id)
    {
        inventoryId = id;
        inventoryInfoStr = "BUGA BUGA BUGA BUGA BUGA BUGA BUGA BUGA BUGA BUGA BUGA BUGA BUGA BUGA BUGA BUGA BUGA BUGA BUGA BUGA BUGA BUGA BUGA BUGA ";
        inventoryName = "MY NAMA";
        title = inventoryName;
    }

    #region Draw

    public override void DialogPreInit(int wnd)
    {
        // Centered as (1024-560)/2 = 232 less the left offset, with the frame 8 taller than the
        // content height.
        TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, 10, dlgWidth-2 , dlgHeight +8);
        DrawWindowCenter(TopDialogRealrect);
        DrawWindowBorder(TopDialogRealrect);
    }

    public override void DialogInit(int wnd)
    {
        DrawWindowCenter(backWnd, new Rect(170, 60, 380, 160), 8, 8, 8, 8, new Rect(8, 8, 16, 16));
        DrawWindowBorder(backWnd, new Rect(170, 60, 380, 160), 8, 8, 8, 8);
		// Ids 1–7 map to the seven loaded textures in the order they were loaded.
		switch (inventoryId)
        {
            case 1:
                inventoryTex = dieselTex;
                break;
            case 2:
                inventoryTex = ballastTex;
                break;
            case 3:
                inventoryTex = dinamiteTex;
                break;
            case 4:
                inventoryTex = heliumTex;
                break;
            case 5:
                inventoryTex = metallTex;
                break;
            case 6:
                inventoryTex = rockTex;
                break;
            case 7:
                inventoryTex = woodTex; 
                break;
            default:  
                inventoryTex = dieselTex; 
                break;			
				}
		// The picture is drawn at its own texture size at (50,50), left of the text box that
		// starts at x 170.
		GUIDrawTexture(new Rect(50, 50, inventoryTex.width, inventoryTex.height), inventoryTex);
        GUILabel(new Rect(170, 75, 380, 150), inventoryInfoStr);
    }

	/// <summary>
	/// OK adds nothing beyond the base dialog's handling.
	/// </summary>
	public override void OnOkBtnClicked()
    {
        base.OnOkBtnClicked();
    }
	
    #endregion
}
