/*
 * Draws the bodies of seasonal sale pages inside the task dialog. Each page follows the same
 * layout: a character portrait on the left, a titled back panel, a row saying what the player must
 * do, a reward row with a clickable decoration, and exchange rows that show collected loot counts
 * against a currency price. Clicks are handled by delegates passed to GUIButton. Some pages only
 * open the hammer dialog from these buttons, and the artists page does the exchange itself. The
 * pages share two pieces of state: portrait textures cached in GirlValentine or GirlMap, loaded
 * only while those fields are null, and the rects in loot_1_label and loot_2_label, which DrawLoot
 * returns and the exchange handlers redraw into.
 */
using UnityEngine;
using System;

public partial class UITaskDialog : UIDialog
{
    #region Draw functions
    /// <summary>
    /// Draws the page with a leprechaun hint button, decoration id 110, and an exchange priced in
    /// ActionLoot_2 tokens counted under the "loot2" key.
    /// </summary>
    private void DrawPatrickDaySale()
    {
        // startY begins at 175 and drops by 150 below, so every row is laid out from 25. For
        // example, the "need" panel lands at y 25 + 155 - 55 = 125.
        float startY = 175f;
        // The portrait is loaded only while the field is null, so later draws reuse the cached
        // texture rather than calling Core.loadTexture again.
        if (GirlValentine == null)
            GirlValentine = Core.loadTexture("GUI/task/ActPatrickDay/Girl_SaintPatrick");
                
        // This runs before any DrawLoot call on the page.
        TryLoadAddLootTextures();
        
        GUIDrawTexture(new Rect(-55, 28, 216, 540), GirlValentine);
        DrawBackPanel(new Rect(panelStartX, 60, panelWidth, 455));
        GUILabel(new Rect(panelStartX, 50, panelWidth, 105), DialogBase._("PatrickDaySale"));

        startY -= 150;

        //need:

        DrawBackPanel(new Rect(panelStartX, startY + 155 - 55 ,panelWidth, 130));
        GUILabel(new Rect(panelStartX, startY + 185 - 40, 380, 40), DialogBase._("PatrickDaySale_need"));
        // The button closes this dialog first. It then finds the scene object named "Leprechaun",
        // points the task camera at it, and places an arrow on it with a localized caption.
        // GameObject.Find returns null when no active object has that name.
        this.GUIButton (new Rect (panelStartX + 60 + 250 + 70, startY + 185 - 40, 170, 50),
                        UIDialog.btnGold1, DialogBase._ ("getItDone"), 
                        delegate
                        {
                            Deactivate ();
                            GameObject leprechaun = GameObject.Find ("Leprechaun");
                            TaskCamera.MoveToGameObject (leprechaun);
                            ArrowController.MoveArrowOnObject ("Leprechaun", DialogBase._ ("LeprechaunArrow"),
                                new Vector3 (0.6f, 0.6f, 0.6f), new Vector3 (0.1f, 0.1f, 0.1f));

                        }).animationTargetScale = new Vector3(1.1f, 1.1f, 1.1f);

        GUILabel(new Rect(panelStartX, startY + 295, 405, 40), DialogBase._("PatrickDaySale_reward"));

        DrawBackPanel(new Rect(panelStartX, startY + 240, panelWidth, 150));
        // The decoration is drawn with a zero-size rect at the same origin as the 90x90 button
        // below. That button has no caption, so a click on the decoration picture lands on it.
        DrawDecoration(new Rect(panelStartX + panelWidth*0.8f-10, startY + 265, 0, 0), Decorations.GetIndexById (110), 0.5f, 0.5f, false, 0.7f, 0.7f);
        // The click handler plays the click sound and runs OnOkBtnClicked before buying the
        // decoration. It looks up decoration id 110 again through GetIndexById when the click
        // happens.
        GUIButton(new Rect(panelStartX + panelWidth*0.8f-10, startY + 265, 90, 90), string.Empty, delegate {
            SoundManagerController.PlaySound(SoundType.onClick);
            OnOkBtnClicked ();
            Decorations.Buy(Decorations.GetIndexById (110));
        });

        // The third argument is the loot count shown beside the decoration, here 100 ActionLoot_2
        // tokens.
        DrawLoot(panelStartX + panelWidth*0.8f+30, startY + 225, 100, ActionLoot_2, 0.4f);

        // The count is read from Core each time the page is drawn, so the label always shows the
        // current stored "loot2" value.
        int loot2 = Core.getAdditionalLoot ("loot2");
        GUILabel(new Rect(panelStartX + 125, startY + 400, 100, 40), DialogBase._("NewYearSale_got"));
        // The rect returned here is kept in loot_2_label, so exchange handlers can redraw the
        // count into the same spot.
        loot_2_label = DrawLoot(panelStartX + 125 + 150, startY + 275, loot2, ActionLoot_2, 0.4f);
        // This row shows the price: 10 tokens "=" the gold figure, which is Core.deflatio
        // truncated to an int.
        DrawLoot(panelStartX + 60 + 100, startY + 285 + 30, 10, ActionLoot_2, 0.4f);
        GUILabel(new Rect(panelStartX + 60 + 150, startY + 410 + 30, 100, 40), "=");
        GUILabel(new Rect(panelStartX + 60 + 170 + 40, startY + 410 + 30, 100, 40), ((int)(1.0 * Core.deflatio)).ToString());
        GUIDrawTexture(new Rect(panelStartX + 60 + 250 + 20, startY + 410 + 30, coinsGold.width, coinsGold.height), coinsGold);

        // This exchange button does not spend loot itself. It closes this dialog and opens the
        // hammer dialog.
        this.GUIButton (new Rect (panelStartX + 60 + 250 + 70, startY + 410 + 30, 170, 50),
            UIDialog.btnGold1, DialogBase._ ("changeBtn"), 
            delegate {
                this.Deactivate ();
                DialogController.ShowHammerDialog ();
                })
            .animationTargetScale = new Vector3 (1.1f, 1.1f, 1.1f);
    }
    
