/*
 * Shows a scrollable dialog of item collections, one row per collection with five collectable item
 * slots and a sixth result slot, drawn from the "collection" table in Core.userInfo. Each time the
 * dialog is activated, or its data changes, updateData rebuilds per-cell names, buy labels, atlas
 * UVs and icon rectangles from that table and the "collections" JSON atlas resource. DialogInit
 * then draws only the rows near the scroll position, cropping atlas draws at the visible band by
 * hand. When the first five slots of a row are all owned, a charge button calls chargeCollection,
 * which pays gold and starts a fly-in animation that ends with a firework driven by Update.
 */
using UnityEngine;
using System.Collections;

public class CollectionDialog : Dialog
{	
	/// <summary>
	/// Scroll component added in Awake; it owns the scroll position that DialogInit reads each
	/// frame and that setCollectionFocus, Activate and the arrow buttons change.
	/// </summary>
	Scroll scroller;
	public Texture arrowTop;
	public Texture arrowBottom;
	public Texture scrollButton;
	public Texture scrollBackground;
	public Vector2 scrollPosition = Vector2.zero;
	
	int dlgWidth = 920;
	int dlgHeight = 550;
	Texture CollectionPanelTex;
	Texture CollectionPanelFonTex;
	
	/// <summary>
	/// Keyed by 1-based row numbers as strings; every array below has collection.Count - 1 rows, so
	/// the table holds one entry more than the rows shown.
	/// </summary>
	Hashtable collection;
	int heightOfScroll;
	
	GUISkin skinSmall;
	Texture plusButton;
	Texture arrowRight;
	
	/// <summary>
	/// Indexed [row, slot] with a zero-based row and six slots per row; rebuilt as a whole by
	/// updateData.
	/// </summary>
	string[,] itemNames;
	string[,] itemCosts;
	Rect[,] itemUVs;
	Rect[,] itemRects;
	Texture collectionsTex;
	
	// анимация при создании коллекции
	GUIParticleSystem firework;
	// анимация перелета предметов в колекцию анимированная
	Rect[] animItemsRects = new Rect[5];
	Color[] animItemColors = new Color[5];
	/// <summary>
	/// Set by setCollectionFocus so that Activate keeps that scroll position instead of jumping to
	/// lastCollectionId.
	/// </summary>
	bool positionSeted = false;
	bool arrowDraw = false;
	int focusedCollection = 0;
	/// <summary>
	/// 1-based row number of the collection being charged; it is used as creatingCollection - 1 to
	/// index the arrays.
	/// </summary>
	int creatingCollection = 0;
	bool isCreating = false;
	
	void Awake() 
	{
		isNO=false;
		Dialog.LoadTextures();
		width = dlgWidth;
		height = dlgHeight;
		title = _("Collections");
		typeDialog=67;
		base.BasicStart();
		CollectionPanelFonTex = Core.loadTexture("GUI/panels/resfon");
		CollectionPanelTex = Core.loadTexture("GUI/panels/formboost");
		collectionsTex = Core.loadTexture("GUI/collections");
		plusButton = Core.loadTexture("GUI/buttons/plus");
		if(skinSmall == null)
		{
			skinSmall = (GUISkin)Resources.Load("GUIStyles/EmptyStyleSmall");
		}
		arrowRight = Core.loadTexture("GUI/buttons/arrowRight");
		// Room for 19 rows, each the panel height plus 102 px of label and button space, plus 40
		// px.
		heightOfScroll = 19 * (CollectionPanelTex.height + 102) + 40;
		scroller = gameObject.AddComponent<Scroll>();
		// The content height is cut by two rows times (1 - scaleForResolution), so smaller scales
		// get less scroll travel.
		scroller.SetTarget(new Rect((50 + left) * scaleForResolution, (55 + top) * scaleForResolution, (dlgWidth - 70) * scaleForResolution, (dlgHeight - 80) * scaleForResolution), new Rect(0, 0, dlgWidth - 70, heightOfScroll - (CollectionPanelTex.height + 102) * 2 * (1 - scaleForResolution)), false, true);
	}
	
