/*
 * Shows the daily login bonus for a six-day run whose last day awards a train part. Awake loads
 * textures and reads the day 1–5 rewards from the shop constants into three parallel lists, one
 * entry per day. SetActivePanel must follow: it picks today's day, credits its reward at once,
 * fills the share amounts and builds the panel arrays. Each DialogInit pass then draws the day
 * strip, headline, reward amount, train puzzle, share buttons and girl image. Activating the
 * dialog on the last day also opens the train part dialog.
 */
using System.Collections;
using System;
using UnityEngine;

public class CongratulationsDailyDialog : Dialog
{
    #region Texture
       /// <summary>
       /// Never assigned in this class. DialogInit draws it at girlScale, which Awake sets to 1.0.
       /// </summary>
       public Texture Girl;
       
       private Texture BonusLeft;
       private Texture BonusCenter;
       private Texture BonusRight;
       private Texture BonusCenterEmpty;
       private Texture BonusRightEmpty;
       private Texture BonusLeftShadow;
       private Texture BonusCenterShadow;
       private Texture BonusRightShadow;
       private Texture BonusBackground;
       private Texture BonusBackgroundSquer;
       
       private Texture EmptyPanel;
       private Texture TrainBack;
       private Texture TrainPic;

       /// <summary>
       /// Panel, PanelShadows and PanelCoords stay null until InitPanel runs. DrawPanel skips
       /// drawing until all three are built.
       /// </summary>
       private Texture[] Panel;
       private Texture[] PanelShadows;
       private Vector2[] PanelCoords;
       
       private Texture TrainMap;
       /// <summary>
       /// Five train part images, drawn by DrawTrainPuzzleInRect for each part already collected.
       /// </summary>
       private Texture[] TrainParts = new Texture[5];
       
       private Texture Arrow;
        
       /// <summary>
       /// Image of the next train part, shown on the day 6 panel by DrawBonus.
       /// </summary>
       private Texture SpecialPrize;
    #endregion
    
    #region Variables
       /// <summary>
       /// Both are set by SetActivePanel and handed to the share buttons.
       /// </summary>
       private int shareMoney;
       private int shareGold;
       
       /// <summary>
       /// Anchor for the day strip, headline box and train map. Awake sets it to (210, 160).
       /// </summary>
       private int startX;
       private int startY;

       private string TodayText;
       private string TomorrowText;
       private string CongratulationText;
       private string socialText;
       
       /// <summary>
       /// Each stays empty until SetActivePanel credits a reward of that kind. DialogInit shows an
       /// amount only when the string is longer than one character, i.e. "+" followed by digits.
       /// </summary>
       private string silverCoinsValue = string.Empty;
       private string goldCoinsValue = string.Empty;
       
       /// <summary>
       /// All three lists are indexed by day - 1. dailyBonus holds the amount, and the two flags
       /// say whether it is gold or the item prize.
       /// </summary>
       private ArrayList dailyBonus = new ArrayList();	
       private ArrayList isGoldBonus = new ArrayList();	
       private ArrayList isItemBonus = new ArrayList();
   #endregion
   
   #region Local Variables
       private int dlgWidth = 800;
       private int dlgHeight = 690;
       private const int PANEL_NUM = 6;
       /// <summary>
       /// Zero-based index of today's day, from 0 to 5. It divides the strip into filled days (at
       /// or before it) and upcoming days.
       /// </summary>
       private int CurrentNum;
       private float girlScale = 0.85f;
   #endregion

