/*
 * Lays out and draws the body of the task dialog, which shows one to four task states, each with a
 * picture, a label and a button. SetRects is static and works from the shared currentTask and
 * Instance: it drops the old GetItDone buttons, computes state, panel, picture and label
 * rectangles for the task's stateNum, and registers one fresh button per state. The drawing
 * helpers read the same task fields to render a station, a resource icon, a decoration or a boost
 * inside a given rectangle, fitting textures to their box by aspect ratio. The remaining handlers
 * react to buttons: they open other dialogs, buy a decoration, or trade ten loot points through
 * Core.addGold.
 */
using System;
using System.Collections;

using UnityEngine;

using Hashtable=System.Collections.Hashtable;
using Random = UnityEngine.Random;

public partial class UITaskDialog : UIDialog
{
	/// <summary>
	/// Rebuilds every layout rectangle for currentTask and must run again whenever the task or its
	/// stateNum changes. Rows are stacked at fixed y positions: one row at 185, two rows at 161 and
	/// 289, three rows 85 apart from 160, and four rows 85 apart from 130. A stateNum outside 1 to
	/// 4 leaves the dialog with no GetItDone buttons.
	/// </summary>
	static void SetRects()
	{
		// All four buttons are removed first, so a layout with fewer states than the previous one
		// does not keep stale buttons from the old layout.
		Instance.RemoveButton("GetItDone_1");
		Instance.RemoveButton("GetItDone_2");
		Instance.RemoveButton("GetItDone_3");
		Instance.RemoveButton("GetItDone_4");
		
		if(currentTask.stateNum == 1)
		{
			float startPos = 185;
			
			// A sale task makes the single row 1.6 times taller. The button panel then moves down
			// by 0.27 of a single height so that it stays centred on the taller row.
			rectState_1 = new Rect(panelStartX, startPos, panelWidth, panelSingleHeight * (Core.IsSale(currentTask.quest) ? 1.6f : 1f));
			rectStatePanel_1 = new Rect(panelStartX + panelWidth * 0.72f - 12, startPos - 2 + panelSingleHeight * 0.5f - panelTripleHeight * 0.5f + panelSingleHeight * (Core.IsSale(currentTask.quest) ? 0.27f : 0f), panelWidthOk * 1.7f + 6, panelTripleHeight + 12);
			
			// Each branch below checks whether the first state (index 0) shows a station, a
			// resource, a composition or a special contract, and falls back to the task picture
			// otherwise.
			if(currentTask.stateIndexToRenderStation == 0 && currentTask.stationId != -1)
			{
				// A zero-size rect serves only as an anchor point, at 10% of the row width and at
				// its vertical middle. DrawTaskComposition offsets the station panel from this
				// point by -44 and -48.
				renderTaskTextureRect = new Rect(rectState_1.x + rectState_1.width * 0.1f, rectState_1.y + rectState_1.height * 0.5f, 0, 0);
			}
			else if((currentTask.stateIndexToRenderResource == 0 && currentTask.specificValue != -1) || currentTask.quest == "customSellSpecResource")
			{
				// Resource icons are placed as a fixed 103.5 by 103.5 box, not at the size of any
				// texture.
				renderTaskTextureRect = TaskDialogConstructor.PlaceTextureInRect(rectState_1, 103.5f, 103.5f, 0.2f);
			}
			else if(currentTask.stateIndexToRenderComposition == 0)
			{
				renderTaskTextureRect = new Rect(rectState_1.x + rectState_1.width * 0.1f, rectState_1.y + rectState_1.height * 0.5f, 0, 0);
				// Composition and special contract tasks get both an anchor point in the first
				// rect and a placed box in the second.
				renderTaskTextureRect_2 = TaskDialogConstructor.PlaceTextureInRect(rectState_1, 103.5f, 103.5f, 0.2f);
			}
			else if(currentTask.stateIndexToRenderSpecialContract == 0)
			{
				renderTaskTextureRect = new Rect(rectState_1.x + rectState_1.width * 0.1f, rectState_1.y + rectState_1.height * 0.5f, 0, 0);
				renderTaskTextureRect_2 = TaskDialogConstructor.PlaceTextureInRect(rectState_1, 103.5f, 103.5f, 0.2f);
			}
			else	
			{
				// For these daily ids the task picture is shrunk to 75% and placed with a 0.3
				// factor instead of 0.2. With TaskPic null, no picture rect is set in this branch.
				if(currentTask.IsDaily && (currentTask.DailyId == "unlockTrain" || currentTask.DailyId == "buyTrainsQuest"))
				{
					if (TaskPic!=null) 
						renderTaskTextureRect = TaskDialogConstructor.PlaceTextureInRect(rectState_1, TaskPic.width * 0.75f, TaskPic.height * 0.75f, 0.3f);
				}
				else if(currentTask.IsDaily && currentTask.DailyId == "unlockRails")
				{
					if (TaskPic!=null) 
						renderTaskTextureRect = TaskDialogConstructor.PlaceTextureInRect(rectState_1, TaskPic.width, TaskPic.height, 0.28f);
				}
				else if (TaskPic!=null) 
					renderTaskTextureRect = TaskDialogConstructor.PlaceTextureInRect(rectState_1, TaskPic.width, TaskPic.height, 0.2f);
			}
			
			// The 135-pixel label is centred vertically on the row, since 67.5 is half of 135.
			// Sale tasks lift it by a further 15 pixels.
			renderTaskLabelRect = new Rect(alignCenter - textWidth / 2 + 10, rectState_1.y + rectState_1.height * 0.5f - 67.5f - (Core.IsSale(currentTask.quest)?15:0), 300, 135);
			
			// Index 0 tells the constructor which task state this button belongs to.
			GetItDone_1 = TaskDialogConstructor.SetBigGetItDoneRect(0, rectStatePanel_1, currentTask); Instance.AddButton("GetItDone_1", GetItDone_1);
		}
		else if (currentTask.stateNum == 2)
		{		
			float startPos = 161;
			float secondPos = 289;
			
			rectState_1 = new Rect(panelStartX, startPos, panelWidth, panelDoubleHeight);
			// Each panel is centred vertically on its row, offset by half the difference between
			// the double and triple heights.
			rectStatePanel_1 = new Rect(panelStartX + panelWidth * 0.725f - 12, startPos - 2 + panelDoubleHeight * 0.5f - panelTripleHeight * 0.5f, panelWidthOk * 1.7f, panelTripleHeight + 12);
			rectState_2 = new Rect(panelStartX, secondPos, panelWidth, panelDoubleHeight);
			rectStatePanel_2 = new Rect(panelStartX + panelWidth * 0.725f - 12, secondPos - 2 + panelDoubleHeight * 0.5f - panelTripleHeight * 0.5f, panelWidthOk * 1.7f, panelTripleHeight + 12);
			
			if(currentTask.stateIndexToRenderStation == 0 && currentTask.stationId != -1)
			{
				renderTaskTextureRect = new Rect(rectState_1.x + rectState_1.width * 0.1f, rectState_1.y + rectState_1.height * 0.5f, 0, 0);
			}
			else
			{
				if (TaskPic!=null) renderTaskTextureRect = TaskDialogConstructor.PlaceTextureInRect(rectState_1, TaskPic.width, TaskPic.height, 0.2f);
			}
				
			// Labels in the two-row layout sit a fixed 37 pixels below the top of their row and do
			// not depend on the row height.
			renderTaskLabelRect = new Rect(alignCenter - textWidth / 2 + 25, startPos + 37, 270, 50);
				
			if (TaskPic_2!=null) 
				renderTaskTextureRect_2 = TaskDialogConstructor.PlaceTextureInRect(rectState_2, TaskPic_2.width, TaskPic_2.height, 0.2f);
				
			renderTaskLabelRect_2 = new Rect(alignCenter - textWidth / 2 + 20, secondPos + 37, 270, 50);
			
			GetItDone_1 = TaskDialogConstructor.SetMediumGetItDoneRect(0, rectStatePanel_1, currentTask); 
			GetItDone_2 = TaskDialogConstructor.SetMediumGetItDoneRect(1, rectStatePanel_2, currentTask); 
			
			Instance.AddButton("GetItDone_1", GetItDone_1);
			Instance.AddButton("GetItDone_2", GetItDone_2);
		}
		else if (currentTask.stateNum == 3)
		{
			float startPos = 160;
			float secondPos = 245;
			float thirdPos = 330;
			
			rectState_1 = new Rect(panelStartX, startPos, panelWidth, panelTripleHeight); 
			rectStatePanel_1 = new Rect(panelStartX + panelWidth * 0.73f - 2, startPos, panelWidthOk * 1.7f, panelTripleHeight);
			rectState_2 = new Rect(panelStartX, secondPos, panelWidth, panelTripleHeight); 
			rectStatePanel_2 = new Rect(panelStartX + panelWidth * 0.73f - 2, secondPos, panelWidthOk * 1.7f, panelTripleHeight);
			rectState_3 = new Rect(panelStartX, thirdPos, panelWidth, panelTripleHeight); 
			rectStatePanel_3 = new Rect(panelStartX + panelWidth * 0.73f - 2, thirdPos, panelWidthOk * 1.7f, panelTripleHeight);
			
			// The three-row and four-row layouts read TaskPic, TaskPic_2, TaskPic_4 and, unless a
			// resource is shown, TaskPic_3 without null checks. Those textures must therefore be
			// loaded before SetRects runs for these state counts.
			renderTaskTextureRect = TaskDialogConstructor.PlaceTextureInRect(rectState_1, TaskPic.width, TaskPic.height, 0.2f); 
			renderTaskLabelRect = new Rect(alignCenter - textWidth / 2, startPos + 15, 320, 50);
			renderTaskTextureRect_2 = TaskDialogConstructor.PlaceTextureInRect(rectState_2, TaskPic_2.width, TaskPic_2.height, 0.2f); 
			renderTaskLabelRect_2 = new Rect(alignCenter - textWidth / 2, secondPos + 25, 320, 50);
			
			// A resource in the third state gets a fixed 63.25 box, which is smaller than the
			// 103.5 box used in the single-row layout.
			if(currentTask.stateIndexToRenderResource == 2 && currentTask.specificValue != -1)
			{
				renderTaskTextureRect_3 = TaskDialogConstructor.PlaceTextureInRect(rectState_3, 63.25f, 63.25f, 0.2f); 
			}
			else
			{
				renderTaskTextureRect_3 = TaskDialogConstructor.PlaceTextureInRect(rectState_3, TaskPic_3.width, TaskPic_3.height, 0.2f);
			}
			renderTaskLabelRect_3 = new Rect(alignCenter - textWidth / 2, thirdPos + 20, 320, 50);
			
			GetItDone_1 = TaskDialogConstructor.SetSmallGetItDoneRect(0, rectStatePanel_1, currentTask); 
			GetItDone_2 = TaskDialogConstructor.SetSmallGetItDoneRect(1, rectStatePanel_2, currentTask); 
			GetItDone_3 = TaskDialogConstructor.SetSmallGetItDoneRect(2, rectStatePanel_3, currentTask); 
			
			Instance.AddButton("GetItDone_1", GetItDone_1);
			Instance.AddButton("GetItDone_2", GetItDone_2);
			Instance.AddButton("GetItDone_3", GetItDone_3);
		}
		else if (currentTask.stateNum == 4)
		{
			float startPos = 130;
			float secondPos = 215;
			float thirdPos = 300;
			float fourthPos = 385;
			
			rectState_1 = new Rect(panelStartX, startPos, panelWidth, panelTripleHeight); 
			rectStatePanel_1 = new Rect(panelStartX + panelWidth * 0.73f - 2, startPos, panelWidthOk * 1.7f, panelTripleHeight);
			rectState_2 = new Rect(panelStartX, secondPos, panelWidth, panelTripleHeight); 
			rectStatePanel_2 = new Rect(panelStartX + panelWidth * 0.73f - 2, secondPos, panelWidthOk * 1.7f, panelTripleHeight);
			rectState_3 = new Rect(panelStartX, thirdPos, panelWidth, panelTripleHeight); 
			rectStatePanel_3 = new Rect(panelStartX + panelWidth * 0.73f - 2, thirdPos, panelWidthOk * 1.7f, panelTripleHeight);
			rectState_4 = new Rect(panelStartX, fourthPos, panelWidth, panelTripleHeight); 
			rectStatePanel_4 = new Rect(panelStartX + panelWidth * 0.73f - 2, fourthPos, panelWidthOk * 1.7f, panelTripleHeight);
			
			renderTaskTextureRect = TaskDialogConstructor.PlaceTextureInRect(rectState_1, TaskPic.width, TaskPic.height, 0.2f); 
			renderTaskLabelRect = new Rect(alignCenter - textWidth / 2, startPos + 15, 320, 50);
			renderTaskTextureRect_2 = TaskDialogConstructor.PlaceTextureInRect(rectState_2, TaskPic_2.width, TaskPic_2.height, 0.2f); 
			renderTaskLabelRect_2 = new Rect(alignCenter - textWidth / 2, secondPos + 25, 320, 50);
			
			if(currentTask.stateIndexToRenderResource == 2 && currentTask.specificValue != -1)
			{
				renderTaskTextureRect_3 = TaskDialogConstructor.PlaceTextureInRect(rectState_3, 63.25f, 63.25f, 0.2f); 
			}
			else
			{
				renderTaskTextureRect_3 = TaskDialogConstructor.PlaceTextureInRect(rectState_3, TaskPic_3.width, TaskPic_3.height, 0.2f);
			}
			renderTaskLabelRect_3 = new Rect(alignCenter - textWidth / 2, thirdPos + 20, 320, 50);
			renderTaskTextureRect_4 = TaskDialogConstructor.PlaceTextureInRect(rectState_4, TaskPic_4.width, TaskPic_4.height, 0.2f); 
			renderTaskLabelRect_4 = new Rect(alignCenter - textWidth / 2, fourthPos + 25, 320, 50);
			
			GetItDone_1 = TaskDialogConstructor.SetSmallGetItDoneRect(0, rectStatePanel_1, currentTask); 
			GetItDone_2 = TaskDialogConstructor.SetSmallGetItDoneRect(1, rectStatePanel_2, currentTask); 
			GetItDone_3 = TaskDialogConstructor.SetSmallGetItDoneRect(2, rectStatePanel_3, currentTask); 
			GetItDone_4 = TaskDialogConstructor.SetSmallGetItDoneRect(3, rectStatePanel_4, currentTask); 
			
			Instance.AddButton("GetItDone_1", GetItDone_1);
			Instance.AddButton("GetItDone_2", GetItDone_2);
			Instance.AddButton("GetItDone_3", GetItDone_3);
			Instance.AddButton("GetItDone_4", GetItDone_4);
		}
	}
	
