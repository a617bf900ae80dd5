/*
 * Shows a five-slot collection panel that slides down from the top of the screen, flies a newly
 * won item into its slot, holds briefly and slides away again. Init must run first, because it
 * sets the static instance that showPanel uses to start the realShow coroutine. realShow builds
 * every sprite and label and arms the animation flags. updateCP, called each frame, then steps
 * through three phases: slide in with a bounce, move the item into its slot, then wait and slide
 * out. Each phase calls drawPanel to reposition the toolkits and the flying sprite.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UICollectionPanel : UIDialog, IColectionPanel {

	private static UICollectionPanel instance;
	private UITexture CollectionPanelTex;
	private UITexture CollectionPanelFonTex;
	private UITexture buttonCol;
	private UITexture newResTex;
	private UISprite newItemSprite;
	/// <summary>
	/// Only column 0 of this array is filled or read by the code here.
	/// </summary>
	private UITextInstance[,] countsLabel=new UITextInstance[5,5];
	private UISprite[] resSprite=new UISprite[5];
	/// <summary>
	/// Vertical offset of the panel in screen pixels. It starts above the screen, grows as the
	/// panel slides in and is reset to -120 after the exit slide.
	/// </summary>
	private float heightPos=-100f;
	private Vector2 vel;
	private bool isShow=false;
	private bool isOverPos=false;
	private bool isNewItemOnPlace=false;
	private int collectionNumber;
	private int itemNumber;
	private Vector2 newitemPos;
	private Vector2 finalNewitemPos;
	private Vector2 startNewitemPos;
	private float maxPos=220f;
	private float physCoef=20f;
	private float speed=250f;
	private System.Collections.ArrayList collection;
	private double shotTime=0;
	private bool justInvoke=false;
	private float screenScale;
	private bool itsTask;
	private List<UIToolkit> collectionToolkits;
	private bool deactivated = false;

	public UICollectionPanel() {}

	public void Init() {
		instance = this;
		keepOpenedOnTouchedOutside=true;
		title=Initializer.Localize("Collection");
		CollectionPanelFonTex = UILoadTexture ("resfon");
		CollectionPanelTex = UILoadTexture ("formboost");
		buttonCol=UILoadTexture("coll");
		// Layout is authored for a 768-high screen, so a 1536-high screen gives a scale of 2 and
		// maxPos becomes 520.
		screenScale=Screen.height/768.0f;
		maxPos=260*screenScale;
		physCoef=20*screenScale;
		speed=250*screenScale;
		collectionToolkits = new List<UIToolkit>();
		foreach (UIToolkit t in toolkits){
			// Toolkits with no sheet name are the ones realShow points at a collection sheet, so
			// at least one must exist or realShow's collectionToolkits[0] fails.
			if (string.IsNullOrEmpty(t.texturePackerConfigName))	{
				collectionToolkits.Add(t);			
			}
		}
	}

	public bool isPanelShowing(){
		return isShow;
	}

	public void drawPanel(){
		// Centres the 1024-unit-wide panel horizontally after scaling and uses heightPos for its
		// top edge.
		position=new Vector3((Screen.width-1024*screenScale)/2,heightPos-40,0);
		if (isNewItemOnPlace){
			newItemSprite.color=new Color(1,1,1,0);
			resSprite[itemNumber].color=new Color(1,1,1,1);
			// This loop runs once and replaces the decremented count drawn by realShow with the
			// full count now that the item has arrived.
			for (int i=0;i<1;i++)
				GUILabel(countsLabel[itemNumber,i],"x"+collection[itemNumber]);
		}
		else{
			// The flying sprite is placed relative to the panel, so the panel's offset is
			// converted back to 1024x768 units before subtracting the item's own height.
			newItemSprite.position=new Vector3(newitemPos.x,(heightPos-40)/screenScale-newitemPos.y,0);
		}
		foreach (UIToolkit ut in toolkits){
			ut.geometry.transform.localPosition=new Vector3(position.x,-position.y,ut.layer);
			ut.geometry.transform.localScale=new Vector3(screenScale,screenScale,1);
		}
	}

	public void showPanel(int _collectionNumber,int _itemNumber, Vector2 _pos,bool _itsTask){
		// A second call while the panel is visible is ignored rather than queued.
		if (isShow) return;
		itsTask=_itsTask;
		collectionNumber=_collectionNumber;
		itemNumber=_itemNumber;
		// Converts the screen tap position into the 1024x768 virtual layout.
		newitemPos.x=_pos.x*1024/Screen.width;
		newitemPos.y=_pos.y*768/Screen.height;
		startNewitemPos.x=newitemPos.x;
		startNewitemPos.y=newitemPos.y;
		vel=new Vector2(500,500);
		CollectionPanelBase.instance.StartCoroutine(instance.realShow());
	}

	public System.Collections.IEnumerator realShow(){
		if (DialogController.getIdTopDialog()==100500){
			yield return new WaitForSeconds(1);
		}
		Destruct();
		string collectionsSheet="CollectionsSheet";
		// Five collections share one sheet, so for example collection 7 gives (7-1)/5 = 1 and uses
		// "CollectionsSheet1".
		string newTexturePackerConfigName = collectionsSheet + ((collectionNumber - 1) / resSprite.Length).ToString();
		// The sheet is reloaded only when it differs from the one already loaded.
		if (collectionToolkits[0].texturePackerConfigName != newTexturePackerConfigName) {
			foreach (UIToolkit toolkit in collectionToolkits) {
				toolkit.texturePackerConfigName = newTexturePackerConfigName;
				toolkit.loadTextureAndPrepareForUse();
			}
		}
		title=Initializer.Localize("collectionName"+collectionNumber);
		Hashtable collections=(Hashtable)Core.hidenUserInfo["collection"];
		collection=(System.Collections.ArrayList)collections[collectionNumber.ToString()];
		TopDialogRealrect=new Rect((1024-CollectionPanelTex.width*5)/2-30,heightPos-40,CollectionPanelTex.width*5+60,CollectionPanelTex.height+70);
		DrawWindowCenter(TopDialogRealrect, -5);
		DrawWindowBorder(TopDialogRealrect, -5);
		if (!string.IsNullOrEmpty(title)){
			Vector2 titleSize=titleStyle.sizeForText(title,1024);
			titleSize.x+=30;
			Rect titleRect=new Rect(512-titleSize.x/2,heightPos-44,titleSize.x,22);
			GUIDrawTexture(new Rect(titleRect.x+2,titleRect.y+4,titleRect.width,titleRect.height),titleSlot,-7);
			Rect labelRect=titleRect;
			labelRect.y-=5;
			labelRect.height+=14;
			UITextStyle _titleStyleBlack=new UITextStyle(titleStyle);
			_titleStyleBlack.alignment=TextAnchor.MiddleCenter;
			_titleStyleBlack.color=Color.black;
			UITextStyle _titleStyle=new UITextStyle(titleStyle);
			_titleStyle.alignment=TextAnchor.MiddleCenter;
			GUILabel(labelRect,title,_titleStyleBlack,-8);
			// The black copy is drawn 3 units lower than the coloured copy and acts as a drop
			// shadow.
			labelRect.y-=3;
			GUILabel(labelRect,title,_titleStyle,-8);
		}

		newResTex=UILoadTexture("colekcii"+(collectionNumber-1)+"_0"+(itemNumber+1)+".png");
		newItemSprite=GUIDrawTexture(new Rect(0,0,newResTex.width,newResTex.height),newResTex,-9);
		ParticleController.createFireWork(new Vector2(newitemPos.x+0.5f*newResTex.width,newitemPos.y+0.5f*newResTex.height),FireWorkType.bigBang);
		// Target for the flying item: centred in slot itemNumber horizontally and in the panel
		// vertically once the panel rests at maxPos.
		finalNewitemPos=new Vector2((1024-CollectionPanelTex.width*resSprite.Length)/2+CollectionPanelTex.width*(itemNumber+0.5f)-newResTex.width/2,(maxPos/screenScale)/2+(CollectionPanelTex.height)/2-newResTex.height/2-10);

		for (int i=0;i<resSprite.Length;i++){
			int count=Convert.ToInt32((string)collection[i]);
			if (i==itemNumber){
				// The new item's slot shows its count minus one until the flying copy lands, and
				// it never goes below zero.
				if(count>0){
					count--;
				}
			}
			GUIDrawTexture(new Rect((1024-CollectionPanelTex.width*resSprite.Length)/2+CollectionPanelTex.width*i+7,heightPos+7,CollectionPanelTex.width-14,CollectionPanelTex.height-14),CollectionPanelFonTex,-7);
			UITexture resTex=UILoadTexture("colekcii"+(collectionNumber-1)+"_0"+(i+1)+".png");
			resSprite[i]=GUIDrawTexture(new Rect((1024-CollectionPanelTex.width*resSprite.Length)/2+CollectionPanelTex.width*(i+0.5f)-resTex.width/2,heightPos+5+CollectionPanelTex.height/2-resTex.height/2-15,resTex.width,resTex.height),resTex,-8);
			// Items with a count of zero are drawn dimmed and translucent.
			resSprite[i].color=count==0?new Color(0.3f,0.3f,0.3f,0.3f):new Color(1,1,1,1);
			GUIDrawTexture(new Rect((1024-CollectionPanelTex.width*resSprite.Length)/2+CollectionPanelTex.width*i,heightPos,CollectionPanelTex.width,CollectionPanelTex.height),CollectionPanelTex,-8);
			countsLabel[i,0]=GUILabel(new Rect((1024-CollectionPanelTex.width*resSprite.Length)/2+CollectionPanelTex.width*i+70,heightPos+94,50,30),"x"+count,label3DStyle,-9);
			GUILabel(new Rect((1024-CollectionPanelTex.width*resSprite.Length)/2+CollectionPanelTex.width*i+10+0,heightPos+8,105,50),Initializer.Localize("itemName"+collectionNumber+"_"+(i+1)),new UITextStyle(smallStyle){color=DialogBase.labelColor,alignment=TextAnchor.UpperCenter},-9);
		}//end "for"
		GUIButton(new Rect((1024+CollectionPanelTex.width*resSprite.Length)/2 - 9,heightPos+1+CollectionPanelTex.height,buttonCol.width*1.3f,buttonCol.height*1.3f), buttonCol, delegate {
			DialogController.ShowCollectionDialog();
			// Moving shotTime back by the 2000 wait starts the exit slide straight away once the
			// item has landed.
			shotTime-=2000;
		});
		justInvoke=true;
		isShow=true;
		isOverPos=false;
		isNewItemOnPlace=false;
	}

	/// <summary>
	/// Must match the GUIButton rectangle built in realShow.
	/// </summary>
	public Rect getBtnRect(){
		return new Rect((1024+CollectionPanelTex.width*resSprite.Length)/2 - 9,heightPos+1+CollectionPanelTex.height,buttonCol.width*1.3f,buttonCol.height*1.3f);
	}

	public void updateCP(){
		if (!isShow) return;
		if (justInvoke){
			// The overshoot past maxPos, clamped to [0, speed/5], slows the motion. With speed 250
			// and an overshoot of 20, the step rate is 250-80 = 170 per second.
			float h = heightPos - maxPos;
			if (h < 0)
				h = 0;
			if (h > (speed / 5.0f))
				h = speed / 5.0f;
			// The panel descends until it passes maxPos+physCoef, then rises back to maxPos, which
			// produces the bounce.
			if (heightPos < (maxPos + physCoef) && !isOverPos) {
				heightPos += (Time.deltaTime * (speed - (h * 4.0f)));
			} else if (heightPos > maxPos) {
				isOverPos = true;
				heightPos -= (Time.deltaTime * (speed - (h * 4.0f)));
				if (heightPos <= maxPos)
					justInvoke = false;
			}

			if (itsTask && isShow) {
				// Ballistic arc: horizontal speed is a fifth of vel.x, and vel.y loses 1000 per
				// second, so the item rises and then falls.
				Vector2 a = new Vector2(vel.x * Time.deltaTime / 5.0f, vel.y * Time.deltaTime);
				vel.y-=1000f*Time.deltaTime;
				newitemPos.x += a.x;
				newitemPos.y-=a.y;
				// The arc ends once the item drops back below its starting height, since y grows
				// downward.
				if (newitemPos.y>startNewitemPos.y){
					itsTask=false;
				}
			}
			drawPanel();
		}
		else if (!isNewItemOnPlace){
			if(isShow){
				if (!itsTask){
					Vector2 velFin=new Vector2(finalNewitemPos.x-newitemPos.x,finalNewitemPos.y-newitemPos.y);
					float magFin=velFin.magnitude;
					// Distances above 10000 skip the flight and count as landed at once.
					if (magFin>10000f){
						isNewItemOnPlace=true;
						shotTime=Core.getTime();
						return;
					}
					float magF=velFin.magnitude;
					// The item moves toward its slot at 800 units per second, plus a constant 400
					// per second downward drift.
					Vector2 addenum=new Vector2((800f*velFin.x*Time.deltaTime/magF), (800f * velFin.y * Time.deltaTime / magF) + (400f * Time.deltaTime));

					// Snaps to the target when the remaining distance is shorter than one step, so
					// the item cannot overshoot.
					if (magFin<addenum.magnitude){
						newitemPos.x=finalNewitemPos.x;
						newitemPos.y=finalNewitemPos.y;
						isNewItemOnPlace=true;
						shotTime=Core.getTime();
					}
					else{
						newitemPos.x+=addenum.x;
						newitemPos.y+=addenum.y;
					}
				}
				drawPanel();
			}
		}
		else if (Core.getTime()-shotTime>2000&&isNewItemOnPlace){
			heightPos+=Time.deltaTime*(speed+heightPos*2);
			// Past the larger of 1000 and 1000*screenScale, the panel is hidden and its state
			// reset for the next showPanel.
			if (heightPos>Mathf.Max(1000f, 1000f*screenScale)){
				heightPos=-120;
				isShow=false;
				newItemSprite.color=new Color(1,1,1,0);
				if (deactivated) CameraController.Instance.ActivateMove();
			}
			drawPanel();
		}
	}
}