   private void Awake()
   {
       title = _("marathon");
       hasSpecificRegionForTouch = true;
       
       Dialog.LoadTextures();
       
       typeDialog=DialogTypes.DAILY_CONGRATULATING;
       isNO=false;
            
       Arrow = Core.loadTexture("GUI/task/arrow");
       
        #region Textures
       BonusLeft = Core.loadTexture("GUI/congratulation_panel/dailyBonus00");
       BonusCenter = Core.loadTexture("GUI/congratulation_panel/dailyBonus01");
       BonusRight = Core.loadTexture("GUI/congratulation_panel/dailyBonus06");
       
       BonusCenterEmpty = Core.loadTexture("GUI/congratulation_panel/dailyBonus05");
       BonusRightEmpty = Core.loadTexture("GUI/congratulation_panel/dailyBonus03");

       BonusLeftShadow = Core.loadTexture("GUI/congratulation_panel/fff");
       BonusCenterShadow = Core.loadTexture("GUI/congratulation_panel/fff1");
       BonusRightShadow = Core.loadTexture("GUI/congratulation_panel/fff2");
       
       BonusBackground = Core.loadTexture("GUI/congratulation_panel/dailyBonus04");
       BonusBackgroundSquer = Core.loadTexture("GUI/congratulation_panel/dailyBonus07");
       #endregion
       #region TrainBack
       EmptyPanel = Core.loadTexture("GUI/panels/emptyPanel");
       TrainBack = Core.loadTexture("GUI/panels/railsPanel");
       TrainPic = Core.loadTexture("GUI/trains/parr10");
       #endregion
       #region SpecialPrize
           LoadSpecialPrize();
       #endregion
       
       TrainMap = Core.loadTexture("GUI/marathon/formmarafon");
       for(int i = 0; i < TrainParts.Length; i++)
       {
           TrainParts[i] = Core.loadTexture("GUI/marathon/marafon" + (i + 1));
       }
       
       CongratulationText = _("uVeGotDailyBonus");
       socialText = _("dailyBonusShare");
       TodayText = _("Today");
       TomorrowText = _("Tomorrow");
       startX = 210;
       startY = 160;
       
       girlScale = 1.0f;
       // The window is 170 px wider than its drawn frame, giving 970 px.
       width = dlgWidth + 170;
       height = dlgHeight;
       BasicStart();
       
       Hashtable info = Core.getShopInfo();
       Hashtable mapInfo = (Hashtable) info["constants"];

        string dayMoney = string.Empty, dayVotes = string.Empty;

       // The switch has no case for i == 5, so the day 5 strings carry over. The day 6 branch
       // ignores them.
       for (int i = 0; i < PANEL_NUM; i++)
       {
           switch(i){
           case 0: dayMoney = (string)mapInfo["DAY_1_MONEY"]; dayVotes = (string)mapInfo["DAY_1_VOTES"]; break;
           case 1: dayMoney = (string)mapInfo["DAY_2_MONEY"]; dayVotes = (string)mapInfo["DAY_2_VOTES"]; break;
           case 2: dayMoney = (string)mapInfo["DAY_3_MONEY"]; dayVotes = (string)mapInfo["DAY_3_VOTES"]; break;
           case 3: dayMoney = (string)mapInfo["DAY_4_MONEY"]; dayVotes = (string)mapInfo["DAY_4_VOTES"]; break;
           case 4: dayMoney = (string)mapInfo["DAY_5_MONEY"]; dayVotes = (string)mapInfo["DAY_5_VOTES"]; break; 
           }
           // Convert.ToInt32 returns 0 for a null string. A missing DAY_n_MONEY key therefore
           // makes that day pay its VOTES value as gold, e.g. MONEY "0" with VOTES "2" pays 2
           // gold.
           int currentDayReward = System.Convert.ToInt32(dayMoney);
           int currentDayRewardGold = System.Convert.ToInt32(dayVotes);
           // A day with money pays silver; a day without money pays gold, except day 6, which
           // always shows the item prize instead of coins.
           if(currentDayReward != 0 && i != 5)
           {
               dailyBonus.Add(currentDayReward);
               isGoldBonus.Add(false);
               isItemBonus.Add(false);
           }else if(i == 5){
               dailyBonus.Add(0);
               isGoldBonus.Add(false);
               isItemBonus.Add(true);
           }else
           {
               dailyBonus.Add(currentDayRewardGold);
               isGoldBonus.Add(true);
               isItemBonus.Add(false);
           }
       }
   }
   
   /// <summary>
   /// Picks the image one past the parts already collected, so with 2 parts the prize is
   /// "marafon3".
   /// </summary>
   private void LoadSpecialPrize()
   {
       SpecialPrize = Core.loadTexture("GUI/marathon/marafon" + (Marathon.PartsCollected + 1));
   }
   
