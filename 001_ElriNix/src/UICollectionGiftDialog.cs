/*
 * Shows a confirmation dialog for giving a wished-for item, which is either a collection item or
 * an item for a charged collection. setWishID fills in the item's identity and must run before
 * Start, because Start reads isCharge, colId, itemId and chargeId to pick the sprite sheet, name
 * and texture. DialogPreInit and DialogInit then draw the window. OnOkBtnClicked sends the
 * matching add call to DataServerCS.
 */
using UnityEngine;

public class UICollectionGiftDialog : UIDialog
{
	private int dlgWidth = 560;

	private int dlgHeight = 339;

	private Rect GirlRect;

	private string collectionInfoStr = string.Empty;

	private string itemName;

	private UITexture CollectionPanelFonTex;

	private UITexture panel;

	private UITexture collectionsTex;

	private Rect resRectInTex;

	private Rect resRect;

	private Rect CollectionPanelRect;

	private int colId;

	private int itemId;

	private bool isCharge;

	private int chargeId;

	private void Start()
	{
		// Only the first toolkit with no config name gets a sheet, and the break stops after it.
		// Collections are grouped five per sheet, so colId 7 loads "CollectionsSheet1".
		foreach (UIToolkit toolkit in toolkits)
		{
			if (string.IsNullOrEmpty(toolkit.texturePackerConfigName))
			{
				if (isCharge)
				{
					toolkit.texturePackerConfigName = "itemsForCollectionsSheet";
					toolkit.loadTextureAndPrepareForUse();
				}
				else
				{
					toolkit.texturePackerConfigName = "CollectionsSheet" + (colId / 5).ToString();
					toolkit.loadTextureAndPrepareForUse();
				}
				break;
			}
		}
		LoadTextures();
		typeDialog = 87;
		width = dlgWidth;
		height = dlgHeight;
		BasicStart();
		isNO = false;
		panel = UILoadTexture("GUI/panels/oo01o");
		CollectionPanelFonTex = UILoadTexture("GUI/panels/resfon");
		// If setWishID never ran, isCharge is false and colId and itemId are 0, so the first item
		// of collection 0 is shown.
		if (isCharge)
		{
			itemName = _("itemForChargeName" + chargeId);
			collectionsTex = UILoadTexture(Core.getStrConstant("itemTextureName" + chargeId.ToString()).ToString());
		}
		else
		{
			// The keys are 1-based while the fields are 0-based. With colId 2 and itemId 0 this
			// gives "itemName3_1" and the texture "colekcii2_01".
			itemName = _("itemName" + (colId + 1) + "_" + (itemId + 1));
			collectionsTex = UILoadTexture("colekcii" + colId + "_0" + (itemId + 1));
		}
		Construct();
	}

	private void setWishID(int id)
	{
		title = _("doYouWantGiveWishTitle");
		isCharge = WishInfo.isItemForCharge(id);
		if (isCharge)
		{
			chargeId = WishInfo.getChargeForWish(id);
		}
		else
		{
			colId = WishInfo.getCollectionIdForWish(id);
			itemId = WishInfo.getItemIdForWish(id);
			collectionInfoStr = _("collectionInfo_" + (colId + 1));
		}
	}

	public override void DialogPreInit(int wnd)
	{
		// With dlgWidth 560, x is (1024-560)/2 - left = 232 - left. The rect is 558 wide and 347
		// tall.
		TopDialogRealrect = new Rect((float)(1024 - dlgWidth) / 2f - left, 10f, dlgWidth - 2, dlgHeight + 8);
		DrawWindowCenter(TopDialogRealrect);
		DrawWindowBorder(TopDialogRealrect);
	}

	public override void DialogInit(int wnd)
	{
		DrawWindowCenter(UIDialog.backWnd, new Rect(250f, 60f, 300f, 260.4f), 8f, 8f, 8f, 8f, new Rect(8f, 8f, 16f, 16f));
		DrawWindowBorder(UIDialog.backWnd, new Rect(250f, 60f, 300f, 260.4f), 8f, 8f, 8f, 8f);
		GUILabel(new Rect(280f, 80f, 250f, 100f), itemName);
		float num = 1.4f;
		// Scales the item texture by 1.4 and centres it on (140, 185). The panel below uses the
		// same centre at scale 1.8, so the item sits inside the frame.
		resRect = new Rect(140f - (float)collectionsTex.width * num / 2f, 185f - (float)collectionsTex.height * num / 2f, (float)collectionsTex.width * num, (float)collectionsTex.height * num);
		float num2 = 1.8f;
		CollectionPanelRect = new Rect(140f - (float)panel.width * num2 / 2f, 185f - (float)panel.height * num2 / 2f, (float)panel.width * num2, (float)panel.height * num2);
		// The backdrop is inset 8 px on every side of the frame. Each of the three draws passes a
		// different last argument: -1, -2 and -3.
		GUIDrawTexture(new Rect(CollectionPanelRect.x + 8f, CollectionPanelRect.y + 8f, CollectionPanelRect.width - 16f, CollectionPanelRect.height - 16f), CollectionPanelFonTex, -1);
		GUIDrawTexture(CollectionPanelRect, panel, -2);
		GUIDrawTexture(resRect, collectionsTex, -3);
		GUILabel(new Rect(250f, 120f, 300f, 250f), _("socialGiftByClicks"));
	}

	public override void OnOkBtnClicked()
	{
		if (isCharge)
		{
			DataServerCS.addItemForChargeCollection(chargeId);
		}
		else
		{
			// The collection number is sent 1-based, while itemId is sent as stored.
			DataServerCS.addCollectionItem(colId + 1, itemId);
		}
		base.OnOkBtnClicked();
	}
}
