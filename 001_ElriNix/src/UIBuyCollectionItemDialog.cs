/*
 * Shows a dialog for getting one collection item, or one item-for-charge, either for gold or by
 * asking Facebook friends for clicks. In gift mode it offers instead to grant a friend's wish for
 * that item. setParams or setItemForChargeId must run before Start: they set the cost, name, title
 * and texture name, and Start uses these to load the collection sheet and the item picture before
 * Construct. DialogInit lays out the framed picture and, while the item is not owned, a gold
 * button and a Facebook button, whose callbacks do the work. Update keeps the Facebook icon in
 * step with the login state.
 */
using UnityEngine;
using System.Collections;

public class UIBuyCollectionItemDialog : UIDialog {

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
	
	
	private UISprite fbIconIconVisible;
	private UISprite fbIconIconGrey;
	
	
	private int dlgWidth = 550;
	private int dlgHeight = 380;
	
	private void Start()
	{
		// The first toolkit with no config name is given the sheet "CollectionsSheet" plus
		// collectId/5. Integer division means collections 0–4 share sheet 0 and 5–9 share sheet 1.
		// The loop stops after that first toolkit.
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
		// Only the OK button is offered; the NO button is turned off.
		isOK = true;
		isNO = false;
		BasicStart();
		
		panel = UILoadTexture("GUI/panels/oo01o");
		CollectionPanelFonTex = UILoadTexture("GUI/panels/resfon");
		// collectionsTex_Name comes from one of the setters, so a setter must run before Start.
		collectionsTex = UILoadTexture(collectionsTex_Name);		
		
		Construct();
	}												
	
	/// <summary>
	/// The list must hold an int collection index, an int item index and a bool gift flag, or the
	/// casts throw. Constant and text keys use 1-based indices: collectId 0 with itemId 2 reads
	/// "itemCost1_3".
	/// </summary>
	public void setParams(ArrayList t){
		Debug.Log("UIBuyCollectionItemDialog.setParams");
		collectId=(int)t[0];
		itemId=(int)t[1];
		isGifft=(bool)t[2];
		
		cost=(int)Core.getConstant("itemCost"+(collectId+1)+"_"+(itemId+1));
		itemName=_("itemName"+(collectId+1)+"_"+(itemId+1));
		
		// Ownership is looked up only in gift mode. Otherwise isExist keeps its current value.
		if (isGifft) {
			isExist=DataServerCS.isCollectionItemExist(collectId+1,itemId);
			title=_("doYouWantGiveWishTitle");
		} else {
			title=itemName;
		}
		
		// The texture name uses the 0-based collection and the 1-based item after "_0", so 0 and 2
		// give "colekcii0_03".
		collectionsTex_Name="colekcii"+collectId+"_0"+(itemId+1);
	}
	
