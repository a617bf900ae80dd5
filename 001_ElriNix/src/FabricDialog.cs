/*
 * Shows one factory station at a time in a Unity IMGUI dialog. The dialog has ten resource slots
 * in two rows of five, with lock and unlock state, a conversion progress overlay, reputation
 * figures from Forex tickers, and arrow buttons or a horizontal swipe to move to another factory.
 * Awake computes the fixed slot centres once. setId and setInfoFabric load the station and rebuild
 * the per-resource button rects, tickers and unlock flags; they must run before DialogPreInit
 * draws. DialogPreInit redraws everything on each GUI event and sends clicks to ResClicked,
 * UnlockResButtonClicked and the left and right handlers. Many handlers check tutorial task state
 * first and return early.
 */
using UnityEngine;
using System.Collections;

public class FabricDialog : Dialog
{
	/// <summary>
	/// Size of the empty factory panel, set in Awake to 733 by 550. The layout maths for the
	/// arrows, the slots and the swipe threshold all derive from it.
	/// </summary>
	int fabricaPanel00width;
	int fabricaPanel00height;
	/// <summary>
	/// Built in Awake. DialogPreInit draws and hit-tests them, and the hover handlers pass them by
	/// ref to TransformBtnRect, so any change made there persists into later drawing and clicking.
	/// </summary>
	Rect leftBtnRect; Rect rightBtnRect;
	float fabricbgX;
	float fabricbgY;
	/// <summary>
	/// Swipe state. OnStartDrag sets isDragStarted on press and records the start point.
	/// DialogPreInit refreshes controllerPosOnStopDrag on every pass except the one that ends the
	/// drag, so at release it holds the position from the previous pass.
	/// </summary>
	bool isDragStarted = false;
	Vector2 controllerPosOnStopDrag;
	Vector2 controllerPosOnStartDrag;
	
	/// <summary>
	/// idFabric selects the station, and setInfoFabric resolves it into fabric. Nearly every method
	/// dereferences fabric, so setId must be called before the dialog draws.
	/// </summary>
	int idFabric;
	Station fabric;

	Vector3 oldscaleFon;
	Vector3 oldscale;

	int resfonWidth = 115;					// ширина ресурса в панельке завода
	int resfonHeight = 115;					// высота ресурса в панельке завода
	int resProgressWidth = 106;				// ширина прогрессбара во время конверсии
	int resProgressHeight = 85;				// высота прогрессбара во время конверсии
	/// <summary>
	/// Indexed by the order of the station's resource list, not by slot position. Each rect is
	/// centred on coordOfRes[pos] of that list entry.
	/// </summary>
	ArrayList resButtonRect = new ArrayList();					// массив кнопок ресурсов
	/// <summary>
	/// Indexed by slot position 0..9. Entry j-1 is true for each number j in
	/// fabric.resources_opened. Bottom-row slot i (5..9) is shaded from flags[i-5], the slot above
	/// it.
	/// </summary>
	ArrayList flags = new ArrayList();						// массив флагов frue - если ресурс разблокирован, false - нет
	/// <summary>
	/// Ten slot centres: indices 0..4 form the top row and 5..9 the bottom row.
	/// </summary>
	ArrayList coordOfRes = new ArrayList();						// массив координат положений ресурсов в панельке
	/// <summary>
	/// One ForexTicker per resource, in the same list order as resButtonRect.
	/// </summary>
	ArrayList tickerOfRes = new ArrayList();						// массив курсов ресурсов (время,цена)
	Forex forex;