    /// <summary>
    /// Has the same layout as the St. Patrick page. The differences are the April portrait, a need
    /// button that opens the hammer dialog, decoration id 111, and ActionLoot tokens counted under
    /// "loot1".
    /// </summary>
    private void DrawAprilFoolsDaySale()
    {
        float startY = 175f;
        if (GirlValentine == null)
            GirlValentine = Core.loadTexture("GUI/task/ActFooldDay/Girl_April");
                
        TryLoadAddLootTextures();
        
        GUIDrawTexture(new Rect(-55, 28, 216, 540), GirlValentine);
        DrawBackPanel(new Rect(panelStartX, 60, panelWidth, 455));
        GUILabel(new Rect(panelStartX, 50, panelWidth, 105), DialogBase._("AprilFoolsDaySale"));

        startY -= 150;

        //need:

        DrawBackPanel(new Rect(panelStartX, startY + 155 - 55 ,panelWidth, 130));
        GUILabel(new Rect(panelStartX, startY + 185 - 40, 380, 40), DialogBase._("AprilFoolsDaySale_need"));
        // The "buy" button closes this dialog and opens the hammer dialog.
        this.GUIButton (new Rect (panelStartX + 60 + 250 + 70, startY + 185 - 40, 170, 50),
                        UIDialog.btnGold1, DialogBase._ ("buy"), 
                        delegate
                        {
                            Deactivate ();
                            DialogController.ShowHammerDialog ();

                        }).animationTargetScale = new Vector3(1.1f, 1.1f, 1.1f);

        GUILabel(new Rect(panelStartX, startY + 295, 405, 40), DialogBase._("AprilFoolsDaySale_reward"));

        DrawBackPanel(new Rect(panelStartX, startY + 240, panelWidth, 150));
        DrawDecoration(new Rect(panelStartX + panelWidth*0.8f-10, startY + 265, 0, 0), Decorations.GetIndexById (111), 0.5f, 0.5f, false, 0.7f, 0.7f);
        GUIButton(new Rect(panelStartX + panelWidth*0.8f-10, startY + 265, 90, 90), string.Empty, delegate {
            SoundManagerController.PlaySound(SoundType.onClick);
            OnOkBtnClicked ();

                    // The decorations menu is switched to unless it is already in the Decorations
                    // state and showing. This keeps an open decorations menu from being
                    // reactivated.
                    if (MenuPanel.curState != menuStates.Decorations || !MenuPanel.IsShowing())
                        MenuPanel.Instance.ActivateState("menuDecorsBtn");

            // Buy runs after the menu switch.
            Decorations.Buy(Decorations.GetIndexById (111));
        });

        // The reward row shows 100 ActionLoot tokens next to the decoration.
        DrawLoot(panelStartX + panelWidth*0.8f+30, startY + 225, 100, ActionLoot, 0.4f);

        int loot1 = Core.getAdditionalLoot ("loot1");
        GUILabel(new Rect(panelStartX + 125, startY + 400, 100, 40), DialogBase._("NewYearSale_got"));
        // The current "loot1" count is drawn and its rect kept in loot_1_label.
        loot_1_label = DrawLoot(panelStartX + 125 + 150, startY + 275, loot1, ActionLoot, 0.4f);
        DrawLoot(panelStartX + 60 + 100, startY + 285 + 30, 10, ActionLoot, 0.4f);
        GUILabel(new Rect(panelStartX + 60 + 150, startY + 410 + 30, 100, 40), "=");
        GUILabel(new Rect(panelStartX + 60 + 170 + 40, startY + 410 + 30, 100, 40), ((int)(1.0 * Core.deflatio)).ToString());
        GUIDrawTexture(new Rect(panelStartX + 60 + 250 + 20, startY + 410 + 30, coinsGold.width, coinsGold.height), coinsGold);

        // Like the other holiday pages, this button only routes to the hammer dialog.
        this.GUIButton (new Rect (panelStartX + 60 + 250 + 70, startY + 410 + 30, 170, 50),
            UIDialog.btnGold1, DialogBase._ ("changeBtn"), 
            delegate {
                this.Deactivate ();
                
                DialogController.ShowHammerDialog();
            })
            .animationTargetScale = new Vector3 (1.1f, 1.1f, 1.1f);
    }