   /// <summary>
   /// Builds the three per-panel arrays from CurrentNum. It must run after CurrentNum is set, which
   /// is why SetActivePanel calls it last.
   /// </summary>
   private void InitPanel()
   {
       PanelShadows = new Texture[PANEL_NUM];
       for(int i = 0; i < PANEL_NUM; i ++)
       {
           if(i == 0)
               PanelShadows[i] = BonusLeftShadow;
           else if(i == (PANEL_NUM - 1))
               PanelShadows[i] = BonusRightShadow;
           else
               PanelShadows[i] = BonusCenterShadow;
       }
       
       Panel = new Texture[PANEL_NUM];
       for(int i = 0; i < PANEL_NUM; i++)
       {
           // An unfilled first day reuses the centre empty texture, since no left empty texture is
           // loaded.
           if(i == 0)
           {
               if (i <= CurrentNum)
                   Panel[i] = BonusLeft;
               else
                   Panel[i] = BonusCenterEmpty;
           }
           else if(i == (PANEL_NUM - 1))
           {
               if (i <= CurrentNum)
                   Panel[i] = BonusRight;
               else
                   Panel[i] = BonusRightEmpty;
           }
           else
           {
               if (i <= CurrentNum)
                   Panel[i] = BonusCenter;
               else
                   Panel[i] = BonusCenterEmpty;
           }
       }
       
       // Panels step 90 px to the right from startX, so the day 1–6 x positions are 210, 300, 390,
       // 480, 570 and 660.
       PanelCoords = new Vector2[PANEL_NUM];
       for(int i = 0; i < PANEL_NUM; i ++)
       {
           if(i == 0)
               PanelCoords[i] = new Vector2(startX, startY);
           else
               PanelCoords[i] = new Vector2(PanelCoords[i - 1].x + 90, startY);
       }
   }
   
   private void DrawPanel ()
   {
       if(Panel != null && PanelCoords != null && PanelShadows != null)
       {
           // Drawn right to left, so where panels overlap, each panel lies over its right
           // neighbour.
           for(int i = PANEL_NUM-1; i>=0; i--)
           {
               // Only upcoming days show a background, shadow, reward icon and amount. Past days
               // and today show just the panel texture.
               if (i>CurrentNum) {
                   if (i==PANEL_NUM-1){
                       GUI.DrawTexture(new Rect(PanelCoords[i].x, PanelCoords[i].y+3, Panel[i].width*.9f, Panel[i].height*.8f), BonusBackgroundSquer);
                   } else {
                       GUI.DrawTexture(new Rect(PanelCoords[i].x, PanelCoords[i].y+3, Panel[i].width*.9f, Panel[i].height*.8f), BonusBackground);
                   }
                   GUI.DrawTexture(new Rect(PanelCoords[i].x+10, PanelCoords[i].y, Panel[i].width*.85f, Panel[i].height*.85f), PanelShadows[i]);
                   if((bool)isGoldBonus[i])
                       GUI.DrawTexture(new Rect(PanelCoords[i].x + 55, PanelCoords[i].y + 15, Dialog.coinsGold.width, Dialog.coinsGold.height), Dialog.coinsGold);
                   else if((bool)isItemBonus[i])
                       DrawBonus(i);
                   else
                       GUI.DrawTexture(new Rect(PanelCoords[i].x + 55, PanelCoords[i].y + 15, Dialog.coinsSilver.width, Dialog.coinsSilver.height), Dialog.coinsSilver);
                   // The label style is the shared skin instance, so the font and colour are
                   // swapped only for the amount label. They are restored afterwards so other
                   // labels keep the skin's look.
                   GUIStyle tempStyle = GUI.skin.label;
                   Font tempFont = tempStyle.font;
                   tempStyle.font = GUI.skin.textField.font;
                   Color tempColor = tempStyle.normal.textColor;
                   tempStyle.normal.textColor = labelColor;
                   if(!((bool)isItemBonus[i]))
                           GUI.Label(new Rect(PanelCoords[i].x + 40, PanelCoords[i].y + 15 + Dialog.coinsSilver.height, 70, 30), "+" + (int)dailyBonus[i]);
                    tempStyle.font = tempFont;
                    tempStyle.normal.textColor = tempColor;
               }
               GUI.DrawTexture(new Rect(PanelCoords[i].x, PanelCoords[i].y, Panel[i].width, Panel[i].height), Panel[i]);
               // This local hides the field startX. It only nudges the "day N" label: 15 px by
               // default, 17 for day 2 and 25 for day 6.
               float startX = 15;
               if (i+1==6){
                   startX = 25;
               } else if (i+1==2){
                   startX = 17;
               }
               Functions.Label3D(new Rect(PanelCoords[i].x + startX, PanelCoords[i].y + 50 + Dialog.coinsSilver.height, 90, 30), _("day") + " " + (i+1), Color.white, Color.black);
           }
       }
   }
   