	// FabricDialog start
	void Awake()
	{
		// Textures must be loaded first, because the width and arrow positions below read
		// leftBtnTexture and borderItem sizes.
		LoadTextures();
		typeDialog = 9;

		fabricaPanel00width 	= 733;			// ширина фабрики, пустой
		fabricaPanel00height	= 550;			// высота фабрики, пустой
		// Integer arithmetic. For example, a 60 px wide left arrow gives width = 733 + 30 - 10 =
		// 753.
		width = fabricaPanel00width + leftBtnTexture.width / 2 - 10;
		height = fabricaPanel00height;		

		isNO = false;

		// The panel starts half an arrow width in, so the left arrow overlaps its left edge.
		fabricbgX = leftBtnTexture.width / 2;			// координата 'x' фабрики
		fabricbgY = 30;						// координата 'y' фабрики

		// Add buttons in dialog
		BasicStart();							

		// positions for arrows of the fabric buttons		
		leftBtnRect = new Rect(fabricbgX - leftBtnTexture.width / 2 + 4, fabricbgY + (fabricaPanel00height - 24)/6, leftBtnTexture.width, leftBtnTexture.height);
		// y = 30 + (550 - 24) / 6 = 30 + 87 = 117 with integer division. x is 4 whenever the arrow
		// width is even.
		AddButton("LeftBtn", leftBtnRect);

		// With both arrow textures equally wide, x = 733 - 14 = 719 plus the half-width offset
		// cancels to 719 px.
		rightBtnRect = new Rect(fabricbgX + fabricaPanel00width - rightBtnTexture.width / 2 - 14 , fabricbgY + (fabricaPanel00height - 24)/6, rightBtnTexture.width, rightBtnTexture.height);
		AddButton("RightBtn", rightBtnRect);

		// coordinates of resources
		for(int i = 0; i < 5; i++)
		{
			// Columns step by borderItem.height + 12; for a 100×100 border that is 112 px. The
			// row's y is 30 + 526 / 2.3 (about 228.7) + h/2 - 8.
			coordOfRes.Add(new Vector2((fabricbgX + 30) + (borderItem.height + 12) * i + borderItem.width/2, 
			                           fabricbgY + (fabricaPanel00height - 24)/2.3f + (borderItem.height)/2 - 8));
		}
		// The same columns as the top row, but y adds 35 + borderItem.width + h/2 - 4, which
		// places this row 39 + borderItem.width px below the top row.
		for(int i = 5; i < 10; i++)
		{
			coordOfRes.Add(new Vector2((fabricbgX + 30) + (borderItem.height + 12) * (i - 5) + borderItem.width/2, 
			                           fabricbgY + (fabricaPanel00height - 24)/2.3f + 35 + borderItem.width + borderItem.height/2 - 4));
		}
		
		MenuPanel.Instance.HideMenuPanel();
		
		// add Forex animation
		GameObject forexPref = new GameObject("Forex");
		forexPref.transform.parent = transform;
		forex = forexPref.AddComponent<Forex>();
		forex.skin = skin;

		// Big-font mode is for narrow screens. It swaps in the short labels "lvl.", "fr." and "Un"
		// and the centred timeStyle below.
		if (Screen.width <= 480)
			useBigFonts = true;
	}
	// DialogInit
	public override void DialogInit(int wnd)
	{
	}
	// установка ID открываемой фабрики. Обновим информацию по ней.
	public void setId(int id)
	{
		// Stores the id and immediately reloads the station, rects, tickers and flags for it.
		idFabric = id;
		setInfoFabric();
	}
	private bool useBigFonts = false;
	public Font bigFont;
	/// <summary>
	/// Draws in layered passes over the ten resources: backgrounds, then icons and progress, lock
	/// shades, labels and buttons, reputation with names and the running light, and finally lock
	/// icons with the unlock button. Later passes paint over earlier ones. Calls to
	/// Graphics.DrawTexture are limited to Repaint events, while GUI calls also take input.
	/// </summary>
	public override void DialogPreInit(int wnd) {
		{
			TopDialogRealrect = new Rect(fabricbgX-5, fabricbgY - 16, fabricaPanel00width, fabricaPanel00height-4);
			DrawWindowCenter(TopDialogRealrect);
			
			GUIStyle timeStyle = new GUIStyle();
			timeStyle.alignment = TextAnchor.MiddleCenter;
			// bigFont is used when assigned; otherwise the skin's window font is used.
			timeStyle.font = bigFont ? bigFont : skin.window.font;
			timeStyle.normal.textColor = skin.label.normal.textColor;
			
			if (Event.current.type.Equals(EventType.Repaint))
				if (fabricbg != null)
				{
					// The background is scaled by 1.4 and centred horizontally in
					// TopDialogRealrect. The station renders at its centre, 10 px lower.
					Vector2 m_size = new Vector2(fabricbg.width * 1.4f, fabricbg.height * 1.4f);
					
					Rect r = new Rect(TopDialogRealrect.x + (TopDialogRealrect.width - m_size.x) / 2, 
					                  fabricbgY, 
					                  m_size.x, m_size.y);
					
					GUI.DrawTexture(r, fabricbg);
					fabric.renderOnGUI(new Vector2(r.x + (r.width ) / 2, r.y + (r.height/2) + 10));
				}
			
			DrawWindowBorder(TopDialogRealrect);

			GUI.DrawTexture(new Rect(fabricbgX + 6, fabricbgY + (fabricaPanel00height - 34)/2.9f, gorodPanel02.width, gorodPanel02.height), gorodPanel02);

			// The resource list is keyed by the station's library name and read at indices 0..9.
			// upgradeInfo holds the unlock rules for this station, keyed "1".."10".
			ArrayList resourses = (ArrayList)AllStationsInfo.factProd[fabric.getLibraryName()];
			Hashtable shopInfo0 = (Hashtable)Core.getShopItems("stat_upgr");
			Hashtable upgradeInfo = (Hashtable)shopInfo0["" + fabric.idOnServer];

			for(int i = 0; i < 10; i++)
			{
				ResourseInfo r = (ResourseInfo)resourses[i];
				Rect resourceRect = new Rect(((Vector2)coordOfRes[r.pos]).x - resfonWidth / 2, ((Vector2)coordOfRes[r.pos]).y - resfonHeight / 2, resfonWidth, resfonHeight);
				// The top row always gets the normal background. A bottom-row slot gets it only
				// while the station is working on that slot's special contract or on converting
				// that resource; otherwise it gets the question-mark background.
				if (r.pos < 5)
				{
					GUI.DrawTexture(new Rect(resourceRect.x, resourceRect.y, resourceRect.width, resourceRect.height - 2), resfon);
				}
				else
				{
					// Contract ids are compared with pos - 4, so bottom slots 5..9 correspond to
					// special contracts 1..5.
					if (fabric.specialContractResId == r.pos - 4
				    || fabric.convers_resource == r.typeID)
					{
						if (fabric.isWorking)
						{
							if (Event.current.type.Equals(EventType.Repaint))
							{
								Graphics.DrawTexture(new Rect(resourceRect.x, resourceRect.y, resourceRect.width, resourceRect.height - 2), 
								                     resfon, new Rect(0,0,1,1), 0, 0, 0, 0, Color.white);
							}

						}
						else 
						{
							GUI.DrawTexture(new Rect(resourceRect.x, resourceRect.y, resourceRect.width, resourceRect.height - 2), resfon_question);
						}
					}
					else
					{
						GUI.DrawTexture(new Rect(resourceRect.x, resourceRect.y, resourceRect.width, resourceRect.height - 2), resfon_question);
					}

				}
			}
			for(int i = 0; i < 10; i++)
			{
				ResourseInfo r = (ResourseInfo)resourses[i];
				if (Event.current.type.Equals(EventType.Repaint))
				{
					// && binds tighter than ||, so an icon shows for every top-row slot, and for a
					// bottom-row slot only while its contract or its conversion is running.
					if ((fabric.specialContractResId == r.pos - 4
					     && fabric.isWorking)
					    || (r.pos < 5
					        || fabric.convers_resource == r.typeID
					        && fabric.isWorking))
					{
							// The icon box is half a slot, 57×57 with integer division, centred on
							// the slot and raised 7 px.
							Rect resourceImageRect = new Rect(((Vector2)coordOfRes[r.pos]).x - resfonWidth / 4, ((Vector2)coordOfRes[r.pos]).y - resfonHeight / 4 - 7, resfonWidth/2, resfonHeight/2);
							float resourceImageInRectWidth = resourceImageRect.width;
							float resourceImageInRectHeight = resourceImageRect.height;
							// Pixel rectangle of this resource inside the shared atlas
							// AllStationsInfo.resTexture, indexed by typeID - 1.
							Rect orig_r = (Rect)AllStationsInfo.imageNameOfResourse[r.typeID - 1];
							float resourceAspect = orig_r.width / orig_r.height;
							
							// Aspect fit inside the box. An 80×40 source (aspect 2 > 1) keeps
							// width 57, becomes 28.5 high, and is moved down by (57 - 28.5) / 2 =
							// 14.25.
							if (resourceAspect > resourceImageInRectWidth / resourceImageInRectHeight)
								resourceImageInRectHeight = resourceImageInRectWidth / resourceAspect;
							else
								resourceImageInRectWidth = resourceImageInRectHeight * resourceAspect;
							
							resourceImageRect.x = resourceImageRect.x + (resourceImageRect.width - resourceImageInRectWidth) / 2;
							resourceImageRect.y = resourceImageRect.y + (resourceImageRect.height - resourceImageInRectHeight) / 2;
							resourceImageRect.width = resourceImageInRectWidth;
							resourceImageRect.height = resourceImageInRectHeight;
							
							Graphics.DrawTexture(resourceImageRect, AllStationsInfo.resTexture, Functions.PixelsToUV(orig_r, AllStationsInfo.resTexture), 0,0,0,0);
					}
				}

				if (r.typeID == fabric.convers_resource && fabric.isWorking)
				{
					FullResInfo res = new FullResInfo(r.typeID, fabric);
					// Elapsed milliseconds / 60000 gives minutes, scaled against convTime as a
					// percentage. For 3 minutes of a 10-minute conversion, procent = 30 and the
					// overlay height is 85 × 70 / 100 = 59.
					int procent = (int)((Core.getTime() - fabric.convers_start) / (1000 * 60) * 100 / res.convTime);
					GUI.DrawTexture(new Rect(((Vector2)coordOfRes[r.pos]).x - resProgressWidth/2, ((Vector2)coordOfRes[r.pos]).y - resProgressHeight/2 - 10, resProgressWidth,resProgressHeight * (100 - procent)/100), resProgress);
				}
			}

			// Locked top slots get the lock background. The bottom slot under a locked top slot is
			// tinted half-transparent grey instead.
			for(int i = 0; i < 10; i++)
			{
				if (i < 5)
				{
					if (!(bool)flags[i])
					{
						GUI.DrawTexture(new Rect(((Vector2)coordOfRes[i]).x - resfonWidth / 2, ((Vector2)coordOfRes[i]).y - resfonHeight / 2, resfonWidth,resfonHeight), resfon_locked);
					}
				}
				else {
					if (!(bool)flags[i - 5])
					{
						if (Event.current.type.Equals(EventType.Repaint))
							Graphics.DrawTexture(new Rect(((Vector2)coordOfRes[i]).x - resfonWidth / 2, ((Vector2)coordOfRes[i]).y - resfonHeight / 2, resfonWidth,resfonHeight), resfon_locked, new Rect(0,0,1,1), 0,0,0,0, new Color(0.45f,0.45f,0.45f,0.5f));
					}
				}
			}

			string levelStr = _("levelSmall");
			string friendsStr = _("friendsSmall");
			if (useBigFonts)
			{
				levelStr = "lvl.";
				friendsStr = "fr.";
			}


			for(int i = 0; i < 10; i++)
			{
				// Unlock rules are looked up by list index i + 1, while the label below is placed
				// at slot i. Values are parsed from strings.
				Hashtable unlock = (Hashtable)upgradeInfo["" + (i + 1)];
				ResourseInfo r = (ResourseInfo)resourses[i];
				FullResInfo res = new FullResInfo(r.typeID, fabric);

				string convString = string.Empty;
				if (fabric.isWorking && r.typeID == fabric.convers_resource)
				{
					// Remaining minutes are converted to seconds for the short formatter. With
					// convTime 10 and 3 minutes elapsed, td = 7 and the string is built from 420.
					double td = res.convTime - (Core.getTime() - fabric.convers_start) / (1000 * 60);
					convString = Functions.TimeToShortString((int) (td * 60));
				}
				else
				{
					convString = useBigFonts ? Initializer.ToReadableTimeShort(res.convTime) : Initializer.ToReadableTime(res.convTime);
				}
				
				int needLevel = System.Convert.ToInt32((string)unlock["need_level"]);
				int friends = System.Convert.ToInt32((string)unlock["friends"]);
				
				
				// draw locked resource cost
				if (!(bool)flags[i] && i < 5)
				{
					if (needLevel > Core.getLevel()
					    || friends > Core.getFriendsCount())
					{
						float dy = useBigFonts ? 18 : 0;
						GUI.Label(new Rect(((Vector2)coordOfRes[i]).x - resfonWidth / 2, ((Vector2)coordOfRes[i]).y - resfonHeight / 2 - dy, resfonWidth,resfonHeight), 
						          (needLevel > 0 ? unlock["need_level"] + " " + levelStr : string.Empty)
						          + "\n" 
						          + (friends > 0  ? unlock["friends"] + " " + friendsStr : string.Empty), useBigFonts ? timeStyle : skin.label);
					}
				}
				
				// draw resource creation time
				if ((fabric.specialContractResId == r.pos - 4
				    && fabric.isWorking) || (r.pos < 5 || fabric.convers_resource == r.typeID && fabric.isWorking))
				{
					float dy = useBigFonts ? 35 : 32;
					GUI.Label(new Rect(((Vector2)coordOfRes[r.pos]).x - resfonWidth / 2, ((Vector2)coordOfRes[r.pos]).y - dy, resfonWidth,resfonHeight), 
					          convString, useBigFonts ? timeStyle : skin.label);
				}

				// The clickable border is drawn over every slot. A click passes the list index,
				// not the slot position, to ResClicked.
				if (GUI.Button((Rect)resButtonRect[i], borderItem))
				{
					ResClicked(i);
				}
			}
			
			// Becomes the first locked top-row slot. That slot gets the gold unlock button.
			int posArrow = -1;
			for(int i = 0; i < 10; i++) 
			{
				ResourseInfo r = (ResourseInfo)resourses[i];
				FullResInfo res = new FullResInfo(r.typeID, fabric);

				ForexTicker data = (ForexTicker)tickerOfRes[i];

				// Values are truncated to int. For price 3, cost 40 and convTime 10: 3 × 40 / 20 =
				// 6.
				int rep1 = (int)(data.price * res.cost / (2 * res.convTime));				// рассчитываем сколько репутации можно заработаь растворив ресурс

				GUI.Label(new Rect(((Vector2)coordOfRes[r.pos]).x - resfonWidth / 2 - 12, ((Vector2)coordOfRes[r.pos]).y - 11, resfonWidth/2, resfonHeight), 
						  rep1.ToString(), useBigFonts ? timeStyle : skin.label);
				
				
				int rep2 = (int)(data.price * res.fullExp / (2 * res.convTime));			// рассчитываем сколько репутации можно заработаь сконвертировав ресурс

				GUI.Label(new Rect(((Vector2)coordOfRes[r.pos]).x - 8, ((Vector2)coordOfRes[r.pos]).y - 11, resfonWidth/2, resfonHeight), 
						  rep2.ToString(), useBigFonts ? timeStyle : skin.label);
								
				// draw resource name
				if (fabric.specialContractResId == r.pos - 4
				    && fabric.isWorking || (r.pos < 5
				                            || fabric.convers_resource == r.typeID
				                            && fabric.isWorking))
				{
					// Changes the shared skin's label style, so word wrap stays on for later
					// labels drawn with GUI.skin.
					GUI.skin.label.wordWrap = true;
					// In big-font mode, names are shown only for resources listed as opened (pos +
					// 1); in normal mode they are always shown.
					if ((!useBigFonts) || fabric.resources_opened.Contains(((ResourseInfo)resourses[i]).pos + 1))
					{
						Rect nameRect = new Rect(((Vector2)coordOfRes[((ResourseInfo)resourses[i]).pos]).x - borderItem.width / 2 + 8, 
						                         ((Vector2)coordOfRes[((ResourseInfo)resourses[i]).pos]).y - borderItem.height / 2 - 35, 
						                         borderItem.width - 16, borderItem.height);
						string nameStr = _("goodTitle" + ((ResourseInfo)resourses[i]).typeID);
						// In big-font mode, names of eight characters or fewer use the centred
						// timeStyle; longer names keep the skin label.
						GUIStyle labelStyle = (useBigFonts && _("goodTitle" + ((ResourseInfo)resourses[i]).typeID).Length <= 8) ? timeStyle : skin.label;

						GUI.Label(nameRect, nameStr, labelStyle);
					}
				}

				if (r.typeID == fabric.convers_resource && fabric.isWorking)
				{
					// The path rectangle surrounds the button and is inset by the light texture's
					// size, so the light's top-left corner stays on the button outline.
					Rect rectArrow = new Rect(((Rect)resButtonRect[i]).x - 4,
					                          ((Rect)resButtonRect[i]).y - 4, 
					                          ((Rect)resButtonRect[i]).width - resLight.width + 8, 
					                          ((Rect)resButtonRect[i]).height - resLight.height + 8);
					// Elapsed seconds times 50 give the distance along the rectangle's outline.
					// Two seconds in, the head is 100 px along.
					double x = (Core.getTime() - fabric.convers_start) / 1000;
					double sizeArrow1 = x * 50;
					
					// Three trailing copies at 12, 8 and 4 px behind are drawn at 70%, 80% and 90%
					// size. Offsetting each by half its size loss keeps them centred like the
					// full-size head.
					Vector2 nextCoordArrow = Functions.GetPointOnPathRect(sizeArrow1 - 12, rectArrow);
					GUI.DrawTexture(new Rect(nextCoordArrow.x + resLight.width * 0.15f,nextCoordArrow.y + resLight.height * 0.15f, resLight.width * 0.7f, resLight.height * 0.7f), resLight);
					nextCoordArrow = Functions.GetPointOnPathRect(sizeArrow1 - 8, rectArrow);
					GUI.DrawTexture(new Rect(nextCoordArrow.x + resLight.width * 0.1f,nextCoordArrow.y + resLight.height * 0.1f, resLight.width * 0.8f, resLight.height * 0.8f), resLight);
					nextCoordArrow = Functions.GetPointOnPathRect(sizeArrow1 - 4, rectArrow);
					GUI.DrawTexture(new Rect(nextCoordArrow.x + resLight.width * 0.05f,nextCoordArrow.y + resLight.height * 0.05f, resLight.width * 0.9f, resLight.height * 0.9f), resLight);
					nextCoordArrow = Functions.GetPointOnPathRect(sizeArrow1, rectArrow);
					GUI.DrawTexture(new Rect(nextCoordArrow.x,nextCoordArrow.y,resLight.width,resLight.height),resLight);
				}
			}
			for(int i = 0; i < 10; i++)
			{
				if (i < 5)
				{
					if (!(bool)flags[i])
					{
						if(posArrow == -1)
						{
							posArrow = i;						// индекс в координатах тот же, что и в массиве flags
						}
						// The lock icon sits 45 px right of and 45 px above the slot centre. The
						// same index i addresses both coordOfRes and flags.
						GUI.DrawTexture(new Rect(((Vector2)coordOfRes[i]).x - resLock.width / 2 + 45, ((Vector2)coordOfRes[i]).y - resLock.height / 2 - 45, resLock.width, resLock.height), resLock);
					}
				}
				else
				{				
					if (!(bool)flags[i - 5])
					{
						GUI.DrawTexture(new Rect(((Vector2)coordOfRes[i]).x - resLock.width / 2 + 45, ((Vector2)coordOfRes[i]).y - resLock.height / 2 - 45, resLock.width, resLock.height), resLock);
					}
				}
				
			}
			if(posArrow != -1 && posArrow < 5)
			{
				// GUI.Button is evaluated first, so the click is consumed even when
				// ControllerState is 0 and nothing happens.
				if(GUI.Button(new Rect(((Vector2)coordOfRes[posArrow]).x - borderItem.width / 2, ((Vector2)coordOfRes[posArrow]).y - btnGold1.height/4 + 75, borderItem.width, btnGold1.height - 23), btnGold1) 
				   && TaskController.ControllerState != 0)
				{
					SoundManagerController.PlaySound(SoundType.onClick);
					UnlockResButtonClicked();
				}
				Hashtable unlock = (Hashtable)upgradeInfo["" + (posArrow + 1)];
				int number1 = System.Convert.ToInt32((string)unlock["need_level"]);
				int number2 = System.Convert.ToInt32((string)unlock["friends"]);

				// While the level or friends requirement is unmet, the button also shows the gold
				// price from "votes" with a coin icon; otherwise only the unlock word.
				if (number1 > Core.getLevel()
				    || number2 > Core.getFriendsCount())
				{
					GUI.DrawTexture(new Rect(((Vector2)coordOfRes[posArrow]).x - coinsGold.width/4 + 40, 
					                         ((Vector2)coordOfRes[posArrow]).y - coinsGold.height/4 + 77, 
					                         coinsGold.width/2, coinsGold.height/2),
					                coinsGold);
					GUI.Label(new Rect(((Vector2)coordOfRes[posArrow]).x - btnGold1.width/4 - 10, 
					                   ((Vector2)coordOfRes[posArrow]).y - btnGold1.height/5 + 77, 
					                   btnGold1.width/2, btnGold1.height/2.5f), 
					          (useBigFonts ? "Un" : _("unlock")) + " " + unlock["votes"], useBigFonts ? timeStyle : skin.label);
				}else
				{
					GUI.Label(new Rect(((Vector2)coordOfRes[posArrow]).x - btnGold1.width/4 - 10, 
					                   ((Vector2)coordOfRes[posArrow]).y - btnGold1.height/5 + 77, 
					                   btnGold1.width/2, btnGold1.height/2.5f), 
					          useBigFonts ? "Un" : _("unlock"), useBigFonts ? timeStyle : skin.label);
				}
			}
		}

		// With a single factory there is nowhere to switch to, so the arrows and swipe handling
		// are skipped.
		if (AllStationsInfo.getFabricCount() == 1)
			return;

		// left arrow button
		GUI.DrawTexture(leftBtnRect, leftBtnTexture);

		// An empty-label button laid over the arrow texture acts as its hit area.
		if (GUI.Button(leftBtnRect, string.Empty))
		{
			OnLeftBtnClicked();
		}
		
		// right arrow button
		GUI.DrawTexture(rightBtnRect, rightBtnTexture);

		if (GUI.Button(rightBtnRect, string.Empty))
		{
			OnRightBtnClicked();
		}
		// process fabric area dragging
		var phase = GUIMouseHandler.GetMousePhase();
		// start dragging
		if (phase == GUIMouseHandler.mouseStates.Began && !isDragStarted)
		{
			OnStartDrag();
		}
		// stop dragging
		// checking swipe via press/release events: pressed on place1 - release on place2
		if (phase == GUIMouseHandler.mouseStates.Ended && isDragStarted)
		{
			OnFinishDrag();
		}
		else
		{
			controllerPosOnStopDrag = MouseHandler.GetControllerPosition();
		}
	}


