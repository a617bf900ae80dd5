/*
 * Shows a modal dialog that buys, unlocks or just displays one decoration from the parallel
 * Decorations tables, then performs the chosen purchase. A caller first passes an index to
 * SetDecorIndex, which fills the name, price, bonus texts and picture, and sets hasTwoChoices when
 * a matching sale task is active. SetShowMode or SetUnlockMode can then switch the mode. Start
 * sizes the window from these fields and loads shared textures, and DialogPreInit and DialogInit
 * redraw the frame, picture, bonus rows and price or buttons on every GUI pass. Purchases go
 * through OnBuyDecoration for coins or gold, or through OnBuyForLoot for promotional loot. Both
 * then update the server, local counts, experience, the menu panel and task signals, and close the
 * dialog.
 */
using UnityEngine;

/// <summary>
/// All per-decoration state below is filled by SetDecorIndex and the mode setters, while the draw
/// methods only read it, so the setters must run before the first draw.
/// </summary>
public class UIBuyDecorationDialog : UIDialog
{
    /// <summary>
    /// Assigned in SetDecorIndex from decor_&lt;id&gt;; DialogInit reads its width and height
    /// directly to fit it into the panel, so drawing needs it to be loaded.
    /// </summary>
    public UITexture DecorPic;                  // мини-картинка декора
    public Vector2 DecorPicCoords;              // координаты верхнего левого угла картинки декора в GUI
    /// <summary>
    /// Only its x is read: it anchors both the inner background frame and the decor panel
    /// horizontally.
    /// </summary>
    public Vector2 PanelPicCoords;              // координаты верхнего левого угла картинки панельки в GUI

    public UITexture DecorBonusPic;             // копеечка или бонусный ресурс с лычкой
    public UITexture PoductsTex;                // продукты

    public UITexture  DecorSmallBonusPic;        // текстура продуктового смолл-иконочка
    public Vector2 DecorSmallBonusPicCoords; // координаты верхнего левого угла иконочки в GUI
    /// <summary>
    /// Source rectangle inside the products atlas PoductsTex. SetDecorIndex takes it from
    /// AllStationsInfo.imageNameOfResourse for decors in the percent-bonus branches, and the
    /// product rows of DialogInit draw it for ids below 93.
    /// </summary>
    public Rect DecorSmallBonusPicSrcRect;             // IN_gameProduct.png иконочка

   /// <summary>
   /// Localized description drawn centred under the name; SetDecorIndex picks it by id and
   /// SetShowMode replaces it.
   /// </summary>
   private string infoText;
   /// <summary>
   /// Static, so one loaded panel is kept across dialog instances and only the first Start that
   /// finds it null loads it.
   /// </summary>
   private static UITexture panel;  // картинка подложки под картинкой декора
   /// <summary>
   /// Position in the parallel Decorations arrays (ids, titles, costs, votes, exp, counts,
   /// unlocks); all table lookups and purchases in this class use it.
   /// </summary>
   private int index;               // индекс декора в массиве fancies
   private int mDecorId;            // индишко из decor.csv
   private string mDecorName;       // имя декора
   private string mBonusCount;      // бонус в виде опыта
   /// <summary>
   /// Stays null when SetDecorIndex takes the experience-only branch, and that hides the whole icon
   /// block in DialogInit.
   /// </summary>
   private string mCoinsBonusCount; // бонус в виде ресурса, паркета или монет
   /// <summary>
   /// Shown price: the gold price scaled by Core.deflatio, the silver cost, or the unlock cost
   /// after SetUnlockMode.
   /// </summary>
   private int    mCoinsValue;      // price
   private UITexture mCoinsPic;     // картинка зажелтевшей копеечки или золотой монеты/паука
   private bool   unlocking;        // режим отображения разблокировки
   private bool   showing;          // режим отображения описания редкого декора
   /// <summary>
   /// Loaded in Start only while still unassigned, and drawn at 1/1.2 of its size beside product
   /// icons.
   /// </summary>
   public  UITexture resBonus;      // картинка бонус-лычки
   
   
   // Promo from actions
   private static Texture  ActionLoot;
   /// <summary>
   /// ActionLoot, this slot and ActionLoot_3 are static, so TryLoadAddLootTextures fills them from
   /// PromoActions names once and every dialog instance then shares them with the sale drawers.
   /// </summary>
   private static Texture  ActionLoot_2;
   private static Texture  ActionLoot_3;
   
   /// <summary>
   /// True when a sale task matching this decor is active. It switches the bottom area to two buy
   /// buttons, makes the window 15% taller and turns OK into a plain close. Only SetDecorIndex sets
   /// it, and only ever to true.
   /// </summary>
   private bool hasTwoChoices;
   /// <summary>
   /// Default window size. SetShowMode can change dlgHeight to 320 and Start can enlarge it, and
   /// DialogPreInit and DialogInit read it on every pass.
   /// </summary>
   private int dlgWidth = 513;
   private int dlgHeight = 360;
	
    /// <summary>
    /// Reads hasTwoChoices and dlgHeight, so SetDecorIndex and SetShowMode only shape the window
    /// size if they ran before this method.
    /// </summary>
    void Start()
    {
        LoadTextures();
        // width and height are copied before the enlargement, so in the two-choice case height is
        // assigned again below while width keeps 513.
        width = dlgWidth;
        height = dlgHeight;

       if (hasTwoChoices) {
            //Увеличиваем размер окошка покупки декора на 15% в высоту
            dlgHeight = (int)(dlgHeight * 1.15f);
            height = dlgHeight;
            isNO = false;
        }
        typeDialog = 2;
        BasicStart();

        if (panel == null)
        {
            panel = UILoadTexture("GUI/panels/emptyPanel");
        }
        
        // Loaded again on every Start. It is the atlas that DecorSmallBonusPicSrcRect and the
        // imageNameOfResourse rectangles index into.
        PoductsTex = UILoadTexture("products");
        if(resBonus == null){ // загрузка текстуры лычки (она такая у меня одна)
           resBonus = UILoadTexture("bonusmarker");
        }
        Construct();
    }

    /// <summary>
    /// Draws the outer frame centred on a 1024-wide layout. With dlgWidth 513 the x is (1024-513)/2
    /// = 255 in integer math, minus left, and the height is dlgHeight plus 8, e.g. 368 by default.
    /// </summary>
    public override void DialogPreInit(int wnd)
    {
        TopDialogRealrect = new Rect(
            (1024 - dlgWidth)/2 - left, 
            10, 
            dlgWidth - 2, 
            dlgHeight + 8
        );
        DrawWindowCenter(TopDialogRealrect);
        DrawWindowBorder(TopDialogRealrect);
    }

