/*
 * Shows one city as an in-game dialog: up to five resource cells that sell goods when clicked,
 * four building upgrade buttons, a shopkeeper, a fortune teller, an airship, a rename stylus and
 * buttons or swipes that move to the previous or next city. Awake lays out every rect once from
 * the shared Dialog textures. setId and setInfoCity rebuild the per-city state from the Station:
 * the parallel lists typeRes, costexpText and resButtonRect, the resInCity amounts, the building
 * info strings and the building textures. DialogPreInit and DialogInit draw from that state, and
 * the click handlers change it or open other dialogs. Update advances any rain particle effects
 * started by StartRain or StartAirshipRain, and selling a good fires one of the FallingStars
 * effects cached from the scene.
 */
using System;
using System.Collections;
using UnityEngine;

public class CityDialog : Dialog
{
    /// <summary>
    /// Reference pan size for the swipe in OnFinishDrag: the swipe area is twice this width, and a
    /// swipe must cover half of it, both scaled by scaleForResolution.
    /// </summary>
    private int panWidth = 730;
    private int panHeight = 300;
    /// <summary>
    /// Size of the backdrop square drawn behind each resource cell. It is centred on the cell
    /// centre, and the amount and income labels are placed inside it.
    /// </summary>
    private int resfonWidth = 115;
    private int resfonHeight = 115;
    /// <summary>
    /// Set in Awake to 733 by 541. These values size the window and act as the base for most of the
    /// layout offsets.
    /// </summary>
    private int fabricaPanel00width;
    private int fabricaPanel00height;
    /// <summary>
    /// Building pictures for the current city. They start as the level-1 textures, and setInfoCity
    /// swaps in a texture loaded for the building's level.
    /// </summary>
    private Texture shopPanel;
    private Texture storePanel;
    private Texture academyPanel;
    private Texture townhallPanel;
    private Rect shopkeeperRect;
    private Rect shopkeeperButtonRect;
    private Rect airshipButtonRect;
    private Rect fortunetellerRect;
    private Rect fortunetellerButtonRect;
    private Rect leftBtnRect;
    private Rect rightBtnRect;
    /// <summary>
    /// These rects are static, so all CityDialog instances share them, and each Awake overwrites
    /// them with its own layout.
    /// </summary>
    private static Rect ShopsBtnRect;
    private static Rect StoresBtnRect;
    private static Rect AcademyBtnRect;
    private static Rect TownhallBtnRect;
    private static Rect AirshipRect;
    public GUISkin skinBigFont;
    public Font bigFont;
    /// <summary>
    /// Airship travel time in minutes, read from the AIRSHIP_TIME constant. DialogPreInit
    /// multiplies it by 60 to compare it with times held in seconds.
    /// </summary>
    private int AirshipTime;
    /// <summary>
    /// While true, both DialogInit and DialogPreInit return before drawing anything.
    /// </summary>
    private bool isPause;
    /// <summary>
    /// Set by OnStartDrag on mouse down and cleared by OnFinishDrag on mouse up. It ensures that
    /// each press starts only one drag.
    /// </summary>
    private bool isDragStarted;
    /// <summary>
    /// Updated on every DialogInit call that does not finish a drag, so at mouse up it holds the
    /// last position seen before the release.
    /// </summary>
    private Vector2 controllerPosOnStopDrag;
    /// <summary>
    /// Top-left origin of the city panel. Nearly every rect in Awake and in the draw methods is an
    /// offset from these two values.
    /// </summary>
    private float cityFonX;
    private float cityFonY;
    public string CityText;
    public int idCity;
    public Station city;
    public int AirshipResourse;
    /// <summary>
    /// FallingStars components found under the scene object named "FallingStars", filled once per
    /// instance in Awake.
    /// </summary>
    private FallingStars[] fsCache;
    /// <summary>
    /// Time of the last swipe that switched city, taken from Core.getTime.
    /// </summary>
    private double lastShotTime;
    /// <summary>
    /// Active rain effects. Update sets an entry to null once it completes, and both Update and
    /// DialogInit skip null entries.
    /// </summary>
    private GUIParticleSystem[] rain;
    private Vector2 controllerPosOnStartDrag;
    private Rect peroRect = new Rect(0f, 0f, 0f, 0f);
    /// <summary>
    /// Resource type for each slot. typeRes and costexpText always have the same length. Only the
    /// first resButtonRect.Count slots, at most five, have a clickable cell.
    /// </summary>
    private ArrayList typeRes = new ArrayList();
    /// <summary>
    /// Cache of ForexTicker objects keyed by resource type. Each lookup site fetches a missing
    /// ticker through Forex.GetTicker and stores it here, and setId clears the cache.
    /// </summary>
    private ArrayHashtable tickerRes = new ArrayHashtable();
    /// <summary>
    /// Income and experience text for each slot. It is empty when no station linked by rail
    /// produces that resource.
    /// </summary>
    private ArrayList costexpText = new ArrayList();
    /// <summary>
    /// Cell rects for the shown slots, capped at five. Each rect is centred on one of the
    /// coordOfRes points.
    /// </summary>
    private ArrayList resButtonRect = new ArrayList();
    /// <summary>
    /// The five fixed cell centres, computed in Awake.
    /// </summary>
    private ArrayList coordOfRes = new ArrayList();
    /// <summary>
    /// Resource type mapped to its amount in the city, as a float.
    /// </summary>
    private ArrayHashtable resInCity = new ArrayHashtable();
    private string shopInfo = string.Empty;
    private string storeInfo = string.Empty;
    private string academyInfo = string.Empty;
    private string townhallInfo = string.Empty;
    /// <summary>
    /// Resource type that the sell hint arrow points at, or -1 when there is no hint. It is set
    /// through SetArrowOnResParams.
    /// </summary>
    private int resForArrow = -1;

    public CityDialog()
    {
        
    }

    /// <summary>
    /// Advances each live rain system by the frame time in whole milliseconds. A completed system
    /// is dropped so that DialogInit stops rendering it, but the array itself stays in place.
    /// </summary>
    public override void Update()
    {
        if(rain != null)
        {
            for (int i = 0; i < rain.Length; i++)
            {                
                if(rain[i] != null)
                {
                    rain[i].update((int)(Time.deltaTime * 1000));
                    if(rain[i].isCompleted())
                    {
                        rain[i] = null;
                    }
                }
            }
        }
        base.Update();
    }