    /// <summary>
    /// Uses the same layout with decoration id 112 and ActionLoot tokens. The need row here has no
    /// button, only a text label.
    /// </summary>
    private void DrawVictoryDaySale()
    {
        float startY = 175f;
        if (GirlValentine == null)
            GirlValentine = Core.loadTexture("GUI/task/ActVictoryDay/partygirl_9");
                
        TryLoadAddLootTextures();
        
        // Unlike the fixed 216x540 portrait rect on other pages, this one is scaled to 90% of the
        // texture's own size.
        GUIDrawTexture(new Rect(-55, 37, GirlValentine.width*0.9f, GirlValentine.height*0.9f), GirlValentine);
        DrawBackPanel(new Rect(panelStartX, 60, panelWidth, 455));
        GUILabel(new Rect(panelStartX, 50, panelWidth, 105), DialogBase._("VictoryDaySale"));

        startY -= 150;

        //need:

        DrawBackPanel(new Rect(panelStartX, startY + 155 - 35,panelWidth, 110));
        GUILabel(new Rect(panelStartX, startY + 185 - 30, panelWidth, 40), DialogBase._("VictoryDaySale_need"));

        GUILabel(new Rect(panelStartX, startY + 295, 405, 40), DialogBase._("VictoryDaySale_reward"));

        DrawBackPanel(new Rect(panelStartX, startY + 240, panelWidth, 150));
        // The decoration here is drawn at 0.8 scale, against 0.7 on the St. Patrick and April
        // pages.
        DrawDecoration(new Rect(panelStartX + panelWidth*0.8f-10, startY + 265, 0, 0), Decorations.GetIndexById (112), 0.5f, 0.5f, false, 0.8f, 0.8f);
        GUIButton(new Rect(panelStartX + panelWidth*0.8f-10, startY + 265, 90, 90), string.Empty, delegate {
            SoundManagerController.PlaySound(SoundType.onClick);
            OnOkBtnClicked ();

            Decorations.Buy (Decorations.GetIndexById (112));
        });

        // The reward row shows 100 ActionLoot tokens.
        DrawLoot(panelStartX + panelWidth*0.8f+30, startY + 225, 100, ActionLoot, 0.4f);

        int loot1 = Core.getAdditionalLoot ("loot1");
        GUILabel(new Rect(panelStartX + 125, startY + 400, 100, 40), DialogBase._("NewYearSale_got"));
        // The rect for the live "loot1" count is stored for later redraws.
        loot_1_label = DrawLoot(panelStartX + 125 + 150, startY + 275, loot1, ActionLoot, 0.4f);
        DrawLoot(panelStartX + 60 + 100, startY + 285 + 30, 10, ActionLoot, 0.4f);
        GUILabel(new Rect(panelStartX + 60 + 150, startY + 410 + 30, 100, 40), "=");
        GUILabel(new Rect(panelStartX + 60 + 170 + 40, startY + 410 + 30, 100, 40), ((int)(1.0 * Core.deflatio)).ToString());
        GUIDrawTexture(new Rect(panelStartX + 60 + 250 + 20, startY + 410 + 30, coinsGold.width, coinsGold.height), coinsGold);

        // This button closes the dialog and opens the hammer dialog; no loot is spent here.
        this.GUIButton(new Rect (panelStartX + 60 + 250 + 70, startY + 410 + 30, 170, 50),
            UIDialog.btnGold1, DialogBase._ ("changeBtn"), 
            delegate {
                this.Deactivate ();

                DialogController.ShowHammerDialog();
            })
            .animationTargetScale = new Vector3 (1.1f, 1.1f, 1.1f);
    }