   /// <summary>
   /// Draws the prize only while Marathon.State is 0. With exactly 3 parts collected, the image is
   /// drawn at 0.6 scale with a different offset; otherwise at 0.45.
   /// </summary>
   public void DrawBonus(int i)
   {
       if(Marathon.State == 0)
       {
            if(Marathon.PartsCollected == 3)
            {
                GUI.DrawTexture(new Rect(PanelCoords[i].x + 50, PanelCoords[i].y + 35, SpecialPrize.width * 0.6f, SpecialPrize.height * 0.6f), SpecialPrize);
            }
            else
            {
                GUI.DrawTexture(new Rect(PanelCoords[i].x + 45, PanelCoords[i].y + 25, SpecialPrize.width * 0.45f, SpecialPrize.height * 0.45f), SpecialPrize);
            }
       }
   }
   
   public override void DialogPreInit (int wnd) 
   {
       // Centres the 800 px frame in the 1024 px layout: (1024 - 800) / 2 = 112, then shifted by
       // left.
       TopDialogRealrect      = new Rect((1024 - dlgWidth) / 2 - left, 10, dlgWidth - 2, dlgHeight-4);
       Dialog.DrawWindowCenter(TopDialogRealrect);  
       Dialog.DrawWindowBorder(TopDialogRealrect);
   }

   public override void DialogInit (int wnd)
   {
       SetLabelHighlightStyle();
       
       DrawPanel();
       
       string congratulateText;
       Rect congratulateRect;
       
       // Days 1–5 get the plain bonus headline. Day 6 says a part is unlocked, or that all parts
       // are unlocked once 5 or more are collected.
       if(CurrentNum != PANEL_NUM - 1)
       {
           congratulateRect = new Rect(startX + 50, startY - 95, 500, 30);
           congratulateText = _("youReceivedDailyBonus");
       }
       else
       {
           if(Marathon.PartsCollected < 5)
           {
               congratulateRect = new Rect(startX, startY - 95, 600, 60);
               congratulateText = _("youHaveUnlockNewTrainPart");
           }
           else
           {
               congratulateRect = new Rect(startX, startY - 95, 600, 60);
               congratulateText = _("youHaveUnlockAllTrainsPart");
           }
       }

       Dialog.DrawWindowCenter(Dialog.backWnd, new Rect(startX - 60,startY - 105, 700, 100),
            8, 8, 8, 8, new Rect(8, 8, 16, 16), false);
       Dialog.DrawWindowBorder(Dialog.backWnd, new Rect(startX - 60,startY - 105, 700, 100),
            8, 8, 8, 8);
                
       DrawTrainMap();
       
       GUIStyle fontStyle = new GUIStyle();
        fontStyle.alignment = TextAnchor.MiddleCenter;
        fontStyle.font = skin.window.font;
        fontStyle.normal.textColor = new Color(0.98039216f, 0.90588236f, 0.64705884f);
        Functions.Label3D(congratulateRect, congratulateText, Color.black, highlightColor, fontStyle);
       
       if(CurrentNum != PANEL_NUM - 1)
       {
           // The amount's width is estimated at 20 px per character, and the coin icon is placed
           // right after it. "+150" gives an 80 px label followed by the icon.
           if(goldCoinsValue.Length > 1)
           {
               Rect goldCoinsPosition = new Rect(congratulateRect.x + titleRect.width + 0, congratulateRect.y + 50, goldCoinsValue.Length * 20, 30);

               Functions.Label3D(goldCoinsPosition, goldCoinsValue, Color.black, highlightColor, fontStyle);
               GUI.DrawTexture(new Rect(goldCoinsPosition.x + goldCoinsValue.Length * 20, goldCoinsPosition.y -5, Dialog.coinsGold.width, Dialog.coinsGold.height), Dialog.coinsGold);
           }
           if(silverCoinsValue.Length > 1)
           {
               Rect silverCoinsPosition =  new Rect(congratulateRect.x + titleRect.width + 0, congratulateRect.y + 50, silverCoinsValue.Length * 20, 30);

               Functions.Label3D(silverCoinsPosition, silverCoinsValue, Color.black, highlightColor, fontStyle);
               GUI.DrawTexture(new Rect(silverCoinsPosition.x + silverCoinsValue.Length  * 20, silverCoinsPosition.y - 5, Dialog.coinsSilver.width, Dialog.coinsSilver.height), Dialog.coinsSilver);
           }
       }
       GUI.Label(new Rect(startX - 60, 500, 700, 150), socialText);
       
       // The share buttons always carry today's share amounts. They are both 0 before
       // SetActivePanel sets them.
       AddFBButton(new Vector2(240, 640), shareMoney, shareGold, 0, false);
       AddTWButton(new Vector2(540, 640), shareMoney, shareGold, 0, false);
       
       GUI.DrawTexture(new Rect(25, 155, Girl.width*girlScale, Girl.height*girlScale), Girl);
   }
   