    /// <summary>
    /// Builds the whole static layout. It loads the shared dialog textures first, because every
    /// size below reads from them.
    /// </summary>
    private void Awake()
    {
        Dialog.LoadTextures();
        typeDialog = 4;
        fabricaPanel00width = 733;
        fabricaPanel00height = (541);

        AirshipTime = (int)Core.getConstant("AIRSHIP_TIME");

        shopPanel = Dialog.shopPanel1;
        storePanel = Dialog.storePanel1;
        academyPanel = Dialog.academyPanel1;
        townhallPanel = Dialog.townhallPanel1;

        width = fabricaPanel00width;
        // The window is taller than the panel by four ninths of the stylus texture height, which
        // leaves room for the stylus that sticks out above the panel.
        height = fabricaPanel00height + Dialog.pero.height * 4 / 9;

        isNO = false;
        // The origin sits half a left-button width in from the edge, minus 9, so the left arrow
        // straddles the panel's left border.
        cityFonX = (int)(Dialog.leftBtnTexture.width / 2) - 9;
        posFonY = Dialog.pero.height / 2 + 25;
        cityFonY = Dialog.pero.height / 2 + 25;

        // BasicStart is called after width, height and the origin are set, and before any buttons
        // are added.
        BasicStart();

        // The stylus sits at 90% of the panel width and is raised by its full height, so its
        // bottom touches the panel top.
        peroRect = new Rect(cityFonX + ((fabricaPanel00width - 10) * 0.9f), (cityFonY - Dialog.pero.height), Dialog.pero.width, Dialog.pero.height);
        leftBtnRect = new Rect(cityFonX - Dialog.leftBtnTexture.width / 2 + 4, cityFonY + 
           ((fabricaPanel00height - 24) / 4), Dialog.leftBtnTexture.width, Dialog.leftBtnTexture.height);
        rightBtnRect = new Rect(cityFonX + ((fabricaPanel00width - 14)) - Dialog.rightBtnTexture.width / 2, cityFonY +  
            ((fabricaPanel00height - 24) / 4), Dialog.rightBtnTexture.width, Dialog.rightBtnTexture.height);

        AirshipRect = new Rect(cityFonX + 255, cityFonY + 75, Dialog.Airship.width, Dialog.Airship.height);
        airshipButtonRect = new Rect(cityFonX + 245, cityFonY + 168, Dialog.btnGold1.width * 1.5f / 2, Dialog.btnGold1.height * 1.5f / 2.2f);

        AddButton("AirshipButton", airshipButtonRect);

        // The four building buttons sit in one row, 170 px apart from left to right: store,
        // townhall, academy, shop. Each is 1.5/2 of the btnGold1 width and 1.5/2.2 of its height.
        StoresBtnRect = new Rect(cityFonX + 40, cityFonY + 35, Dialog.btnGold1.width * 1.5f / 2, Dialog.btnGold1.height * 1.5f / 2.2f);
        TownhallBtnRect = new Rect(cityFonX + 210, cityFonY + 35, Dialog.btnGold1.width * 1.5f / 2, Dialog.btnGold1.height * 1.5f / 2.2f);
        AcademyBtnRect = new Rect(cityFonX + 380, cityFonY + 35, Dialog.btnGold1.width * 1.5f / 2, Dialog.btnGold1.height * 1.5f / 2.2f);
        ShopsBtnRect = new Rect(cityFonX + 550, cityFonY + 35, Dialog.btnGold1.width * 1.5f / 2, Dialog.btnGold1.height * 1.5f / 2.2f);

        
        AddButton("LeftBtn", leftBtnRect);
        AddButton("RightBtn", rightBtnRect);
        // The shopkeeper is anchored to the bottom-right of the panel. It uses shopPanel.height,
        // which at this point is the level-1 shop texture assigned above.
        shopkeeperRect = new Rect(cityFonX + fabricaPanel00width - Dialog.shopkeeper.width - 20, cityFonY + shopPanel.height - Dialog.shopkeeper.height, 
            Dialog.shopkeeper.width, Dialog.shopkeeper.height);
        shopkeeperButtonRect = new Rect(shopkeeperRect.x - 55, shopkeeperRect.y + 106, Dialog.btnGold1.width * 1.5f / 2, Dialog.btnGold1.height * 1.5f / 2.2f);
        fortunetellerRect = new Rect(cityFonX + fabricaPanel00width - Dialog.fortuneteller.width - 590, 
            cityFonY + shopPanel.height - Dialog.fortuneteller.height - 6, Dialog.fortuneteller.width, Dialog.fortuneteller.height);
        fortunetellerButtonRect = new Rect(fortunetellerRect.xMax - Dialog.btnGold1.width + 50, fortunetellerRect.y + 129, 
            Dialog.btnGold1.width * 1.5f / 2, Dialog.btnGold1.height * 1.5f / 2.2f);                
        AddButton("FortuneButton", fortunetellerRect);
        // This hit region spans from the left edge of the shopkeeper button to the right edge of
        // the figure, covering both the button and the picture.
        AddButton("ShopkeeperButton", Rect.MinMaxRect(shopkeeperButtonRect.xMin, shopkeeperRect.yMin, shopkeeperRect.xMax, shopkeeperRect.yMax));
        
        AddButton("Stylus", peroRect);

        // Five cell centres in one row, spaced borderItem.height + 12 apart, with the y position
        // at two thirds of the panel height. With a 100 by 100 borderItem the x offsets are 80,
        // 192, 304, 416 and 528.
        for (int i = 0; i < 5; i++)
        {
            coordOfRes.Add(new Vector2(cityFonX + 30 + ((Dialog.borderItem.height + 12) * i) + Dialog.borderItem.width / 2, cityFonY + ((fabricaPanel00height - 24) / 1.5f) + Dialog.borderItem.height / 2 + 15));
        }

        MenuPanel.Instance.HideMenuPanel();

        // The GameObject named "FallingStars" must exist in the scene. One cache slot is made per
        // child, and the children are read in transform order.
        if (fsCache == null)
        {
            GameObject parent = GameObject.Find("FallingStars");
            fsCache = new FallingStars[parent.transform.childCount];            
            int i = 0;
            foreach (Transform child in parent.transform)
            {
                FallingStars comp = child.GetComponent<FallingStars>();
                fsCache[i++] = comp;
            }
        }
        // On screens 480 px wide or narrower, big fonts are used. This changes the label styles
        // and the spacing in costexpText.
        if (Screen.width <= 480)
            useBigFonts = true;
    }

    /// <summary>
    /// Picks the cached star whose AnimationTime is largest and fires it with the sold money and
    /// experience at half scale from the cell centre. An infinite time stops the search, since no
    /// other value can exceed it.
    /// </summary>
    private void ShotFS(int money, int exp, Vector2 centerCoords)
    {
        FallingStars target = null;
        float maxTime = 0;
        for (int i = 0; i < fsCache.Length; i++)
        {
            float time = fsCache[i].AnimationTime;
            if (maxTime < time)
            {
                maxTime = time;
                target = fsCache[i];
                if (float.IsInfinity(time))
                    break;
            }
        }
        target.setMoneyCount(money);
        target.setExpCount(exp);
        target.setStarScale(new Vector3(0.5f, 0.5f, 0.5f));
        target.ShotGUI(centerCoords);
    }

    /// <summary>
    /// Stops every cached star. It is called on activate, on deactivate and on each switch of city.
    /// </summary>
    private void StopFS()
    {
        for (int i = 0; i < fsCache.Length; i++)
        {
            fsCache[i].Stop();
        }        
    }

    private void DrawFS(GUIStyle titleStyle)
    {
        
    }

    private bool useBigFonts = false;

    /// <summary>
    /// Total amount of goods in the city, shown times ten against the store capacity. setInfoCity
    /// sums it, NotifyResourceAdded adds to it and ResClicked subtracts from it.
    /// </summary>
    private float countResInCity = 0;