    /// <summary>
    /// Draws a page that uses both token kinds: ActionLoot under "loot1" and ActionLoot_2 under
    /// "loot2". The decoration is id 108, and the price row needs 10 of each.
    /// </summary>
    private void DrawValentineMoveSale()
    {
        float startY = 175f;
        // The chibi icon is held in a local variable and loaded through Core.loadTexture on every
        // call to this method.
        Texture Chibi_valentain = Core.loadTexture("GUI/task/ActValentinesDay/Chibi_valentain");
        if (GirlValentine == null)
            GirlValentine = Core.loadTexture("GUI/task/ActValentinesDay/Girl_Valentain");
                
        TryLoadAddLootTextures();
        
        GUIDrawTexture(new Rect(-55, 28, 216, 540), GirlValentine);
        DrawBackPanel(new Rect(panelStartX, 60, panelWidth, 455));
        GUILabel(new Rect(panelStartX, 50, panelWidth, 105), DialogBase._("ValentineMoveDaySale"));

        startY -= 150;

        //need:

        DrawBackPanel(new Rect(panelStartX, startY + 155 - 30,panelWidth, 100));
        // A half-size panel texture sits behind the chibi icon, which is drawn at a fixed 80x85
        // just inside it.
        GUIDrawTexture(new Rect(panelStartX + 10, startY + 155 - 30,panel.width * 0.5f,panel.height * 0.5f), panel);
        GUIDrawTexture(new Rect(panelStartX + 20f, startY + 160 - 30,80,85), Chibi_valentain);

        GUILabel(new Rect(panelStartX + panelWidth * 0.2f +15, startY + 185 - 30, 380, 40), DialogBase._("ValentineMoveDaySale_need"));

        GUILabel(new Rect(panelStartX, startY + 295, 405, 40), DialogBase._("ValentineMoveDaySale_reward"));

        DrawBackPanel(new Rect(panelStartX, startY + 240, panelWidth, 150));
        DrawDecoration(new Rect(panelStartX + panelWidth*0.8f-10, startY + 265, 0, 0), Decorations.GetIndexById (108), 0.5f, 0.5f, false, 0.9f, 0.9f);
        // Unlike the first three pages, this handler buys the decoration without calling
        // OnOkBtnClicked.
        GUIButton(new Rect(panelStartX + panelWidth*0.8f-10, startY + 265, 90, 90), string.Empty, delegate {
            SoundManagerController.PlaySound(SoundType.onClick);

            Decorations.Buy(Decorations.GetIndexById (108));
        });

        // Two reward counts of 30 each are drawn side by side, one per token kind, 70 pixels
        // apart.
        DrawLoot(panelStartX + panelWidth*0.8f- 15, startY + 225, 30, ActionLoot, 0.5f);
        DrawLoot(panelStartX + panelWidth*0.8f+55, startY + 225, 30, ActionLoot_2, 0.5f);
        
        int loot1 = Core.getAdditionalLoot ("loot1");
        int loot2 = Core.getAdditionalLoot ("loot2");
        // Both current counts are drawn at 0.75 scale, 100 pixels apart. Their rects go into
        // loot_1_label and loot_2_label.
        loot_1_label = DrawLoot(panelStartX + 120 + 90, startY + 275, loot1, ActionLoot, 0.75f);
        GUILabel(new Rect(panelStartX + 80, startY + 400, 100, 40), DialogBase._("NewYearSale_got"));
        loot_2_label = DrawLoot(panelStartX + 120 + 100 + 90, startY + 275, loot2, ActionLoot_2, 0.75f);
        // The price row shows 10 ActionLoot plus 10 ActionLoot_2 "=" the gold figure.
        DrawLoot(panelStartX + 60, startY + 285 + 30, 10, ActionLoot, 0.75f);
        DrawLoot(panelStartX + 60 + 100, startY + 285 + 30, 10, ActionLoot_2, 0.75f);     
        GUILabel(new Rect(panelStartX + 60 + 150, startY + 410 + 30, 100, 40), "=");
        GUILabel(new Rect(panelStartX + 60 + 170 + 40, startY + 410 + 30, 100, 40), ((int)(1.0 * Core.deflatio)).ToString());
        GUIDrawTexture(new Rect(panelStartX + 60 + 250 + 20, startY + 410 + 30, coinsGold.width, coinsGold.height), coinsGold);

        // This button defers the exchange to the hammer dialog.
        this.GUIButton (new Rect (panelStartX + 60 + 250 + 70, startY + 410 + 30, 170, 50),
            UIDialog.btnGold1, DialogBase._ ("changeBtn"), 
            delegate {
                this.Deactivate ();

                DialogController.ShowHammerDialog();
            })
            .animationTargetScale = new Vector3 (1.1f, 1.1f, 1.1f);
    }

