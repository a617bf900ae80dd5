/*
 * Shows a compact variant of the collection-item dialog with no buttons of its own. The purchase
 * or the gift happens when OK is pressed. The setters and Start follow the same order: setParams
 * or setItemForChargeId fills the cost, name, title and texture name, and Start then loads the
 * sheet and the pictures before Construct. In normal mode the title is the generic buy title
 * rather than the item name.
 */
using UnityEngine;
using System.Collections;

public class UIBuyCollectionItemFriendDialog : UIDialog {
	
	private int collectId;
	private int itemId;
	private int cost;
	private string itemName;
	private UITexture CollectionPanelFonTex;
	private UITexture panel;
	private Rect resRectInTex;
	private Rect resRect;
	private Rect CollectionPanelRect;
	private UITexture collectionsTex;
	private string collectionsTex_Name;
	
	private bool isExist;
	private bool isGifft;
	
	private bool isItemForCharge;
	private int idItemForCharge;
	
	private int dlgWidth = 450;
	private int dlgHeight = 310;

	
	private void Start()
	{
		// As in the larger dialog, the first toolkit without a config gets sheet collectId/5, so
		// collection 7 uses sheet 1.
		foreach(UIToolkit tk in toolkits)
		{
			if(string.IsNullOrEmpty(tk.texturePackerConfigName))
			{
				tk.texturePackerConfigName = "CollectionsSheet" + (collectId/5);			
				tk.loadTextureAndPrepareForUse();
				break;
			}
		}
		LoadTextures();
		height = dlgHeight;
		width = dlgWidth;
		typeDialog=102;			
		BasicStart();
		
		panel = UILoadTexture("GUI/panels/oo01o");
		CollectionPanelFonTex = UILoadTexture("GUI/panels/resfon");
		collectionsTex = UILoadTexture(collectionsTex_Name);		
		
		Construct();
	}												
	
	public void setParams(ArrayList t){
		Debug.Log("UIBuyCollectionItemDialog.setParams");
		collectId=(int)t[0];
		itemId=(int)t[1];
		isGifft=(bool)t[2];
		
		cost=(int)Core.getConstant("itemCost"+(collectId+1)+"_"+(itemId+1));
		itemName=_("itemName"+(collectId+1)+"_"+(itemId+1));
		
		// Ownership is looked up only for gifts. Otherwise isExist keeps its current value.
		if (isGifft) {
			isExist=DataServerCS.isCollectionItemExist(collectId+1,itemId);
			title=_("doYouWantGiveWishTitle");
		} else {
			title=_("buyCollectionItemTitle");
		}
		
		// The texture name is built from the 0-based collection and the 1-based item, for example
		// "colekcii0_03".
		collectionsTex_Name="colekcii"+collectId+"_0"+(itemId+1);
	}
	
	/// <summary>
	/// Sets the generic title and reads the name, cost and texture from item-for-charge constants.
	/// collectId and itemId are left unchanged.
	/// </summary>
	public void setItemForChargeId(int id)
	{
		isItemForCharge = true;
		idItemForCharge = id;
		
		title = _("buyCollectionItemTitle");
		itemName = _("itemForChargeName" + idItemForCharge);
		
		cost=(int)Core.getConstant("itemForChargeCost"+idItemForCharge);
		collectionsTex_Name = Core.getStrConstant("itemTextureName" + idItemForCharge.ToString()).ToString();
	}
	public override void DialogPreInit(int wnd)
	{
		TopDialogRealrect = new Rect((1024 - dlgWidth)/2-left,10,dlgWidth-2,dlgHeight-4);
		DrawWindowCenter(TopDialogRealrect);
		DrawWindowBorder(TopDialogRealrect);		
	}
	