    /// <summary>
    /// Immediate-mode drawing on each GUI pass: inner frame, panel and scaled picture, name and
    /// info text, bonus rows for buy or show mode, then the price line or the two sale buttons.
    /// Positions are recomputed from the current fields on every call.
    /// </summary>
    public override void DialogInit(int wnd)
    {
        // Inner frame starts at y 60 and is dlgWidth-45 by dlgHeight-85, e.g. 468 x 275 at the
        // default size.
        DrawWindowCenter(backWnd, new Rect(PanelPicCoords.x - 38, 60, dlgWidth - 45, dlgHeight - 45 - 40),
            8, 8, 8, 8, new Rect(8, 8, 16, 16), false);
        DrawWindowBorder(backWnd, new Rect(PanelPicCoords.x - 38, 60, dlgWidth - 45, dlgHeight - 45 - 40),
            8, 8, 8, 8);

        // Show mode lifts the panel from y 100 to 75, because the name label is not drawn there
        // and the info text moves up.
        if (!showing) {
            GUIDrawTexture(new Rect(
                PanelPicCoords.x - rect.xMin - 20,
                100 - rect.yMin,
                panel.width,
                panel.height), panel);
        } else {
            GUIDrawTexture(new Rect(
                PanelPicCoords.x - rect.xMin - 20,
                75 - rect.yMin,
                panel.width,
                panel.height), panel);
        }
        

        if(!showing) {
            // Landscape picture: scaled to 80% of the panel width and centred vertically. Example:
            // a 200x200 panel and a 100x50 picture give resizekeff = 50*(160/100) = 80, so it is
            // drawn 160x80 at x offset 20 and y offset 60.
            if(DecorPic.height<DecorPic.width){
            float resizekeff = DecorPic.height*((panel.width*0.8f)/DecorPic.width);
        	GUIDrawTexture(new Rect(
              PanelPicCoords.x -rect.xMin - 20 + panel.width*0.1f,
              100 - rect.yMin + (panel.height - resizekeff)/2 ,
            panel.width*0.8f,
            resizekeff), DecorPic);
            }else{
             
         
                 // Portrait or square picture: scaled to 80% of the panel height and centred
                 // horizontally. For example, a 60x120 picture in a 200-high panel gets width
                 // 60*(160/120) = 80.
                 float resizekeff = DecorPic.width*((panel.height*0.8f)/DecorPic.height);
                 // Pictures narrower than 50 px are drawn at half the fitted size, with their own
                 // x origin (+18) and y origin (120).
                 if(DecorPic.width<50)
                 {
                       	GUIDrawTexture(new Rect(
                       	PanelPicCoords.x -rect.xMin + 18   + (panel.width - resizekeff)/2 ,
                       	 120 - rect.yMin + panel.height*0.1f,
                       resizekeff/2,
                       panel.height*0.8f/2), DecorPic);
                 
                 }else{
                 
                   GUIDrawTexture(new Rect(
                       PanelPicCoords.x -rect.xMin - 20 + (panel.width - resizekeff)/2 ,
                       100 - rect.yMin + panel.height*0.1f,
                      resizekeff,
                      panel.height*0.8f), DecorPic);
                  }
            }
        } else {

            // Same fitting as in buy mode, but on the show-mode baseline of y 75, or 95 for narrow
            // pictures.
            if(DecorPic.height<DecorPic.width){
                     float resizekeff = DecorPic.height*((panel.width*0.8f)/DecorPic.width);
                     GUIDrawTexture(new Rect(
                      PanelPicCoords.x -rect.xMin - 20 + panel.width*0.1f,
                      75 - rect.yMin + (panel.height - resizekeff)/2 ,
                       panel.width*0.8f,
                      resizekeff), DecorPic);
            }else{
             float resizekeff = DecorPic.width*((panel.height*0.8f)/DecorPic.height);
             if(DecorPic.width<50)
             {
                    GUIDrawTexture(new Rect(
                        PanelPicCoords.x -rect.xMin + 18 + (panel.width - resizekeff)/2 ,
                        95 - rect.yMin +  panel.height*0.1f,
                         resizekeff/2,
                         panel.height*0.8f/2), DecorPic);
             
             }else{
             
             
                  GUIDrawTexture(new Rect(
                      PanelPicCoords.x -rect.xMin - 20 + (panel.width - resizekeff)/2 ,
                      75 - rect.yMin + panel.height*0.1f,
                      resizekeff,
                      panel.height*0.8f), DecorPic);
               }
            }
        }

        // Name area to the right of the panel; the name is drawn only outside show mode.
        Rect labelRect = new Rect(270, 55, 220, 60);

        // Style variants: centred and right-aligned, each in highlight or shadow colour, plus a
        // white centred one for the name.
        UITextStyle headerStyle = new UITextStyle(labelStyle);
        headerStyle.alignment = TextAnchor.MiddleCenter;
        headerStyle.color = highlightColor;

        UITextStyle shadowStyle = new UITextStyle(labelStyle);
        shadowStyle.alignment = TextAnchor.MiddleCenter;
        shadowStyle.color = shadowColor;

        UITextStyle resourceStyle = new UITextStyle(labelStyle);
        resourceStyle.alignment = TextAnchor.MiddleRight;
        resourceStyle.color = highlightColor;

        UITextStyle shadowStyle2 = new UITextStyle(labelStyle);
        shadowStyle2.alignment = TextAnchor.MiddleRight;
        shadowStyle2.color = shadowColor;

        UITextStyle labelStyle2 = new UITextStyle(labelStyle);
        labelStyle2.alignment = TextAnchor.MiddleCenter;
        labelStyle2.color = Color.white;

        if(!showing) GUILabel(labelRect, mDecorName, labelStyle2);

        // Ids 101 and 103 replace infoText with fixed localized lines at y 125 even in show mode;
        // other ids move to y 95 in show mode.
        if (mDecorId == 101) { // красим печеньку в красный цвет
            GUILabel(new Rect(250, 125, 250, 50), _("increaseSpecContrStrForDecor"), headerStyle);
        } else if (mDecorId == 103) { // вигвам (блокиратор бандитских набегов)
            GUILabel(new Rect(250, 125, 250, 50), _("decreaseBanditChance"), headerStyle);
        } else if (showing) {
            GUILabel(new Rect(250, 95, 250, 50), infoText, headerStyle);
        } else {
            GUILabel(new Rect(250, 125, 250, 50), infoText, headerStyle);
        }

        // Buy-mode rows: experience gain, percent bonus with its icons, and any per-decor event
        // picture.
        if(!unlocking && !showing) {
        
            ESDebug.Log("enter to unlocking");
            // количество ресурса, который будет дополнительно выдан за покупку декора:
            Rect bonusLabelRect = new Rect(225, 175, 220, 50);
            // Experience text is drawn only for ids up to 95.
            if(mDecorId <= 95) GUILabel(bonusLabelRect, mBonusCount, resourceStyle);

            float shiftY = 0;
            
            // Ids 93 and above move the percent row up 20 px to y 205; id 109 moves it another 30
            // px, to y 175.
            if (mDecorId >=93 ) {
                shiftY-=20;
            }
            if(mDecorId==109){
             shiftY-=30;
            }
            
            // цвет и номинал монет, которые берем за декор или вычитаем за бандитов:
            Rect bonusMVLabelRect = new Rect(225, 225+shiftY, 220, 50);
            GUILabel(bonusMVLabelRect, mCoinsBonusCount, resourceStyle);

            // The experience star sits right of the experience text, at x 450, and only for ids
            // below 93.
            if(mDecorId < 93){
                Rect expRect = new Rect(bonusLabelRect.xMax + 5, 180, expStar.width, expStar.height);
                GUIDrawTexture(expRect, expStar);
            }

            // Null or empty mCoinsBonusCount (experience-only decors) skips every icon below.
            if(!string.IsNullOrEmpty(mCoinsBonusCount)){
                // Ids below 93 get the product icon at (275,175) with the bonus marker 65 px right
                // and 5 px up. Higher ids use one drawer per id, and ids with no drawer, such as
                // 94 or 104, show only the coin icon.
                if(mDecorId < 93){
	                Rect decorResSrcRect = DecorSmallBonusPicSrcRect;
        	        Rect decorResRecr = new Rect(275, 175, decorResSrcRect.width , decorResSrcRect.height );
            	    GraphicsDrawTexture(decorResRecr,PoductsTex, decorResSrcRect, 0, 0, 0, 0);
                	Rect bonusResRect = new Rect(decorResRecr.x+65, decorResRecr.y-5, resBonus.width/1.2f, resBonus.height/1.2f);
                    GUIDrawTexture(bonusResRect, resBonus);
                }else if( mDecorId == 95){
                	DrawIndependenceDecorBonus();
                }else if(mDecorId > 95 && mDecorId < 101){
                	DrawFriendsDecorBonus( mDecorId );
                }else if(mDecorId == 101){
                	DrawCookiesDecorBonus();
                }else if(mDecorId == 102){
                	DrawHoneyDecorBonus();
                }else if(mDecorId == 103){
                	DrawWigwamDecorBonus();
                }else if(mDecorId == 105){
                	DrawThanksgivingDecorBonus();
                }
                
                // 101 and 103 show their effect with their own icons, so the silver coin is left
                // out for them.
                if(mDecorId != 101 && mDecorId != 103){
                   Rect coinsLabelRect = new Rect(bonusMVLabelRect.xMax + 5, 230 + shiftY, coinsSilver.width, coinsSilver.height);
                   GUIDrawTexture(coinsLabelRect, coinsSilver);
                }
                
                // The event pictures are separate ifs after the coin icon, so they are drawn over
                // it.
                if(mDecorId == 106){
                 //картинка "полки закончились"
                 DrawNewYearDecor();
                }
                if(mDecorId == 107){
                 //картинка "полки закончились"
                 DrawGroundhogDecor();
                }
                 if( mDecorId == 108 ){
                	DrawValentineDecor();
                }
                 if( mDecorId == 109 ){
                	DrawFirstSpringDecor();
                }
                 if( mDecorId == 110 ){
                	DrawPatrickDayDecor();
                }
                 if( mDecorId == 111 ){
                	DrawAprilFoolsDayDecor();
                }
                 if( mDecorId == 112 ){
                	DrawVictoryDayDecor();
                }
                if(mDecorId == 93){
                  DrawFathersDayDecor();
                }
            }
        }

        // Show-mode rows mirror the buy-mode ones 30 px higher.
        if(showing) {
        
            Rect bonusLabelRect = new Rect(225, 145, 220, 50);
            if(mDecorId <= 95) GUILabel(bonusLabelRect, mBonusCount, resourceStyle);

            
            float shiftY = 0;
            // Unlike buy mode, id 103 keeps its row at y 195 here and id 109 gets no extra shift.
            if (mDecorId >=93 && mDecorId!=103) {
                shiftY-=20;
            }
            
            Rect bonusMVLabelRect = new Rect(225, 195+shiftY, 220, 50);
            GUILabel(bonusMVLabelRect, mCoinsBonusCount, resourceStyle);
            

            if(mDecorId < 93){
                Rect expRect = new Rect(bonusLabelRect.xMax + 5, 147, expStar.width, expStar.height);
                GUIDrawTexture(expRect, expStar);
            }

            if(!string.IsNullOrEmpty(mCoinsBonusCount)){
                if(mDecorId < 93){
	                Rect decorResSrcRect = DecorSmallBonusPicSrcRect;
    	            Rect decorResRecr = new Rect(275, 145, decorResSrcRect.width , decorResSrcRect.height );
        	        GraphicsDrawTexture(decorResRecr,PoductsTex, decorResSrcRect, 0, 0, 0, 0);
                	Rect bonusResRect = new Rect(decorResRecr.x+65, decorResRecr.y-5, resBonus.width/1.2f, resBonus.height/1.2f);
                    GUIDrawTexture(bonusResRect, resBonus);
                } else if (mDecorId == 95)
                {
                	DrawIndependenceDecorBonus();
                }
                
                 if(mDecorId > 95 && mDecorId < 101){
                	DrawFriendsDecorBonus( mDecorId );
                }else if(mDecorId == 101){
                	DrawCookiesDecorBonus();
                }else  if(mDecorId == 102){
                	DrawHoneyDecorBonus();
                }else if(mDecorId == 103){
                	DrawWigwamDecorBonus();
                }else if(mDecorId == 105){
                	DrawThanksgivingDecorBonus();
                }
                
                if(mDecorId != 101 && mDecorId != 103){
                   Rect coinsLabelRect = new Rect(bonusMVLabelRect.xMax + 5, 200 + shiftY, coinsSilver.width, coinsSilver.height);
                   GUIDrawTexture(coinsLabelRect, coinsSilver);
                }
                
                if(mDecorId == 106){
                 //картинка "полки закончились"
                 DrawNewYearDecor();
                }
                if(mDecorId == 107){
                 //картинка "полки закончились"
                 DrawGroundhogDecor();
                }
                 if( mDecorId == 108 ){
                	DrawValentineDecor();
                }
                 if( mDecorId == 109 ){
                	DrawFirstSpringDecor();
                }
                 if( mDecorId == 110 ){
                	DrawPatrickDayDecor();
                }
                 if( mDecorId == 111 ){
                	DrawAprilFoolsDayDecor();
                }
                 if( mDecorId == 112 ){
                	DrawVictoryDayDecor();
                }
                if(mDecorId == 93){
                  DrawFathersDayDecor();
                }
            }
        }

        // есть два случая: обычный и спешиал
        if (!hasTwoChoices) { // обычный
        // Single-price layout: the amount, formatted by Functions.SplitNumber, is right-aligned in
        // the box at x 260-380, with the coin icon at x 390; decor 92 draws its icon at 60% size.
        if(!showing) {
            Rect coinsCountRect = new Rect(260, 285, 120, 30);
            GUILabel(coinsCountRect, Functions.SplitNumber(mCoinsValue), resourceStyle);
           if(mDecorId!=92){
                Rect coinsIconRect = new Rect(390, 280, mCoinsPic.width, mCoinsPic.height);
                GUIDrawTexture(coinsIconRect, mCoinsPic);
            }else{
                Rect coinsIconRect = new Rect(390, 280, mCoinsPic.width*0.6f, mCoinsPic.height*0.6f);
                GUIDrawTexture(coinsIconRect, mCoinsPic);
            }
        }
        } else { // special
            // Two-choice layout: the upper gold button buys at the normal price through
            // OnBuyDecoration and always shows the gold coin, and the lower one calls
            // OnBuyForLoot, with its cost drawn by DrawDaySaleLoot. 270+150/3 is 320 in integer
            // math, so the labels sit at x 320 and 395 and the coin at 440.
            if(!showing) {
                GUIButton(new Rect(270, 285, 200, 50), btnGold1, string.Empty, OnBuyDecoration);
                GUILabel(new Rect(270+150/3, 285, 50, 50),  _("buy"), shadowStyle);
                GUILabel(new Rect(270+150/3 + 75, 285, 50, 50), Functions.SplitNumber(mCoinsValue), shadowStyle2);
                GUIDrawTexture(new Rect(270+150/3 + 75 + 45, 285, coinsGold.width, coinsGold.height), coinsGold);
                GUIButton(new Rect(270, 340, 200, 50), btnGold1, string.Empty, OnBuyForLoot);
                GUILabel(new Rect(270+150/3, 340, 50, 50), _("buy"), shadowStyle);
                
                // Loot textures are loaded on first need here, before the drawers below read them.
                TryLoadAddLootTextures();
                
                DrawDaySaleLoot();
               
            }
        }
    }
   