    /// <summary>
    /// Draws the interactive layer: the resource cells with their markers and amounts, the
    /// shopkeeper and fortune teller, the stylus and the rain. When the player has more than one
    /// city, it also draws the navigation buttons and handles swipes.
    /// </summary>
    public override void DialogInit(int wnd)
    {
        if (isPause)
        {
            return;
        }

        GUIStyle titleStyle = new GUIStyle();
        titleStyle.alignment = TextAnchor.MiddleCenter;
        titleStyle.font = (bigFont != null) ? bigFont : skin.window.font;
        titleStyle.normal.textColor = skin.label.normal.textColor;

        // The button is drawn first, so it always appears. A click sells only when more than
        // TRESURER_TIME minutes (converted to ms) have passed since city.treasurer. With a time of
        // 5, that means 300000 ms. Otherwise the else branch draws the markers instead.
        for (int i = 0; i < resButtonRect.Count; i++)
        {
            if (GUI.Button((Rect)resButtonRect[i], new GUIContent(Dialog.borderItem, "Res" + i)) &&
                (Core.getTime() - city.treasurer) > (60000 * Convert.ToInt32(Core.getConstant("TRESURER_TIME"))))
            {
                ResClicked(i);
            }
            else
            {                
                Rect rect = (Rect)resButtonRect[i];       
                float div = 1.1f;
                int iResourse;                                               
                Hashtable infousr = Core.getRealUserInfo();                

                // For each decoration id whose fancyid appears in the user's "fancy" list, a bonus
                // marker is drawn when this cell's type equals that decoration's max_nadezn entry.
                int[] decorationIds = Decorations.ids;
                for (int id2 = 0; id2 < decorationIds.Length; id2++)
                {
                    bool my = false;
                    ArrayList arr = (ArrayList)infousr["fancy"];
                    foreach (Hashtable tb in arr)
                    {
                        if (tb != null && tb["fancyid"] != null && Convert.ToInt32(tb["fancyid"]) == Decorations.GetIdByIndex(id2))
                        {
                            my = true;
                        }
                    }

                    if (my)
                    {
                        iResourse = (int)typeRes[i];
                        if (iResourse == Decorations.max_nadezn[id2])
                        {
                            Rect rect_bm = new Rect(rect.x - 4, rect.y - 12, Dialog.bonusMarker.width / div, Dialog.bonusMarker.height / div);
                            GUI.DrawTexture(rect_bm, Dialog.bonusMarker);
                        }
                    }
                }

                iResourse = (int)typeRes[i];
                ForexTicker infoTicker = (ForexTicker)tickerRes[iResourse];
                if(infoTicker == null)
                {
                    infoTicker = Forex.GetTicker(iResourse);
                    tickerRes[iResourse] = infoTicker;
                }
                // A price of 1 counts as neutral. For example, 1.2 gives +20 and a plus marker,
                // while 0.9 gives a minus marker. Markers appear only for resource types above 5.
                float res = 100 * (infoTicker.price - 1);
                Rect rectdiv = new Rect(rect.x + rect.width - 25, rect.y - 12, Dialog.plusMarker.width / div, Dialog.plusMarker.height / div);                
                if (res > 0 && iResourse > 5)
                    GUI.DrawTexture(rectdiv, Dialog.plusMarker);
                else if (iResourse > 5)
                    GUI.DrawTexture(rectdiv, Dialog.minusMarker);

            }
        }

        Color oldcolor = GUI.skin.label.normal.textColor;
        GUI.skin.label.normal.textColor = DialogBase.highlightColor;
        GUIStyle smallOptionStyle = new GUIStyle();
        smallOptionStyle.font = skinBigFont.font;
        smallOptionStyle.alignment = TextAnchor.MiddleCenter;
        smallOptionStyle.normal.textColor = DialogBase.highlightColor;

        // With no goods, one of two messages is shown, chosen by whether the city's treasurer is
        // active.
        if (resInCity.Count == 0)
        {
            if (!city.IsTreasurerActive())
            {
                GUI.Label(new Rect(0, 400, width, 50), _("noRes"), smallOptionStyle);
            }
            else
            {
                GUI.Label(new Rect(0, 400, width, 50), _("noResTreasurer"), smallOptionStyle);
            }

        }

        // GUIStyle is a reference type, so this alias points at the same object. The restore at
        // 314 does not undo the colour and wordWrap changes made in between.
        GUIStyle fontManhattan = smallOptionStyle;
        // At airship_level 2 or 3 the fortune teller is drawn in its active form with only a
        // caption. At other levels it is clickable and shows a hire button.
        if (city.airship_level == 3 || city.airship_level == 2)
        {
            GUI.DrawTexture(fortunetellerRect, Dialog.fortunetellerActive);
            smallOptionStyle.wordWrap = true;
            smallOptionStyle.normal.textColor = DialogBase.highlightColor;
            Functions.Label3D(new Rect(fortunetellerRect.xMax - Dialog.shopkeeper.width - 10, fortunetellerRect.yMax - Dialog.fortuneteller.height + 95,
                100, 100), _("fortune_teller"), DialogBase.shadowColor, smallOptionStyle);

        }
        else
        {
            
            GUI.DrawTexture(fortunetellerRect, Dialog.fortuneteller);
            if (GUI.Button(fortunetellerRect, string.Empty))
            {                
                FortuneButtonClicked();
            }
            smallOptionStyle.normal.textColor = DialogBase.labelColor;
            smallOptionStyle.wordWrap = true;
            GUI.DrawTexture(fortunetellerButtonRect, Dialog.btnGold1);
            smallOptionStyle.normal.textColor = DialogBase.highlightColor;
            Functions.Label3D(new Rect(fortunetellerRect.xMax - Dialog.shopkeeper.width - 10, fortunetellerRect.yMax - Dialog.fortuneteller.height + 62,
                100, 100), _("fortune_teller"), DialogBase.shadowColor, smallOptionStyle);
            smallOptionStyle.normal.textColor = DialogBase.labelColor;
            GUI.Label(fortunetellerButtonRect, _("hire"), smallOptionStyle);

        }

        smallOptionStyle = fontManhattan;
        // The shopkeeper is active while less than TRESURER_TIME minutes have passed since
        // city.treasurer. Both branches open the same dialog, and they differ only in picture and
        // labels.
        if ((Core.getTime() - city.treasurer) < (60000 * Convert.ToInt32(Core.getConstant("TRESURER_TIME"))))
        {
            GUI.DrawTexture(shopkeeperRect, Dialog.shopkeeper);
           
            if (GUI.Button(Rect.MinMaxRect(shopkeeperButtonRect.xMin, shopkeeperRect.yMin, shopkeeperRect.xMax, shopkeeperRect.yMax), string.Empty))
            {                 
                ShopkeeperButtonClicked();                
            }
            // Seconds left, worked out in whole seconds. With TRESURER_TIME 10 (600 s), treasurer
            // at 1000000 ms and the time now at 1120000 ms, k = 600 - (1120 - 1000) = 480.
            int k = (60 * Convert.ToInt32(Core.getConstant("TRESURER_TIME"))) - ((int)(Core.getTime() / 1000) - ((int)(city.treasurer / 1000)));

            smallOptionStyle.normal.textColor = DialogBase.highlightColor;
            Functions.Label3D(new Rect(shopkeeperRect.xMax - Dialog.shopkeeper.width - 42, shopkeeperRect.yMax - Dialog.shopkeeper.height + 50,
                Dialog.shopkeeper.width, 100), Functions.TimeToShortString(k),  DialogBase.shadowColor, smallOptionStyle);

            GUI.DrawTexture(shopkeeperButtonRect, Dialog.btnGold1);
            smallOptionStyle.normal.textColor = DialogBase.labelColor;
            GUI.Label(shopkeeperButtonRect, _("restart"), smallOptionStyle);
        }
        else
        {
            
            GUI.DrawTexture(shopkeeperRect, Dialog.shopkeeper_monochrome);            
            if (GUI.Button(Rect.MinMaxRect(shopkeeperButtonRect.xMin, shopkeeperRect.yMin, shopkeeperRect.xMax, shopkeeperRect.yMax), string.Empty))
            {                                
                ShopkeeperButtonClicked();
            }
    
            smallOptionStyle.normal.textColor = DialogBase.labelColor;
            GUI.DrawTexture(shopkeeperButtonRect, Dialog.btnGold1);
            smallOptionStyle.normal.textColor = DialogBase.highlightColor;
            Functions.Label3D(new Rect(shopkeeperRect.xMax - Dialog.shopkeeper.width - 56, shopkeeperRect.yMax - Dialog.shopkeeper.height + 50,
                Dialog.shopkeeper.width + 30, 100), _("shopkeeper"), DialogBase.shadowColor, smallOptionStyle);

            smallOptionStyle.normal.textColor = DialogBase.labelColor;
            GUI.Label(shopkeeperButtonRect, _("hire"), smallOptionStyle);
        }
        GUI.skin.label.normal.textColor = oldcolor;

        // wordWrap is set to true and then straight back to false, so the amount labels below do
        // not wrap.
        GUI.skin.label.wordWrap = true;

        GUI.skin.label.wordWrap = false;
        for (int i = 0; i < resButtonRect.Count; i++)
        {
            // The amount is floored at 0.1 and shown times ten with no decimals. For example, 2.3
            // shows as 23, and 0.05 is raised to 0.1 and shows as 1.
            float resOneMinute = (float)resInCity[typeRes[i]];
            if(resOneMinute < 0.1f)
            {
                resOneMinute=0.1f;
            }

            Vector2 centerRes = Functions.Center((Rect)resButtonRect[i]);
            float correction = (useBigFonts) ? 5 : 0;
            Functions.Label3D(new Rect(centerRes.x - resfonWidth / 2, centerRes.y - 32 - correction,
                resfonWidth, resfonHeight), (((10.0f * resOneMinute)).ToString("f0")),
                ((useBigFonts) ? DialogBase.highlightColor : DialogBase.shadowColor), ((useBigFonts) ? DialogBase.shadowColor : DialogBase.highlightColor), (useBigFonts) ? titleStyle : skin.label, 1);
            
            float fCorrection=0;
            if (useBigFonts)
            {
                fCorrection = -1.5f;
            }
    
            GUI.Label(new Rect(centerRes.x - resfonWidth / 2 - 10 + fCorrection, centerRes.y - 12, resfonWidth, resfonHeight), (string)costexpText[i], (useBigFonts) ? titleStyle : skin.label);
        }
        GUI.DrawTexture(peroRect, Dialog.pero);
        // Clicking either the stylus or the window title opens the rename dialog.
        if (GUI.Button(peroRect, string.Empty) || GUI.Button(titleRect, string.Empty))        
        {            
            StylusClicked();
        }
        smallOptionStyle.normal.textColor = DialogBase.highlightColor;
        DrawFS(smallOptionStyle);

        if(rain != null)
        {
            for (int i = 0; i < rain.Length; i++)
            {
                if (rain[i] != null)
                {
                    rain[i].render();
                }
            }
        }

        // When there is only one city, the method returns here. This skips the navigation arrows
        // and the whole swipe handling.
        if (AllStationsInfo.getCityCount() == 1) return;
        GUI.DrawTexture(leftBtnRect, Dialog.leftBtnTexture);       
        if (GUI.Button(this.leftBtnRect, string.Empty))        
        {
            OnLeftBtnClicked();                                   
        }
        GUI.DrawTexture(rightBtnRect, Dialog.rightBtnTexture);        
        if (GUI.Button(rightBtnRect, string.Empty))
        {           
            OnRightBtnClicked();
        }

        // A mouse down starts a drag only if none is in progress. The matching mouse up finishes
        // it. On every other call the current controller position is recorded as the stop point.
        if (GUIMouseHandler.GetMousePhase() == GUIMouseHandler.mouseStates.MOUSEDOWN && !isDragStarted)
        {
            OnStartDrag();
        }
        if (GUIMouseHandler.GetMousePhase() == GUIMouseHandler.mouseStates.MOUSEUP && isDragStarted)            
        {
            OnFinishDrag();
        }
        else
        {
            controllerPosOnStopDrag = MouseHandler.GetControllerPosition();
        }
    }

