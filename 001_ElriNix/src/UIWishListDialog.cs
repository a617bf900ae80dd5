/*
 * Shows up to five wish slots from DataServerCS.getFriendListOfWish in a row of panels. DialogInit
 * draws the frame and calls createWishList, which builds each slot's background, click area, panel
 * and name label and then fills them through updateWishList. Once built, onPopUp refreshes the
 * list. For each wish, updateWishList draws the item, a give button and its name, and it resets
 * the remaining slots to "empty" with a dimmed background. Clicking a slot or its button opens the
 * buy dialog for that wish's collection and item.
 */
using System.Collections;
using UnityEngine;

public class UIWishListDialog : UIDialog
{
  Rect GirlRect;
  
  UITexture CollectionPanelTex;
  UITexture CollectionPanelFonTex;
  UITextStyle nameElementStyle;

  bool wishsCreated = false;

  int dlgWidth  = 710;
  int dlgHeight = 260;

  bool useBigFonts = Screen.width <= 480;

  /// <summary>
  /// Five fixed slots indexed by position; the wish list must hold at most five entries, or
  /// updateWishList indexes past these arrays.
  /// </summary>
  UITextInstance [] itemWishNameArray = new UITextInstance[5];
  UISprite      [] wishItemsSprites   = new UISprite[5];
  UIZoomButton  [] itemButtons = new UIZoomButton[5];
  UITextInstance[] itemWishBtnText = new UITextInstance[5];
  UISprite[] fonSprite = new UISprite[5];

  private void Start()
  {
    LoadTextures();

    typeDialog = 87;

    title = _("wishList");
    
    width  = dlgWidth;
    height = dlgHeight;
    
    CollectionPanelFonTex = UILoadTexture("resfon");
    CollectionPanelTex = UILoadTexture("formboost");

    BasicStart();

    isNO = false;

    Construct();
  }

  public void updateWishList()
  {
    ArrayList friendsObjects = DataServerCS.getFriendListOfWish();
    
    int i = 0;

    for(i = 0; i < friendsObjects.Count; i++)
    {
      // The old item sprite is destroyed first so repeated updates do not stack sprites.
      if(wishItemsSprites[i] != null)
      {
        wishItemsSprites[i].destroy();
      }
      
      Hashtable friobj = (Hashtable)friendsObjects[i];
      
      int collectionId = WishInfo.getCollectionIdForWish(System.Convert.ToInt32(friobj["type"].ToString()));
      int itemId = WishInfo.getItemIdForWish(System.Convert.ToInt32(friobj["type"].ToString()));
      
      // Built from the collection id as is and the item id plus 1; collection 3, item 4 gives
      // "colekcii3_05.png".
      UITexture itemTex = UILoadTexture("colekcii"+collectionId+"_0"+(itemId+1)+".png");
      
      // Centres the item in slot i: with 130-wide panels, i = 1 and a 60-wide texture, x = 50 +
      // 195 - 30 = 215; y is centred on 120.
      Rect itemRect = new Rect((50) + CollectionPanelTex.width*((i)+0.5f) - itemTex.width/2,
                               (140) - itemTex.height/2 - 20,
                               itemTex.width,
                               itemTex.height);
      
      wishItemsSprites[i] = GUIDrawTexture(itemRect, itemTex, 5);
      wishItemsSprites[i].color = new Color(1, 1, 1, 1);
      
      Rect buttonRect = new Rect((56) + CollectionPanelTex.width*(i),
                                  195,
                                  btnGold1.width*0.71f,
                                  btnGold1.height*0.5f);
      
      if(itemButtons[i] != null)
      {
        itemButtons[i].destroy();
        itemButtons[i] = null;
      }
      
      // A fresh local per iteration gives each delegate its own slot index; capturing i would give
      // every button the final loop value.
      int indeka = 0;
      indeka = i;
      
      itemButtons[i] = (UIZoomButton)GUIButton(buttonRect, btnGold1, delegate
                                               {
        clickItem(indeka);
      });

      itemButtons[i].animationTargetScale = new Vector3(1.1f, 1.1f, 1.1f);
      
      // The label is created once and only its text is replaced afterwards.
      if(itemWishBtnText[i] == null)
      {
        itemWishBtnText[i] = GUILabel(buttonRect, _("giveWish"), nameElementStyle);
      }
      else
      {
        GUILabel(itemWishBtnText[i], _("giveWish"));
      }
      
      string itemName = _("itemName" + (collectionId+1) + "_" + (itemId+1));
      
      // On small screens these two items use a "_Short" name key; keys use 1-based ids.
      if(collectionId == 2 && itemId == 5 && useBigFonts)
      {
        itemName = _("itemName" + (collectionId+1) + "_" + (itemId+1) + "_Short");
      }
      else if(collectionId == 7 && itemId == 4 && useBigFonts)
      {
        itemName = _("itemName" + (collectionId+1) + "_" + (itemId+1) + "_Short");
      }
      
      GUILabel(itemWishNameArray[i], itemName);
      fonSprite[i].color = new Color(1, 1, 1, 1);
    }
    
    // j starts at the number of wishes, so only the unused slots are cleared; their button text is
    // blanked rather than destroyed.
    for(int j = i; j < 5; j++)
    {
      if(wishItemsSprites[j] != null)
      {
        wishItemsSprites[j].destroy();
        wishItemsSprites[j] = null;
      }

      GUILabel(itemWishNameArray[j], _("empty"));
      
      if(itemWishBtnText[j] != null)
      {
        GUILabel(itemWishBtnText[j], string.Empty);
      }
      
      if(itemButtons[j] != null)
      {
        itemButtons[j].destroy();
        itemButtons[j] = null;
      }
      
      // The slightly dimmed, translucent tint marks an empty slot.
      fonSprite[j].color = new Color (0.9f, 0.9f, 0.9f, 0.9f);
    }

  }