	/// <summary>
	/// Sets the arrow on resource tutorial params.
	/// </summary>
	/// <param name="resId">Res identifier.</param>
	/// <param name="text_1">Text_1 locale id.</param>
	public static void SetArrowOnResParams(int resId, string text_1 = "clickOnThePanel", string text_2 = "toLaunchTheContract")
	{
		// The UI counterpart is always updated. The custom arrow is placed only when the top
		// dialog is a FabricDialog whose resource list contains resId; it sits above that
		// resource's button, horizontally offset by (width - 68) / 2 and 74 px up.
		UIFabricDialog.SetArrowOnResParams(resId, text_1, text_2);
		if ((DialogController.TopDialog() as FabricDialog) == null)
			return;
		FabricDialog fabricDialog = DialogController.TopDialog() as FabricDialog;
		ArrayList resources = (ArrayList)AllStationsInfo.factProd[fabricDialog.fabric.getLibraryName()];

		int i = 0; // position of resource in arraylist
		// When no entry matches, the loop leaves i equal to Count, which the check below treats as
		// not found.
		for (i = 0; i < resources.Count; i++)
		{
			if (resId == ((ResourseInfo)resources[i]).typeID)
				break;
		}
		if (i == resources.Count)
			return;
		Vector2 coord = new Vector2(((Rect)fabricDialog.resButtonRect[i]).x + (((Rect)fabricDialog.resButtonRect[i]).width - 68) / 2, ((Rect)fabricDialog.resButtonRect[i]).y - 74);
		DialogBase.SetCustomArrowParameters(coord, _(text_1), _(text_2));

	}
	public override void Activate() { 
		// Notifies the task system with the station's server id and refreshes market prices each
		// time the dialog becomes active.
		isActive = true;
		onActivated();
		TaskSignalReceiver.OnFabricDialog(fabric.idOnServer);

		Forex.UpdateMarket();

	}
	public override void Deactivate() 
	{ 
		// During the runSpecialContract tutorial, in local states 2 or 6 with Get It Done clicked,
		// closing is refused unless onPopUp set canSkipContractTask. When skipping is allowed, the
		// flag on the task is cleared instead.
		if (TaskController.CheckTaskName("runSpecialContract"))
		{
			Task currTask = TaskController.GetTask("runSpecialContract");
			if (currTask != null)
			{
				if ((currTask.localState == 2 || currTask.localState == 6) && !canSkipContractTask)
				{
					if (currTask != null && currTask.isGetItDoneClicked == true)
						return;
				}
				if(canSkipContractTask)
					currTask.isGetItDoneClicked = false;
			}
		}

		isActive = false; 
		// Clears the chosen special contract, so its slot shows the question mark until a contract
		// is set again.
		fabric.specialContractResId = 0;
		TaskSignalReceiver.OnFabricDialogClosed(fabric.idOnServer);
		onDeactivated();
	}
	public override void onPushDown()
	{
	}
	private bool canSkipContractTask = false;
	public override void onPopUp()
	{
		// Skipping the contract task is allowed only when the tutorial is active on station 4.
		if (TaskController.CheckTaskName("runSpecialContract")
		    && fabric.idOnServer == 4)
		{
			canSkipContractTask = true;
		}
	}
	// коориднаты ресурсов в панельке фабрики
	// устанавливаем названия
	public void setInfoFabric()
	{
		// Rebuilds all per-station state. Button rects and tickers follow list order. Flags are
		// reset to ten false values, then set true for each opened number; for example, opened {1,
		// 2, 3} makes flags[0..2] true.
		fabric = AllStationsInfo.getFabric(idFabric);
		title = fabric.getName();
		ArrayList resourses = (ArrayList)AllStationsInfo.factProd[fabric.getLibraryName()];

		resButtonRect.Clear();
		tickerOfRes.Clear();

		for(int i = 0; i < 10; i++){
			resButtonRect.Add(new Rect(((Vector2)coordOfRes[((ResourseInfo)resourses[i]).pos]).x - borderItem.width / 2,
			                           ((Vector2)coordOfRes[((ResourseInfo)resourses[i]).pos]).y - borderItem.height / 2, 
			                           borderItem.width, borderItem.height));
			tickerOfRes.Add(Forex.GetTicker(((ResourseInfo)resourses[i]).typeID));
		}

		flags.Clear();

		for(int i = 0; i < 10; i++)
		{
			flags.Add(false);
		}

		foreach (int j in fabric.resources_opened)
			flags[j - 1] = true;
		
		forex.InitTickers(fabric);
	}
	// функция вызывается при нажатии на левую кнопку.
	// предыдущая фабрика, если предыдущей фабрики нет, то активируем последнюю из списка. Обработалась по модулю.
	public void OnLeftBtnClicked()
	{
		// Switching is blocked while ControllerState is 0, and on station 4 during tutorial states
		// 2, 3 or 6 once Get It Done was clicked.
		if (TaskController.ControllerState == 0)
			return;

		if (TaskController.CheckTaskName("runSpecialContract")
		    && fabric.idOnServer == 4)
		{
			Task currTask = TaskController.GetTask("runSpecialContract");
			if (currTask != null)
			{
				if (currTask.localState == 2
				    || currTask.localState == 6
				    || currTask.localState == 3)
				{
					if (currTask != null && currTask.isGetItDoneClicked == true)
						return;
				}
			}
		}
		SoundManagerController.PlaySound(SoundType.onClick);
		
		idFabric = AllStationsInfo.getPrevFabricId(idFabric);
		setInfoFabric();
	}
	// функция вызывается при нажатии на правую кнопку.
	// следующая фабрика, если следующей фабрики нет, то активируем первую из списка
	public void OnRightBtnClicked()
	{
		// Uses the same guards as OnLeftBtnClicked, then moves to the next station id.
		if (TaskController.ControllerState == 0)
			return;
		if (TaskController.CheckTaskName("runSpecialContract")
		    && fabric.idOnServer == 4)
		{
			Task currTask = TaskController.GetTask("runSpecialContract");
			if (currTask != null)
			{
				if (currTask.localState == 2
				    || currTask.localState == 6
				    || currTask.localState == 3)
				{
					if (currTask != null && currTask.isGetItDoneClicked == true)
						return;
				}
			}
		}
		SoundManagerController.PlaySound(SoundType.onClick);
		
		idFabric = AllStationsInfo.getNextFabricId(idFabric);
		setInfoFabric();
	}