    /// <summary>
    /// Draws the background layer: the window, the four building panels, the cell backdrops with
    /// their icons and names, the airship controls, and the four building buttons with their levels
    /// and bonuses. It also places the sell hint arrow.
    /// </summary>
    public override void DialogPreInit(int wnd)
    {
        if (isPause)
        {
            return;
        }

        GUIStyle titleStyle = new GUIStyle();
        titleStyle.alignment = TextAnchor.MiddleCenter;
        titleStyle.font = (bigFont != null) ? bigFont : skin.window.font;
        titleStyle.normal.textColor = skin.label.normal.textColor;

        // The window is centred in a 1024-wide reference frame, shifted by left and inset by 2 and
        // 4 px.
        TopDialogRealrect = new Rect((1024 - fabricaPanel00width) / 2 - left, 35, fabricaPanel00width - 2, fabricaPanel00height - 4);
        Dialog.DrawWindowCenter(TopDialogRealrect);
                
        // The building panels sit at fixed x offsets of 0, 314, 413 and 494 from the origin. They
        // are drawn before the border so the border frames them.
        GUI.DrawTexture(new Rect(cityFonX + 2, cityFonY, storePanel.width, storePanel.height), 
            storePanel);
        GUI.DrawTexture(new Rect(cityFonX + 2 + 314, cityFonY, townhallPanel.width, townhallPanel.height), 
            townhallPanel);
        GUI.DrawTexture(new Rect(cityFonX + 2 + 413, cityFonY, academyPanel.width, academyPanel.height), 
            academyPanel);
        GUI.DrawTexture(new Rect(cityFonX + 2 + 494, cityFonY, shopPanel.width, shopPanel.height),
            shopPanel);
        Dialog.DrawWindowBorder(TopDialogRealrect);
        // This strip sits behind the row of resource cells, at about 1/1.65 of the panel height.
        GUI.DrawTexture(new Rect(cityFonX + 6, cityFonY + ((fabricaPanel00height - 24) / 1.65f), Dialog.gorodPanel02.width, 
            Dialog.gorodPanel02.height), Dialog.gorodPanel02);

        for (int i = 0; i < resButtonRect.Count; i++)
        {
            Vector2 centerRes = Functions.Center((Rect)resButtonRect[i]);
            GUI.DrawTexture(new Rect(centerRes.x - resfonWidth / 2, centerRes.y - resfonHeight / 2, resfonWidth, 
                resfonHeight - 2), Dialog.resfon);

            // Graphics.DrawTexture belongs only in the Repaint event inside OnGUI, so the icon is
            // drawn only then. The backdrop and name are drawn through GUI for every event.
            if (Event.current.type.Equals(EventType.Repaint))
            {
                Rect iconRect = new Rect(centerRes.x - resfonWidth / 4, centerRes.y - resfonHeight / 4 + 3, resfonWidth / 2, resfonHeight / 2);
                float W = iconRect.width;
                float H = iconRect.height;
                // The icon is a sub-rect of the shared resource atlas, indexed by type minus one.
                // It is aspect-fitted and centred in a 57 by 57 box. For example, a 40 by 20
                // source has ratio 2, which is more than 1, so H becomes 28.5 and y moves down by
                // 14.25.
                Rect uvRes = (Rect)AllStationsInfo.imageNameOfResourse[(int)typeRes[i] - 1];
                float resourceRatio = uvRes.width / uvRes.height;
                if (resourceRatio > W / H)
                    H = W / resourceRatio;
                else
                    W = H * resourceRatio;
                iconRect.x += (iconRect.width - W) / 2;
                iconRect.y += (iconRect.height - H) / 2;
                iconRect.width = W;
                iconRect.height = H;
                Graphics.DrawTexture(iconRect, AllStationsInfo.resTexture, Functions.PixelsToUV(uvRes, AllStationsInfo.resTexture), 0, 0, 0, 0);
            }

            GUI.skin.label.wordWrap = true;
            GUI.Label(new Rect(centerRes.x - Dialog.borderItem.width / 2 + 8, centerRes.y - Dialog.borderItem.height / 2 - 32,
                Dialog.borderItem.width - 16, resfonHeight), _("goodTitle" + (int)typeRes[i]),
                (useBigFonts && (_("goodTitle" + (int)typeRes[i]).Length <= 8)) ? titleStyle : skin.label);
        }

        GUIStyle smallOptionStyle = new GUIStyle();
        smallOptionStyle.font = skinBigFont.font;
        smallOptionStyle.alignment = TextAnchor.MiddleCenter;

        // At airship_level 0 or 2 the airship can be bought. Both the gold button and an invisible
        // button just below the picture open the buy dialog.
        if (city.airship_level == 0 || city.airship_level == 2)
        {
            GUI.DrawTexture(AirshipRect, Dialog.Airship);

            smallOptionStyle.font = skinBigFont.font;
            smallOptionStyle.alignment = TextAnchor.MiddleCenter;
            smallOptionStyle.normal.textColor = DialogBase.highlightColor;

            smallOptionStyle.normal.textColor = DialogBase.labelColor;
            GUI.DrawTexture(airshipButtonRect, Dialog.btnGold1);
            if (GUI.Button(airshipButtonRect, string.Empty))
            {
                OnBuyAirship();
            }
            smallOptionStyle.normal.textColor = DialogBase.highlightColor;
            Functions.Label3D(new Rect(cityFonX + 245, airshipButtonRect.y - 28, Dialog.btnGold1.width * 0.75f, 
                airshipButtonRect.height), _("airship"), DialogBase.shadowColor, smallOptionStyle);
            smallOptionStyle.normal.textColor = DialogBase.labelColor;
            GUI.Label(airshipButtonRect, _("buyAirship"), smallOptionStyle);
            if (GUI.Button(new Rect(AirshipRect.x, AirshipRect.y + AirshipRect.height, AirshipRect.width, AirshipRect.height), string.Empty))
            {
                OnBuyAirship();
            }
        }
        else
        {
            // airship_time is compared with seconds, so it holds the departure time in seconds,
            // with 0 meaning no flight.
            if (city.airship_time != 0)
            {
                GUI.DrawTexture(AirshipRect, Dialog.Airship);
                smallOptionStyle.font = skinBigFont.font;
                smallOptionStyle.alignment = TextAnchor.MiddleCenter;
                smallOptionStyle.normal.textColor = DialogBase.highlightColor;
                smallOptionStyle.wordWrap = true;
                Functions.Label3D(new Rect(cityFonX + 245, airshipButtonRect.y - 70, Dialog.btnGold1.width * 0.75f, airshipButtonRect.height),
                    _("airshipOnTheWay"), DialogBase.shadowColor, smallOptionStyle);
                // For example, with AirshipTime 30 the trip lasts 1800 s. If the airship left 1000
                // s ago, k = 800. Once k reaches 0, the flight fields are cleared and the station
                // state is saved during drawing.
                int k = (AirshipTime * 60) - ((int)(Core.getTime() / 1000) - (city.airship_time));

                if (k <= 0)
                {
                    city.airship_time = 0;
                    city.airship_friend_resource = string.Empty;
                    city.airship_friend = string.Empty;
                    city.saveStationState();
                }
                else
                {
                    Functions.Label3D(new Rect(cityFonX + 245, airshipButtonRect.y - 40, Dialog.btnGold1.width * 0.75f, airshipButtonRect.height),
                        Functions.TimeToShortString(k), DialogBase.shadowColor, smallOptionStyle);
                }
            }
            else
            {
                // An idle airship that is not in flight can be sent, either from the gold button
                // or from the area below its picture.
                GUI.DrawTexture(AirshipRect, Dialog.ActiveAirship);
                if (GUI.Button(new Rect(AirshipRect.x, AirshipRect.y + AirshipRect.height,
                    AirshipRect.width, AirshipRect.height), string.Empty))
                {
                    OnSendAirship();
                }

                smallOptionStyle.font = skinBigFont.font;
                smallOptionStyle.alignment = TextAnchor.MiddleCenter;
                smallOptionStyle.normal.textColor = DialogBase.highlightColor;


                smallOptionStyle.normal.textColor = DialogBase.labelColor;
                GUI.DrawTexture(airshipButtonRect, Dialog.btnGold1);
                if (GUI.Button(airshipButtonRect, string.Empty))
                {
                    OnSendAirship();
                }
                smallOptionStyle.normal.textColor = DialogBase.highlightColor;
                Functions.Label3D(new Rect(cityFonX + 245, airshipButtonRect.y - 28, Dialog.btnGold1.width * 0.75f,
                    airshipButtonRect.height), _("airship"), DialogBase.shadowColor, smallOptionStyle);
                smallOptionStyle.normal.textColor = DialogBase.labelColor;
                GUI.Label(airshipButtonRect, _("equipAirship"), smallOptionStyle);
            }
        }

        smallOptionStyle.normal.textColor = DialogBase.highlightColor;
        Functions.Label3D(new Rect(ShopsBtnRect.x - 75 + (Dialog.btnGold1.width * 1.5f / 4), ShopsBtnRect.y - 20, 150, 20), _("shops"), DialogBase.shadowColor, smallOptionStyle);
        smallOptionStyle.normal.textColor = DialogBase.labelColor;            
        GUI.DrawTexture(ShopsBtnRect, Dialog.btnGold1);
                    
        // Below level 6, an upgrade icon is drawn, and both it and the main button open the
        // improve dialog. tmpshop then moves the level label 10 px left to clear the icon. At
        // level 6 the button is picture only.
        int tmpshop = 0;
        if(city.shopLevel < 6)
        {
            Rect zBtnShop = new Rect(ShopsBtnRect.x + (Dialog.btnGold1.width * 1.5f / 2) - 30, ShopsBtnRect.y - 3,
                    Dialog.zBtn.width, Dialog.zBtn.height);
            GUI.DrawTexture(zBtnShop, Dialog.zBtn);
            if(GUI.Button(zBtnShop, string.Empty) || GUI.Button(ShopsBtnRect, string.Empty))
            {
                SomeButtonClicked(Station.BuildType.SHOP);
            }
            tmpshop = 10;
        }

        GUI.Label(new Rect(ShopsBtnRect.x - 75 + (Dialog.btnGold1.width * 1.5f / 4) - tmpshop, ShopsBtnRect.y + 10, 150, 20), _("Level") + ": " + city.shopLevel, smallOptionStyle);
        smallOptionStyle.normal.textColor = DialogBase.highlightColor;
        Functions.Label3D(new Rect(ShopsBtnRect.x - 75 + (Dialog.btnGold1.width * 1.5f / 4), ShopsBtnRect.y + 40, 150, 20), shopInfo, DialogBase.shadowColor, smallOptionStyle);

        smallOptionStyle.normal.textColor = DialogBase.highlightColor;
        Functions.Label3D(new Rect(TownhallBtnRect.x - 75 + (Dialog.btnGold1.width * 1.5f / 4), TownhallBtnRect.y - 20, 150, 20), _("townhall"), DialogBase.shadowColor, smallOptionStyle);
        smallOptionStyle.normal.textColor = DialogBase.labelColor;
        GUI.DrawTexture(TownhallBtnRect, Dialog.btnGold1);

        // The townhall follows the same upgrade rule as the shop above: level 6 is the last level
        // that can be upgraded to.
        int tmptownhall = 0;
        if (city.townhallLevel < 6)
        {
            Rect zBtnTownhall = new Rect(TownhallBtnRect.x + (Dialog.btnGold1.width * 1.5f / 2) - 30, TownhallBtnRect.y - 3,
                    Dialog.zBtn.width, Dialog.zBtn.height);
            GUI.DrawTexture(zBtnTownhall, Dialog.zBtn);
            if (GUI.Button(zBtnTownhall, string.Empty) || GUI.Button(TownhallBtnRect, string.Empty))
            {
                SomeButtonClicked(Station.BuildType.TOWNHALL);
            }
            tmptownhall = 10;
        }
        GUI.Label(new Rect(TownhallBtnRect.x - 75 + (Dialog.btnGold1.width * 1.5f / 4) - tmptownhall, TownhallBtnRect.y + 10, 150, 20), _("Level") + ": " + city.townhallLevel, smallOptionStyle);
        smallOptionStyle.normal.textColor = DialogBase.highlightColor;
        Functions.Label3D(new Rect(TownhallBtnRect.x - 75 + (Dialog.btnGold1.width * 1.5f / 4), TownhallBtnRect.y + 40, 150, 20), townhallInfo, DialogBase.shadowColor, smallOptionStyle);

        smallOptionStyle.normal.textColor = DialogBase.highlightColor;
        Functions.Label3D(new Rect(AcademyBtnRect.x - 75 + (Dialog.btnGold1.width * 1.5f / 4), AcademyBtnRect.y - 20, 150, 20), _("academy"), DialogBase.shadowColor, smallOptionStyle);
        smallOptionStyle.normal.textColor = DialogBase.labelColor;
        GUI.DrawTexture(AcademyBtnRect, Dialog.btnGold1);

        // The academy follows the same upgrade rule: below level 6 it gets the icon and clicks,
        // and the label shifts 10 px.
        int tmpacedemy = 0;
        if (city.academyLevel < 6)
        {
            Rect zBtnAcademy = new Rect(AcademyBtnRect.x + (Dialog.btnGold1.width * 1.5f / 2) - 30, AcademyBtnRect.y - 3,
                    Dialog.zBtn.width, Dialog.zBtn.height);
            GUI.DrawTexture(zBtnAcademy, Dialog.zBtn);
            if (GUI.Button(zBtnAcademy, string.Empty) || GUI.Button(AcademyBtnRect, string.Empty))
            {
                SomeButtonClicked(Station.BuildType.ACADEMY);
            }
            tmpacedemy = 10;
        }
        GUI.Label(new Rect(AcademyBtnRect.x - 75 + (Dialog.btnGold1.width * 1.5f / 4) - tmpacedemy, AcademyBtnRect.y + 10, 150, 20), _("Level") + ": " + city.academyLevel, smallOptionStyle);
        smallOptionStyle.normal.textColor = DialogBase.highlightColor;
        Functions.Label3D(new Rect(AcademyBtnRect.x - 75 + (Dialog.btnGold1.width * 1.5f / 4), AcademyBtnRect.y + 40, 150, 20), academyInfo, DialogBase.shadowColor, smallOptionStyle);

        smallOptionStyle.normal.textColor = DialogBase.highlightColor;
        Functions.Label3D(new Rect(StoresBtnRect.x - 75 + (Dialog.btnGold1.width * 1.5f / 4), StoresBtnRect.y - 20, 150, 20), _("depots"), DialogBase.shadowColor, smallOptionStyle);
        smallOptionStyle.normal.textColor = DialogBase.labelColor;
        GUI.DrawTexture(StoresBtnRect, Dialog.btnGold1);

        // The store follows the same upgrade rule. Its bonus line below is 20 px wider than the
        // others to fit the amount/capacity text.
        int tmpstore = 0;
        if (city.storeLevel < 6)
        {
            Rect zBtnStore = new Rect(StoresBtnRect.x + (Dialog.btnGold1.width * 1.5f / 2) - 30, StoresBtnRect.y - 3,
                    Dialog.zBtn.width, Dialog.zBtn.height);
            GUI.DrawTexture(zBtnStore, Dialog.zBtn);
            if (GUI.Button(zBtnStore, string.Empty) || GUI.Button(StoresBtnRect, string.Empty))
            {
                SomeButtonClicked(Station.BuildType.STORE);
            }
            tmpstore = 10;
        }
        GUI.Label(new Rect(StoresBtnRect.x - 75 + (Dialog.btnGold1.width * 1.5f / 4) - tmpstore, StoresBtnRect.y + 10, 150, 20), _("Level") + ": " + city.storeLevel, smallOptionStyle);
        smallOptionStyle.normal.textColor = DialogBase.highlightColor;
        Functions.Label3D(new Rect(StoresBtnRect.x - 85 + (Dialog.btnGold1.width * 1.5f / 4), StoresBtnRect.y + 40, 170, 20), storeInfo, DialogBase.shadowColor, smallOptionStyle);


        //подсказка к продаже
        if(resForArrow != -1)
        {//resForArrow содержит тип ресурса
            // If the city no longer holds the hinted resource, the arrow is hidden, but
            // resForArrow keeps its value.
            if(!resInCity.ContainsKey(resForArrow))
            {
                SetCustomArrow(false);
            }
            else
            {
                // Finds the hinted type's slot. A slot index of 5 or more means the good has no
                // cell, so the arrow is hidden. Otherwise the arrow is centred over the cell and
                // 74 px above it.
                int res;
                for (res = 0; res < typeRes.Count; res++)
                {
                    if ((int)typeRes[res] == resForArrow)
                        break;
                }
                if (res < 5)
                {
                    Vector2 pos = new Vector2(((Rect)resButtonRect[res]).x + (((Rect)resButtonRect[res]).width - 68) / 2, ((Rect)resButtonRect[res]).y - 74);                    
                    SetCustomArrowParameters(pos, _("clickOnThePanel"), _("toSellTheResource"), 0, -1);
                    SetCustomArrow(true);
                }
                else
                {
                    SetCustomArrow(false);
                }
            }
            
        }
    }