   /// <summary>
   /// Draws the lower box with the train puzzle, two info labels, an arrow and the empty rail panel
   /// with the train picture.
   /// </summary>
   private void DrawTrainMap()
   {
       const float trainMapScreenWidth = 490;
       const float trainMapScreenHeight = 210;
       const float floatCoefX = 0.35f;
       const float floatCoefY = 0.35f;
       
       const float emptyPanelCoef = 0.85f;
       
       float backY = 287;
       
       Dialog.DrawWindowCenter(Dialog.backWnd, new Rect(startX - 60, backY, trainMapScreenWidth + 210, trainMapScreenHeight + 35),
            8, 8, 8, 8, new Rect(8, 8, 16, 16), false);
       Dialog.DrawWindowBorder(Dialog.backWnd, new Rect(startX - 60, backY, trainMapScreenWidth + 210, trainMapScreenHeight + 35),
            8, 8, 8, 8);
            
       // The centre is built so the 0.7-scaled map's left edge lands at startX + 180 and its top
       // at backY + 10.
       DrawTrainPuzzleInRect(new Vector2(startX + 180 + TrainMap.width * floatCoefX, backY + 10 + TrainMap.height * floatCoefY), 0.7f, 0.7f);

       GUI.Label(new Rect(startX - 44, backY - 5, 220, 150), _("dailyBonusInfo_1"));
       GUI.Label(new Rect(startX - 44, backY + 110, 220, 150), _("dailyBonusInfo_2"));

       float arrowX = startX + 155 + TrainMap.width * 0.7f + 17;
       GUI.DrawTexture(new Rect(arrowX, backY + TrainMap.height * 0.3f + 2, Arrow.width * 1.5f, Arrow.height * 1.5f), Arrow);
       
       Vector2 emptyPanelPos = new Vector2(arrowX + 69, backY + 10 + TrainMap.height * 0.3f - EmptyPanel.height * 0.3f);
       GUI.DrawTexture(new Rect(emptyPanelPos.x, emptyPanelPos.y, EmptyPanel.width * emptyPanelCoef, EmptyPanel.height * emptyPanelCoef), EmptyPanel);

       GUI.DrawTexture(new Rect(emptyPanelPos.x + 3, emptyPanelPos.y - 3, TrainBack.width * emptyPanelCoef, TrainBack.height * emptyPanelCoef), TrainBack);

       Vector2 trainPicPos;
       // The train picture is centred on the empty panel's unscaled size and lifted 18 px.
       trainPicPos.x = emptyPanelPos.x + EmptyPanel.width / 2;
       trainPicPos.y = emptyPanelPos.y + EmptyPanel.height / 2;
       GUI.DrawTexture(new Rect(
            trainPicPos.x - TrainPic.width * emptyPanelCoef / 2, trainPicPos.y - TrainPic.height * emptyPanelCoef / 2 - 18,
            TrainPic.width * emptyPanelCoef, TrainPic.height * emptyPanelCoef), TrainPic);
   }
   