   /// <summary>
   /// Each active sale task adds its loot cost beside the lower button. The checks are independent,
   /// so if two of these tasks were active, both costs would be drawn.
   /// </summary>
   private void DrawDaySaleLoot(){
        if(TaskController.CheckTaskName("AprilFoolsDaySale")){
            DrawAprilFoolsDaySaleBuyLoot();        
        }
        if(TaskController.CheckTaskName("NewRedsDaySale")){
            DrawRedsSaleBuyLoot();
        }
       
        if(TaskController.CheckTaskName("NewGrandparentsSale")){
            DrawGrandSaleBuyLoot();        
        }
        if(TaskController.CheckTaskName("HalloweenDaySale")){
            DrawHalloweenSaleBuyLoot();        
        }
        
        if(TaskController.CheckTaskName("ThanksgivingDaySale_Old")){
            DrawThanksgivingSaleBuyLoot();        
        }
        
        if(TaskController.CheckTaskName("old_GroundhogDaySale")){
            DrawGroundhogSaleBuyLoot();        
        }
        if(TaskController.CheckTaskName("ValentineMoveDaySale")){
            DrawValentineSaleBuyLoot();        
        }
         
        if(TaskController.CheckTaskName("PatrickDaySale")){
            DrawPatrickDaySaleBuyLoot();        
        }
        if(TaskController.CheckTaskName("NewIndependentDaySale")){
            // The Independence and Fathers sales both pass price text 50 with ActionLoot to the
            // generic drawer.
            DrawSaleBuyLoot(ActionLoot, 50.ToString());        
        }
        if(TaskController.CheckTaskName("NewFathersDaySale")){
            DrawSaleBuyLoot(ActionLoot, 50.ToString());        
        }
         if(TaskController.CheckTaskName("VictoryDaySale1")){
            DrawVictoryDaySaleBuyLoot();        
         }
   }
   
   private void DrawNewYearSaleBuyLoot(){
        float shiftY = 220;
        float shiftX = 100;
        float girtformenu = 430;
  
         UITextStyle ShadowStyle = new UITextStyle(labelStyle);
        ShadowStyle.alignment = TextAnchor.LowerRight;
        ShadowStyle.color = shadowColor;
        
        //loot:50
        GUILabel(new Rect(girtformenu + 13 - 38 , shiftY + 135, 30, 20), 50.ToString(),ShadowStyle);
        GUIDrawTexture(new Rect(girtformenu + 10, shiftY + 140-20, ActionLoot.width*0.7f, ActionLoot.height*0.7f), ActionLoot,-1);
   }
    /// <summary>
    /// Cost 30 with ActionLoot at 70%: label box at (405,355), icon at (440,340).
    /// </summary>
    private void DrawGroundhogSaleBuyLoot(){
        float shiftY = 220;
        float shiftX = 100;
        float girtformenu = 430;
  
         UITextStyle ShadowStyle = new UITextStyle(labelStyle);
        ShadowStyle.alignment = TextAnchor.LowerRight;
        ShadowStyle.color = shadowColor;
        
        GUILabel(new Rect(girtformenu + 13 - 38 , shiftY + 135, 30, 20), 30.ToString(),ShadowStyle);
        GUIDrawTexture(new Rect(girtformenu + 10, shiftY + 140-20, ActionLoot.width*0.7f, ActionLoot.height*0.7f), ActionLoot,-1);
   }