	public override void DialogPreInit(int wnd) {
		TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, 10, dlgWidth - 2, dlgHeight - 4);
		DrawWindowCenter(TopDialogRealrect);
		DrawWindowBorder(TopDialogRealrect);
	}

	public override void DialogInit(int wnd) 
	{
		Rect scrollBgRect = new Rect(50, 55, dlgWidth - 70, dlgHeight - 80);
		DrawWindowCenter(backWnd, scrollBgRect, 8, 8, 8, 8, new Rect(8, 8, 16, 16), false);
		DrawWindowBorder(backWnd, scrollBgRect, 8, 8, 8, 8);
		
		scrollPosition = scroller.GetScrollPosition();
		// Only vertical scrolling is allowed, so any horizontal offset from the scroller is
		// dropped.
		scrollPosition.x = 0;
		GUI.BeginScrollView(scrollBgRect, scrollPosition, new Rect(0, 0, scrollBgRect.width, heightOfScroll/scaleForResolution));
		
		GUIStyle labelStyleSmall = new GUIStyle();
		labelStyleSmall.alignment = TextAnchor.UpperCenter;
		labelStyleSmall.font = skinSmall.font;
		labelStyleSmall.wordWrap = true;
		labelStyleSmall.normal.textColor = labelColor;
		
		GUIStyle labelStyleWhite = new GUIStyle();
		labelStyleWhite.alignment = TextAnchor.MiddleCenter;
		labelStyleWhite.font = skin.font;
		labelStyleWhite.normal.textColor = highlightColor;
		
		GUIStyle labelStyleGold = new GUIStyle();
		labelStyleGold.normal.background = (Texture2D)btnGold1;
		labelStyleGold.normal.textColor = labelColor;
		labelStyleGold.hover.background = (Texture2D)btnGold2;
		labelStyleGold.hover.textColor = labelColor;
		labelStyleGold.alignment = TextAnchor.MiddleCenter;
		
		// ход прокрутки от 20 до heightOfScroll - высота видимого окна, поэтому берем
		int start = (int)((scrollPosition.y - 20) / (CollectionPanelTex.height + 102));
		start = start < 0?0:start;
		int end = start+3;
		end = end > collection.Count - 1?collection.Count - 1:end;

		for (int i = start; i < end; i++) 
		{
			ArrayList panels = (ArrayList)collection[(i + 1).ToString()];
			
			// On repaint, rows that are fully above or below the view are skipped with continue.
			// On other events every row from start to end is processed, so its buttons still
			// respond.
			if(Event.current.type.Equals(EventType.Repaint))
			{
				int lineTop = 250 + (CollectionPanelTex.height + 102) * (i - 1);
				int lineBottom = 250 + (CollectionPanelTex.height + 102) * i;
				
				if(lineBottom - scrollPosition.y < 0)
				{
					continue;
				}
				if(lineTop - scrollPosition.y > scrollBgRect.height)
				{
					continue;
				}
				// The separator is drawn under every row but the last (collection.Count - 2), and
				// only while that line is inside the view.
				if(i != collection.Count - 2 && lineBottom - scrollPosition.y > 0 && lineBottom - scrollPosition.y < scrollBgRect.height)
				{
					Graphics.DrawTexture(new Rect(8, lineBottom, dlgWidth - 95, 2), backWnd, new Rect(10, 0, 90, 1), 0, 0, 0, 0);
				}
			}
			
			Rect labelRect = new Rect(55, 25 + (CollectionPanelTex.height+102) * i, 740, btnGold1.height * 0.8f);
			GUI.Label(labelRect, _("collectionName"+(i+1)), labelStyleWhite);

			if(Event.current.type.Equals(EventType.Repaint))
			{
				for ( int j = 0; j < 6; j++) 
				{
					// The sixth slot is pushed 30 px further right than the regular panel step;
					// the same offset is used by every slot loop below.
					Rect shadowRect = new Rect(30 + CollectionPanelTex.width * j + (j < 5?0:30), 75 + (CollectionPanelTex.height+102) * i, CollectionPanelTex.width-10, CollectionPanelTex.height-20);
					// Fully inside the band from 5 to 470 px below the scroll offset: drawn whole.
					// Otherwise one of the two branches below draws a cropped shadow.
					if(shadowRect.y - scrollPosition.y >= 5 && shadowRect.y + shadowRect.height - scrollPosition.y <= 470)
					{
						Graphics.DrawTexture(shadowRect, CollectionPanelFonTex, new Rect(0, 0, 1, 1), 0, 0, 0, 0, Color.white);
					}
					else
					{
						// The top lies in the lower part of the view, so the height is cut to end
						// at 470.
						if(shadowRect.y - scrollPosition.y < 470 && shadowRect.y - scrollPosition.y > 200)
						{
							Graphics.DrawTexture(new Rect(shadowRect.x, shadowRect.y, shadowRect.width, 470 - (shadowRect.y - scrollPosition.y)), CollectionPanelFonTex, new Rect(0, 0, 1, 1), 0, 0, 0, 0, Color.white);
						}
						// The top is above the band but the bottom is still visible, so drawing
						// starts at the scroll offset with reduced height.
						if(shadowRect.y + shadowRect.height - scrollPosition.y > 10 && shadowRect.y - scrollPosition.y < 5)
						{
							Graphics.DrawTexture(new Rect(shadowRect.x, scrollPosition.y, shadowRect.width, shadowRect.height + (shadowRect.y - scrollPosition.y)), CollectionPanelFonTex, new Rect(0, 0, 1, 1), 0, 0, 0, 0, Color.white);
						}
					}
				}
			}

			for ( int j = 0; j < 6; j++) 
			{
				Rect rect = new Rect(24 + CollectionPanelTex.width * j + (j < 5?0:30), 70 + (CollectionPanelTex.height+102) * i, CollectionPanelTex.width, CollectionPanelTex.height);
				
				GUI.DrawTexture(rect, CollectionPanelTex);
			}
			
			if(Event.current.type.Equals(EventType.Repaint))
			{
				for ( int j = 0; j < 6; j++) 
				{
					Rect panelBgRect = new Rect(24 + CollectionPanelTex.width * j + (j < 5?0:30), 70 + (CollectionPanelTex.height+102) * i, CollectionPanelTex.width, CollectionPanelTex.height);
					// Owned count for this slot. While a charge animation runs, the sixth slot of
					// that row shows one less until the fly-in has finished.
					int ok = System.Convert.ToInt32(panels[j]);
					if(isCreating && j == 5 && creatingCollection - 1 == i)
					{
						ok--;
					}
					Rect itemUV = itemUVs[i, j];
					Rect itemRect = itemRects[i, j];
					if(itemRect.y - scrollPosition.y >= 1 && itemRect.y + itemRect.height - scrollPosition.y <= 470)
					{
						// Unowned items (count 0) get a dark tint, owned ones the 0.5 grey that
						// animItemColors also starts from.
						Graphics.DrawTexture(itemRect, collectionsTex, itemUV, 0, 0, 0, 0, ok == 0 ? new Color(0.1f, 0.1f, 0.1f, 0.1f) : new Color(0.5f, 0.5f, 0.5f, 0.5f));
					}
					else
					{
						if(itemRect.y - scrollPosition.y < 470 && itemRect.y - scrollPosition.y > 200)
						{
							float itemUVYes = itemUV.height;
							// UV height is cut in proportion to the visible pixels. For example,
							// an icon 100 px tall whose top is at 420 shows 50 px, so half the UV
							// height. The UV y is moved up by the cut part so the top of the image
							// is kept.
							float itemUVYesDraw = itemUV.height * (470 - (itemRect.y - scrollPosition.y)) / itemRect.height;
							Graphics.DrawTexture(new Rect(itemRect.x, itemRect.y, itemRect.width, 470 - (itemRect.y - scrollPosition.y)), collectionsTex, new Rect(itemUV.x, itemUV.y + (itemUVYes - itemUVYesDraw), itemUV.width, itemUVYesDraw), 0, 0, 0, 0, ok == 0 ? new Color(0.1f, 0.1f, 0.1f, 0.1f) : new Color(0.5f, 0.5f, 0.5f, 0.5f));
						}
						if(itemRect.y + itemRect.height - scrollPosition.y > 2 && itemRect.y - scrollPosition.y < 1)
						{
							// Bottom part visible: the rectangle starts at the scroll offset, and
							// the UV keeps the lower share of the image that matches the visible
							// height.
							Graphics.DrawTexture(new Rect(itemRect.x, scrollPosition.y, itemRect.width, itemRect.height + itemRect.y - scrollPosition.y), collectionsTex, new Rect(itemUV.x, itemUV.y, itemUV.width, itemUV.height * (itemRect.height + itemRect.y - scrollPosition.y) / itemRect.height), 0, 0, 0, 0, ok == 0 ? new Color(0.1f, 0.1f, 0.1f, 0.1f) : new Color(0.5f, 0.5f, 0.5f, 0.5f));
						}
					}
				}
			}
			
			// The shared skin's label alignment and colour are changed for the counts and names,
			// then put back after the loop.
			TextAnchor anc = GUI.skin.label.alignment;
			GUI.skin.label.alignment = TextAnchor.MiddleRight;
			Color color = GUI.skin.label.normal.textColor;
			GUI.skin.label.normal.textColor = Functions.ColorGamma(labelColor, 0.8f);
			for (int j = 0; j < 6; j++) 
			{
				Rect rect = new Rect(24 + CollectionPanelTex.width * j + (j < 5?0:30), 70 + (CollectionPanelTex.height+102) * i, CollectionPanelTex.width, CollectionPanelTex.height);
				int ok = System.Convert.ToInt32(panels[j]);
				if(isCreating && j == 5 && creatingCollection - 1 == i)
				{
					ok--;
				}
				
				Functions.Label3D(new Rect(rect.x + 14, rect.y + 74, 100, 30), "x" + ok.ToString(), shadowColor, highlightColor);
				GUI.Label(new Rect(rect.x + 12, rect.y + 10, 105, 50), itemNames[i, j], labelStyleSmall);
			}
			GUI.skin.label.alignment = anc;
			GUI.skin.label.normal.textColor = color;
			
			// The row counts as complete only when all of the first five slots have a nonzero
			// count; the sixth slot has no buy button.
			bool full = true;
			
			for (int j = 0; j < 5; j++) 
			{
				if(System.Convert.ToInt32(panels[j]) == 0)
				{
					full = false;
				}
				Rect rect = new Rect(24 + CollectionPanelTex.width * j, 70 + (CollectionPanelTex.height+102) * i, CollectionPanelTex.width, CollectionPanelTex.height);
				Rect itemCostRect = new Rect(26 + CollectionPanelTex.width * j, 170 + (CollectionPanelTex.height+102) * i, btnGold1.width * 0.7f, btnGold1.height * 0.5f);
				if(GUI.Button(itemCostRect, itemCosts[i, j], labelStyleGold))
				{
					// Row and slot are passed zero-based.
					buyItem(i, j);
				}
				GUI.DrawTexture(new Rect(rect.x + 101, rect.y + 101, coinsGold.width * 0.6f, coinsGold.height * 0.6f), coinsGold);
			}
			
			if(full)
			{
				Rect getRewardRect = new Rect(30 + CollectionPanelTex.width * 5 + 15, 170 + (CollectionPanelTex.height+102) * i, btnGold1.width*0.8f, btnGold1.height*0.5f);
				if(GUI.Button(getRewardRect, _("charge") + " " + Core.getConstant("CHARGE_COLLECTION_COST").ToString() + " .", labelStyleGold))
				{
					chargeCollection(i + 1);
				}
				GUI.DrawTexture(new Rect(getRewardRect.x + 110, getRewardRect.y + 1, coinsGold.width * 0.6f, coinsGold.height * 0.6f), coinsGold);
				// Hint arrow set by setCollectionFocus; Mathf.Pow(sin * 3, 2) makes it bob between
				// 0 and 9 px.
				if(focusedCollection == i + 1 && arrowDraw)
				GUI.DrawTexture(new Rect(getRewardRect.x + getRewardRect.width * 0.2f, getRewardRect.y - 30 - TaskPointerArrow.height + Mathf.Pow(Mathf.Sin(Time.time * 3) * 3, 2), TaskPointerArrow.width, TaskPointerArrow.height), TaskPointerArrow);
			}
			
			GUI.DrawTexture(new Rect(668, 120 + (CollectionPanelTex.height+102) * i, arrowRight.width, arrowRight.height), arrowRight);
		}
		
		if(isCreating)
		{
			// Target x centres the icon over the sixth slot; collectionsTex.width times the UV
			// width is the icon width in pixels.
			float newX = 14 + CollectionPanelTex.width*5.5f+30 - (collectionsTex.width * itemUVs[creatingCollection - 1, 5].width) / 2;
			// Runs from slot 4 down to 0, so slot 0, which starts furthest away, is handled last
			// in each frame.
			for (int j = 4; j >= 0; j--) 
			{
				Rect itemUV = itemUVs[creatingCollection - 1, j];
				// Each step adds deltaTime * 50 plus up to 10 px, scaled by the share of the path
				// already covered, so items speed up near the end. For example, at 75% of the path
				// a step adds 7.5 px plus deltaTime * 50.
				animItemsRects[j].x += Time.deltaTime * 50 + (1 - (newX - animItemsRects[j].x) / (newX - itemRects[creatingCollection - 1, j].x)) * 10;
				// Within 3 px the item snaps to the target and fades by deltaTime per second on
				// all channels.
				if(newX - animItemsRects[j].x < 3)
				{
					animItemsRects[j].x = newX;
					animItemColors[j].r -= Time.deltaTime;
					animItemColors[j].g -= Time.deltaTime;
					animItemColors[j].b -= Time.deltaTime;
					animItemColors[j].a -= Time.deltaTime;
					// When slot 0 arrives the animation ends and a firework is placed near the
					// centre of the sixth slot, 20 px to the right.
					if(j == 0)
					{
						isCreating = false;
						firework = GUIParticleIO.loadConfiguredSystem("fireworks1", Color.black);
						firework.setPosition(itemRects[creatingCollection - 1, 5].x + CollectionPanelTex.width * 0.5f + 20, itemRects[creatingCollection - 1, 5].y + CollectionPanelTex.height * 0.5f);
					}
				}
				
				if(Event.current.type.Equals(EventType.Repaint))
				{
					if(animItemsRects[j].y - scrollPosition.y >= 1 && animItemsRects[j].y + animItemsRects[j].height - scrollPosition.y <= 470)
					{
						Graphics.DrawTexture(animItemsRects[j], collectionsTex, itemUV, 0, 0, 0, 0, animItemColors[j]);
					}
					else
					{
						if(animItemsRects[j].y - scrollPosition.y < 470 && animItemsRects[j].y - scrollPosition.y > 200)
						{
							float itemUVYes = itemUV.height;
							float itemUVYesDraw = itemUV.height * (470 - (animItemsRects[j].y - scrollPosition.y)) / animItemsRects[j].height;
							Graphics.DrawTexture(new Rect(animItemsRects[j].x, animItemsRects[j].y, animItemsRects[j].width, 470 - (animItemsRects[j].y - scrollPosition.y)), collectionsTex, new Rect(itemUV.x, itemUV.y + (itemUVYes - itemUVYesDraw), itemUV.width, itemUVYesDraw), 0, 0, 0, 0, animItemColors[j]);
						}
						if(animItemsRects[j].y + animItemsRects[j].height - scrollPosition.y > 2 && animItemsRects[j].y - scrollPosition.y < 1)
						{
							Graphics.DrawTexture(new Rect(animItemsRects[j].x, scrollPosition.y, animItemsRects[j].width, animItemsRects[j].height + animItemsRects[j].y - scrollPosition.y), collectionsTex, new Rect(itemUV.x, itemUV.y, itemUV.width, itemUV.height * (animItemsRects[j].height + animItemsRects[j].y - scrollPosition.y) / animItemsRects[j].height), 0, 0, 0, 0, animItemColors[j]);
						}
					}
				}
			}
		}
		GUI.EndScrollView();
		
		// The custom scroll thumb and the scrollbar background are shown only while the pointer is
		// over the list; otherwise the background is cleared.
		if(GUIMouseHandler.GetControllerPosition() != Vector2.zero && scrollBgRect.Contains(GetLocalMousePosition()))
		{
			// The thumb's y is the scroller's relative position (0 to 1) spread over the list
			// height minus the thumb height.
			GUI.DrawTexture(new Rect(883, scroller.GetRelativePosition().y*(scrollBgRect.height - scrollButton.height * 0.7f) + scrollBgRect.top, scrollButton.width * 0.7f, scrollButton.height * 0.7f), scrollButton);
			GUI.skin.verticalScrollbar.normal.background = (Texture2D)scrollBackground;
		}
		else
		{
			GUI.skin.verticalScrollbar.normal.background = null;
		}
		
		if(!scroller.itsTopPos())
		{
			GUI.DrawTexture(new Rect(dlgWidth / 2 - arrowTop.width / 2, 30, arrowTop.width * 2, arrowTop.height), arrowTop);
			if(GUI.Button(new Rect(dlgWidth / 2 - arrowTop.width / 2, 30, arrowTop.width * 2, arrowTop.height), string.Empty))
			{
				// The arrow buttons move by 250 px plus one row height and are hidden at the
				// matching end of the list.
				scroller.OffsetBy(new Vector2(0, -(250 + (CollectionPanelTex.height+102))));
			}
		}
		if(!scroller.itsBottomPos())
		{
			GUI.DrawTexture(new Rect(dlgWidth / 2 - arrowBottom.width / 2, dlgHeight - 25, arrowBottom.width * 2, arrowBottom.height), arrowBottom);
			if(GUI.Button(new Rect(dlgWidth / 2 - arrowBottom.width / 2, dlgHeight - 25, arrowBottom.width * 2, arrowBottom.height), string.Empty))
			{
				scroller.OffsetBy(new Vector2(0, 250 + (CollectionPanelTex.height+102)));
			}
		}
		
		if(firework != null)
		{
			firework.render();
		}
	}
	
	void buyItem(int colId, int itemId)
	{
		SoundManagerController.PlaySound(SoundType.onClick);
		DialogController.ShowBuyCollectionItemDialog(colId, itemId);
	}
	
	void OnWindowClicked()
	{
	
	}
	
	/// <summary>
	/// t is a 1-based row number; values outside 1 to 19 are ignored. The view scrolls to one row
	/// height times t minus 220, and updateData refreshes the arrays.
	/// </summary>
	public void setCollectionFocus(int t)
	{
		if(t < 1 || t > 19)
		{
			return;
		}
		scroller.SetScrollPosition(new Vector2(0, (CollectionPanelTex.height+102) * t - 220));
		positionSeted = true;
		focusedCollection = t;
		arrowDraw = true;
		updateData();
	}

	/// <summary>
	/// Returns early with no further effect if Core.addGold refuses the charge cost. On success it
	/// flags the animation, calls the server, reloads the data, and then copies the first five icon
	/// rectangles as flight start points, so updateData has to run before the copy.
	/// </summary>
	void chargeCollection(int _collectionNumber)
	{
		// снимаем деньги
		SoundManagerController.PlaySound(SoundType.onClick);
		if(!Core.addGold(-(int)Core.getConstant("CHARGE_COLLECTION_COST"), true))
		{
			return;
		}
		
		SoundManagerController.PlaySound(SoundType.onCharge);
		creatingCollection = _collectionNumber;
		SetCustomArrow(false);
		arrowDraw = false;
		isCreating = true;
		DataServerCS.createNewItem(_collectionNumber);
		updateData();
		for (int i = 0; i < 5; i++) 
		{
			animItemsRects[i] = itemRects[creatingCollection - 1, i];
			// 0.5 grey matches the tint of an owned icon, so the flying copies begin looking like
			// the icons they replace.
			animItemColors[i] = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		}
		DialogController.ShowCongratulationsCollectionCollectedDialog(_collectionNumber, true);
	}
	
	
	
	public override void Activate()
	{
		// Data is loaded before scrolling. The scroll goes to the row stored in lastCollectionId
		// unless setCollectionFocus already set a position, and lastCollectionId is then reset to
		// "1".
		updateData();
		if(!positionSeted)
		{
			scroller.SetScrollPosition(new Vector2(0, (CollectionPanelTex.height+102) * System.Convert.ToInt32(Core.userInfo["lastCollectionId"]) - 220));
		}
		Core.userInfo["lastCollectionId"] = "1";
		onActivated();
	}
	
	void Update()
	{
		if(firework != null)
		{
			// The particle system is advanced by whole milliseconds of frame time.
			firework.update((int)(Time.deltaTime*1000));
		}
	}
	
	/// <summary>
	/// Rebuilds every per-cell array from Core.userInfo["collection"], so all arrays share one row
	/// count; DialogInit indexes them with i and creatingCollection - 1.
	/// </summary>
	void updateData()
	{
		collection = (Hashtable)Core.userInfo["collection"];
		itemNames = new string[collection.Count - 1, 6];
		itemCosts = new string[collection.Count - 1, 6];
		itemUVs = new Rect[collection.Count - 1, 6];
		itemRects = new Rect[collection.Count - 1, 6];
		for (int i = 0; i < collection.Count - 1; i++) 
		{
			for (int j = 0; j < 6; j++) 
			{
				itemNames[i, j] = _("itemName"+(i+1) + "_" + (j+1));
				itemCosts[i, j] = _("buy") + " " + Core.getConstant("itemCost"+(i+1) + "_" + (j+1)).ToString();
				
				// The atlas JSON is loaded and parsed again for every cell inside both loops.
				TextAsset data1 = (TextAsset)Resources.Load("collections", typeof(TextAsset));
				Hashtable coll = (Hashtable)JSON.JsonDecode(data1.text);
				
				Hashtable frames = (Hashtable)coll["frames"]; // мапа
				
				{
					// The frame key uses the zero-based row i and the 1-based slot j + 1.
					Hashtable frame = (Hashtable)((Hashtable)frames["colekcii"+i+"_0"+(j+1)+".png"])["frame"];
					float x = System.Convert.ToInt32(frame["x"]);
					// Atlas y is counted from the top, while UV y starts at the bottom. For
					// example, with a texture height of 1024, frame y 100 and h 50, y becomes 924
					// and the UV y becomes 874 / 1024.
					float y = collectionsTex.height - System.Convert.ToInt32(frame["y"]);
					float w = System.Convert.ToInt32(frame["w"]);
					float h = System.Convert.ToInt32(frame["h"]);
					itemUVs[i, j] = new Rect(x / collectionsTex.width, (y - h) / collectionsTex.height, w / collectionsTex.width , h / collectionsTex.height );
				}
				
				{
					Hashtable frame = (Hashtable)((Hashtable)frames["colekcii"+i+"_0"+(j+1)+".png"])["frame"];
					float w = System.Convert.ToInt32(frame["w"]);
					float h = System.Convert.ToInt32(frame["h"]);
					// The icon is centred on its slot, including the extra 30 px for the sixth
					// slot, and its centre sits 50 px below the panel top.
					itemRects[i, j] = new Rect(24 + CollectionPanelTex.width * (j + 0.5f) + (j < 5?0:30) - w / 2, 70 + (CollectionPanelTex.height + 102) * i + 70 - h / 2 - 20, w , h );
				}
			}
		}
	}
	public override void Deactivate()
	{
		// Stops any scroll movement still running before the dialog reports that it is
		// deactivated.
		scroller.DeactivateMove();
		onDeactivated();
	}
}