    /// <summary>
    /// Draws a page whose two buttons do the trade themselves. One spends 1 "loot1" and 2 "loot2"
    /// for silver. The other spends 10 of each for 1 gold. Both then redraw the counts into the
    /// stored label rects.
    /// </summary>
    private void DrawArtistsMoveSale()
    {
        float startY = 175f;
        // The sun icon is loaded on every call and not cached.
        Texture Sun = Core.loadTexture("GUI/buttons/sun");
        // This page caches its portrait in GirlMap, not GirlValentine.
        if (GirlMap == null)
            GirlMap = Core.loadTexture("GUI/task/Kolyada/Girl_Kolyada");
                
        TryLoadAddLootTextures();
        
        GUIDrawTexture(new Rect(-60, 35, 216, 540), GirlMap);
        DrawBackPanel(new Rect(panelStartX, 60, panelWidth, 455));
        GUILabel(new Rect(panelStartX, 85, panelWidth, 105), DialogBase._("ArtistsMoveDaySale"));

        startY -= 150;

        //need:

        DrawBackPanel(new Rect(panelStartX, startY + 200 - 30, panelWidth, 100));
        GUIDrawTexture(new Rect(panelStartX + 10, startY + 200 - 30, panel.width * 0.5f, panel.height * 0.5f), panel);
        GUIDrawTexture(new Rect(panelStartX + 20, startY + 205 - 30, 80, 85), Sun);

        GUILabel(new Rect(panelStartX + panelWidth * 0.2f + 15, startY + 230 - 30, 380, 40), DialogBase._("ArtistsMoveDaySale_reward"));

        int loot1 = Core.getAdditionalLoot ("loot1");
        int loot2 = Core.getAdditionalLoot ("loot2");

        // The current counts are drawn with the artist-specific loot drawers instead of DrawLoot.
        // Their rects are kept for the handlers below.
        loot_1_label = DrawArtistsMoveLoot1(panelStartX + 120 + 90, startY + 255 - 100, loot1);
        GUILabel(new Rect(panelStartX + 80, startY + 380 - 100, 100, 40), DialogBase._("NewYearSale_got"));
        loot_2_label = DrawArtistsMoveLoot2(panelStartX + 120 + 100 + 90, startY + 255 - 100, loot2);
        // The silver price row shows 1 of the first token and 2 of the second.
        DrawArtistsMoveLoot1(panelStartX + 60, startY + 255 - 30, 1);
        DrawArtistsMoveLoot2(panelStartX + 60 + 100, startY + 255 - 30, 2);
        GUILabel(new Rect(panelStartX + 60 + 150, startY + 380 - 30, 100, 40), "=");
        // The silver reward grows with player level as 1000 × level^1.5, and the result is passed
        // to Functions.Round with 1000. For example, level 4 gives 1000 × 8 = 8000 and level 9
        // gives 1000 × 27 = 27000.
        int silverReward = Functions.Round(1000 * System.Math.Pow(Core.getLevel(), 1.5), 1000);
        // numberToShortStr formats the amount for display. The handler below pays the unformatted
        // silverReward.
        GUILabel(new Rect(panelStartX + 60 + 170 + 30, startY + 380 - 30, 100, 40), Functions.numberToShortStr(silverReward));
        GUIDrawTexture(new Rect(panelStartX + 60 + 250 + 30, startY + 380 - 30, coinsSilver.width, coinsSilver.height), coinsSilver);
        
        // silverReward is captured by the delegate, so the amount paid on click is the value
        // computed for this draw, which is the one shown in the label.
        this.GUIButton (new Rect (panelStartX + 60 + 250 + 70, startY + 380 - 30, 170, 50),
                        UIDialog.btnGold1, DialogBase._ ("changeBtn"), 
                        delegate
        {
            // The counts are read again at click time, since they may have changed since the page
            // was drawn.
            int loot1_ = Core.getAdditionalLoot ("loot1");
            int loot2_ = Core.getAdditionalLoot ("loot2");
            
            // The trade goes through only if at least 1 "loot1" and 2 "loot2" are held. For
            // example, with 1 and 1, the second check gives 1 - 2 = -1 and the dialog from
            // ShowUpsDialog opens instead.
            if ((loot1_ - 1) >= 0 && (loot2_ - 2) >=0)
            {
                // Both counts are decreased before the silver is added, and only inside the check
                // above. This means a count never goes below zero through this button.
                Core.addAdditionalLoot (-1, "loot1");
                Core.addAdditionalLoot (-2, "loot2");
                                
                // The second argument, 2105, is passed unchanged to addMoney. The gold handler
                // passes the same value to addGold.
                Core.addMoney (silverReward, 2105);
                DialogController.ShowGetBonusCodeDialog (silverReward, 0, 0);
                // After the trade, the new counts are drawn into the rects saved when the page was
                // drawn.
                if (null != loot_1_label) GUILabel (loot_1_label, Core.getAdditionalLoot ("loot1").ToString ());
                if (null != loot_2_label) GUILabel (loot_2_label, Core.getAdditionalLoot ("loot2").ToString ());
            }
            else
            {
                DialogController.ShowUpsDialog(true, 1, true);
            }
        })
            .animationTargetScale = new Vector3 (1.1f, 1.1f, 1.1f);
        
        // The gold price row shows 10 of each token kind.
        DrawArtistsMoveLoot1(panelStartX + 60, startY + 255 + 30, 10);
        DrawArtistsMoveLoot2(panelStartX + 60 + 100, startY + 255 + 30, 10);
        
        GUILabel(new Rect(panelStartX + 60 + 150, startY + 380 + 30, 100, 40), "=");
        // The gold figure is Core.deflatio truncated to an int, as on the other pages. The handler
        // below always grants exactly 1 gold.
        GUILabel(new Rect(panelStartX + 60 + 170 + 40, startY + 380 + 30, 100, 40), ((int)(1.0 * Core.deflatio)).ToString());
        GUIDrawTexture(new Rect(panelStartX + 60 + 250 + 30, startY + 380 + 30, coinsGold.width, coinsGold.height), coinsGold);

        this.GUIButton (new Rect (panelStartX + 60 + 250 + 70, startY + 380 + 30, 170, 50),
                        UIDialog.btnGold1, DialogBase._ ("changeBtn"), 
                        delegate
                        {
                    int loot1_ = Core.getAdditionalLoot ("loot1");
                    int loot2_ = Core.getAdditionalLoot ("loot2");
                    
                    // Both counts must be at least 10, so 10 and 9 fails and shows the
                    // ShowUpsDialog dialog.
                    if ((loot1_ - 10) >= 0 && (loot2_ - 10) >= 0)
                    {
                        // Both token kinds are decreased by 10, then 1 gold is added.
                        Core.addAdditionalLoot (-10, "loot1");
                        Core.addAdditionalLoot (-10, "loot2");
                        Core.addGold (1, 2105);
                        if (null != loot_1_label) GUILabel (loot_1_label, Core.getAdditionalLoot ("loot1").ToString ());
                        if (null != loot_2_label) GUILabel (loot_2_label, Core.getAdditionalLoot ("loot2").ToString ());
                        // The bonus dialog is told 0 silver and 1 gold, which matches the grant
                        // just made.
                        DialogController.ShowGetBonusCodeDialog (0, 1, 0);
                    }
                    else
                    {
                        DialogController.ShowUpsDialog(true, 1, true);
                    }
         })            
            .animationTargetScale = new Vector3 (1.1f, 1.1f, 1.1f);
    }

