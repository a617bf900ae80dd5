/*
 * Shows one collection's final item (index 6) with its info text. In info mode, OK only closes the
 * dialog. In buying mode, set by itsBuying, OK uses the collection. setCollectionID and itsBuying
 * set the fields that Start reads, so they have to be called before it. Start then loads the
 * sprite sheet and textures, and DialogInit draws the contents each time it is called.
 */
using UnityEngine;

public class UICollectionInfoDialog : UIDialog
{
	private int dlgWidth = 560;

	private int dlgHeight = 339;

	private Rect GirlRect;

	private string collectionInfoStr = string.Empty;

	private bool itsBuyng;

	private string itemName;

	private UITexture CollectionPanelFonTex;

	private UITexture panel;

	private UITexture collectionsTex;

	private Rect resRectInTex;

	private Rect resRect;

	private Rect CollectionPanelRect;

	private int collectionId;

	private void Start()
	{
		foreach (UIToolkit toolkit in toolkits)
		{
			if (string.IsNullOrEmpty(toolkit.texturePackerConfigName))
			{
				// Five collections share a sheet, so collectionId 4 uses "CollectionsSheet0" and
				// collectionId 5 uses "CollectionsSheet1".
				toolkit.texturePackerConfigName = "CollectionsSheet" + (collectionId / 5).ToString();
				toolkit.loadTextureAndPrepareForUse();
				break;
			}
		}
		LoadTextures();
		typeDialog = 87;
		width = dlgWidth;
		height = dlgHeight;
		BasicStart();
		// This copies buying mode into isNO, which itsBuying also sets.
		isNO = itsBuyng;
		// The item index is fixed at 6. For collectionId 4 this gives "itemName5_6", and below it
		// the texture "colekcii4_06".
		itemName = _("itemName" + (collectionId + 1) + "_6");
		panel = UILoadTexture("GUI/panels/oo01o");
		CollectionPanelFonTex = UILoadTexture("GUI/panels/resfon");
		collectionsTex = UILoadTexture("colekcii" + collectionId + "_06");
		Construct();
	}

	private void setCollectionID(int id)
	{
		// Either call order gives the buying title. If itsBuying runs first, this skips "Info". If
		// it runs second, it overwrites "Info".
		if (!itsBuyng)
		{
			title = _("Info");
		}
		collectionId = id;
		collectionInfoStr = _("collectionInfo_" + (id + 1));
	}

	private void itsBuying()
	{
		title = _("useCollection");
		itsBuyng = true;
		isNO = true;
	}

	public override void DialogPreInit(int wnd)
	{
		TopDialogRealrect = new Rect((float)(1024 - dlgWidth) / 2f - left, 10f, dlgWidth - 2, dlgHeight + 8);
		DrawWindowCenter(TopDialogRealrect);
		DrawWindowBorder(TopDialogRealrect);
	}

	public override void DialogInit(int wnd)
	{
		DrawWindowCenter(UIDialog.backWnd, new Rect(250f, 60f, 300f, 260.4f), 8f, 8f, 8f, 8f, new Rect(8f, 8f, 16f, 16f));
		DrawWindowBorder(UIDialog.backWnd, new Rect(250f, 60f, 300f, 260.4f), 8f, 8f, 8f, 8f);
		if (itsBuyng)
		{
			// In buying mode the item name is put into the localized "useCollectionItem" format
			// string instead of being shown alone.
			GUILabel(new Rect(280f, 80f, 250f, 100f), string.Format(_("useCollectionItem"), itemName));
		}
		else
		{
			GUILabel(new Rect(280f, 80f, 250f, 100f), itemName);
		}
		float num = 1.4f;
		// This uses the same layout as the gift dialog: the item at scale 1.4 and the frame at
		// scale 1.8, both centred on (140, 185).
		resRect = new Rect(140f - (float)collectionsTex.width * num / 2f, 185f - (float)collectionsTex.height * num / 2f, (float)collectionsTex.width * num, (float)collectionsTex.height * num);
		float num2 = 1.8f;
		CollectionPanelRect = new Rect(140f - (float)panel.width * num2 / 2f, 185f - (float)panel.height * num2 / 2f, (float)panel.width * num2, (float)panel.height * num2);
		GUIDrawTexture(new Rect(CollectionPanelRect.x + 8f, CollectionPanelRect.y + 8f, CollectionPanelRect.width - 16f, CollectionPanelRect.height - 16f), CollectionPanelFonTex, -1);
		GUIDrawTexture(CollectionPanelRect, panel, -2);
		GUIDrawTexture(resRect, collectionsTex, -3);
		GUILabel(new Rect(250f, 120f, 300f, 250f), collectionInfoStr);
	}

	public override void OnOkBtnClicked()
	{
		// In info mode OK acts as No, and nothing is sent to the server.
		if (!itsBuyng)
		{
			OnNoBtnClicked();
			return;
		}
		MenuPanel.Instance.SetCollectExclamation(collectionId);
		// Only collection 3 is also marked as used on Train.
		if (collectionId == 3)
		{
			Train.SetCollectionUsed(collectionId);
		}
		// The server receives a 1-based collection number.
		DataServerCS.useCollection(collectionId + 1);
		base.OnOkBtnClicked();
	}
}