    /// <summary>
    /// As in the other click and hover handlers here, a TaskController.ControllerState of 0 makes
    /// the call do nothing.
    /// </summary>
    private void OnBuyAirship()
    {
        if(TaskController.ControllerState == 0)
        {
            return;
        }
        Debug.Log("Buy Airship");
        SoundManagerController.PlaySound(SoundType.onClick);
        DialogController.ShowBuyAirshipDialog(city);
    }

    /// <summary>
    /// After opening the send dialog, this dialog deactivates itself, which also stops the stars
    /// and sends the closed signal.
    /// </summary>
    private void OnSendAirship()
    {
        if(TaskController.ControllerState == 0)
        {
            return;
        }
        Debug.Log("Send Airship");
        SoundManagerController.PlaySound(SoundType.onClick);
        DialogController.ShowSendAirshipDialog(city);
        Deactivate();
    }

    /// <summary>
    /// Always forwards to UICityDialog. The resource type is also stored for the hint arrow, but
    /// only when the top dialog is a CityDialog.
    /// </summary>
    public static void SetArrowOnResParams(int idRes)
    {
        UICityDialog.SetArrowOnResParams(idRes);
        CityDialog cityDlg = DialogController.TopDialog() as CityDialog;
        if(cityDlg == null) return;
        cityDlg.resForArrow = idRes;
    }

    /// <summary>
    /// This forwarder and the ones below pass straight through to UICityDialog and touch no state
    /// of this dialog.
    /// </summary>
    public static void SetArrowOnAirshipBtnParams()
    {
        UICityDialog.SetArrowOnAirshipBtnParams();        
    }

    public static void SetArrowOnLeftBtnParams()
    {
        UICityDialog.SetArrowOnLeftBtnParams();
    }

    public static void SetArrowOnTownhallBtnParams()
    {
        UICityDialog.SetArrowOnTownhallBtnParams();
    }

    public static void SetArrowOnAcademyBtnParams()
    {
        UICityDialog.SetArrowOnAcademyBtnParams();
    }

    public static void SetArrowOnRightBtnParams()
    {
        UICityDialog.SetArrowOnRightBtnParams();
    }

    public static void SetArrowOnScroogeParams()
    {
        UICityDialog.SetArrowOnScroogeParams();
    }

    /// <summary>
    /// Stops any stars still flying from earlier use before marking the dialog active and notifying
    /// the task system.
    /// </summary>
    public override void Activate()
    {
        StopFS();
        isActive = true;
        onActivated();
        TaskSignalReceiver.OnCityDialog();
    }

    /// <summary>
    /// Mirrors Activate in reverse: it stops the stars and sends the closed signal before clearing
    /// the active flag.
    /// </summary>
    public override void Deactivate()
    {
        StopFS();
        TaskSignalReceiver.OnCityDialogClosed();
        isActive = false;
        onDeactivated();
    }