    /// <summary>
    /// Two costs from base x 80: 30 of ActionLoot at (90,352) and 30 of ActionLoot_2 at (180,342),
    /// each label box 38 px left of its icon.
    /// </summary>
    private void DrawValentineSaleBuyLoot(){
        float shiftY = 220;
        float shiftX = 100;
        float girtformenu = 80;
        
        GUILabel(new Rect(girtformenu + 10 - 38 , shiftY + 135, 30, 20), 30.ToString());
        GUIDrawTexture(new Rect(girtformenu + 10, shiftY + 140-8, ActionLoot.width*0.7f, ActionLoot.height*0.7f), ActionLoot,-1);


        GUILabel(new Rect(girtformenu + 100 - 38 , shiftY + 135, 30, 20), 30.ToString());
        GUIDrawTexture(new Rect(girtformenu + 100, shiftY + 140-18, ActionLoot_2.width*0.65f, ActionLoot_2.height*0.65f), ActionLoot_2,-1);

  
    }

     private void DrawFirstSpringDaySaleBuyLoot(){
        float shiftY = 220;
        float shiftX = 100;
        float girtformenu = 430;
  
         UITextStyle ShadowStyle = new UITextStyle(labelStyle);
        ShadowStyle.alignment = TextAnchor.LowerRight;
        ShadowStyle.color = shadowColor;
        
        GUILabel(new Rect(girtformenu + 13 - 33 , shiftY + 135, 30, 20), 100.ToString(),ShadowStyle);
        GUIDrawTexture(new Rect(girtformenu + 8, shiftY + 140-25, ActionLoot_2.width*0.5f, ActionLoot_2.height*0.5f), ActionLoot_2,-1);
   }

    /// <summary>
    /// Cost 100 with ActionLoot_2 at half size: label box at (410,355), icon at (445,335).
    /// </summary>
    private void DrawPatrickDaySaleBuyLoot(){
        float shiftY = 220;
        float shiftX = 100;
        float girtformenu = 430;
  
         UITextStyle ShadowStyle = new UITextStyle(labelStyle);
        ShadowStyle.alignment = TextAnchor.LowerRight;
        ShadowStyle.color = shadowColor;
        
        GUILabel(new Rect(girtformenu + 13 - 33 , shiftY + 135, 30, 20), 100.ToString(),ShadowStyle);
        GUIDrawTexture(new Rect(girtformenu + 15, shiftY + 140-25, ActionLoot_2.width*0.5f, ActionLoot_2.height*0.5f), ActionLoot_2,-1);
   }
   /// <summary>
   /// Same placement as the Patrick Day cost, but with ActionLoot at 80%.
   /// </summary>
   private void DrawAprilFoolsDaySaleBuyLoot(){
        float shiftY = 220;
        float shiftX = 100;
        float girtformenu = 430;
  
         UITextStyle ShadowStyle = new UITextStyle(labelStyle);
        ShadowStyle.alignment = TextAnchor.LowerRight;
        ShadowStyle.color = shadowColor;
        
        GUILabel(new Rect(girtformenu + 13 - 33 , shiftY + 135, 30, 20), 100.ToString(),ShadowStyle);
        GUIDrawTexture(new Rect(girtformenu + 15, shiftY + 140-25, ActionLoot.width*0.8f, ActionLoot.height*0.8f), ActionLoot,-1);
   }
   /// <summary>
   /// Generic single-loot cost: price text right-aligned in a 30 px box at (410,355), and the given
   /// texture at 80% at (445,335) when it is loaded.
   /// </summary>
   private void DrawSaleBuyLoot(UnityEngine.Texture loot, string price){
        float shiftY = 220;
        float shiftX = 100;
        float girtformenu = 430;
  
        UITextStyle ShadowStyle = new UITextStyle(labelStyle);
        ShadowStyle.alignment = TextAnchor.MiddleRight;
        ShadowStyle.color = shadowColor;
        
        GUILabel(new Rect(girtformenu + 13 - 33 , shiftY + 135, 30, 20), price,ShadowStyle);
        if(loot!=null)GUIDrawTexture(new Rect(girtformenu + 15, shiftY + 140-25, loot.width*0.8f, loot.height*0.8f), loot,-1);
   }
   
   /// <summary>
   /// Cost 100 with ActionLoot at 80%, at the same coordinates as DrawSaleBuyLoot but with
   /// lower-right aligned text.
   /// </summary>
   private void DrawVictoryDaySaleBuyLoot(){
        float shiftY = 220;
        float shiftX = 100;
        float girtformenu = 430;
  
         UITextStyle ShadowStyle = new UITextStyle(labelStyle);
        ShadowStyle.alignment = TextAnchor.LowerRight;
        ShadowStyle.color = shadowColor;
        
        GUILabel(new Rect(girtformenu + 13 - 33 , shiftY + 135, 30, 20), 100.ToString(),ShadowStyle);
        if(ActionLoot!=null)
        GUIDrawTexture(new Rect(girtformenu + 15, shiftY + 140-25, ActionLoot.width*0.8f, ActionLoot.height*0.8f), ActionLoot,-1);
   }
   
     private void DrawFathersDaySaleBuyLoot(){
        float shiftY = 220;
        float shiftX = 100;
        float girtformenu = 430;
  
        UITextStyle ShadowStyle = new UITextStyle(labelStyle);
        ShadowStyle.alignment = TextAnchor.LowerRight;
        ShadowStyle.color = shadowColor;
        
        int priceEnergy = 50;
        //loot:50
        GUILabel(new Rect(girtformenu + 13 - 33 , shiftY + 135, 30, 20), priceEnergy.ToString(), ShadowStyle);
        if(ActionLoot!=null)
        GUIDrawTexture(new Rect(girtformenu + 15, shiftY + 140-25, ActionLoot.width*0.8f, ActionLoot.height*0.8f), ActionLoot,-1);
   }
   /*Thanksgiving*/
   private void DrawThanksgivingSaleBuyLoot(){
        // Two costs from base x 80: 50 of ActionLoot at (90,340) and 40 of ActionLoot_2 at
        // (180,340), each icon drawn only once its texture is loaded.
        float shiftY = 220;
        float shiftX = 100;
        float girtformenu = 80;
  
        //loot:50
        GUILabel(new Rect(girtformenu + 10 - 38 , shiftY + 135, 30, 20), 50.ToString());
        if(ActionLoot!=null)
        GUIDrawTexture(new Rect(girtformenu + 10, shiftY + 140-20, ActionLoot.width*0.7f, ActionLoot.height*0.7f), ActionLoot,-1);

       //loot 2:40
       GUILabel(new Rect(girtformenu + 100 - 38 , shiftY + 135, 30, 20), 40.ToString());
       if(ActionLoot_2!=null)
       GUIDrawTexture(new Rect(girtformenu + 100, shiftY + 140-20, ActionLoot_2.width*0.65f, ActionLoot_2.height*0.65f), ActionLoot_2,-1);
	}
    
    /// <summary>
    /// Three costs from base x 80, with half-size icons at x 90, 170 and 260: 45 of ActionLoot_3,
    /// 25 of ActionLoot_2 and 20 of ActionLoot.
    /// </summary>
    private void DrawRedsSaleBuyLoot(){
        float shiftY = 220;
        float shiftX = 100;
        float girtformenu = 80;
        
        int count1 = 45;
        if(count1>0){
        GUILabel(new Rect(girtformenu + 10 - 38 , shiftY + 135, 30, 20), count1.ToString());
        GUIDrawTexture(new Rect(girtformenu+10, shiftY + 140-10, ActionLoot_3.width*0.5f, ActionLoot_3.height*0.5f), ActionLoot_3,-1);
        }

        int count2 = 25;
        if(count2>0){
        GUILabel(new Rect(girtformenu + 90 - 38 , shiftY + 135, 30, 20), count2.ToString());
        GUIDrawTexture(new Rect(girtformenu + 90, shiftY + 145-10, ActionLoot_2.width*0.5f, ActionLoot_2.height*0.5f), ActionLoot_2,-1);
        }
        
        int count3 = 20;
        if(count3>0){
        GUILabel(new Rect(girtformenu + 180 - 38 , shiftY + 135, 30, 20), count3.ToString());
        GUIDrawTexture(new Rect(girtformenu + 180, shiftY + 140-10, ActionLoot.width*0.5f, ActionLoot.height*0.5f), ActionLoot,-1);
        }
        
    }
   /*Halloween*/
   private void DrawHalloweenSaleBuyLoot(){
        // One cost of 50 in ActionLoot_3 at 75%: the label box spans x 385-435 and the icon starts
        // at (430,335).
        float shiftY = 220;
        float shiftX = 80;
        int   prize = 50;
        UITextStyle ShadowStyle = new UITextStyle(labelStyle);
        ShadowStyle.alignment = TextAnchor.MiddleRight;
        ShadowStyle.color = shadowColor;
        
        GUILabel(new Rect(	385, shiftY + 135, 50, 20), prize.ToString(), ShadowStyle);
        GUIDrawTexture(new Rect(shiftX + 350, shiftY + 140-25, ActionLoot_3.width*0.75f, ActionLoot_3.height*0.75f), ActionLoot_3,-1);
   }
   