	/// <summary>
	/// Overrides the name, title, cost and texture name with item-for-charge constants. collectId
	/// and itemId keep their values, and they still feed the gold reason code in the gold button.
	/// </summary>
	public void setItemForChargeId(int id)
	{
		isItemForCharge = true;
		idItemForCharge = id;
		
		itemName = _("itemForChargeName" + idItemForCharge);
		title = itemName;
		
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
		// When the item is already owned, the gift message is moved down 20 px.
		if(isExist)
			v = 20;
		
		if(isGifft){
			GUILabel(new Rect(230,80+v,190,100), string.Format(_("doYouWantGiveWishMsg"),itemName,(itable["name"].ToString())));
		} 
		
		else {
			GUILabel(new Rect(240,80,270,50),string.Format(_("buyCollectionItem"),itemName));
			GUILabel(new Rect(240,210,270,50),_("clicksCollectionItem"));
		}
		
		float picScale = 1.8f;		
		// The frame is 1.8 times the panel texture size and is centred near (145, 195).
		CollectionPanelRect = new Rect(140 - (panel.width*picScale)/2f+5, 160 - panel.height*picScale/2f+35, panel.width * picScale, panel.height * picScale);				
		float CollectionILP_x = CollectionPanelRect.x + CollectionPanelRect.width/2f;
		float CollectionILP_y = CollectionPanelRect.y + CollectionPanelRect.height/2f;
		
		float relation = 1.0f;
		// The picture is scaled so its longer side fits the frame height minus 40, keeping its
		// aspect ratio. With a frame 200 high, a 100×80 texture gets relation 1.6 and is drawn at
		// 160×128, centred.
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
		
		// Draw order matters: the background is drawn inset by 8 px, then the item picture, then
		// the frame on top.
		GUIDrawTexture(new Rect(CollectionPanelRect.x+8, CollectionPanelRect.y+8, CollectionPanelRect.width-16, CollectionPanelRect.height-16), CollectionPanelFonTex);
		GUIDrawTexture( resRect, collectionsTex, -3);
		GUIDrawTexture(CollectionPanelRect, panel);
		
		
		UITextStyle buttonStyle = new UITextStyle(UIDialog.buttonStyle);
		UITextStyle buttonStyle2 = new UITextStyle(UIDialog.buttonStyle);
		buttonStyle2.alignment = TextAnchor.MiddleCenter;

	
		
		// The buttons exist only while the item is not owned, so an owned gift item shows just the
		// message and OK.
		if(!isExist){		
		
			int btnYOffset = -65;
			UIZoomButton btnGold = (UIZoomButton)GUIButton(new Rect(250,140,270,50),btnGold1,
			                                               () => {			
				// The item-for-charge path records the item and closes only when the gold charge
				// succeeds. It returns in either case, so the collection logic is skipped.
				if (isItemForCharge)
				{
					if (Core.addGold(-cost, 1500 + 10 * (collectId + 1) + itemId + 1)) 
					{					
						DataServerCS.addItemForChargeCollection(idItemForCharge);
						OnOkBtnClicked();
					}
					return;
				}
				
				// In normal mode, a successful charge adds the item and marks it as owned.
				if (!isExist) 
				{					
					if (Core.addGold(-cost, 1500 + 10 * (collectId + 1) + itemId + 1)) 
					{
						DataServerCS.addCollectionItem(collectId + 1, itemId);
						isExist = true;
					}
				}
				
				// In gift mode with the item owned, the coroutine runs on MenuPanel.Instance. It
				// sends the gift message with the wish id, deletes that wish and removes the item
				// from the collection.
				if (isGifft&&isExist) 
				{					
					Hashtable userTable = (Hashtable)Core.getUserInfo()["user"];
					MenuPanel.Instance.StartCoroutine(DataServerCS.sendMessageToFriend((string)userTable["userid"].ToString(), "giftCillectionItem",  WishInfo.getWishIDForCollection(collectId, itemId).ToString()));
					DataServerCS.deleteFriendWish(WishInfo.getWishIDForCollection(collectId, itemId));
					DataServerCS.deleteCollectionItem(collectId+1,itemId);
				}
				
				// The dialog closes even when the gold charge failed.
				OnOkBtnClicked();
			});
			
			// The price label is the cost scaled by Core.deflatio.
			GUILabel(new Rect(425,150,90,30),((int)(cost*Core.deflatio)).ToString(),buttonStyle);
			GUILabel(new Rect(250,140,270,50),_("buy"),buttonStyle);				
			GUIDrawTexture(new Rect(480,150,coinsGold.width*0.8f,coinsGold.height*0.8f),coinsGold);
			
			UIZoomButton btnSilver = (UIZoomButton)GUIButton(new Rect(250, 265, 270, 50), btnSilver1,
			                                                 () => {
				// When logged in, the callback posts a Facebook request whose JSON carries the
				// wish id and a click count of "5". It records the wish with zero responses and
				// refreshes dialog 568 if that dialog is on the stack. When not logged in, it
				// checks the connection, then either connects to Facebook with a sharing bonus
				// code or shows a no-internet dialog.
				if (IsLoggedOnFacebook()) 
				{
					Hashtable ht = new Hashtable();
					int id = 0;
					if (isItemForCharge)
					{
						id = WishInfo.getWishIDForCharge(idItemForCharge);
					}
					else
					{
						id = WishInfo.getWishIDForCollection(collectId, itemId);
					}
					ht["itemid"] = id.ToString();
					ht["cnt_clicks"] = "5";
					string msg = JSON.JsonEncode(ht);
					PostNotificationFacebook("Help to click " + itemName,msg,"sdfdg");
					Hashtable ht2 = new Hashtable();
					ht2["type"] = id;
					ht2["numresponded"] = 0;
					DataServerCS.addWish(ht2);
					DialogBase d = DialogController.GetDialogInStackById(568);
					if(d !=null)
					{
						d.ForceUpdate();
					}
				}
				else
				{
					Core.internetConnection();
					if (Core.isInternetConnection)
						ConnectFacebook(MainSocialController.GetBonusCodeForSharing());
					else
						DialogController.ShowSpecialContractInfoDialog(Initializer.Localize("noInternetMsg"), "deta4ca03", Initializer.Localize("noInternetTitle"));
				}
			});
			GUILabel(new Rect(250,265,270,50),_("byClicks"),buttonStyle);
			// Both icons share one rect, and only one of them is shown at a time.
			fbIconIconVisible = GUIDrawTexture(new Rect(250, 265 - 2, 50, 50), UIDialog.FbBtn);
			fbIconIconGrey = GUIDrawTexture(new Rect(250, 265 - 2, 50, 50), UIDialog.FbBtn_gray);
			if (IsLoggedOnFacebook()) 
			{
				fbIconIconGrey.hidden = true;
			} 
			else 
			{
				fbIconIconVisible.hidden = true;
			}
		}
	}
	
	public override void Update()
	{
		// The icons are null until the buttons are built, so an owned item skips this check.
		if (fbIconIconGrey != null && fbIconIconVisible != null)
		{
			if (IsLoggedOnFacebook()) 
			{
				fbIconIconGrey.hidden = true;
				fbIconIconVisible.hidden = false;
			} 
			else 
			{
				fbIconIconGrey.hidden = false;
				fbIconIconVisible.hidden = true;
			}
		}
		base.Update();
    }
}