	// корректируем курсор мыши при наведении на левую стрелку
	private void LeftBtnOnMouseEnter()
	{
		// The four hover handlers do nothing while ControllerState is 0; otherwise they resize the
		// arrow rect through TransformBtnRect.
		if (TaskController.ControllerState == 0)
			return;
		TransformBtnRect(ref leftBtnRect, true);
	}
	// корректируем курсор мыши при уходе с левой стрелки
	private void LeftBtnOnMouseOut()
	{
		
		if (TaskController.ControllerState == 0)
			return;
		TransformBtnRect(ref leftBtnRect, false);
	}
	// корректируем курсор мыши при наведении на правую стрелку
	private void RightBtnOnMouseEnter()
	{
		if (TaskController.ControllerState == 0)
			return;
		TransformBtnRect(ref rightBtnRect, true);
	}
	// корректируем курсор мыши при уходе с правой стрелки
	private void RightBtnOnMouseOut()
	{
		if (TaskController.ControllerState == 0)
			return;
		TransformBtnRect(ref rightBtnRect, false);
	}

	public override void OnOkBtnClicked()
	{
		// During the setConverse tutorial, OK, No and the OK hover effects work only in local
		// state 2.
		if (TaskController.GetTaskName() == "setConverse" && TaskController.GetCurrentTask().localState != 2)
			return;
		base.OnOkBtnClicked();
	}
	public override void OnNoBtnClicked()
	{
		if (TaskController.GetTaskName() == "setConverse" && TaskController.GetCurrentTask().localState != 2)
			return;
		base.OnNoBtnClicked();
	}
	protected override void OkBtnOnMouseEnter()
	{
		if (TaskController.GetTaskName() == "setConverse" && TaskController.GetCurrentTask().localState != 2)
			return;
		base.OkBtnOnMouseEnter();
	}
	protected override void OkBtnOnMouseOut()
	{
		if (TaskController.GetTaskName() == "setConverse" && TaskController.GetCurrentTask().localState != 2)
			return;
		base.OkBtnOnMouseOut();
	}
	public void ResClicked(int i)
	{
		// i is the list index. The setConverse tutorial accepts clicks only in local state 1 and
		// only on index 6.
		if (TaskController.GetTaskName() == "setConverse" && TaskController.GetCurrentTask().localState != 1)
			return;
		if (TaskController.GetTaskName() == "setConverse" && i != 6)
			return;
		ArrayList resourses = (ArrayList)AllStationsInfo.factProd[fabric.getLibraryName()];
		Debug.Log("ResClicked : i = " + i + " resId=" + ((ResourseInfo)resourses[i]).typeID);
		// After Get It Done in runSpecialContract, states 2 and 3 accept only index 6 and state 6
		// accepts only index 7.
		if (TaskController.CheckTaskName("runSpecialContract"))
		{
			Task currentTask = TaskController.GetTask("runSpecialContract");
			if (currentTask != null)
			{
				if (currentTask.isGetItDoneClicked)
				{
					if (currentTask.localState == 2 || currentTask.localState == 3)
					{
						if (i != 6)
							return;
					}
					else if (currentTask.localState == 6)
					{
						if (i != 7)
							return;
					}
				}
			}
		}
		SoundManagerController.PlaySound(SoundType.onClick);
		ArrowController.ShowArrowOnRes(false);
		// Acts when the slot is opened, or when it is the bottom-row slot of the current special
		// contract.
		if ((bool)flags[((ResourseInfo)resourses[i]).pos] || ((ResourseInfo)resourses[i]).pos >= 5 && (((ResourseInfo)resourses[i]).pos - 4) == fabric.specialContractResId)
		{
			Debug.Log("fabric.specialContractResId = " + fabric.specialContractResId);
			if (((ResourseInfo)resourses[i]).pos >= 5)
			{
				// For bottom-row slots, the item pickup point is the slot centre converted to
				// screen space with the dialog's left and top offsets.
				CollectionController.TryGetItem(fabric, new Vector2(((Vector2)coordOfRes[((ResourseInfo)resourses[i]).pos]).x + left - borderItem.width / 4, ((Vector2)coordOfRes[((ResourseInfo)resourses[i]).pos]).y + top - borderItem.height / 4), 25.0f, false);
			}

			RailWay railway = null;

			// Prefers the first railway that already has a train. That train is selected, the
			// resource is marked clicked and the dialog closes.
			for (int r = 0; r < fabric.railWays.Count; r++)
			{
				if (((RailWay)fabric.railWays[r]).GetTrain() != null)
				{
					railway = (RailWay)fabric.railWays[r];
					break;
				}
			}
			if (railway != null)			// если на фабрике есть поезд, то выделяем его
			{
				// On station 4 at index 6, the train is not selected while the runSpecialContract
				// tutorial is running.
				if (fabric.idOnServer == 4 && i == 6)
				{
					if (!TaskController.CheckTaskName("runSpecialContract"))
						GameInfo.SetCurrentTrain(railway.GetTrain());
				}
				else
				{
					GameInfo.SetCurrentTrain(railway.GetTrain());
				}
				fabric.setClickedOnRes(i);
				Deactivate();
			}
			else															// если на фабрике нет поезда, то становим поезд
			{
				// Without any train, the first empty railway is used. If every railway is
				// occupied, the click is only logged.
				for (int r = 0; r < fabric.railWays.Count; r++)
				{
					if (((RailWay)fabric.railWays[r]).GetTrain() == null)		// ищем свободный rail way
					{
						railway = (RailWay)fabric.railWays[r];
						break;
					}
				}

				if (railway == null)
				{
					Debug.Log("Error: Free railWay not found!");
					return;
				}
				
				int trainLevel = 1; // global level of trains available

				// обновление: изменения должны производиться только на клиенте. Возможны рассинхронизации
				ArrayList unlocks = new ArrayList(((string)((Hashtable)Core.userInfo["user"])["unlocks"]).Split(new char[] { ',' }));	// массив товаров, которые разблокированы на сервере
				int slotsCount = 6;
				for (int j = 0; j < slotsCount; j++)
				{
					if (unlocks.IndexOf((j + 1).ToString()) != -1)
					{
						trainLevel = j + 1;
					}
				}

				int maxType = -1;											// если нет свободных поездов, то ищем первый максимальный тип поезда
				Hashtable user_info = Core.getUserInfo();
				ArrayList trains = (ArrayList)user_info["trains"];
				for (int j = 0; j < trains.Count; j++)
				{
					Hashtable train = (Hashtable)trains[j];
					// Only trains with both station ids 0 count as unplaced. The largest type
					// among them wins.
					if (System.Convert.ToInt32(train["station1"]) == 0 && System.Convert.ToInt32(train["station2"]) == 0 && maxType < System.Convert.ToInt32(train["type"]))
					{
						maxType = System.Convert.ToInt32(train["type"]);
					}
				}

				if (maxType == -1)
				{
					// With no spare train, the buy and sell dialog opens at trainLevel for this
					// railway and resource index.
					DialogController.ShowBuySellTrainDialog(trainLevel, fabric, railway, true, i);
				}
				else
				{
					// Payload order is station1 id, station2 id, 0, 0, train type. It is sent to
					// the DataServer object, and the train is then placed locally.
					ArrayList lastItem = new ArrayList();
					lastItem.Add(railway.station1.idOnServer);
					lastItem.Add(railway.station2.idOnServer);
					lastItem.Add(0);
					lastItem.Add(0);
					lastItem.Add(maxType);

					GameObject dataServ = GameObject.Find("DataServer");		// посылаем информацию о найденном свободном поезде на сервер
					dataServ.SendMessage("setTrain", lastItem);	// помещаем поезд на железную дорогу в необходимое состояние
					railway.SetTrain(maxType);

					SoundManagerController.PlaySound(SoundType.onTrains);
					TaskSignalReceiver.OnTrainDropped(railway.station1.idOnServer, railway.station2.idOnServer, railway.name);

					// make desired resourse pressed (not register yet - wait for train is come)
					fabric.setClickedOnRes(i);
					if (fabric.idOnServer == 4 && i == 6)
					{
						if (!TaskController.CheckTaskName("runSpecialContract"))
							GameInfo.SetCurrentTrain(railway.GetTrain());
					}
					else
					{
						GameInfo.SetCurrentTrain(railway.GetTrain());
					}
					MenuPanel.Instance.updateTrainCount();

					Deactivate();
				}

			}
		}
		else if (((ResourseInfo)resourses[i]).pos > 4)
		{
			// A locked bottom-row slot only explains special contracts.
			DialogController.ShowSpecialContractInfoDialog(_("specialContractInfo"));
		}
		else if ((bool)flags[((ResourseInfo)resourses[i]).pos - 1])
		{
			UnlockResButtonClicked();
		}
	}