    /// <summary>
    /// Draws a page with a single token kind. It shows the current "loot1" count against a target
    /// of 30, offers decoration id 107 as a reward, and has a button that leads to discounts.
    /// </summary>
    private void DrawGroundhogDaySale()
    {
        float startY = 175f;
        // The groundhog icon is a local texture loaded on every call. It is drawn at 80% of its
        // own size.
        Texture Groundhogt_on = Core.loadTexture("GUI/task/Groundhog/groundhogt_on");
        if (GirlMap == null)
            GirlMap = Core.loadTexture("GUI/task/Groundhog/Girl_Groundhogday");
                
        TryLoadAddLootTextures();
        
        GUIDrawTexture(new Rect(-10, 30, GirlMap.width*0.9f, GirlMap.height*0.9f), GirlMap);
        DrawBackPanel(new Rect(panelStartX, 60, panelWidth, 455));
        GUILabel(new Rect(panelStartX, 85, panelWidth, 105), DialogBase._("GroundhogDaySale"));

        startY -= 150;

        //need:

        DrawBackPanel(new Rect(panelStartX, startY + 200 ,panelWidth, 100));
        GUIDrawTexture(new Rect(panelStartX + 10, startY + 200, panel.width * 0.5f, panel.height * 0.5f), panel);
        GUIDrawTexture(new Rect(panelStartX + 20, startY + 203, Groundhogt_on.width*0.8f, Groundhogt_on.height*0.8f), Groundhogt_on);

        GUILabel(new Rect(panelStartX + panelWidth * 0.2f + 15, startY + 230, 380, 40), DialogBase._("GroundhogSale_bringPresents"));

        DrawBackPanel(new Rect(panelStartX, startY + 320, panelWidth, 120));
        DrawDecoration(new Rect(panelStartX + panelWidth*0.8f+15, startY + 345, 0, 0), Decorations.GetIndexById (107), 0.5f, 0.5f, false, 0.9f, 0.9f);
        // The decoration button here sits 25 pixels further right than on the other pages and buys
        // decoration id 107 directly.
        GUIButton(new Rect(panelStartX + panelWidth*0.8f+15, startY + 345, 90, 90), string.Empty, delegate {
            SoundManagerController.PlaySound(SoundType.onClick);

            Decorations.Buy(Decorations.GetIndexById (107));
        });
 
        GUILabel(new Rect(panelStartX, startY + 330, 420, 40), DialogBase._("GroundhogSale_reward"));

        int loot1 = Core.getAdditionalLoot ("loot1");
        // The held count and the needed count of 30 share the same row, with "got" and "needed"
        // labels beneath.
        DrawNewYearLoot (panelStartX + 120, startY + 255, loot1);
        GUILabel(new Rect(panelStartX, startY + 380, 100, 40), DialogBase._("NewYearSale_got"));
        GUILabel(new Rect(panelStartX + 200, startY + 380, 100, 40), DialogBase._("NewYearSale_needed"));
        DrawNewYearLoot (panelStartX + 340, startY + 255, 30);


        // The rect is built once so the visual button and its caption-less click area cover the
        // same 290x50 area.
        Rect r = new Rect (panelStartX + panelWidth * 0.48f - 130, startY + 442, 290, 50);
        DrawButton (r,DialogBase._("NewElvisDaySaleTutor_2"));            
        this.GUIButton (r, string.Empty, delegate
        {
            // Clicks are ignored unless scale equals scaleNorm.
            if (scale == scaleNorm) {
                OnGoToDiscounts();
            }
        });
    }