   /// <summary>
   /// Loads each static loot texture once, from the names PromoActions exposes. A slot stays null
   /// while its name is empty, and a loaded slot is not reloaded if the name later changes.
   /// </summary>
   private void TryLoadAddLootTextures()
    { 
       if(ActionLoot == null && PromoActions.LootTextureName1 != string.Empty)
        {
            ActionLoot = Core.loadTexture(PromoActions.LootTextureName1);
        }
        if(ActionLoot_2 == null && PromoActions.LootTextureName2 != string.Empty)
        {
            ActionLoot_2 = Core.loadTexture(PromoActions.LootTextureName2);
        }
         if(ActionLoot_3 == null && PromoActions.LootTextureName3 != string.Empty)
        {
            ActionLoot_3 = Core.loadTexture(PromoActions.LootTextureName3);
        }
   }
   /*Grandparents*/
   private void DrawGrandSaleBuyLoot(){
        // The base x is 60, so icons sit at x 70, 150 and 240 with costs 20, 10 and 10 of
        // ActionLoot_3, ActionLoot_2 and ActionLoot. For decor 101 the row moves 70 px right and
        // count3 is 0, so only the first two are drawn.
        float shiftY = 220;
        float shiftX = 100;
        float girtformenu = 60;
        if(mDecorId==101){
            girtformenu+=70;
        }
        
        //loot:20
        int count1 = mDecorId==101?20:20;
        if(count1>0){
        GUILabel(new Rect(girtformenu + 10 - 30 , shiftY + 135, 30, 20), count1.ToString());
        GUIDrawTexture(new Rect(girtformenu + 10, shiftY + 135-20, ActionLoot_3.width*0.7f, ActionLoot_3.height*0.7f), ActionLoot_3,-1);
        }
        //loot 2:10
        int count2 = mDecorId==101?10:10;
        if(count2>0){
        GUILabel(new Rect(girtformenu + 90 - 30 , shiftY + 135, 30, 20), count2.ToString());
        GUIDrawTexture(new Rect(girtformenu + 90, shiftY + 135-20, ActionLoot_2.width*0.65f, ActionLoot_2.height*0.65f), ActionLoot_2,-1);
        }
        
        int count3 = mDecorId==101?0:10;
        //loot:10
        if(count3>0){
         GUILabel(new Rect(girtformenu + 180 - 30 , shiftY + 135, 30, 20), count3.ToString());
        GUIDrawTexture(new Rect(girtformenu + 180, shiftY + 135-20, ActionLoot.width*0.75f, ActionLoot.height*0.75f), ActionLoot,-1);
        }
        
   }
   /*NewYear*/
   private void DrawNewYearDecor(){
     //картинка "полки закончились"
     int startX = 280;
     // Draws the citysStoreIsFull picture at (280,175), loaded on each call, with the localized
     // "days" caption directly under it.
     int startY = 175;
     UITexture pic =  UILoadTexture("citysStoreIsFull");
     
     GUIDrawTexture(new Rect(startX, startY, pic.width, pic.height), pic);
      
     GUILabel(new Rect(startX, startY + pic.height, 200, 20), _("days"));
   }
   
   /// <summary>
   /// Draws the same picture and caption as DrawNewYearDecor; this one is used for id 107.
   /// </summary>
   private void DrawGroundhogDecor(){
     //картинка "полки закончились"
     int startX = 280;
     int startY = 175;
     UITexture pic =  UILoadTexture("citysStoreIsFull");
     
     GUIDrawTexture(new Rect(startX, startY, pic.width, pic.height), pic);
      
     GUILabel(new Rect(startX, startY + pic.height, 200, 20), _("days"));
   }
   
   /*Thanksgiving*/
   private void DrawThanksgivingDecorBonus(){
   	// Renders the scene object named nullStationFarm(Clone), looked up by name on every call, at
   	// (350,225). Unity's GameObject.Find returns null when no active object has that name.
   	int startX = 350;
   	int startY = 225;
    
    renderStationOnGUI(GameObject.Find("nullStationFarm(Clone)"), new Vector2(startX,startY),-3);
   }
   
   /// <summary>
   /// Same as the Thanksgiving bonus, but for the object named nullStationOdezhda(Clone).
   /// </summary>
   private void DrawHoneyDecorBonus(){
   	int startX = 350;
   	int startY = 225;
    
	renderStationOnGUI(GameObject.Find("nullStationOdezhda(Clone)"), new Vector2(startX,startY),-3);

   }
   
   /// <summary>
   /// Wraps AllStationsInfo.exclamation in a new UITexture on each call and draws it at (250,195).
   /// </summary>
   private void DrawCookiesDecorBonus(){
        int startX = 250;
        int startY = 195;
        UITexture pic = new UITexture(AllStationsInfo.exclamation);
        GUIDrawTexture(new Rect(startX, startY, pic.width, pic.height), pic);
   }
   
    /// <summary>
    /// Draws bandit_icon at (260,185), beside the -10% row that SetDecorIndex sets for id 103.
    /// </summary>
    private void DrawWigwamDecorBonus(){
        int startX = 260;
        int startY = 185;
        UITexture pic = UILoadTexture("bandit_icon");
        GUIDrawTexture(new Rect(startX, startY, pic.width, pic.height), pic);
   }
   /// <summary>
   /// Shared by ids 96 to 100, which all get the citysStoreIsFull picture at (280,175).
   /// </summary>
   private void DrawFriendsDecorBonus(int mDecorId ){
     //картинка "полки закончились"
     int startX = 280;
     int startY = 175;
     UITexture pic =  UILoadTexture("citysStoreIsFull");
     
     GUIDrawTexture(new Rect(startX, startY, pic.width, pic.height), pic);
       
   }

   /// <summary>
   /// Draws the same picture at (280,175) for id 108.
   /// </summary>
   private void DrawValentineDecor(){
     
     //картинка "полки закончились"
     int startX = 280;
     int startY = 175;
     UITexture pic =  UILoadTexture("citysStoreIsFull");
     
     GUIDrawTexture(new Rect(startX, startY, pic.width, pic.height), pic);
       
   }
   
   /// <summary>
   /// For id 109: the picture at 70%, its own +3% label at y 225 with a silver coin at (450,230),
   /// and two 75x75 station renders below it, at (290,250) and (350,250).
   /// </summary>
   private void DrawFirstSpringDecor(){
     
     //картинка "полки закончились"
     int startX = 280;
     int startY = 175;
     UITexture pic =  UILoadTexture("citysStoreIsFull");
     
     GUIDrawTexture(new Rect(startX, startY, pic.width*0.7f, pic.height*0.7f), pic);
     
     UITextStyle headerStyle = new UITextStyle(labelStyle);
        headerStyle.alignment = TextAnchor.MiddleRight;
        headerStyle.color = highlightColor;
     
     Rect bonusLabelRect = new Rect(225, 225, 220, 50);
     GUILabel(bonusLabelRect, "+3%", headerStyle);
     
     Rect coinsLabelRect = new Rect(bonusLabelRect.xMax + 5, 230, coinsSilver.width, coinsSilver.height);
     GUIDrawTexture(coinsLabelRect, coinsSilver);
    
     renderStationOnGUI(GameObject.Find("nullStationAgfarm(Clone)"), new Vector2(startX+10,startY+75),new Vector2(75,75), false,-3);
     renderStationOnGUI(GameObject.Find("nullStationFlowers(Clone)"), new Vector2(startX+70,startY+75),new Vector2(75,75), false,-3);
     
   }
   /*Patric*/
   