  void createWishList()
  {
    nameElementStyle = new UITextStyle(useBigFonts ? textStyle : smallStyle);
    nameElementStyle.color = labelColor;
    nameElementStyle.alignment = TextAnchor.UpperCenter;

    for(int i = 0; i < 5; i++)
    {
      // The background is inset 6 from the panel's left edge and 5 from its top, and is 10
      // narrower.
      Rect fonRect = new Rect(60 + CollectionPanelTex.width*i,
                              75,
                              CollectionPanelTex.width - 10,
                              CollectionPanelTex.height - 20);

      fonSprite[i] = GUIDrawTexture(fonRect, CollectionPanelFonTex, 6); 

      int indeka = 0;
      indeka = i;
      
      // An invisible button over the background makes the whole slot clickable.
      GUIButton(fonRect, "", delegate
                {
        clickItem(indeka);
      });

      Rect rectPanel = new Rect(54 + CollectionPanelTex.width*i,
                                70,
                                CollectionPanelTex.width,
                                CollectionPanelTex.height);
      
      GUIDrawTexture(rectPanel, CollectionPanelTex);
      
      Rect rectItemName = new Rect(rectPanel.x + 10, rectPanel.y + 10, 105, 50);
      
      itemWishNameArray[i] = GUILabel(rectItemName, _("empty"), nameElementStyle);
    }
    
    // Must run after the loop, because it writes into fonSprite and itemWishNameArray;
    // wishsCreated is set afterwards so onPopUp can refresh safely.
    updateWishList();
    wishsCreated = true;
  }

  void clickItem(int i)
  {
    ArrayList friendsObjects = DataServerCS.getFriendListOfWish();
    
    // The list is fetched again at click time, and clicks on slots past its end are ignored.
    if(i >= friendsObjects.Count)
    {
      return;
    }

    SoundManagerController.PlaySound(SoundType.onClick);

    Hashtable friobj = (Hashtable)friendsObjects[i];
    
    int collectionId = WishInfo.getCollectionIdForWish(System.Convert.ToInt32(friobj["type"].ToString()));
    int itemId       = WishInfo.getItemIdForWish(System.Convert.ToInt32(friobj["type"].ToString()));

    DialogController.ShowBuyCollectionItemFriendDialog(collectionId, itemId, true);
  }

  public override void DialogPreInit(int wnd)
  {
    TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, 10, dlgWidth - 2, dlgHeight + 8);

    DrawWindowCenter(TopDialogRealrect);
    DrawWindowBorder(TopDialogRealrect);
  }

  public override void DialogInit(int wnd)
  {
    DrawWindowCenter(backWnd, new Rect(40, 60, dlgWidth - 60, dlgHeight - 90), 8, 8, 8, 8, new Rect(8, 8, 16, 16), false);
    DrawWindowBorder(backWnd, new Rect(40, 60, dlgWidth - 60, dlgHeight - 90), 8, 8, 8, 8);

    createWishList();
  }

  public override void onPopUp()
  {
    // Skipped until createWishList has built the slot sprites and labels.
    if(wishsCreated)
    {
      updateWishList();
    }

    base.onPopUp();
  }
}