    /// <summary>
    /// Clears the ticker cache, so prices are fetched again for the new city before setInfoCity
    /// rebuilds everything.
    /// </summary>
    public void setId(int id)
    {
        StopFS();
        tickerRes.Clear();        
        idCity = id;
        setInfoCity();
    }

    /// <summary>
    /// Cell i counts as free when no current cell rect contains its centre point.
    /// </summary>
    public bool isEmptyCell(int i)
    {
        foreach (Rect r in resButtonRect)
        {
            if (r.Contains((Vector2)coordOfRes[i]))
                return false;
        }
        return true;
    }

    /// <summary>
    /// Returns the first free cell among the five, or -1 when all are taken.
    /// </summary>
    public int getEmptyCellIndex()
    {
        for (int i = 0; i < 5; i++)
        {
            if (isEmptyCell(i)) return i;
        }
        return -1;
    }

    /// <summary>
    /// Rebuilds all per-city state from the station: it resets the hint, refills the slot lists
    /// from resInCity, and computes the income text and the building info and textures from the
    /// shop table. That table is keyed "1" to "4" per building, then by level as a string.
    /// </summary>
    public void setInfoCity()
    {
        resForArrow = -1;
        SetCustomArrow(false);
        Hashtable resShop = (Hashtable)Core.getShopInfo()["shops"];

        city = AllStationsInfo.getCity(idCity);


        resInCity = city.getResInCity();
        costexpText.Clear();
        resButtonRect.Clear();
        typeRes.Clear();

        int count = 0;
        countResInCity = 0;

        // Hashtable enumeration order decides which goods get the first five cells.
        foreach (DictionaryEntry entry in resInCity)
        {
            typeRes.Add((int)entry.Key);
            countResInCity += (float)entry.Value;
            if (count < 5)
            {
                resButtonRect.Add(new Rect(((Vector2)coordOfRes[count]).x - Dialog.borderItem.width / 2, ((Vector2)coordOfRes[count]).y - Dialog.borderItem.height / 2,
                    Dialog.borderItem.width, Dialog.borderItem.height));
            }

            // Looks at the station at the far end of each railway from this city. If several
            // produce the resource, the last match wins.
            Station firmProducing = null;
            for (int j = 0; j < city.railWays.Count; j++)
            {
                RailWay railWay = (RailWay)city.railWays[j];

                Station fabrika;
                if (railWay.station1.idOnServer != city.idOnServer)
                {
                    fabrika = railWay.station1;
                }
                else
                {
                    fabrika = railWay.station2;
                }

                string fabrikalibname = fabrika.getLibraryName();
                ArrayList resArray = (ArrayList)AllStationsInfo.factProd[fabrikalibname];

                for (int i = 0; i < resArray.Count; i++)
                {
                    ResourseInfo resInfo = (ResourseInfo)resArray[i];
                    if (resInfo.typeID == (int)entry.Key)
                    {
                        firmProducing = fabrika;
                    }
                }
            }

            if (firmProducing != null)
            {
                FullResInfo res = new FullResInfo((int)typeRes[count], firmProducing);
                ForexTicker infoTicker = (ForexTicker)tickerRes[typeRes[count]];
                if(infoTicker == null)
                {
                    infoTicker = Forex.GetTicker((int)typeRes[count]);
                    tickerRes[typeRes[count]] = infoTicker;
                }
                // Both values are truncated to int. For example, price 1.1, cost 100 and convTime
                // 5 give 110 / 10 = 11.
                int income = (int)(infoTicker.price * res.cost / (2 * res.convTime));
                int fullExp = (int)(infoTicker.price * res.fullExp / (2 * res.convTime));
                if (!useBigFonts) costexpText.Add((income + "       " + fullExp));
                else costexpText.Add((income + "   " + fullExp));
            }
            else
            {
                costexpText.Add((string.Empty));
            }
            count++;
        }

        Hashtable store = (Hashtable)resShop["2"];
        Hashtable storestoreLavel = (Hashtable)store[city.storeLevel.ToString()];
        // The store's "bonus" is its capacity. Both sides are shown times ten, so a total of 3.4
        // with bonus "20" displays as 34/200.
        storeInfo = ((float)(countResInCity * 10)).ToString("f0") + "/" + Convert.ToInt32((string)storestoreLavel["bonus"]) * 10; 
        // Level 1 uses the preloaded texture, and higher levels load a texture by a path that ends
        // in the level number. The same rule applies to the three buildings below.
        if (city.storeLevel == 1)
            storePanel = Dialog.storePanel1;
        else
            storePanel = Core.loadTexture("GUI/CityBuildings/storehouse" + city.storeLevel);

        Hashtable shop = (Hashtable)resShop["1"];
        Hashtable shopshopLevel = (Hashtable)shop[city.shopLevel.ToString()];
        shopInfo = "+" + (string)shopshopLevel["bonus"] + "% " + _("dialogCityShopEffect") ;
        if (city.shopLevel == 1)
            shopPanel = Dialog.shopPanel1;
        else
            shopPanel = Core.loadTexture("GUI/CityBuildings/shop" + city.shopLevel);

        Hashtable academy = (Hashtable)resShop["3"];
        Hashtable academyacademyLevel = (Hashtable)academy[city.academyLevel.ToString()];
        academyInfo = "+" + (string)academyacademyLevel["bonus"] + "% " + _("dialogCityAcademyEffect");
        if (city.academyLevel == 1)
            academyPanel = Dialog.academyPanel1;
        else
            academyPanel = Core.loadTexture("GUI/CityBuildings/academy" + city.academyLevel);

        Hashtable townhall = (Hashtable)resShop["4"];
        Hashtable townhalltownhallLevel = (Hashtable)townhall[city.townhallLevel.ToString()];
        townhallInfo = "+" + (string)townhalltownhallLevel["bonus"] + "% " + _("dialogCityTownhallEffect");
        if (city.townhallLevel == 1)
            townhallPanel = Dialog.townhallPanel1;
        else
            townhallPanel = Core.loadTexture("GUI/CityBuildings/townhall" + city.townhallLevel);
        title = city.getName();
    }

    /// <summary>
    /// Adds a resource amount to the dialog. The total is clamped to the store capacity: 19.5 plus
    /// 1 with a bonus of 20 gives 20.
    /// </summary>
    public void NotifyResourceAdded(DictionaryEntry entry)
    {
        int res = (int)entry.Key;
        float oneMinute = (float)entry.Value;
        Hashtable resShop = (Hashtable)Core.getShopInfo()["shops"];
        Hashtable store = (Hashtable)resShop["2"];
        Hashtable storestoreLavel = (Hashtable)store[city.storeLevel.ToString()];
        countResInCity = Mathf.Min(countResInCity + oneMinute, Convert.ToInt32((string)storestoreLavel["bonus"]));        
        storeInfo = ((float)(countResInCity * 10)).ToString("f0") + "/" + Convert.ToInt32((string)storestoreLavel["bonus"]) * 10;

        // A type that already has a slot only has its amount raised, and the method returns
        // without a rebuild.
        if (typeRes.Contains((int)res))
        {
            resInCity[res] = (float)resInCity[res] + (float)oneMinute;            
            return;
        }
        
        resInCity.Add(res, oneMinute);
        typeRes.Add(res);
        // A new type gets the first free cell while fewer than five cells exist. Otherwise it gets
        // a slot with no cell.
        if (resButtonRect.Count < 5)
        {
            int emptyCell = getEmptyCellIndex();
            resButtonRect.Add(new Rect(((Vector2)coordOfRes[emptyCell]).x - Dialog.borderItem.width / 2, ((Vector2)coordOfRes[emptyCell]).y - Dialog.borderItem.height / 2,
                    Dialog.borderItem.width, Dialog.borderItem.height));
        }


        Station firmProducing = null;
        for (int j = 0; j < city.railWays.Count; j++)
        {
            RailWay railWay = (RailWay)city.railWays[j];

            Station fabrika;
            if (railWay.station1.idOnServer != city.idOnServer)
            {
                fabrika = railWay.station1;
            }
            else
            {
                fabrika = railWay.station2;
            }

            string fabrikalibname = fabrika.getLibraryName();
            ArrayList resArray = (ArrayList)AllStationsInfo.factProd[fabrikalibname];

            for (int i = 0; i < resArray.Count; i++)
            {
                ResourseInfo resInfo = (ResourseInfo)resArray[i];
                if (resInfo.typeID == (int)res)
                {
                    firmProducing = fabrika;
                }
            }
        }

        if (firmProducing != null)
        {
            FullResInfo resInfo = new FullResInfo((int)res, firmProducing);
            ForexTicker infoTicker = (ForexTicker)tickerRes[res];
            if (infoTicker == null)
            {
                infoTicker = Forex.GetTicker((int)res);
                tickerRes[res] = infoTicker;
            }
            int income = (int)(infoTicker.price * resInfo.cost / (2 * resInfo.convTime));
            int fullExp = (int)(infoTicker.price * resInfo.fullExp / (2 * resInfo.convTime));
            if (!useBigFonts) costexpText.Add((income + "       " + fullExp));
            else costexpText.Add((income + "   " + fullExp));
        }
        else
        {
            costexpText.Add((string.Empty));
        }
        // Ends by calling setInfoCity, which rebuilds every list from the city's own resource
        // table.
        setInfoCity();                
    }