    private void DrawPatrickDayDecor(){
     //картинка "полки закончились"
     int startX = 280;
     // Draws the picture at (280,175) with the exclamation icon 10 px to its right and 5 px
     // higher; April Fools and Victory Day use the same layout.
     int startY = 175;
     UITexture pic =  UILoadTexture("citysStoreIsFull");
     
     GUIDrawTexture(new Rect(startX, startY, pic.width, pic.height), pic);
     
     Texture exclamation = AllStationsInfo.exclamation;
             GUIDrawTexture(new Rect(startX + pic.width +10, startY-5, exclamation.width, exclamation.height)
               , exclamation, 0); 
   }
   
     /// <summary>
     /// Same layout as DrawPatrickDayDecor, used for id 111.
     /// </summary>
     private void DrawAprilFoolsDayDecor(){
     //картинка "полки закончились"
     int startX = 280;
     int startY = 175;
     UITexture pic =  UILoadTexture("citysStoreIsFull");
     
     GUIDrawTexture(new Rect(startX, startY, pic.width, pic.height), pic);
     
     Texture exclamation = AllStationsInfo.exclamation;
             GUIDrawTexture(new Rect(startX + pic.width+10, startY-5, exclamation.width, exclamation.height)
               , exclamation, 0); 
   }
   
   /// <summary>
   /// Picture only, used for id 93.
   /// </summary>
   private void DrawFathersDayDecor(){
     //картинка "полки закончились"
     int startX = 280;
     int startY = 175;
     UITexture pic =  UILoadTexture("citysStoreIsFull");
     
     GUIDrawTexture(new Rect(startX, startY, pic.width, pic.height), pic);
   }
   
    /// <summary>
    /// Same layout as DrawPatrickDayDecor, used for id 112.
    /// </summary>
    private void DrawVictoryDayDecor(){
     //картинка "полки закончились"
     int startX = 280;
     int startY = 175;
     UITexture pic =  UILoadTexture("citysStoreIsFull");
     
     GUIDrawTexture(new Rect(startX, startY, pic.width, pic.height), pic);
   
     Texture exclamation = AllStationsInfo.exclamation;
             GUIDrawTexture(new Rect(startX + pic.width+10, startY-5, exclamation.width, exclamation.height)
               , exclamation, 0); 
   }
   /*Independence*/
   private void DrawIndependenceDecorBonus(){
	 	// Four product icons at 60% in a 2x2 grid, without the bonus marker: entries 81 at
	 	// (275,175), 43 at (275,230), 31 at (335,230) and 11 at (335,175).
	 	int startX = 275;
        int startY = 175;
        Rect bonusRes = (Rect)AllStationsInfo.imageNameOfResourse[81];
		Rect rectDst = new Rect(startX,startY, bonusRes.width*0.6f, bonusRes.height*0.6f);
		DrawBonusResource(bonusRes, rectDst, false);     
		startY+=55;
        bonusRes = (Rect)AllStationsInfo.imageNameOfResourse[43];
		rectDst = new Rect(startX,startY, bonusRes.width*0.6f, bonusRes.height*0.6f);
 		DrawBonusResource(bonusRes, rectDst, false);   
      
        startX+=60;
        bonusRes = (Rect)AllStationsInfo.imageNameOfResourse[31];
  		rectDst = new Rect(startX,startY, bonusRes.width*0.6f, bonusRes.height*0.6f);
 		DrawBonusResource(bonusRes, rectDst, false); 
      
      	startY-=55;
      	bonusRes = (Rect)AllStationsInfo.imageNameOfResourse[11];
      	rectDst = new Rect(startX,startY, bonusRes.width*0.6f, bonusRes.height*0.6f);
 		DrawBonusResource(bonusRes, rectDst, false); 
   }
   
   
   /// <summary>
   /// Copies srcRect of the products atlas into dstRect. With drawBonusSymbol set, the marker is
   /// drawn 65 px right of and 5 px above the icon, as in the product rows of DialogInit.
   /// </summary>
   private void DrawBonusResource(Rect srcRect, Rect dstRect, bool drawBonusSymbol)
   {
   
      GraphicsDrawTexture(dstRect, PoductsTex, srcRect, 0, 0, 0, 0); 
      if(drawBonusSymbol){
      	Rect bonusResRect = new Rect(dstRect.x+65, dstRect.y-5, resBonus.width/1.2f, resBonus.height/1.2f);
        GUIDrawTexture(bonusResRect, resBonus);
      }
   }
    