	public void UnlockResButtonClicked()
	{
		// Uses the same ControllerState and station-4 tutorial guards as the arrow handlers.
		if (TaskController.ControllerState == 0)
			return;
		if (TaskController.CheckTaskName("runSpecialContract")
		    && fabric.idOnServer == 4)
		{
			Task currTask = TaskController.GetTask("runSpecialContract");
			if (currTask != null)
			{
				if (currTask.localState == 2
				    || currTask.localState == 6
				    || currTask.localState == 3)
				{
					if (currTask != null && currTask.isGetItDoneClicked == true)
						return;
				}
			}
		}
	
		int sourceToOpen = -1;  // ресурс, который следует разблоикровать
		// Finds the first false flag across all ten slots. The increment makes it 1-based; for
		// flags T, T, F it becomes 3. Values above 5 are ignored, so only top-row slots unlock
		// here.
		for (int i = 0; i < 10; i++)
		{
			if (!(bool)flags[i] && sourceToOpen == -1)
			{
				sourceToOpen = i;
			}
		}
		sourceToOpen++;
		if (sourceToOpen > 5)
		{
			return;
		}
        Hashtable shopinfo = (Hashtable)Core.getShopInfo()["stat_upgr"];
        Hashtable shopinfo1 = (Hashtable)shopinfo["" + fabric.idOnServer];
        Hashtable artikul = (Hashtable)shopinfo1["" + sourceToOpen];
        // The gold price for this station and slot number, read from the shop's "stat_upgr"
        // section.
        int needgold = System.Convert.ToInt32(artikul["votes"]);

		if (needgold <= Core.getGold())
		{
            // The unlock dialog receives the slot number, the typeID of the resource at position
            // number - 1, and the station. When gold is short, the shortfall is shown instead; for
            // example, 50 needed with 30 held shows 20.
            ArrayList resourses = (ArrayList)AllStationsInfo.factProd[fabric.getLibraryName()];
            ArrayList list = new ArrayList();
			list.Add(sourceToOpen);
			int artikul_res = 0;
			for (int i = 0; i < 10; i++){
                if (sourceToOpen - 1 == ((ResourseInfo)resourses[i]).pos) artikul_res = ((ResourseInfo)resourses[i]).typeID;
			}
			list.Add(artikul_res);
			list.Add(fabric);
			DialogController.ShowUnlockGoodDialog(list);
		}
		else
		{
            DialogController.ShowUpsDialog(true, needgold - Core.getGold());
		}
	}
	void UnlockResButtonOnMouseOver()
	{
	}
	void UnlockResButtonOnMouseOut()
	{
	}