   /// <summary>
   /// Draws the map scaled by coefX/coefY around center, then overlays each collected part. The
   /// part offsets are fixed pixels and do not follow the scale.
   /// </summary>
   private void DrawTrainPuzzleInRect(Vector2 center, float coefX, float coefY)
   {
       float startX = center.x - TrainMap.width * coefX * 0.5f;
       float startY = center.y - TrainMap.height * coefY * 0.5f;

       Rect mapRect = new Rect(startX, startY, TrainMap.width * coefX, TrainMap.height * coefY);
       GUI.DrawTexture(mapRect, TrainMap);
       // The branches cover indices 0–4, so a count above 5 draws nothing extra.
       for(int i = 0; i < Marathon.PartsCollected; i++)
       {
           if(i == 0)
           {
               GUI.DrawTexture(new Rect(startX + 40, startY + 130, TrainParts[i].width * 1.15f * coefX, TrainParts[i].height * 1.15f * coefY), TrainParts[i]);
           }
           else if(i == 1)
           {
               GUI.DrawTexture(new Rect(startX + 90, startY + 75, TrainParts[i].width * 1.05f * coefX, TrainParts[i].height * 1.05f * coefY), TrainParts[i]);
           }
           else if(i == 2)
           {
               GUI.DrawTexture(new Rect(startX + 20, startY + 50, TrainParts[i].width * 1.05f * coefX, TrainParts[i].height * 1.05f * coefY), TrainParts[i]);
           }
           else if(i == 3)
           {
               GUI.DrawTexture(new Rect(startX + 6, startY + 135, TrainParts[i].width * coefX, TrainParts[i].height * coefY), TrainParts[i]);
           }
           else if(i == 4)
           {
               GUI.DrawTexture(new Rect(startX + 118, startY + 8, TrainParts[i].width * 1.05f * coefX, TrainParts[i].height * 1.05f * coefY), TrainParts[i]);
           }
       }
   }
   
   /// <summary>
   /// index must be 0–5, and Awake must already have filled the lists. The reward is credited on
   /// every call, so calling it twice credits it twice.
   /// </summary>
   public void SetActivePanel(int index)
   {
       CurrentNum = index;
       if((bool) isGoldBonus[CurrentNum])
       {
           int temp = (int)dailyBonus[CurrentNum];
           goldCoinsValue = "+" + temp;
           Core.addGold(temp, true);
           shareGold = temp;
       }else if((bool) isItemBonus[CurrentNum])
       {
           // Day 6 credits nothing here. Its share amounts come from constants instead of the
           // day's reward.
           shareMoney = (int)Core.getConstant("SHARE_DAILY_BONUS_MONEY");
           shareGold = (int)Core.getConstant("SHARE_DAILY_BONUS_GOLD");
       }else
       {
           int temp = (int)dailyBonus[CurrentNum];
           // A zero silver amount is still passed to addMoney, but it leaves silverCoinsValue
           // empty, so no amount is shown.
           if(temp != 0)
             silverCoinsValue = "+" + temp;
           Core.addMoney(temp, true);
           shareMoney = temp;
       }
       
       InitPanel();
   }
   
    /// <summary>
    /// On day 6, activating the dialog also opens the train part dialog. The check relies on
    /// SetActivePanel having already set CurrentNum.
    /// </summary>
    public override void Activate()
    {
        onActivated();

        if (CurrentNum == PANEL_NUM - 1)
        {
            Marathon.InvokeDailyPartDialog();
        }
    }
    
    public override void Deactivate()
    {
        onDeactivated();
    }
}