    /// <summary>
    /// Moves to the previous city id. setId stops the stars, clears the tickers and rebuilds the
    /// dialog.
    /// </summary>
    public void OnLeftBtnClicked()
    {
        if(TaskController.ControllerState == 0)
        {
            return;
        }
        SoundManagerController.PlaySound(SoundType.onClick);
        setId(AllStationsInfo.getPrevCityId(this.idCity));        
    }

    /// <summary>
    /// Moves to the next city id, in the same way as OnLeftBtnClicked.
    /// </summary>
    public void OnRightBtnClicked()
    {
        if(TaskController.ControllerState == 0)
        {
            return;            
        }
        SoundManagerController.PlaySound(SoundType.onClick);
        setId(AllStationsInfo.getNextCityId(this.idCity));
    }

        
    /// <summary>
    /// This hover handler and the similar ones below resize a button rect through TransformBtnRect,
    /// with true on enter and false on leave.
    /// </summary>
    private void LeftBtnOnMouseEnter()
    {
        if(TaskController.ControllerState == 0)
        {            
            return;            
        }
        TransformBtnRect(ref leftBtnRect, true);
    }

    private void LeftBtnOnMouseOut()
    {
        if(TaskController.ControllerState == 0)
        {
            return;            
        }
        TransformBtnRect(ref leftBtnRect, false);
    }

    private void RightBtnOnMouseEnter()
    {
        if(TaskController.ControllerState == 0)
        {            
            return;            
        }
        TransformBtnRect(ref rightBtnRect, true);
    }

    private void RightBtnOnMouseOut()
    {
        if(TaskController.ControllerState == 0)
        {            
            return;            
        }
        TransformBtnRect(ref rightBtnRect, false);
    }
    
    /// <summary>
    /// During the "sellResource" task, OK works only at localState 2. During "connect2Cities" it
    /// works only at localState 10. The three handlers below follow the same rule.
    /// </summary>
    public override void OnOkBtnClicked()
    {        
        if (TaskController.GetTaskName() == "sellResource" && TaskController.GetCurrentTask().localState != 2)
        {
            return;
        }
        if (TaskController.GetTaskName() == "connect2Cities" && TaskController.GetCurrentTask().localState != 10)
        {
            return;
        }
        base.OnOkBtnClicked();
    }

    public override void OnNoBtnClicked()
    {
        if (TaskController.GetTaskName() == "sellResource" && TaskController.GetCurrentTask().localState != 2)
        {
            return;
        }
        if (TaskController.GetTaskName() == "connect2Cities" && TaskController.GetCurrentTask().localState != 10)
        {
            return;
        }
        base.OnNoBtnClicked();
    }
    
    protected override void OkBtnOnMouseEnter()
    {
        if (TaskController.GetTaskName() == "sellResource" && TaskController.GetCurrentTask().localState != 2)
        {
            return;
        }
        if (TaskController.GetTaskName() == "connect2Cities" && TaskController.GetCurrentTask().localState != 10)
        {
            return;
        }
        base.OkBtnOnMouseEnter();        
    }

    protected override void OkBtnOnMouseOut()
    {
        if (TaskController.GetTaskName() == "sellResource" && TaskController.GetCurrentTask().localState != 2)
        {
            return;
        }
        if (TaskController.GetTaskName() == "connect2Cities" && TaskController.GetCurrentTask().localState != 10)
        {
            return;
        }
        base.OkBtnOnMouseOut();
    }

    /// <summary>
    /// Sells every unit of cell i's good. During the "sellResource" task, this happens only at
    /// localState 1.
    /// </summary>
    public void ResClicked(int i)
    {        
        if (TaskController.GetTaskName() == "sellResource" && TaskController.GetCurrentTask().localState != 1)
        {
            return;
        }
        SoundManagerController.PlaySound(SoundType.onResource);
        
        int itemType = (int)typeRes[i];
        if(itemType == resForArrow)
        {
            resForArrow = -1;
            SetCustomArrow(false);
        }
        float value = (float)resInCity[itemType];

        Vector2 fromCoords = Functions.Center((Rect)resButtonRect[i]);
        // Only amounts above 10, truncated to int, try to give a collection item, with the value
        // 2f passed.
        if ((int)value > 10)
        {
            CollectionController.TryGetItem(city, fromCoords, 2f, false);
        }

        ForexTicker infoTicker = (ForexTicker)tickerRes[itemType];
        if(infoTicker == null)
        {
            infoTicker = Forex.GetTicker(itemType);
            tickerRes[itemType] = infoTicker;
        }
        // sellRes returns money at index 0 and experience at index 1, and these feed the star
        // effect.
        int[] soldCurrency = city.sellRes(itemType, value, infoTicker.price, true);
        ShotFS(soldCurrency[0], soldCurrency[1], fromCoords);
        countResInCity -= value;

        Hashtable resShop = (Hashtable)Core.getShopInfo()["shops"];
        Hashtable store = (Hashtable)resShop["2"];
        Hashtable storestoreLavel = (Hashtable)store[city.storeLevel.ToString()];
        storeInfo = ((float)(countResInCity * 10)).ToString("f0") + "/" + Convert.ToInt32((string)storestoreLavel["bonus"]) * 10;

        resInCity.Remove(itemType);

        // Keeps cells stable on sale: when more goods exist than the 5 cells, the first good with
        // no cell takes over slot i in typeRes and costexpText and the cell rect stays; otherwise
        // slot and cell both go.
        if(resButtonRect.Count < typeRes.Count)
        {
            // The first good without a cell moves into slot i.
            typeRes[i] = typeRes[resButtonRect.Count];
            typeRes.RemoveAt(resButtonRect.Count);
            costexpText[i] = costexpText[resButtonRect.Count];
            costexpText.RemoveAt(resButtonRect.Count);
        }
        else
        {
            // When every good has a cell, the slot and its rect are removed together, and later
            // cells move down one index.
            costexpText.RemoveAt(i);
            typeRes.RemoveAt(i);
            resButtonRect.RemoveAt(i);
        }

        // Rebuilds when all cells are gone but goods remain, so the remaining goods get cells
        // again.
        if ((resButtonRect.Count == 0) && (resInCity.Count > 0))
        {
            setInfoCity();
        }
        
    }

    private void ResOnMouseOver(int i)
    {
        Debug.Log("CityDailog ResOnMouseOver");
    }

    private void ResOnMouseOut(int i)
    {
        Debug.Log("CityDailog ResOnMouseOut");
    }

    /// <summary>
    /// Hides the hint arrow and opens the rename dialog for this city.
    /// </summary>
    public void StylusClicked()
    {
        if(TaskController.ControllerState == 0)
        {            
            return;            
        }
        SetCustomArrow(false);
        SoundManagerController.PlaySound(SoundType.onClick);
        DialogController.ShowRenameCityDialog(city);
    }

    private void StylusOnMouseEnter()
    {
        if(TaskController.ControllerState == 0)
        {            
            return;            
        }
        TransformBtnRect(ref peroRect, true);
    }

    private void StylusOnMouseOut()
    {
        if(TaskController.ControllerState == 0)
        {            
            return;            
        }
        TransformBtnRect(ref peroRect, false);
    }

    /// <summary>
    /// Spawn count grows with the emitter area: wx*wy/200 + 2. For example, a 50 by 100 area gives
    /// 27 particles per spawn. Completed emitters are kept in the system.
    /// </summary>
    public GUIParticleSystem createRain(float x, float y, float wx, float wy)
    {
        GUIParticleSystem rain = GUIParticleIO.loadConfiguredSystem("rainparts1", Color.black);
        rain.setRemoveCompletedEmitters(false);
        rain.reset();
        rain.setPosition(x, y);
        GUIConfigurableEmitter emit = rain.getEmitter(0) as GUIConfigurableEmitter;
        emit.xOffset = new GUIConfigurableEmitter.Range(0, wx);
        emit.yOffset = new GUIConfigurableEmitter.Range(0, wy);
        
        float sp = (((float)wx) * ((float)wy) / 200) + 2;
        emit.spawnCount = new GUIConfigurableEmitter.Range(sp, sp);
        rain.setDelay(0.15f);
        return rain;
    }