    /// <summary>
    /// Handler of the lower sale button. It first refuses when the player already owns the cap: 5
    /// for ids 94-96, 103 and 105, and 3 for 101, 102 and 104. It then picks the branch for the id,
    /// which checks or spends the promo cost and runs the shared purchase steps. When no branch
    /// accepts, ShowUpsDialog(true, 10, true) is called.
    /// </summary>
    private void OnBuyForLoot(){
        // The id comes from Decorations.GetIdByIndex on the same index that SetDecorIndex used.
        uint decorId = Decorations.GetIdByIndex(index);
        if (decorId == 94 || decorId == 95 || decorId == 96)
        {
            if (GameInfo.GetDecorationCountById(decorId) >= 5)
            {
                DialogController.ShowSpecialContractInfoDialog(_("FatherDecorLimitInfo"));
                return;
            }
        }
        else if (decorId == 101 || decorId == 102 || decorId == 104)
        {
            if (GameInfo.GetDecorationCountById(decorId) >= 3)
            {
                DialogController.ShowSpecialContractInfoDialog(_("DecorLimitInfo"));
                return;
            }
        }
        else if (decorId == 103 && GameInfo.GetDecorationCountById(decorId) >= 5)
        {
            DialogController.ShowSpecialContractInfoDialog(_("DecorLimitInfo"));
            return;
        }
        else if (decorId == 105 && GameInfo.GetDecorationCountById(decorId) >= 5)
        {
            DialogController.ShowSpecialContractInfoDialog(_("DecorLimitInfo"));
            return;
        }
       
        // Shared purchase steps: promo spend, server buyDecor, local count, close, experience
        // tagged with 300 + id (405 for id 105), menu count and selection, task signal, coin
        // animation from screen centre, and a delayed select message to the TaskController object.
        if(decorId == 105 && PromoActions.CanBuyThanksgivingDaySaleFirstDecor()){
            PromoActions.BuyThanksgivingDaySaleFirstDecor();
            DataServerCS.buyDecor(decorId);
            Decorations.counts[index]++;
            Deactivate();
            Core.addExp(Decorations.exp[index], 300 + (int)decorId);
            MenuPanel.Instance.updateDecorCount();
            MenuPanel.Instance.SelectDecor(index);
            TaskSignalReceiver.OnDecorationBought(index);
            // анимашка падения монетки в кошелек
            CollectionController.TryGetItem(this, new Vector2(Screen.width / 2, Screen.height / 2), 60);
            GameObject.Find("TaskController").SendMessage("OnSelectDecorWithDelay", index);
            
        }
        else if(decorId == 108 && PromoActions.CanBuyValentineDecor() ){
            PromoActions.BuyValentineDecor();
            DataServerCS.buyDecor(decorId);
            Decorations.counts[index]++;
            Deactivate();
            Core.addExp(Decorations.exp[index], 300 + (int)decorId);
            MenuPanel.Instance.updateDecorCount();
            MenuPanel.Instance.SelectDecor(index);
            TaskSignalReceiver.OnDecorationBought(index);
            // анимашка падения монетки в кошелек
            CollectionController.TryGetItem(this, new Vector2(Screen.width / 2, Screen.height / 2), 60);
            GameObject.Find("TaskController").SendMessage("OnSelectDecorWithDelay", index);
        }
        else if(decorId == 109 && PromoActions.CanBuyFirstSprigDayDecor() ){
            PromoActions.BuyFirstSpringDayDecor();
            DataServerCS.buyDecor(decorId);
            Decorations.counts[index]++;
            Deactivate();
            Core.addExp(Decorations.exp[index], 300 + (int)decorId);
            MenuPanel.Instance.updateDecorCount();
            MenuPanel.Instance.SelectDecor(index);
            TaskSignalReceiver.OnDecorationBought(index);
            // анимашка падения монетки в кошелек
            CollectionController.TryGetItem(this, new Vector2(Screen.width / 2, Screen.height / 2), 60);
            GameObject.Find("TaskController").SendMessage("OnSelectDecorWithDelay", index);
        }
        else if(decorId == 110 && PromoActions.CanBuyPatrickDayDecor() ){
            PromoActions.BuyPatrickDayDecor();
            DataServerCS.buyDecor(decorId);
            Decorations.counts[index]++;
            Deactivate();
            Core.addExp(Decorations.exp[index], 300 + (int)decorId);
            MenuPanel.Instance.updateDecorCount();
            MenuPanel.Instance.SelectDecor(index);
            TaskSignalReceiver.OnDecorationBought(index);
            // анимашка падения монетки в кошелек
            CollectionController.TryGetItem(this, new Vector2(Screen.width / 2, Screen.height / 2), 60);
            GameObject.Find("TaskController").SendMessage("OnSelectDecorWithDelay", index);
        }
             else if(decorId == 111 && PromoActions.CanBuyAprilFoolsDayDecor()){
            PromoActions.BuyAprilFoolsDayDecor();
            DataServerCS.buyDecor(decorId);
            Decorations.counts[index]++;
            Deactivate();
            Core.addExp(Decorations.exp[index], 300 + (int)decorId);
            MenuPanel.Instance.updateDecorCount();
            MenuPanel.Instance.SelectDecor(index);
            TaskSignalReceiver.OnDecorationBought(index);
            // анимашка падения монетки в кошелек
            CollectionController.TryGetItem(this, new Vector2(Screen.width / 2, Screen.height / 2), 60);
        }
   else if ((decorId == 101 && PromoActions.CanBuyFirstDecor()) || (decorId == 102 && PromoActions.CanBuySecondDecor()))
   {
       // Ids 101 and 102 share one branch; only the promo purchase call differs.
       if (decorId == 101)
       {
           PromoActions.BuyFirstDecor();
       }
       if (decorId == 102)
       {
           PromoActions.BuySecondDecor();
       }
      
           DataServerCS.buyDecor(decorId);
            Decorations.counts[index]++;
            Deactivate();
            Core.addExp(Decorations.exp[index], 300 + (int)decorId);
            MenuPanel.Instance.updateDecorCount();
            MenuPanel.Instance.SelectDecor(index);
            TaskSignalReceiver.OnDecorationBought(index);
            // анимашка падения монетки в кошелек
            CollectionController.TryGetItem(this, new Vector2(Screen.width / 2, Screen.height / 2), 60);
            GameObject.Find("TaskController").SendMessage("OnSelectDecorWithDelay", index);
        }
        
        else if (decorId == 106) {
            // For 106 the loot is taken directly with addAdditionalLoot(-50, "loot1"). When that
            // returns false, nothing else happens and no dialog is shown.
            if(Core.addAdditionalLoot(-50, "loot1")){
                DataServerCS.buyDecor(decorId);
                Decorations.counts[index]++;
                Deactivate();
                Core.addExp(Decorations.exp[index], 300 + (int)decorId);
                MenuPanel.Instance.updateDecorCount();
                MenuPanel.Instance.SelectDecor(index);
                TaskSignalReceiver.OnDecorationBought(index);
                // анимашка падения монетки в кошелек
                CollectionController.TryGetItem(this, new Vector2(Screen.width / 2, Screen.height / 2), 60);
                GameObject.Find("TaskController").SendMessage("OnSelectDecorWithDelay", index);
            }

        }
        else if (decorId == 107) {
            // Same as 106, with 30 loot.
            if(Core.addAdditionalLoot(-30, "loot1")){
                DataServerCS.buyDecor(decorId);
                Decorations.counts[index]++;
                Deactivate();
                Core.addExp(Decorations.exp[index], 300 + (int)decorId);
                MenuPanel.Instance.updateDecorCount();
                MenuPanel.Instance.SelectDecor(index);
                TaskSignalReceiver.OnDecorationBought(index);
                // анимашка падения монетки в кошелек
                CollectionController.TryGetItem(this, new Vector2(Screen.width / 2, Screen.height / 2), 60);
                GameObject.Find("TaskController").SendMessage("OnSelectDecorWithDelay", index);
            }

        }
    else if (decorId == 112 && PromoActions.CanBuyVictoryDayDecor()) {
       
            PromoActions.BuyVictoryDayDecor();    
            DataServerCS.buyDecor(decorId);
            Decorations.counts[index]++;
            Deactivate();
            Core.addExp(Decorations.exp[index], 300 + (int)decorId);
            MenuPanel.Instance.updateDecorCount();
            MenuPanel.Instance.SelectDecor(index);
            TaskSignalReceiver.OnDecorationBought(index);
            // анимашка падения монетки в кошелек
            CollectionController.TryGetItem(this, new Vector2(Screen.width / 2, Screen.height / 2), 60);          
        }
        
    else if (decorId == 93 && PromoActions.CanBuyLootDecor(50, 0, 0)) {
       
            // Ids 93 and 94 both check and spend with the arguments (50, 0, 0).
            PromoActions.BuyLootDecor(50, 0, 0);    
            DataServerCS.buyDecor(decorId);
            Decorations.counts[index]++;
            Deactivate();
            Core.addExp(Decorations.exp[index], 300 + (int)decorId);
            MenuPanel.Instance.updateDecorCount();
            MenuPanel.Instance.SelectDecor(index);
            TaskSignalReceiver.OnDecorationBought(index);
            // анимашка падения монетки в кошелек
            CollectionController.TryGetItem(this, new Vector2(Screen.width / 2, Screen.height / 2), 60);          
        }
      else if (decorId == 94 && PromoActions.CanBuyLootDecor(50, 0, 0)) {
            PromoActions.BuyLootDecor(50, 0, 0);    
            DataServerCS.buyDecor(decorId);
            Decorations.counts[index]++;
            Deactivate();
            Core.addExp(Decorations.exp[index], 300 + (int)decorId);
            MenuPanel.Instance.updateDecorCount();
            MenuPanel.Instance.SelectDecor(index);
            TaskSignalReceiver.OnDecorationBought(index);
            // анимашка падения монетки в кошелек
            CollectionController.TryGetItem(this, new Vector2(Screen.width / 2, Screen.height / 2), 60); 
      }
   else if (decorId == 103 || decorId == 104)
   {
       // One combined check for 103 and 104: either promo condition lets either id through. 103
       // then spends via BuyRedsDecor, and 104 via addAdditionalLoot(-50, "loot3").
       if (PromoActions.CanBuyRedsDecor() || PromoActions.CanBuyPumpkinDecor())
       {
           if (decorId == 103)
           {
               PromoActions.BuyRedsDecor();
           }
           if (decorId == 104)
           {
               Core.addAdditionalLoot(-50, "loot3");
           }
           DataServerCS.buyDecor(decorId);
           Decorations.counts[index]++;
           Deactivate();
           Core.addExp(Decorations.exp[index], 300 + (int)decorId);
           MenuPanel.Instance.updateDecorCount();
           MenuPanel.Instance.SelectDecor(index);
           TaskSignalReceiver.OnDecorationBought(index);
           // анимашка падения монетки в кошелек
           CollectionController.TryGetItem(this, new Vector2(Screen.width / 2, Screen.height / 2), 60);
           GameObject.Find("TaskController").SendMessage("OnSelectDecorWithDelay", index);
       }
       else
       {
           DialogController.ShowUpsDialog(true, 10, true);
       }
   }
        else {
            // Reached by ids with no loot branch and by ids whose promo check failed in the
            // conditions above.
            DialogController.ShowUpsDialog(true, 10, true);
        }
   
   }

	
   /// <summary>
   /// With two choices, OK only closes, because buying goes through the two sale buttons; otherwise
   /// OK is the buy action.
   /// </summary>
   public override void OnOkBtnClicked()
    {
        SoundManagerController.PlaySound(SoundType.onClick);
        if (!hasTwoChoices)
        {
            OnBuyDecoration();
        }else{
            Deactivate();
        }
    }

