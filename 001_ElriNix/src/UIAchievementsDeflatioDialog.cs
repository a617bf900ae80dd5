/*
 * Builds a scrollable achievements dialog that shows the list in rows of three tiers. Each row has
 * tier backgrounds and images, a shared title and description, and either a progress bar with its
 * reward or a claim button. Start loads textures and configures the scroller. DialogInit draws the
 * fixed frame, scrollbar, separators and arrow buttons, then sets the first scroll offset. Rows
 * are not all built up front: checkVisibleAchievements runs on every Update and adds only the rows
 * near the current offset that are not yet built. The scroll handlers and RecalcPosForScroll keep
 * the scrollbar thumb and the arrow buttons in step with the offset.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UIAchievementsDeflatioDialog : UIDialog
{
	/// <summary>
	/// Set in Start to the number of achievements. checkVisibleAchievements compares row indexes
	/// against it.
	/// </summary>
	private int ITEMS_TOTAL_COUNT;
	private const int ITEMS_PER_ROW = 3;


	private int dlgWidth = 920;
	private int dlgHeight = 550;
	
	/// <summary>
	/// Row indexes chosen for building during the current checkVisibleAchievements pass; it is
	/// cleared at the start of each pass.
	/// </summary>
	private ArrayList indexesTrue = new ArrayList();

	private bool _is_resumed = false;

	public Vector2 scrollPosition = Vector2.zero;

	private UIScrollableVerticalLayout scroller;

	
	private Texture expPanel;
	private UITexture expPanelFiller;
	private UITexture expPanelLight;

	public UITexture arrowTop;
	public UITexture arrowBottom;
	public UITexture scrollButton;
	public UITexture scrollBackground;

	private UIButton arrowTopButton;
	private UIButton arrowBottomButton;

	private UISprite scrollButtonSprite;
	
	private UISprite scrollBackgroundTopSprite;
	private UISprite scrollBackgroundCenterSprite;
	private UISprite scrollBackgroundBottomSprite;

	
	private UITextStyle nameElementStyle;
	private UITextStyle nameElementLockedStyle;
	
	private float scrollMinYPos;
	private float scrollMaxYPos;
	
	private UITexture CollectionPanelTex;
	private object[] itemsSprites;
	private object[] itemsCountsLabels;
	private UITextInstance[] timesUsingItemLabel;
	private double[] timesLeftForItems;
	
	private List<Achievement> achievements;
	
	private Texture backBronze;
	private Texture backSilver;
	private Texture backGold;
	
	/// <summary>
	/// Vertical step between rows: the panel texture height plus 135. Row i's panel starts at 25 +
	/// singleRowHeight * i.
	/// </summary>
	float singleRowHeight;

	void Start () 
	{
		isNO = false;
		LoadTextures();
		
		backBronze = Core.loadTexture("Achievements/material_bronze");
		backSilver = Core.loadTexture("Achievements/material_silver");
		backGold = Core.loadTexture("Achievements/material_gold");
		
		arrowTop = UILoadTexture("GUI/buttons/arrowTop");
		arrowBottom = UILoadTexture("GUI/buttons/arrowDown");
		scrollButton = UILoadTexture("GUI/buttons/00");
		scrollBackground = UILoadTexture("GUI/buttons/01");
		
		expPanel = Core.loadTexture("GUI/progressBars/emptyBar");
		expPanelFiller = UILoadTexture("GUI/progressBars/filler");
		expPanelLight = UILoadTexture("GUI/progressBars/expBarLight");
				
		width = dlgWidth;
		height = dlgHeight;
		
		title = _("achievementsDialogTitle");
		typeDialog = DialogTypes.SKILL_AND_RECEPTS;
		
		BasicStart();
		
		
		CollectionPanelTex = UILoadTexture("formboost");
		singleRowHeight = CollectionPanelTex.height + 135;
		
		this.achievements = Achievements.GetList();
		

		ITEMS_TOTAL_COUNT = achievements.Count;
		scroller = new UIScrollableVerticalLayout(FirstToolkit());
		scroller.position = new Vector3(50 + left - (55 + top) + 60 ,  - 140);
		scroller.baseOffsetChild = new Vector2(this.left, this.top);
		scroller.baseMargin = new Vector4(0,0,0,0);
		scroller.setSize(dlgWidth - 70, dlgHeight - 80);
		// Touch and scroll events reposition the thumb and show the scrollbar. When scrolling
		// ends, the thumb is repositioned and the scrollbar is hidden.
		var onScroll = new UIScrollableVerticalLayout.onSomeHandler(()=>{RecalcPosForScroll();neadShow_ScrollBar = true;});
		var onEndScroll = new UIScrollableVerticalLayout.onSomeHandler(()=>{RecalcPosForScroll();neadShow_ScrollBar = false;});
		scroller.onTouchBeganHandler = onScroll;
		scroller.onTouchMovedHandler = onScroll;
		scroller.onTouchEndedHandler = onScroll;
		scroller.onEndedScrollingHandler = onEndScroll;
		scroller.onScrollingHandler = onScroll;

		// Both styles copy the shared dialog style and differ only in colour. Both are centred.
		nameElementStyle = new UITextStyle(UIDialog.textStyle);
		nameElementStyle.color = highlightColor;
		nameElementStyle.alignment = TextAnchor.MiddleCenter;

		nameElementLockedStyle = new UITextStyle(UIDialog.textStyle);
		nameElementLockedStyle.color = mediumHighlightColor;
		nameElementLockedStyle.alignment = TextAnchor.MiddleCenter;
		
		Construct();
	}

	
	public override void DialogPreInit (int wnd)
	{
		// Centres the window horizontally in a 1024-wide layout, offset by the dialog's left edge.
		TopDialogRealrect = new Rect((1024-dlgWidth) / 2 - left, 10, dlgWidth - 2, dlgHeight - 4);
		DrawWindowCenter(TopDialogRealrect);
		DrawWindowBorder(TopDialogRealrect);
	}

	
	float prevScrollPosition = float.NaN;
	public override void DialogInit (int wnd)
	{
		Rect backRect = new Rect(50, 52, dlgWidth - 70, dlgHeight - 80 + 6);
		DrawWindowCenter(backWnd, backRect, 8, 8, 8, 8, new Rect(8, 8, 16, 16), false);
		DrawWindowBorder(backWnd, backRect, 8, 8, 8, 8);


		
		#region scrollbar
		
		Rect topRect = new Rect(dlgWidth - 36, 52, 16, 8);
		Rect centerRect = new Rect(dlgWidth - 36, 60, 16, dlgHeight-90);
		Rect bottomRect = new Rect(dlgWidth - 36, dlgHeight-30, 16, 8);
		
		// The scrollbar track is three slices of one texture: a 12-pixel top cap, a 4-pixel middle
		// strip stretched over the track height, and a 12-pixel bottom cap.
		scrollBackgroundTopSprite = GraphicsDrawTexture(topRect, scrollBackground, new Rect(0,0, 29, 12));
		scrollBackgroundCenterSprite = GraphicsDrawTexture(centerRect, scrollBackground, new Rect(0,12, 29, 4));
		scrollBackgroundBottomSprite = GraphicsDrawTexture(bottomRect, scrollBackground, new Rect(0,16, 29, 12));

		Rect scrollRect	= new Rect(dlgWidth - 36, 55 + top - 3, 16, 16);
		scrollButtonSprite = GUIDrawTexture(scrollRect, scrollButton);
		
		scrollMinYPos = scrollButtonSprite.position.y + top;
		// The thumb travels dlgHeight - 90 units. With the default 550 height, that is 460 units
		// below its starting position.
		scrollMaxYPos = scrollMinYPos + dlgHeight - 90;
		
		#endregion

		scrollPosition.x = 50;
		scroller.beginUpdates();

		itemsSprites = new object[ITEMS_TOTAL_COUNT];
		// Adds one thin separator per complete row of three. For example, 7 achievements give 2
		// separators, spaced by the same row step as the rows.
		for(int i=0; i<(int)(achievements.Count / 3); i++)
		{
			var cpos = 275 + (CollectionPanelTex.height+135)*i;
			var s = GraphicsDrawTexture(new Rect(58, cpos, dlgWidth - 95, 2), UIDialog.backWnd, new Rect(10, 0, 10, 1));
			scroller.addChild(s);
		}
		
		scroller.endUpdates();
		scroller.calculateMinMaxInsets();
		
		// Both arrow buttons are created before RecalcPosForScroll runs below, so that call can
		// set their first hidden state.
		arrowTopButton = GUIButton(new Rect(dlgWidth / 2 - arrowTop.width / 2, 29, arrowTop.width * 2, arrowTop.height), arrowTop, onArrowTop);
		arrowBottomButton = GUIButton(new Rect(dlgWidth / 2 - arrowBottom.width / 2, 526, arrowBottom.width * 2, arrowBottom.height), arrowBottom, onArrowBottom);


		RecalcPosForScroll();
		// The backing field starts as true, so this assignment passes the setter's equality check
		// and actually hides the four scrollbar sprites.
		neadShow_ScrollBar = false;
		
		// If setCollectionFocus was called beforehand, its stored offset is restored. Otherwise a
		// fixed default offset is applied.
		scroller.scrollPosition = new Vector2(scroller.scrollPosition.x, isFocus ? offsetY : - ((CollectionPanelTex.height + 102) * 1 - 220) );
		
		// prevScrollPosition is still NaN here, so this call builds the rows around the offset
		// just set.
		checkVisibleAchievements();
	}


	/// <summary>
	/// The setter returns early when the value is unchanged, so repeated scroll events do not touch
	/// the sprites. Otherwise it hides or shows the track pieces and thumb together.
	/// </summary>
	public bool neadShow_ScrollBar
	{
		get {
			return _neadShow_ScrollBar;
		}
		set {
			if(_neadShow_ScrollBar == value) return;
			_neadShow_ScrollBar = value;
			scrollBackgroundTopSprite.hidden = !value;
			scrollBackgroundCenterSprite.hidden = !value;
			scrollBackgroundBottomSprite.hidden = !value;
			scrollButtonSprite.hidden = !value;
		}
	}

	bool _neadShow_ScrollBar = true;

	public override void Update()
	{
		// Runs before the base update. Newly scrolled-into-view rows are therefore added in the
		// same frame the offset changes.
		checkVisibleAchievements();
		base.Update();
		
	}

	/// <summary>
	/// Row indexes already built. DrawAchievement adds to it, and checkVisibleAchievements skips
	/// those rows so sprites are not added twice.
	/// </summary>
	List<int> achievSprites = new List<int>();
	/// <summary>
	/// Draws row i: entries i*3, i*3+1 and i*3+2, together with the row's shared text and either a
	/// progress bar or a claim button. Every sprite and label is handed to the scroller, so it
	/// moves with the content.
	/// </summary>
	private void DrawAchievement(int i, bool top = true)
	{
		if(!top && itemsSprites[i] == null)
			DrawAchievement(i);
		
		if(top)
		{
			Texture achievImage = null;
			string title = string.Empty;
			string description = string.Empty;

			
			int achievCount = 0;
			float leftOffset = 20;
			for(int iter = 0; iter < ITEMS_PER_ROW; iter++)
			{
				var counter = i * ITEMS_PER_ROW + iter;
				// This return leaves the whole method. A row with fewer than three entries gets
				// its backgrounds and images but no title, description, progress or reward.
				if(counter >= achievements.Count || counter < 0 )
					return;
				
				var currAchiev = achievements[counter];
				bool achieved = currAchiev.IsAchieved();
				
				UISprite back;
				// The background comes from KeyType: "Bronze", "Silver", and anything else gets
				// the gold material.
				if(currAchiev.KeyType == "Bronze")
				{
					Rect backRect = new Rect(500 + CollectionPanelTex.width*iter + leftOffset + 8, 30 + singleRowHeight*i+2, backBronze.width, backBronze.height);
					back = GUIDrawTexture(backRect, backBronze, 6);
				}
				else if(currAchiev.KeyType == "Silver")
				{
					Rect backRect = new Rect(500 + CollectionPanelTex.width*iter + leftOffset + 8, 30 + singleRowHeight*i+2, backSilver.width, backSilver.height);
					back = GUIDrawTexture(backRect, backSilver, 6);
				}
				else
				{
					Rect backRect = new Rect(500 + CollectionPanelTex.width*iter + leftOffset + 8, 30 + singleRowHeight*i+2, backGold.width, backGold.height);
					back = GUIDrawTexture(backRect, backGold, 6);
				}
				
				// Tiers not yet achieved are drawn at half brightness and half opacity.
				if(achieved == false)
					back.color = new Color(back.color.r * 0.5f, back.color.g * 0.5f, back.color.b * 0.5f, back.color.a * 0.5f);
				scroller.addChild(back);
				
				// The texture is loaded only for the row's first entry, and that image is reused
				// for all three columns.
				if(achievImage == null)
					achievImage = Core.loadTexture(currAchiev.TextureName);
				Rect achievRect = new Rect(495 + CollectionPanelTex.width*(iter + 0.5f) - achievImage.width/2 + leftOffset + 2, 95 + singleRowHeight*i - achievImage.height/2 - 20 + 7.5f, achievImage.width, achievImage.height);
				var achievementImageSprite = GUIDrawTexture(achievRect, achievImage, 5);
				if(achieved == false)
					achievementImageSprite.color = new Color(achievementImageSprite.color.r * 0.5f, achievementImageSprite.color.g * 0.5f, achievementImageSprite.color.b * 0.5f, achievementImageSprite.color.a * 0.5f);
				scroller.addChild(achievementImageSprite);
				
				if(!achievSprites.Contains(i))
					achievSprites.Add(i);

				
				// Counts the entries in this row that are both achieved and claimed. The count
				// selects which entry supplies the row's text below.
				if(currAchiev.KeyType == "Bronze" && achieved == true && currAchiev.EarnReward == true)
					achievCount++;
				else if(currAchiev.KeyType == "Silver" && achieved == true && currAchiev.EarnReward == true)
					achievCount++;
				else if(currAchiev.KeyType == "Gold" && achieved == true && currAchiev.EarnReward == true)
					achievCount++;	
					
			
				
			}
			
			Rect mainRect = new Rect(74 + leftOffset, 25 + singleRowHeight*i, CollectionPanelTex.width, CollectionPanelTex.height);
			
			Rect titleRect = new Rect(60, mainRect.y+10, 400, 70);
			Rect descrRect = new Rect(60, mainRect.y+50, 400, 70);
			
			// With fewer than three claimed, the entry at offset achievCount is shown with its
			// incomplete description. For example, row 2 with one claimed shows achievements[7].
			if(achievCount < 3)
			{
				var costIndex = ((i * ITEMS_PER_ROW) + achievCount);
				var achievement = achievements[costIndex];
				description = achievement.DescriptionNonComplete;
				title = achievement.Title;
				// The reward is scaled by Core.deflatio and then truncated to an int for display.
				var reward = achievement.RewardBonus* Core.deflatio;
				string costTemp = _("getBonus");
				
				Rect costRect = new Rect(mainRect.x + 555, mainRect.y + 115, 100, 70);

				var costLabel = GUILabel(costRect, costTemp, nameElementStyle);
				scroller.addChild(costLabel);
				
				string cost = ((int)reward).ToString();
				Rect totalRect = new Rect (mainRect.x+545, mainRect.y+145, 100, 70);
				var costTotalLabel = GUILabel (totalRect, cost, nameElementStyle);
				scroller.addChild(costTotalLabel);
				
				var costImageSprite = GUIDrawTexture(new Rect(mainRect.x+605, mainRect.y+165, UIDialog.coinsGold.width * 0.6f, UIDialog.coinsGold.height * 0.6f), UIDialog.coinsGold);
				scroller.addChild(costImageSprite);
				
				float progress = (float)achievement.Progress / (float)achievement.TotalProgress;
				
				// A claim button replaces the progress bar only when progress has reached the
				// total and the reward has not been claimed.
				if(!achievement.EarnReward && progress >= 1)
				{
					var yellowButton1 = (UIZoomButton)GUIButton (new Rect(120 , 25 + singleRowHeight * i + 150, expPanel.width , expPanel.height ), UIDialog.btnGold1, delegate {
						
						// Marks the reward claimed and raises the notification badge. It then
						// opens the congratulations dialog with the current scroll offset before
						// calling OnOkBtnClicked.
						achievement.EarnReward = true;
						Achievements.increaseNotifBadge();
						DialogController.ShowCongratulationsAchievementCollectedDialog(achievement, scroller.scrollPosition.y);
						
						OnOkBtnClicked();
						
					});
					var yellowButton2 = GUILabel(new Rect(120 , 25 + singleRowHeight * i + 150, expPanel.width , expPanel.height ), _("claim"), UIDialog.buttonStyle);
					
					scroller.addChild(yellowButton1);
					scroller.addChild(yellowButton2);
				}
				else
				{
					UISprite expBarSprite = GUIDrawTexture(new Rect(120 , 25 + singleRowHeight * i + 150, expPanel.width , expPanel.height ), expPanel, 5);
					// The filler width scales linearly with progress. For example, half progress
					// gives 0.99 * 0.5 of the filler texture's width.
					UISprite expBarSpriteFiller = GUIDrawTexture(new Rect(138, 25 + singleRowHeight * i + 150, expPanelFiller.width * 0.99f * progress, expPanelFiller.height), expPanelFiller , 1);
					

					string progressInString = string.Empty;
					// The "scrooge" entry shows its values scaled by Core.deflatio, and
					// "millionaire" uses the short number format. All other entries show truncated
					// integers.
					if(achievement.KeyName == "scrooge"){
						progressInString = ((int)(achievement.Progress* Core.deflatio)).ToString() + "/" + ((int)(achievement.TotalProgress* Core.deflatio)).ToString();
					}else if(achievement.KeyName == "millionaire"){
						progressInString =  Functions.numberToShortStr(achievement.Progress) + "/" +  Functions.numberToShortStr(achievement.TotalProgress);
					}else{
						progressInString = ((int)achievement.Progress).ToString() + "/" + ((int)achievement.TotalProgress).ToString();
					}
					var expBarLabel = GUILabel(new Rect(120 , 23 + singleRowHeight * i + 150, expPanel.width , expPanel.height ), progressInString, nameElementStyle);
					scroller.addChild(expBarLabel);

					scroller.addChild(expBarSprite);
					scroller.addChild(expBarSpriteFiller);
				}
				
			}
			else
			{
				// When all three are claimed, the third entry's completed description is shown,
				// and no reward or bar is drawn.
				var costIndex = ((i * ITEMS_PER_ROW) + achievCount - 1);
				var achievement = achievements[costIndex];
				description = achievement.Description;
				title = achievement.Title;
				
			}
			
			var titleollabel = GUILabel(titleRect, title, nameElementStyle);
			scroller.addChild(titleollabel);
			
			var descrLabel = GUILabel(descrRect, description, nameElementStyle);
			scroller.addChild(descrLabel);
		}
	}
	
	private void checkVisibleAchievements()
	{
		float newScrollPosition = scroller.scrollPosition.y;
		
		// Rows are rebuilt only when the offset changes. prevScrollPosition starts as NaN, so
		// the first call always builds the visible rows, whatever the initial offset.
		if(newScrollPosition == prevScrollPosition)
			return;
		prevScrollPosition = newScrollPosition;
		
		indexesTrue.Clear();
		// Turns the offset into a first row index. For example, with a 300-unit row step and
		// offset -700, (700 - 100) / 300 = 2, so rows 2, 3 and 4 are candidates. Negative results
		// clamp to 0.
		int itemsIndex = Mathf.RoundToInt((-scroller.scrollPosition.y-100)/singleRowHeight);
		
		if(itemsIndex < 0)
			itemsIndex = 0;

		for(int i=0; i<ITEMS_PER_ROW; i++)
		{
			if(i+itemsIndex < ITEMS_TOTAL_COUNT && !achievSprites.Contains(i + itemsIndex))
			{
				indexesTrue.Add(i+itemsIndex);

			}
		}
		
		// New rows are added in one beginUpdates/endUpdates batch, and only when at least one row
		// is missing.
		if(indexesTrue.Count != 0)
		{
			scroller.beginUpdates();
			for(int i=0; i<indexesTrue.Count; i++)
			{
				DrawAchievement((int)indexesTrue[i]);
			}
			scroller.endUpdates();
		}
	}	

	bool isFocus = false;
	float offsetY = 0;
	
	/// <summary>
	/// Stores an offset for DialogInit to use instead of its default first offset. It only takes
	/// effect if called before DialogInit runs.
	/// </summary>
	public void setCollectionFocus(float t)
	{
		offsetY = t;
		isFocus = true;
	}
		
	/// <summary>
	/// Scroll offsets are zero or negative, so adding one step of panel height plus 102 moves
	/// toward the top. onArrowBottom subtracts the same step.
	/// </summary>
	public void onArrowTop()
	{
		scroller.scrollTo((int)(scroller.scrollPosition.y + (CollectionPanelTex.height + 102)), true);
	}
	
	public void onArrowBottom()
	{
		scroller.scrollTo((int)(scroller.scrollPosition.y - (CollectionPanelTex.height + 102)), true);
	}	
	
	public override void onPopUp()
	{
		base.onPopUp ();
	
	}

	
	/// <summary>
	/// _is_resumed becomes true on the first activation. onActivated runs on every call.
	/// </summary>
	public override void Activate()
	{
		if(_is_resumed)
		{
		}
		else
		{
			_is_resumed = true;			
		}
		onActivated();
	}

	private void RecalcPosForScroll()
	{
		Vector3 pos = new Vector3(scrollButtonSprite.position.x, scrollButtonSprite.position.y, scrollButtonSprite.position.z);
		// Maps the scroll offset linearly onto the thumb track. Offset 0 puts the thumb at
		// scrollMinYPos, and offset -(contentSize.y - touchFrame.height) puts it at scrollMaxYPos.
		// Content that fits the frame leaves the thumb at scrollMinYPos.
		float scrollSpan = scroller.contentSize.y - scroller.touchFrame.height;
		pos.y = scrollSpan > 0 ? scrollMinYPos - (scrollMinYPos - scrollMaxYPos) * scroller.scrollPosition.y / scrollSpan : scrollMinYPos;
		scrollButtonSprite.position = pos;
		
		// The top arrow is hidden within 5 units of the top. The hidden flag is toggled only when
		// it disagrees with that condition.
		if(arrowTopButton != null && (arrowTopButton.hidden != (scroller.scrollPosition.y >= -5)))
			arrowTopButton.hidden = !arrowTopButton.hidden;
		
		// The bottom arrow is hidden once the offset is within 10 units of the furthest scroll,
		// -(contentSize.y - touchFrame.height).
		if(arrowBottomButton != null && (arrowBottomButton.hidden != (scroller.scrollPosition.y < -scroller.contentSize.y + scroller.touchFrame.height + 10)))
			arrowBottomButton.hidden = !arrowBottomButton.hidden;
		
		
	}

}
