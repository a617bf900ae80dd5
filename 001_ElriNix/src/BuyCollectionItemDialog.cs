/*
 * Asks the player to buy one missing item of a collection with gold. setParams takes the
 * collection and item indexes, looks up the price and name from keys built from those indexes plus
 * one, and finds the item's frame in the collections sprite sheet described by the "collections"
 * JSON resource. DialogInit then draws the item inside a scaled panel, and OnOkBtnClicked charges
 * the gold and records the item through DataServerCS. setParams must run before the first draw,
 * because the draw rectangles and texture are only set there.
 */
using System.Collections;
using UnityEngine;

public class BuyCollectionItemDialog : Dialog
{
  private int collectId;
  private int itemId;
  private int cost;
  private string itemName;

  private Texture CollectionPanelFonTex;
  private Texture panel;
  private Rect resRectInTex;
  private Rect resRect;
  private Rect CollectionPanelRect;
  private Texture collectionsTex;

  int dlgWidth = 450;
  int dlgHeight = 310;

  private void Awake()
  {
    Dialog.LoadTextures();
    height = dlgHeight;
    width = dlgWidth;
    typeDialog = 102;

    panel = Core.loadTexture("GUI/panels/oo01o");
    CollectionPanelFonTex = Core.loadTexture("GUI/panels/resFon");

    base.BasicStart();
    title = _("buyCollectionItemTitle");
  }

  public void setParams(ArrayList t)
  {
    // The list must hold boxed ints at positions 0 and 1; any other type makes the unboxing cast
    // throw.
    this.collectId = (int)t[0];
    this.itemId = (int)t[1];
    // Keys are one-based; e.g. collectId 0 and itemId 2 give "itemCost1_3" and "itemName1_3".
    this.cost = (int)Core.getConstant("itemCost" + (collectId + 1).ToString() + "_" + (itemId + 1).ToString());
    itemName = _("itemName" + (collectId + 1).ToString() + "_" + (itemId + 1).ToString());

    Hashtable collectionsCountList = (Hashtable)Core.userInfo["collection"];
    ArrayList itemsCountList = (ArrayList)collectionsCountList[(collectId + 1).ToString()];
    collectionsTex = Core.loadTexture("GUI/collections") as Texture;
    TextAsset JSONCollectionsData = (TextAsset)Resources.Load("collections", typeof(TextAsset));
    Hashtable collectionsJSONHash = (Hashtable)JSON.JsonDecode(JSONCollectionsData.text);
    Hashtable framesHash = (Hashtable)collectionsJSONHash["frames"];
    // The frame key mixes bases: for collectId 0 and itemId 2 it is "colekcii0_03.png", with the
    // collection index as given and the item index plus one after a "_0".
    Hashtable cellDataHash = (Hashtable)((Hashtable)framesHash["colekcii" + (collectId).ToString() + "_0" + (itemId + 1).ToString() + ".png"])["frame"];
    float xPosInTex = System.Convert.ToInt32(cellDataHash["x"]);
    // Frame y is measured from the top, while texture UVs start at the bottom, so the value is
    // flipped against the sheet height.
    float yPosInTex = collectionsTex.height - System.Convert.ToInt32(cellDataHash["y"]);
    float itemWidthInTex = System.Convert.ToInt32(cellDataHash["w"]);
    float itemHeightInTex = System.Convert.ToInt32(cellDataHash["h"]);
    // UV rectangle of the item; e.g. a 512-high sheet with frame y 100 and h 50 gives yPosInTex
    // 412 and a UV y of (412 - 50)/512.
    resRectInTex = new Rect(xPosInTex / collectionsTex.width, (yPosInTex - itemHeightInTex) / collectionsTex.height,
      itemWidthInTex / collectionsTex.width, itemHeightInTex / collectionsTex.height);
    float itemRectScale = 1.4f;
    // The item is drawn at 1.4 times its pixel size, centred on (140, 160); a 50-wide frame
    // becomes 70 wide starting at x 105.
    resRect = new Rect(140 - itemWidthInTex * itemRectScale / 2, 160 - itemHeightInTex * itemRectScale / 2,
      itemWidthInTex * itemRectScale, itemHeightInTex * itemRectScale);
    float CollectionPanelScale = 1.8f;
    // The panel is scaled by 1.8 around the same centre, so the item sits in its middle.
    CollectionPanelRect = new Rect(140 - panel.width * CollectionPanelScale / 2, 160 - panel.height * CollectionPanelScale / 2,
      panel.width * CollectionPanelScale, panel.height * CollectionPanelScale);
  }

  public override void DialogPreInit(int wnd)
  {
    TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, 10, dlgWidth - 2, dlgHeight - 4);
    DrawWindowCenter(TopDialogRealrect);
    DrawWindowBorder(TopDialogRealrect);
  }

  public override void DialogInit(int wnd)
  {
    DrawWindowCenter(Dialog.backWnd, new Rect(50, 55, dlgWidth - 70, dlgHeight - 100), 8f, 8f, 8f, 8f, new Rect(8f, 8f, 16f, 16f));
    DrawWindowBorder(Dialog.backWnd, new Rect(50, 55, dlgWidth - 70, dlgHeight - 100), 8f, 8f, 8f, 8f);
    GUI.Label(new Rect(240, 80, 170, 100), string.Format(_("buyCollectionItem"), itemName));

    // Graphics.DrawTexture is used for the UV sub-rectangle and only on the Repaint event, since
    // GUI passes for layout or input must not draw.
    if (Event.current.type.Equals(EventType.Repaint))
    {
      // The background texture is inset 8 px on every side so it stays inside the panel frame
      // drawn over it.
      Graphics.DrawTexture(
        new Rect(CollectionPanelRect.x + 8, CollectionPanelRect.y + 8,
          CollectionPanelRect.width - 16, CollectionPanelRect.height - 16),
        CollectionPanelFonTex, new Rect(0, 0, 1, 1),
        0, 0, 0, 0,
        Color.white);
      Graphics.DrawTexture(resRect, collectionsTex, resRectInTex, 0, 0, 0, 0);
    }

    // The panel frame is drawn after the background and item so it overlaps their edges.
    GUI.DrawTexture(CollectionPanelRect, panel);

    // The displayed price is read from the constant again on every GUI pass, using the same key as
    // setParams.
    GUI.Label(new Rect(260, 210, 90, 30), Core.getConstant("itemCost" + (collectId + 1).ToString() + "_" + (itemId + 1).ToString()).ToString());
    GUI.DrawTexture(new Rect(330, 210, coinsGold.width * 0.8f, coinsGold.height * 0.8f), coinsGold);
  }

  public override void OnOkBtnClicked()
  {
    base.OnOkBtnClicked();
    // Only a true result from Core.addGold leads to the item being recorded.
    if (Core.addGold(-this.cost, true))
    {
      Debug.Log("collectId = " + collectId + "  itemId = " + itemId);
      // The collection index is sent one-based and the item index unchanged.
      DataServerCS.addCollectionItem(collectId + 1, itemId);
    }
  }
}