	/// <summary>
	/// Draws the station or resource that belongs to a state and returns true, or returns false
	/// when the state shows neither. In that case the caller is left to draw something else. When
	/// the station id does not resolve to a station, nothing is drawn but the method still returns
	/// true.
	/// </summary>
	bool DrawTaskComposition(Rect renderRect, int currentStateIndex)
	{	
		if(currentTask.stateIndexToRenderStation == currentStateIndex && currentTask.stationId != -1)
		{
			Station station = AllStationsInfo.getStation(currentTask.stationId);
			if(station != null)
			{
				// The background panel is drawn at half size, up and to the left of the anchor
				// point from SetRects.
				GUIDrawTexture(new Rect(renderRect.x - 44, renderRect.y - 48, panel.width * 0.5f, panel.height * 0.5f), panel);

				// City stations are nudged 9 pixels right and 2 pixels up relative to other
				// stations.
				float dx = station.isCity ? 9 : 0;
				
				float dy = station.isCity ? -2 : 0;
				
				Vector2 stationPos = new Vector2(renderRect.x + 5 + dx, renderRect.y + dy);
				Vector2 maxSize    = new Vector2(panel.width * 0.5f, panel.height * 0.5f);
				
				RenderStation(station, stationPos, maxSize);
			}
		}
		else if((currentTask.stateIndexToRenderResource == currentStateIndex && currentTask.specificValue != -1) || currentTask.DailyId == "customSellSpecResource")
		{
			if (currentTask.DailyId != "customSellSpecResource")
			{
				DrawResourceInRect(renderRect, 1.5f, 1.5f);
			}
			else if (currentStateIndex == 1)
			{
				DrawResourceInRectByID(currentTask.specificValue_2, renderRect, 1.2f, 1.2f);
			}
			else
			{
				DrawResourceInRect(renderRect, 1.2f, 1.2f);
			}
		}
		else
		{
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Shows a countdown for sale tasks only, and only while the current time lies between the news
	/// item's start and finish.
	/// </summary>
	void DrawTimer()
	{
		if (currentTask == null)
			return;
		
		if(Core.IsSale(currentTask.quest)) // Акция
		{
			if (currentTask.news == null)
			{
				// The latest news for the quest is cached on the task, so the lookup happens only
				// until a news item has been found.
				currentTask.news = Core.GetLatestNews(currentTask.quest);
			}
			
			if (currentTask.news != null)
			{
				Hashtable newsItem = currentTask.news;
				
				double start = Convert.ToDouble(newsItem["start"]);
				double finish = Convert.ToDouble(newsItem["finish"]);
				// getTime is divided by 1000 so it can be compared with start and finish, and the
				// remaining difference is then read as seconds.
				double now = Core.getTime() / 1000d;
				
				if(now >= start && now <= finish)
				{
					TimeSpan diff = TimeSpan.FromSeconds(finish - now);
					
					string textTimer;
					
					if(diff.TotalHours >= 1) // 68:12:43
					{
						// With 7205 seconds left, TotalHours is about 2.0 and the text is
						// "2:00:05". Hours are not wrapped at 24, which is why a count such as 68
						// can appear.
						textTimer = Math.Floor(diff.TotalHours) + ":" + diff.Minutes.ToString("00") + ":" + diff.Seconds.ToString("00");
					}
					else  // 25:11
					{
						// With 905 seconds left, the text is "15:05".
						textTimer = diff.Minutes.ToString("00") + ":" + diff.Seconds.ToString("00");
					}
					
					GUILabel(textInstance, textTimer);
				}
			}
		}
	}
	
	/// <summary>
	/// Non-city Agfarm and Farm stations get a level-specific icon, which is loaded once and cached
	/// on currentTask.specialIcon. Once an icon is cached it is drawn for any station passed in.
	/// Without an icon, the station's own texture is drawn through stRenderOnGUI.
	/// </summary>
	public void RenderStation(Station st, Vector2 stationPos, Vector2 maxSize)
	{
		if(!st.isCity && currentTask.specialIcon == null)
		{
			if(st.libraryItemName == "Agfarm")
			{
				currentTask.specialIcon = Core.loadTexture("GUI/task/agfarm"+st.getLevel());
			}
			else if(st.libraryItemName == "Farm")
			{
				currentTask.specialIcon = Core.loadTexture("GUI/task/farm"+st.getLevel());
			}
		}
		
		if(currentTask.specialIcon != null)
		{
			Vector2 texSize = new Vector2(currentTask.specialIcon.width, currentTask.specialIcon.height);
			
			// The larger of the two ratios decides the scale, so the icon fits inside maxSize and
			// keeps its aspect ratio. For example, a 200 by 100 icon in a 100 by 80 box gives
			// ratios 2 and 1.25, so it is divided by 2 and drawn at 100 by 50.
			float fitCoef1 = texSize.x / maxSize.x;
			float fitCoef2 = texSize.y / maxSize.y;
			
			float fitValue = fitCoef1;
			
			if(fitCoef2 >= fitCoef1)
			{
				fitValue = fitCoef2;
			}
			
			// Clamping to 1 means small icons are never enlarged, only shrunk.
			if(fitValue < 1) fitValue = 1;
			
			Vector2 fittedSize = new Vector2(texSize.x / fitValue, texSize.y / fitValue);
			
			// The fitted rect is centred on stationPos.
			Rect renderRect = new Rect(stationPos.x - fittedSize.x / 2, stationPos.y - fittedSize.y / 2, fittedSize.x, fittedSize.y);
			
			GUIDrawTexture(renderRect, currentTask.specialIcon);
		}
		else
		{
			stRenderOnGUI(stationPos, maxSize, st);
		}
		
	}
	
	/// <summary>
	/// Lets the station draw itself, except for non-city Agfarm and Farm stations, which are
	/// skipped here because they use the icons from RenderStation.
	/// </summary>
	public void RenderStationOnGUI(Station st, Vector2 stationPos, Vector2 maxSize)
	{
		bool needRender = true;
		
		if(!st.isCity)
		{
			if(st.libraryItemName == "Agfarm"){
				needRender = false;
			}
			else if(st.libraryItemName == "Farm"){
				needRender = false;
			}
		}
		
		if(needRender)
		{
			st.renderOnGUI(stationPos, maxSize, !st.isCity);
		}
	}
	
	/// <summary>
	/// These overloads default to a decoration scale of 1 and an offset of 0 to the right and 12
	/// down.
	/// </summary>
	public void DrawDecoration(Rect dstRect, int decorId, float coefX, float coefY, bool needBtn)
	{
		DrawDecoration(dstRect, decorId, coefX, coefY, needBtn, 1, 1);
	}
	
	public void DrawDecoration(Rect dstRect, int decorId, float coefX, float coefY, bool needBtn, float decorCoefX, float decorCoefY)
	{
		DrawDecoration(dstRect, decorId, coefX, coefY, needBtn, decorCoefX, decorCoefY, 0, 12);
	}
	
	public void DrawDecoration(Rect dstRect, int decorId, float coefX, float coefY, bool needBtn, float decorCoefX, float decorCoefY, float decorOffsetX, float decorOffsetY)
	{
		// An id of -1 means there is no decoration, so nothing is drawn and no button is created.
		// Any other id is used as an index into Decorations.ids to build the texture name.
		if(decorId == -1) return;
		
		UITexture tex = UILoadTexture("decor_"+Decorations.ids[decorId]+".png");
		
		float width = panel.width * coefX; float height = panel.height * coefY;
		
		float moveLeft = -10; float moveTop = -15;
		
		// The background is shifted 10 pixels left and 15 pixels up from dstRect and sized as a
		// fraction of the panel texture. DrawBoost uses the same geometry.
		Rect targetResfon = new Rect (dstRect.x + moveLeft, dstRect.y + moveTop, width, height);
		
		float gigantFix = 1.0f;
		
		// Decoration 26 alone is drawn at 80% of its texture size.
		if (decorId == 26)
			gigantFix = 0.8f;

		float renderW = tex.width  * gigantFix * decorCoefX;
		float renderH = tex.height * gigantFix * decorCoefY;
		
		if(!needBtn)
		{
			GUIDrawTexture(targetResfon, panel);
		}
		else
		{
			// With needBtn set, the background becomes a button that passes this decoration id to
			// OnSetDecor.
			UIZoomButton btn1 = GUIButton(targetResfon, panel, string.Empty, delegate { OnSetDecor(decorId); }) as UIZoomButton;
			btn1.animationTargetScale = new Vector3(1f, 1f, 1f);
		}
		
		// The decoration is centred in the background and then moved by the offsets. With the
		// default offsets it sits 12 pixels below the centre.
		Rect targetResfon2 = new Rect(targetResfon.x + (targetResfon.width - renderW) * 0.5f + decorOffsetX, targetResfon.y + (targetResfon.height - renderH) * 0.5f + decorOffsetY, renderW, renderH);
		GUIDrawTexture(targetResfon2, tex, -1);
	}

	/// <summary>
	/// Draws a boost tile: a tinted background, a border, the boost texture at its natural size, a
	/// percentage label and the localised boost name.
	/// </summary>
	public void DrawBoost(Rect dstRect, Boost curBoost, float coefX, float coefY)
	{
		UITexture tex = BoostController.getCurrrentBoostTexture(curBoost);
		
		float width = panel.width * coefX; float height = panel.height * coefY;
		float moveLeft = -10; float moveTop = -15;

		Rect targetResfon = new Rect (dstRect.x + moveLeft, dstRect.y + moveTop, width, height);

		float renderW = tex.width; 
		float renderH = tex.height; 

		UISprite border = GUIDrawTexture(targetResfon, UIDialog.resfon);
		border.color = new Color(260f/255f, 237f/255f, 106f/255f);

		// The border is 10% larger than the background and starts 4 pixels up and to the left of
		// it.
		GUIDrawTexture(new Rect(targetResfon.x - 4,targetResfon.y - 4, targetResfon.width*1.1f, targetResfon.height*1.1f), borderItemSmall);

		Rect targetResfon2 = new Rect(targetResfon.x + (targetResfon.width - renderW) * 0.5f, targetResfon.y + (targetResfon.height - renderH) * 0.5f, renderW, renderH);
		// The boost texture is centred in the background and lowered by 10 pixels, leaving room
		// for the name label in the upper half of the tile.
		GUIDrawTexture(new Rect(targetResfon2.x, targetResfon2.y + 10, targetResfon2.width, targetResfon2.height), tex);
		// The factor is shown as a percentage, so a factor of 0.25 gives "+25%".
		Label3D(targetResfon2,"+"+(curBoost.factor*100).ToString()+"%", shadowColor);

		UITextStyle style = new UITextStyle(smallStyle);
		style.alignment = TextAnchor.UpperCenter;
		style.color = new Color(74.0f/255.0f,58.0f/255.0f,2.0f/255.0f,1);

		GUILabel(new Rect(targetResfon2.x, targetResfon2.y, targetResfon2.width, targetResfon2.height*0.5f), _(curBoost.name), style);
	}
	
	static void DrawResourceInRectOnGUI(Rect parentRect)
	{
		DrawResourceInRectOnGUI(parentRect, 1, 1);
	}
	
	static void DrawResourceInRectOnGUI(Rect parentRect, float coefX, float coefY)
	{	
		DrawResourceInRectByIDOnGUI(currentTask.specificValue, parentRect, coefX, coefY);
	}
	
	static public void DrawResourceInRectByIDOnGUI(int resId, Rect parentRect)
	{
		DrawResourceInRectByIDOnGUI(resId, parentRect, 1, 1);
	}
	
	/// <summary>
	/// Scales parentRect about its centre and computes a fitted rectangle for the resource in the
	/// same way as DrawResourceInRectByID, but issues no draw call.
	/// </summary>
	static public void DrawResourceInRectByIDOnGUI(int resId, Rect parentRect, float coefX, float coefY)
	{
		parentRect = new Rect(
			parentRect.x + parentRect.width * (1f - coefX) * 0.5f, parentRect.y + parentRect.height * (1f - coefY) * 0.5f, 
			parentRect.width * coefX, parentRect.height * coefY);
		
		Rect uvRect = (Rect) AllStationsInfo.imageNameOfResourse[resId];
		float tW_tH = uvRect.width / uvRect.height;
		
		Rect renderRect = new Rect(parentRect.x + parentRect.width * 0.25f, parentRect.y + parentRect.height * 0.25f, parentRect.width * 0.5f, parentRect.height * 0.5f);
		float proportionedWidth = renderRect.width;
		float proportionedHeight = renderRect.height;
			
		if (tW_tH > proportionedWidth / proportionedHeight) {
			proportionedHeight = proportionedWidth / tW_tH;
		} else {
			proportionedWidth = proportionedHeight * tW_tH;
		}
			
		renderRect.width = proportionedWidth * 1.6f;
		renderRect.height = proportionedHeight * 1.6f;
			
		renderRect.x += 0.5f * (parentRect.width - renderRect.width) - (parentRect.height) * 0.25f;
		renderRect.y += 0.5f * (parentRect.height - renderRect.height) - (parentRect.width) * 0.25f;
	}
	
	static void DrawResourceInRect(Rect parentRect)
	{
		DrawResourceInRect(parentRect, 1, 1);
	}
	
	static void DrawResourceInRect(Rect parentRect, float coefX, float coefY)
	{
		DrawResourceInRectByID(currentTask.specificValue, parentRect, coefX, coefY);
	}
	
	static public void DrawResourceInRectByID(int resId, Rect parentRect)
	{
		DrawResourceInRectByID(resId, parentRect, 1, 1);
	}
	
	/// <summary>
	/// The coefficients scale parentRect about its centre. With a 100 by 100 rect at 0,0 and
	/// coefficients of 1.5, the result is x = 100 * (1 - 1.5) * 0.5 = -25, with width 150.
	/// </summary>
	static public void DrawResourceInRectByID(int resId, Rect parentRect, float coefX, float coefY)
	{
		parentRect = new Rect(
			parentRect.x + parentRect.width * (1f - coefX) * 0.5f, parentRect.y + parentRect.height * (1f - coefY) * 0.5f, 
			parentRect.width * coefX, parentRect.height * coefY);

		// A background and a border 10% larger than parentRect are drawn before the resource, so
		// the resource appears on top of both.
		Instance.GUIDrawTexture(parentRect, UIDialog.resfon);

		Instance.GUIDrawTexture(new Rect(parentRect.x - 4,parentRect.y - 4, parentRect.width*1.1f, parentRect.height*1.1f), borderItemSmall);

		// The resource table lookup gives the UV rect inside resTexture. Its width to height ratio
		// is what keeps the icon from being stretched.
		Rect uvRect = (Rect) AllStationsInfo.imageNameOfResourse[resId];
		float tW_tH = uvRect.width / uvRect.height;

		Rect renderRect = new Rect(parentRect.x + parentRect.width * 0.25f, parentRect.y + parentRect.height * 0.25f, parentRect.width * 0.5f, parentRect.height * 0.5f);
		float proportionedWidth = renderRect.width;
		float proportionedHeight = renderRect.height;

		// The icon fits the inner half of the rect. Continuing the example, the inner box is 75 by
		// 75, so an icon with ratio 2 gets a height of 37.5 and is then enlarged 1.6 times to 120
		// by 60.
		if (tW_tH > proportionedWidth / proportionedHeight) {
			proportionedHeight = proportionedWidth / tW_tH;
		} else {
			proportionedWidth = proportionedHeight * tW_tH;
		}

		renderRect.width = proportionedWidth * 1.6f;
		renderRect.height = proportionedHeight * 1.6f;

		// For a square parent, the quarter insets cancel and the icon ends up centred. In the
		// example, x = -25 + 15 = -10 and y = -25 + 45 = 20.
		renderRect.x += 0.5f * (parentRect.width - renderRect.width) - (parentRect.height) * 0.25f;
		renderRect.y += 0.5f * (parentRect.height - renderRect.height) - (parentRect.width) * 0.25f;

		Instance.GraphicsDrawTexture(renderRect, resTexture, uvRect, 0, 0, 0, 0, -1);
	}
	
	/// <summary>
	/// By default the arrow is drawn at 1.5 times its size, with its top-left corner at coords.
	/// </summary>
	static void DrawArrowInRect(Vector2 coords)
	{
		DrawArrowInRect(coords, 1.5f, 1.5f);
	}
	
	static void DrawArrowInRect(Vector2 coords, float coefX, float coefY)
	{
		Instance.GUIDrawTexture(new Rect(coords.x, coords.y, Arrow.width * coefX, Arrow.height * coefY), Arrow);
	}

	/// <summary>
	/// Fits the station texture, after applying its own scale, into maxSize by the same rule as
	/// RenderStation: shrink by the larger ratio and never enlarge. The result is then drawn
	/// centred on stationPos.
	/// </summary>
	public void stRenderOnGUI(Vector2 stationPos, Vector2 maxSize, Station st)
	{
		Texture  tex      = st.getTexture();
		Vector2  texScale = st.getTexScale();
		Vector2 texSize   = new Vector2(texScale.x * tex.width, texScale.y * tex.height);
		
		float fitCoef1 = texSize.x / maxSize.x;
		float fitCoef2 = texSize.y / maxSize.y;
		
		float fitValue = fitCoef1;
		
		if(fitCoef2 >= fitCoef1)
		{
			fitValue = fitCoef2;
		}
		
		if(fitValue < 1) fitValue = 1;
		
		Vector2 fittedSize = new Vector2(texSize.x / fitValue, texSize.y / fitValue);
		
		stRenderOnGUIWithParams(stationPos, fittedSize, texScale, tex, fitValue, st);
		
	}
	
	/// <summary>
	/// Only stationPos, texSize and tex affect the drawing. texScale, scaleCoef and st are accepted
	/// but not read.
	/// </summary>
	void stRenderOnGUIWithParams(Vector2 stationPos, Vector2 texSize, Vector2 texScale, Texture tex, float scaleCoef, Station st)
	{
		Rect renderRect = new Rect(stationPos.x - texSize.x / 2, stationPos.y - texSize.y / 2, texSize.x, texSize.y);
		
		GUIDrawTexture(new Rect(renderRect.x, renderRect.y, renderRect.width, renderRect.height), tex);
	}

	void OnGoToDecorsClicked()
	{
		// The click has an effect only while the dialog's scale equals scaleNorm.
		if(scale == scaleNorm)
		{
			OnGoToDecors(93);
		}
	}
	
	void OnGoToDiscountsClicked()
	{
		if(scale == scaleNorm)
		{
			OnGoToDiscounts();
		}
	}
	
	/// <summary>
	/// Buying needs the decoration's list index, so the id 106 is first converted with
	/// GetIndexById.
	/// </summary>
	static void OnBuyDecor106Clicked()
	{	
		SoundManagerController.PlaySound(SoundType.onClick);
		
		Decorations.Buy(Decorations.GetIndexById(106));
	}
	
	void OnGoToDiscountsClicked_2()
	{
		if(scale == scaleNorm)
		{
			OnGoToDiscounts();
		}
	}
	
	void OnShowSnowdriftClicked()
	{
		// The dialog is closed first. The camera then moves to the scene object named "Snowdrift",
		// and an arrow is placed on it with the localised hint text.
		Deactivate();
		
		GameObject snowdrift_object = GameObject.Find("Snowdrift");
		TaskCamera.MoveToGameObject(snowdrift_object, false);
		ArrowController.MoveArrowOnObject("Snowdrift", _("SnowdriftArrow"), new Vector3(0.6f, 0.6f, 0.6f), new Vector3(0.1f, 0.1f, 0.1f));
	}
	
	void OnBuyDecor109Clicked()
	{
		SoundManagerController.PlaySound(SoundType.onClick);
		// OnOkBtnClicked runs before the purchase for decorations 109, 110, 111 and 112.
		// Decorations 106 and 108 are bought without it.
		OnOkBtnClicked();
		
		Decorations.Buy(Decorations.GetIndexById(109));
	}
	
	void OnExchangeLoot2Clicked()
	{
		int copp = Core.getAdditionalLoot("loot2");
		
		// At least ten loot2 points are needed. For example, 23 points become 13 after one
		// exchange, while 9 points lead to the ups dialog instead.
		if((copp - 10) >= 0)
		{
			Core.addAdditionalLoot(-10, "loot2");
			Core.addGold(1, 2105);
			
			// The balance label is refreshed only when it exists, by reading the new count back
			// from Core.
			if (loot_2_label!=null) 
				GUILabel(loot_2_label, Core.getAdditionalLoot("loot2").ToString());
			
			DialogController.ShowGetBonusCodeDialog(0, 1, 0);
		}
		else
		{
			DialogController.ShowUpsDialog(true, 1, true);
		}
	}
	
	void OnShowLeprechaunClicked()
	{
		Deactivate();
		
		GameObject snowdrift_object = GameObject.Find("Leprechaun");
		TaskCamera.MoveToGameObject(snowdrift_object, false);
		ArrowController.MoveArrowOnObject("Leprechaun", _("LeprechaunArrow"), new Vector3(0.6f, 0.6f, 0.6f), new Vector3(0.1f, 0.1f, 0.1f));
	}
	
	void OnBuyDecor110Clicked()
	{
		SoundManagerController.PlaySound(SoundType.onClick);
		OnOkBtnClicked();
		
		Decorations.Buy(Decorations.GetIndexById(110));
	}
	
	/// <summary>
	/// Behaves the same way as OnExchangeLoot2Clicked and is a separate entry point for a second
	/// button.
	/// </summary>
	void OnExchangeLoot2Clicked_2()
	{
		int copp = Core.getAdditionalLoot("loot2");
		
		if((copp - 10) >= 0)
		{
			Core.addAdditionalLoot(-10, "loot2");
			Core.addGold(1, 2105);
			
			if (loot_2_label!=null) 
				GUILabel(loot_2_label, Core.getAdditionalLoot("loot2").ToString());
			
			DialogController.ShowGetBonusCodeDialog(0, 1, 0);
		}
		else
		{
			DialogController.ShowUpsDialog(true, 1, true);
		}
	}
	
	/// <summary>
	/// The task dialog is closed before the hammer dialog opens.
	/// </summary>
	void OnShowHammerDialogClicked()
	{		
		Deactivate();
		
		DialogController.ShowHammerDialog();
	}
	
	void OnBuyDecor111Clicked()
	{		
		SoundManagerController.PlaySound(SoundType.onClick);
		OnOkBtnClicked();
		
		// The decorations menu is opened unless it is already showing in its Decorations state.
		if(!(MenuPanel.curState == menuStates.Decorations && MenuPanel.IsShowing()))
		{
			MenuPanel.Instance.ActivateState("menuDecorsBtn");
		}
		
		Decorations.Buy(Decorations.GetIndexById(111));
	}
	
	/// <summary>
	/// Same rule as the loot2 exchange, but it spends loot1 points and refreshes loot_1_label.
	/// </summary>
	void OnExchangeLoot1Clicked()
	{
		int copp = Core.getAdditionalLoot("loot1");
		
		if((copp - 10) >= 0)
		{
			Core.addAdditionalLoot(-10, "loot1");
			Core.addGold(1, 2105);
			
			if (loot_1_label!=null) 
				GUILabel(loot_1_label, Core.getAdditionalLoot("loot1").ToString());
			
			DialogController.ShowGetBonusCodeDialog(0, 1, 0);
		}
		else
		{
			DialogController.ShowUpsDialog(true, 1, true);
		}
	}
	
	void OnBuyDecor112Clicked()
	{
		SoundManagerController.PlaySound(SoundType.onClick);
		OnOkBtnClicked();
		
		Decorations.Buy(Decorations.GetIndexById(112));
	}
	
	void OnExchangeLoot1Clicked_2()
	{
		int copp = Core.getAdditionalLoot("loot1");
		
		if((copp - 10) >= 0)
		{
			Core.addAdditionalLoot(-10, "loot1");
			Core.addGold(1, 2105);
			
			if (loot_1_label!=null) 
				GUILabel(loot_1_label, Core.getAdditionalLoot("loot1").ToString());
			
			DialogController.ShowGetBonusCodeDialog(0, 1, 0);
		}
		else
		{
			DialogController.ShowUpsDialog(true, 1, true);
		}
	}
	
	/// <summary>
	/// Plays the click sound and buys decoration 108 without closing the dialog through
	/// OnOkBtnClicked.
	/// </summary>
	static void OnBuyDecor108Clicked()
	{
		SoundManagerController.PlaySound(SoundType.onClick);
		
		Decorations.Buy(Decorations.GetIndexById(108));
	}
}