	private void OnStartDrag()
	{
		isDragStarted = true;
		controllerPosOnStartDrag = MouseHandler.GetControllerPosition();
	}
	private void OnFinishDrag()
	{
		isDragStarted = false;
		// The swipe area starts at the panel origin: 1.4 times the background width and 2.1 times
		// its height, both scaled for resolution.
		Vector2 m_size = new Vector2(fabricbg.width * 1.4f, fabricbg.height * 1.4f);
		// the fabric region rect
		Rect r = new Rect(fabricbgX,fabricbgY, 
		                  m_size.x * scaleForResolution, m_size.y * 1.5f * scaleForResolution);

		// Both points are flipped against Screen.height so they compare with the top-down GUI
		// rect. This edits the stored values, and both are rewritten before the next swipe.
		controllerPosOnStartDrag.y = Screen.height - controllerPosOnStartDrag.y;
		controllerPosOnStopDrag.y = Screen.height - controllerPosOnStopDrag.y;
		// Both points must be inside the area, and the horizontal travel must exceed one sixth of
		// the scaled panel width (about 122 px at scale 1). A swipe to the left goes to the next
		// factory; a swipe to the right goes to the previous one.
		if (r.Contains(controllerPosOnStartDrag) && r.Contains(controllerPosOnStopDrag))
		if (Mathf.Abs(controllerPosOnStartDrag.x - controllerPosOnStopDrag.x) > (fabricaPanel00width * scaleForResolution / 6))
		{
			if (controllerPosOnStartDrag.x > controllerPosOnStopDrag.x)
			{
				OnRightBtnClicked();
			}
			else
			{
				OnLeftBtnClicked();
			}
		}
	}
}