    /// <summary>
    /// Handles buy, unlock and show modes. In buy mode a positive votes entry means the decor is
    /// priced in gold, otherwise in silver from costs, and the player's balance in that currency is
    /// compared with the price.
    /// </summary>
    public void OnBuyDecoration()
    {
        if(!unlocking && !showing) {
            int price = (Decorations.votes[index] > 0) ? Decorations.votes[index] : Decorations.costs[index];
            long pay = (long)((Decorations.votes[index] > 0) ? Core.getGold() : Core.getMoney());
            uint decorId = Decorations.GetIdByIndex(index);
            // Ownership caps: 5 for ids 93-96 and 103, and 3 for 101, 102 and 104. A capped decor
            // shows an info dialog and nothing is charged.
            if (decorId == 93 || decorId == 94 || decorId == 95 || decorId == 96)
            {
                if (GameInfo.GetDecorationCountById(decorId) >= 5)
                {
                    DialogController.ShowSpecialContractInfoDialog(_("FatherDecorLimitInfo"));
                    return;
                }
            }
            else if (decorId == 101 || decorId == 102 || decorId == 104)
            {
                if (GameInfo.GetDecorationCountById(decorId) >= 3)
                {
                    DialogController.ShowSpecialContractInfoDialog(_("DecorLimitInfo"));
                    return;
                }
            }
            else if (decorId == 103 && GameInfo.GetDecorationCountById(decorId) >= 5)
            {
                DialogController.ShowSpecialContractInfoDialog(_("DecorLimitInfo"));
                return;
            }

            // The charge comes after buyDecor and the count increment and is tagged with 300 + id;
            // e.g. buying id 60 passes 360.
            if (price <= pay) {
                // успешная покупка в обход диалога спендинга
                DataServerCS.buyDecor(decorId);
                Decorations.counts[index]++;
                if (Decorations.votes[index] > 0) {
                        Core.addGold(-price, 300 + (int) decorId);
                } else {
                        Core.addMoney(-price, 300 + (int) decorId);
                }
                Deactivate();
                Core.addExp(Decorations.exp[index], 300 + (int)decorId);
                MenuPanel.Instance.updateDecorCount();
                MenuPanel.Instance.SelectDecor(index);
                TaskSignalReceiver.OnDecorationBought(index);
                // анимашка падения монетки в кошелек
                CollectionController.TryGetItem(this, new Vector2(Screen.width / 2, Screen.height / 2), 60);
            } else {
                // Shortfall example: a price of 120 against 100 gold calls ShowUpsDialog(true,
                // 20).
                DialogController.ShowUpsDialog(Decorations.votes[index] > 0, price - pay);
            }
        } else if (unlocking){
            // The unlock is charged in gold. The server unlock, the menu refresh and the close run
            // only when addGold reports success.
            int price = Decorations.unlocks[index];
            uint decorId = Decorations.GetIdByIndex(index);
            if (Core.addGold(-price, 300 + (int)decorId)) {
                DataServerCS.unlock(decorId);
                MenuPanel.Instance.checkUnlockedDecors();
                Deactivate();
            }
        } else if (showing){
            // Show mode has nothing to buy, so the button just closes the dialog.
            Deactivate();
        }
    }

    /// <summary>
    /// Must be called before the mode setters and drawing. It fills title, id, name, price and
    /// texts from the Decorations arrays for _index, and sets hasTwoChoices when a sale task for
    /// this id is active.
    /// </summary>
    public void SetDecorIndex(int _index)
    {
        title = _("buyFancy");
        index = _index;
        mDecorId = Decorations.ids[index];
        mDecorName = Decorations.titles[index];
        // Gold prices are scaled by Core.deflatio and truncated, e.g. votes 20 with deflatio 1.5
        // shows 30; silver prices are shown as stored.
        mCoinsValue = (Decorations.votes[index] > 0) ? (int)(Decorations.votes[index] * Core.deflatio) : Decorations.costs[index];
        mCoinsPic = (Decorations.votes[index] > 0) ? UIDialog.coinsGold : UIDialog.coinsSilver;

        // Each sale enables the two-button layout for one id, or for both 101 and 102 in the
        // grandparents sale; no check here clears the flag.
        if (mDecorId == 94 && TaskController.CheckTaskName("NewIndependentDaySale"))
        {
            hasTwoChoices = true;
        }
        if (mDecorId == 96 && TaskController.CheckTaskName("HotDogSale"))
        {
            hasTwoChoices = true;
        }
        
        if (TaskController.CheckTaskName("NewGrandparentsSale")){
            if(mDecorId==101 || mDecorId==102){
                hasTwoChoices = true;
            }
        }
        if(TaskController.CheckTaskName("NewRedsDaySale") && mDecorId==103){
            hasTwoChoices = true;
        }
         if(TaskController.CheckTaskName("HalloweenDaySale") && mDecorId==104){
            hasTwoChoices = true;
        }
        if(TaskController.CheckTaskName("ThanksgivingDaySale_Old") && mDecorId==105){
            hasTwoChoices = true;
        }
        if(TaskController.CheckTaskName("old_NewYearSale") && mDecorId==106){
            hasTwoChoices = true;                
        }
        if(TaskController.CheckTaskName("old_GroundhogDaySale") && mDecorId==107){
            hasTwoChoices = true;                
        }
        if(TaskController.CheckTaskName("ValentineMoveDaySale") && mDecorId==108){
            hasTwoChoices = true;                
        }
        if(TaskController.CheckTaskName("VictoryDaySale1") && mDecorId==112){
            hasTwoChoices = true;                
        }
        if(TaskController.CheckTaskName("FirstSpringDaySale") && mDecorId==109){
            hasTwoChoices = true;                
        }
        if(TaskController.CheckTaskName("PatrickDaySale") && mDecorId==110){
            hasTwoChoices = true;                
        }
        if(TaskController.CheckTaskName("AprilFoolsDaySale") && mDecorId==111){
            hasTwoChoices = true;                
        }
        if(TaskController.CheckTaskName("NewFathersDaySale") && mDecorId==93){
            hasTwoChoices = true;
        }
        
        // Order matters: ids 93-96 are handled before the max_nadezn test, so they never take the
        // experience branch, even when max_nadezn is 0.
        if (mDecorId == 96) {
            infoText = _("decorTotalFoodInfo");
            mCoinsBonusCount = "+3%";
        } else if (mDecorId == 93 || mDecorId == 94) {
            infoText = _("decorTotalGoldInfo");
            mCoinsBonusCount = "+2%";
        } else if (mDecorId == 95) {
            infoText = _("decorGoldInfo");
            mCoinsBonusCount = "+2%";
        } else if (Decorations.max_nadezn[index] == 0) {
            // Experience-only decors set no mCoinsBonusCount, so DialogInit draws no bonus icons
            // for them.
            mBonusCount = _("experience") + ": +" + Decorations.exp[index];
            infoText = _("decorSilverInfo");
        } else if (mDecorId == 103) {
            infoText = _("decorGoldInfo");
            // показываем снижение шанса набега бандитов
            mBonusCount = string.Empty;
            mCoinsBonusCount = "-10%";
            // 0-index <=> 1-prodKind
            DecorSmallBonusPicSrcRect =(Rect)AllStationsInfo.imageNameOfResourse[Decorations.max_nadezn[index] - 1];
        } else {
            infoText = _("decorGoldInfo");
            // Both labels show the same percent, e.g. a bonus of 5 gives +5%. The icon rectangle
            // is entry max_nadezn - 1, so max_nadezn 3 picks entry 2.
            mBonusCount = "+" + Decorations.bonuses[index] + "%";
            mCoinsBonusCount = "+" + Decorations.bonuses[index] + "%";
            // 0-index <=> 1-prodKind
            DecorSmallBonusPicSrcRect = (Rect)AllStationsInfo.imageNameOfResourse[Decorations.max_nadezn[index] - 1];
        }
        // The picture path is built from the id, e.g. GUI/buttons/menu/decors/decor_105.
        DecorPic = UILoadTexture("GUI/buttons/menu/decors/decor_" + mDecorId);
      
       if(DecorPic == null){
              Debug.Log("jsbgkljbs");
       }
    }

    /// <summary>
    /// Call after SetDecorIndex, since it reads mDecorId and index. The 320 height reaches Start's
    /// sizing only if this runs before Start, while the draw methods read dlgHeight on every pass.
    /// </summary>
    public void SetShowMode() {
        showing = true;
        isNO = false;
        infoText = _("decorShowInfo");
        if (mDecorId == 96) {
            infoText = _("decorTotalFoodInfoShow");
        }
        else if (mDecorId == 93 || mDecorId == 94) {
            infoText = _("decorTotalGoldInfoShow");
        }
        dlgHeight = 320;
        title = Decorations.titles[index];
    }

    /// <summary>
    /// Call after SetDecorIndex: it replaces the shown price with the unlock cost in gold, and
    /// OnBuyDecoration then charges Decorations.unlocks for this index.
    /// </summary>
    public void SetUnlockMode()
    {
        unlocking = true;
        title = _("unlockFancy");
        mCoinsValue = Decorations.unlocks[index];
        mCoinsPic = UIDialog.coinsGold;
    }

    /// <summary>
    /// Reports the decor index to task tracking each time the dialog opens, after the base
    /// activation.
    /// </summary>
    public override void Activate()
    {
        base.Activate();
        TaskSignalReceiver.OnBuyDecorationDialog(index);
    }
}