	public override void DialogInit(int wnd)
	{
		DrawWindowCenter(backWnd, new Rect(50, 55, dlgWidth-70,dlgHeight-100),8, 8, 8, 8, new Rect(8, 8, 16-1, 16-1), false);
		DrawWindowBorder(backWnd, new Rect(50, 55, dlgWidth-70, dlgHeight-100), 8, 8, 8, 8);		
		
		Hashtable itable = (Hashtable)Core.getUserInfo()["user"];
		int v = 0;
		// When the item is already owned, the gift text is moved down 20 px.
		if(isExist)
			v = 20;
		if(isGifft){
			GUILabel(new Rect(230,80+v,190,100), string.Format(_("doYouWantGiveWishMsg"),itemName,(itable["name"].ToString())));
		} 
		
		else {
			GUILabel(new Rect(240,80,170,100),string.Format(_("buyCollectionItem"),itemName));
		}
		
		float picScale = 1.8f;		
		// The frame is scaled 1.8 times and centred on (140, 160), without the offset used by the
		// larger dialog.
		CollectionPanelRect = new Rect(140 - (panel.width*picScale)/2f, 160 - panel.height*picScale/2f, panel.width * picScale, panel.height * picScale);				
		float CollectionILP_x = CollectionPanelRect.x + CollectionPanelRect.width/2f;
		float CollectionILP_y = CollectionPanelRect.y + CollectionPanelRect.height/2f;
		
		float relation = 1.0f;
		// The longer side of the picture fits the frame height minus 40, keeping the aspect ratio.
		if(collectionsTex.width > collectionsTex.height)
		{
			relation = (CollectionPanelRect.height-40) / collectionsTex.width ;
		}else
		{			
			relation = (CollectionPanelRect.height-40) / collectionsTex.height ;
		}
		
		float CollectionResWidth = collectionsTex.width * relation;
		float CollectionResHeight = collectionsTex.height * relation;
		
		resRect = new Rect(CollectionILP_x - (CollectionResWidth)/2f, CollectionILP_y - (CollectionResHeight)/2f, CollectionResWidth, CollectionResHeight);
		
		GUIDrawTexture(new Rect(CollectionPanelRect.x+8, CollectionPanelRect.y+8, CollectionPanelRect.width-16, CollectionPanelRect.height-16), CollectionPanelFonTex);
		GUIDrawTexture( resRect, collectionsTex, -3);
		GUIDrawTexture(CollectionPanelRect, panel);

		// The deflated gold price is shown only while the item is not owned.
		if(!isExist){		
			
			GUILabel(new Rect(260,215,90,30),((int)(cost*Core.deflatio)).ToString());
			GUIDrawTexture(new Rect(330,215,coinsGold.width*0.8f,coinsGold.height*0.8f),coinsGold);
		}

	}
	
	public override void OnOkBtnClicked()
	{
		// For item-for-charge, the dialog closes only when gold is charged. The reason code is
		// 1500 + 10 × (collectId + 1) + itemId + 1, which gives 1511 when both are 0.
		if (isItemForCharge)
		{
			if (Core.addGold(-cost, 1500 + 10 * (collectId + 1) + itemId + 1)) 
			{					
				DataServerCS.addItemForChargeCollection(idItemForCharge);
				base.OnOkBtnClicked();
			}
			return;
		}
		
		// A successful charge adds the item and marks it as owned, which lets the gift branch
		// below run.
		if (!isExist) 
		{					
			if (Core.addGold(-cost, 1500 + 10 * (collectId + 1) + itemId + 1)) 
			{
				DataServerCS.addCollectionItem(collectId + 1, itemId);
				isExist = true;
			}
		}
		
		// A gift sends a message with the wish id, deletes that wish and removes the item from the
		// collection.
		if (isGifft&&isExist) 
		{					
			Hashtable itable = (Hashtable)Core.getUserInfo()["user"];
			MenuPanel.Instance.StartCoroutine(DataServerCS.sendMessageToFriend((string)itable["userid"].ToString(), "giftCillectionItem",  WishInfo.getWishIDForCollection(collectId, itemId).ToString()));
			DataServerCS.deleteFriendWish(WishInfo.getWishIDForCollection(collectId, itemId));
			DataServerCS.deleteCollectionItem(collectId+1,itemId);
		}
		// This point is reached, and the dialog closes, even when the gold charge above failed.
		base.OnOkBtnClicked();
	}
}