    /// <summary>
    /// Draws a page that sets the dialog title and shows two rows, one for the whip item and one
    /// for the cake item. It adds the current loot from DrawBossSaleCurrentLoot and two buttons,
    /// one for discounts and one for buying whips and cakes.
    /// </summary>
    private void DrawBossDaySale()
    {
        float startY = 175f;

        // The dialog's title field is assigned on every call.
        title = DialogBase._("BossDaySale_Title");

        Texture Whip = Core.loadTexture("GUI/task/ActBossDay/Whip");
        Texture Loli = Core.loadTexture("GUI/task/ActBossDay/Loli");
        if (GirlMap == null)
            GirlMap = Core.loadTexture("GUI/task/ActBossDay/Boss_girl");
                
        TryLoadAddLootTextures();
        
        GUIDrawTexture(new Rect(-10, 60, GirlMap.width*0.9f, GirlMap.height*0.9f), GirlMap);
        DrawBackPanel(new Rect(panelStartX, 60, panelWidth, 455));
        GUILabel(new Rect(panelStartX, 65, panelWidth, 105), DialogBase._("BossDaySale"));

        startY -= 150;

        //need:

        DrawBackPanel(new Rect(panelStartX, startY + 140,panelWidth, 100));
        GUIDrawTexture(new Rect(panelStartX + 10, startY + 140, panel.width * 0.5f, panel.height * 0.5f), panel);
        // The whip and cake icons are drawn at their own texture size, not a fixed rect.
        GUIDrawTexture(new Rect(panelStartX + 15, startY + 158, Whip.width, Whip.height), Whip);        
        GUILabel(new Rect(panelStartX + panelWidth * 0.2f + 15, startY + 170, 380, 40), DialogBase._("useWhipAction"));

        GUIDrawTexture(new Rect(panelStartX + 10, startY + 250, panel.width * 0.5f, panel.height * 0.5f), panel);
        DrawBackPanel(new Rect(panelStartX, startY + 250, panelWidth, 100));
        GUIDrawTexture(new Rect(panelStartX + 20, startY + 257, Loli.width, Loli.height), Loli);
        GUILabel(new Rect(panelStartX + panelWidth * 0.2f, startY + 275, 435, 40), DialogBase._("useCakeAction"));
        
        // The current loot block is aligned with the cake row by passing that row's y (25 + 250 =
        // 275).
        DrawBossSaleCurrentLoot (startY+250);

        // The discounts button sits on the right half of the bottom row. The whips button below
        // shares its y of 25 + 442 = 467.
        Rect r = new Rect (panelStartX + panelWidth * 0.48f + 5, startY + 442, 290, 50);
        DrawButton (r,DialogBase._("NewElvisDaySaleTutor_2"));            
        this.GUIButton (r, string.Empty, delegate
        {
            if (scale == scaleNorm) {
                OnGoToDiscounts();
            }
        });

        // The buy-whips rect starts at panelStartX + 0.28 × panelWidth − 160, which puts it on the
        // left of the same row.
        Rect r_w = new Rect (panelStartX + panelWidth * 0.28f - 160, startY + 442, 290, 50);
        DrawButton (r_w,DialogBase._("buyWhipsAndCakes"));            
        this.GUIButton (r_w, string.Empty, delegate
                        {
                            // OnOkBtnClicked runs on every click. OnGoToWhipsAndCakes runs only
                            // when scale equals scaleNorm.
                            OnOkBtnClicked();
                            if (scale == scaleNorm) {
                                OnGoToWhipsAndCakes();
                            }
                        });
    }
    #endregion
}