    /// <summary>
    /// Picks the rain effect for a building by its current level, using absolute GUI coordinates
    /// over that building's panel. Levels outside 2 to 6, or an unlisted type, leave rain
    /// unchanged.
    /// </summary>
    public void StartRain(Station.BuildType t)
    {
        switch (t)
        {
            case Station.BuildType.STORE:
                {
                    if(city.storeLevel == 2)
                    {
                        rain = new GUIParticleSystem[] {createRain(30,300,30,30),createRain(30,200,50,100),createRain(80,190,50,50),createRain(130,240,10,30)};                        
                    }
                    else if(city.storeLevel == 3)
                    {
                        rain = new GUIParticleSystem[] { createRain(125, 180, 60, 75), createRain(185, 235, 80, 30), createRain(85, 160, 20, 30) };
                    }
                    else if (city.storeLevel == 4)
                    {
                        rain = new GUIParticleSystem[] { createRain(60, 120, 25, 90), createRain(195, 180, 17, 60), createRain(240, 200, 17, 40) };
                    }
                    else if (city.storeLevel == 5)
                    {
                        rain = new GUIParticleSystem[] { createRain(60, 90, 15,90), createRain(202,163,20,60), createRain(215,160,20,60),
                                            createRain(250,180,20,40), createRain(185,220,80,30)};
                    }
                    else if (city.storeLevel == 6)
                    {
                        rain = new GUIParticleSystem[] { createRain(100, 120, 30, 90), createRain(140, 160, 20, 20), createRain(125, 180, 60, 75), createRain(185, 235, 95, 55), 
                            createRain(150, 270, 40, 50), createRain(45, 260, 25, 30)};
                    }
                }
                break;
            case Station.BuildType.TOWNHALL:
                {
                    if(city.townhallLevel == 2)
                    {
                        rain = new GUIParticleSystem[] {createRain(340, 260, 50,50), createRain(395,170,35,130), createRain(405,130,15,50)}; 
                    }
                    else if (city.townhallLevel == 3)
                    {
                        rain = new GUIParticleSystem[] { createRain(395, 170, 35, 130), createRain(405, 130, 15, 50) };
                    }
                    else if (city.townhallLevel == 4)
                    {
                        rain = new GUIParticleSystem[] { createRain(395, 170, 40, 120), createRain(405, 130, 15, 50) };
                    }
                    else if (city.townhallLevel == 5)
                    {
                        rain = new GUIParticleSystem[] { createRain(395, 170, 40, 120), createRain(405, 130, 15, 50) };
                    }
                    else if (city.townhallLevel == 6)
                    {
                        rain = new GUIParticleSystem[] { createRain(395, 170, 40, 120), createRain(405, 130, 15, 50) };
                    }                    
                }
                break;
            case Station.BuildType.ACADEMY:
                {
                    if(city.academyLevel == 2)
                    {
                        rain = new GUIParticleSystem[] {createRain(440, 220, 30, 90), createRain(470, 210, 30, 80), createRain(500, 220, 20, 90)};
                    }
                    else if(city.academyLevel == 3)
                    {
                        rain = new GUIParticleSystem[] { createRain(440, 190, 40, 60), createRain(480, 220, 40, 60) };
                    }
                    else if (city.academyLevel == 4)
                    {
                        rain = new GUIParticleSystem[] { createRain(480, 180, 40, 90)};
                    }
                    else if (city.academyLevel == 5)
                    {
                        rain = new GUIParticleSystem[] { createRain(473, 140, 20, 120)};
                    }
                    else if (city.academyLevel == 6)
                    {
                        rain = new GUIParticleSystem[] { createRain(473, 100, 20, 120)}; 
                    }
                }
                break;
            case Station.BuildType.SHOP:
                {
                    if(city.shopLevel == 2)
                    {
                        rain = new GUIParticleSystem[] { createRain(580, 210, 45, 90), createRain(610, 180, 20, 180), createRain(630, 180, 60, 60) };
                    }
                    else if(city.shopLevel == 3)
                    {
                        rain = new GUIParticleSystem[] { createRain(580, 150, 40, 80), createRain(620, 140, 40, 130), createRain(660, 135, 40, 100) };
                    }
                    else if (city.shopLevel == 4)
                    {
                        rain = new GUIParticleSystem[] { createRain(630, 200, 20, 100), createRain(650, 180, 30, 80), createRain(680, 160, 30, 90), createRain(710, 140, 20, 150) };
                    }
                    else if (city.shopLevel == 5)
                    {
                        rain = new GUIParticleSystem[] { createRain(535, 140, 15, 50), createRain(585, 120, 15, 70), createRain(600, 120, 15, 45), createRain(640, 160, 40, 45),
                            createRain(675, 155, 30, 45), createRain(700, 150, 40, 45)};
                    }
                    else if (city.shopLevel == 6)
                    {
                        rain = new GUIParticleSystem[] {createRain(630, 200, 20, 80), createRain(650, 180, 30, 60), createRain(680, 160, 30, 70), createRain(710, 140, 20, 120), 
                            createRain(650, 120, 50, 60), createRain(700, 80, 30, 60) };
                    }
                }
                break;
        }
        
    }

    /// <summary>
    /// Replaces any current rain with four emitters over the airship area.
    /// </summary>
    public void StartAirshipRain()
    {
        rain = new GUIParticleSystem[] {createRain(280, 140, 50, 50), createRain(330, 150, 30, 30), createRain(310, 190, 50, 30), createRain(340, 165, 25, 25)};        
    }

    /// <summary>
    /// Opens the improve dialog with a list of the building type and the city. For the store and
    /// the shop, it also moves the matching upgrade task to localState 2.
    /// </summary>
    public void SomeButtonClicked(Station.BuildType t)
    {
        if(TaskController.ControllerState == 0)
        {            
            return;
        }
        SetCustomArrow(false);
        SoundManagerController.PlaySound(SoundType.onClick);
        ArrayList arr = new ArrayList();
        arr.Add(t);
        arr.Add(city);
        DialogController.ShowImproveObjectDialog(arr);        
        switch (t)
        {
            case Station.BuildType.STORE:
                if(TaskController.CheckTaskName("upgradeDepot"))
                {
                    Task task = TaskController.GetTask("upgradeDepot");
                    if(task != null)
                    {
                        task.localState = 2;
                    }
                }
                break;
            case Station.BuildType.ACADEMY:
                break;
            case Station.BuildType.TOWNHALL:
                break;
            case Station.BuildType.SHOP:
                if (TaskController.CheckTaskName("upgradeShop"))
                {
                    Task task = TaskController.GetTask("upgradeShop");
                    if (task != null)
                    {
                        task.localState = 2;
                    }
                }

                break;
        }
    }

    /// <summary>
    /// Opens the shopkeeper dialog whether or not a treasurer is active. If the "hireScrooge" task
    /// exists, it is set to localState 2.
    /// </summary>
    public void ShopkeeperButtonClicked()
    {
        if(TaskController.ControllerState == 0)
        {            
            return;
        }
        SetCustomArrow(false);
        SoundManagerController.PlaySound(SoundType.onClick);
        DialogController.ShowScroogeDialog(city);
        if (TaskController.CheckTaskName("hireScrooge"))
        {
            Task task = TaskController.GetTask("hireScrooge");
            if (task != null)
            {
                task.localState = 2;
            }
        }   
    }

    private void ShopkeeperButtonOnMouseEnter()
    {
        if(TaskController.ControllerState == 0)
        {            
            return;
        }
        TransformBtnRect(ref shopkeeperButtonRect, true);
    }

    private void ShopkeeperButtonOnMouseOut()
    {
        if(TaskController.ControllerState == 0)
        {            
            return;
        }
        TransformBtnRect(ref shopkeeperButtonRect, false);
    }

    /// <summary>
    /// Opens the fortune teller dialog for this city and hides the hint arrow.
    /// </summary>
    public void FortuneButtonClicked()
    {
        if (TaskController.ControllerState == 0)
        {            
            return;
        }
        SoundManagerController.PlaySound(SoundType.onClick);
        SetCustomArrow(false);
        DialogController.ShowFortuneDialog(city);
    }

    private void FortuneButtonOnMouseEnter()
    {
        if (TaskController.ControllerState == 0)
        {            
            return;
        }
        TransformBtnRect(ref fortunetellerButtonRect, true);
    }

    private void FortuneButtonOnMouseOut()
    {
        if (TaskController.ControllerState == 0)
        {            
            return;
        }
        TransformBtnRect(ref fortunetellerButtonRect, false);
    }

    private void AirshipButtonOnMouseEnter()
    {       
        if (TaskController.ControllerState == 0)
        {            
            return;
        }
        TransformBtnRect(ref airshipButtonRect, true);
    }

    private void AirshipButtonOnMouseOut()
    {
        if (TaskController.ControllerState == 0)
        {            
            return;
        }
        TransformBtnRect(ref airshipButtonRect, false);
    }

    /// <summary>
    /// Stores the raw controller position. OnFinishDrag flips its y only when the drag ends.
    /// </summary>
    private void OnStartDrag()
    {        
    
        isDragStarted = true;
        controllerPosOnStartDrag = MouseHandler.GetControllerPosition();
    }

    /// <summary>
    /// Flips both y values with Screen.height so they compare with the GUI-space swipe area. A
    /// swipe counts only when both ends fall in that area and they are more than half a pan width
    /// apart: 365 px at a scale of 1. Dragging leftwards goes to the next city, and dragging
    /// rightwards goes to the previous one.
    /// </summary>
    private void OnFinishDrag()
    {        
        isDragStarted = false;
        Rect rect = new Rect(cityFonX+2, cityFonY, panWidth * 2 * scaleForResolution, panHeight * scaleForResolution);

        controllerPosOnStartDrag.y = Screen.height - controllerPosOnStartDrag.y;

        controllerPosOnStopDrag.y = Screen.height - controllerPosOnStopDrag.y;        
        if(rect.Contains(controllerPosOnStartDrag) && rect.Contains(controllerPosOnStopDrag))
        {
            if(Mathf.Abs(controllerPosOnStartDrag.x - controllerPosOnStopDrag.x) > (panWidth*scaleForResolution/2))
            {
                lastShotTime = Core.getTime();
                if(controllerPosOnStartDrag.x > controllerPosOnStopDrag.x)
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
}
