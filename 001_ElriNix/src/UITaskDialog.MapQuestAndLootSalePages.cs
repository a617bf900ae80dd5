/*
 * Draws several pages of the task dialog: a map quest checklist, the Halloween, Reds Day and
 * Thanksgiving sale screens, and helper routines that show loot counts and price rows. Each page
 * method lays out panels, labels, textures and buttons at fixed pixel positions measured from
 * panelStartX and panelWidth, and calls TryLoadAddLootTextures before drawing. Quest flags, loot
 * counts, gold and purchase rules are read from TaskData, Core and PromoActions every time a page
 * draws, so nothing is cached between draws except the static textures. Every click handler here
 * acts only when this.scale equals scaleNorm, except the OnOkBtnClicked call on the brooms button.
 */
using UnityEngine;

public partial class UITaskDialog : UIDialog
{
    /// <summary>
    /// Shows progress on six map quest steps. Each TaskData flag equal to 1 selects the "on" marker
    /// on the map and a checked box beside its label, and any other value, including the default 0
    /// for a missing key, selects the "off" marker and an unchecked box. Textures are requested on
    /// every call, so this method expects to be called from the draw loop and keeps no state of its
    /// own.
    /// </summary>
    private void DrawMapQuest()
    {
        // offsetY starts at 175 and is lowered by 150 before any marker is placed, so every marker
        // Y below is 25 plus its own offset.
        int offsetY = 175;
        title = DialogBase._("mapQuest_Title");
        UITexture mapTexture = new UITexture(Core.loadTexture("GUI/MapQuest/map"));
        UITexture chestMarkerOn = new UITexture(Core.loadTexture("GUI/MapQuest/st_07_on"));
        UITexture chestMarkerOff = new UITexture(Core.loadTexture("GUI/MapQuest/st_07_off"));
        UITexture goldMarkerOn = new UITexture(Core.loadTexture("GUI/MapQuest/st_06_on"));
        UITexture goldMarkerOff = new UITexture(Core.loadTexture("GUI/MapQuest/st_06_off"));
        UITexture rateMarkerOn = new UITexture(Core.loadTexture("GUI/MapQuest/st_03_on"));
        UITexture rateMarkerOff = new UITexture(Core.loadTexture("GUI/MapQuest/st_03_off"));
        UITexture inviteMarkerOn = new UITexture(Core.loadTexture("GUI/MapQuest/st_04_on"));
        UITexture inviteMarkerOff = new UITexture(Core.loadTexture("GUI/MapQuest/st_04_off"));
        UITexture screenshotMarkerOn = new UITexture(Core.loadTexture("GUI/MapQuest/st_05_on"));
        UITexture screenshotMarkerOff = new UITexture(Core.loadTexture("GUI/MapQuest/st_05_off"));
        UITexture stationMarkerOn = new UITexture(Core.loadTexture("GUI/MapQuest/st_02_on"));
        UITexture stationMarkerOff = new UITexture(Core.loadTexture("GUI/MapQuest/st_02_off"));
        UITexture startMarker = new UITexture(Core.loadTexture("GUI/MapQuest/st_01_on"));
        UITexture girlTexture = base.UILoadTexture("GUI/girl/deta4ca03");
        this.TryLoadAddLootTextures();
        // The girl image is drawn at 90% of its size, partly off the left edge at X -10.
        base.GUIDrawTexture(new Rect(-10f, 230f, girlTexture.width * 0.9f, girlTexture.height * 0.9f), girlTexture, -1);
        this.DrawBackPanel(new Rect(panelStartX, 45f, UITaskDialog.panelWidth, 490f));
        // The label rows at Y 45, 85 and 125 match the back panels drawn further down. Left labels
        // sit 12 to 25 px left of panelStartX, and right labels sit 265 to 286 px to its right.
        base.GUILabel(new Rect(UITaskDialog.panelStartX - 12, 45f, 255f, 33f), DialogBase._("newStationTitle"));
        base.GUILabel(new Rect(UITaskDialog.panelStartX - 12, 85f, 255f, 33f), DialogBase._("tapToOpen"));
        base.GUILabel(new Rect(UITaskDialog.panelStartX - 25, 125f, 255f, 33f), DialogBase._("rateTheGame_Title"));
        base.GUILabel(new Rect(UITaskDialog.panelStartX + 286, 45f, 255f, 33f), DialogBase._("getMoney"));
        base.GUILabel(new Rect(UITaskDialog.panelStartX + 275, 85f, 255f, 33f), DialogBase._("InviteCode"));
        base.GUILabel(new Rect(UITaskDialog.panelStartX + 265, 125f, 255f, 33f), DialogBase._("sendScreenshot_Title"));
        offsetY -= 150;
        // With offsetY at 25, the start marker lands at Y 420, scaled to 90%.
        base.GUIDrawTexture(new Rect(UITaskDialog.panelStartX + 30, offsetY + 395f, startMarker.width * 0.9f, startMarker.height * 0.9f), startMarker);
        // Six back panels in two columns. The right column is offset by 295 px; the
        // checkbox X positions below use the same offset.
        this.DrawBackPanel(new Rect(UITaskDialog.panelStartX + 5, 45f, 255f, 33f));
        this.DrawBackPanel(new Rect(UITaskDialog.panelStartX + 5, 85f, 255f, 33f));
        this.DrawBackPanel(new Rect(UITaskDialog.panelStartX + 5, 125f, 255f, 33f));
        this.DrawBackPanel(new Rect(UITaskDialog.panelStartX + 295, 45f, 255f, 33f));
        this.DrawBackPanel(new Rect(UITaskDialog.panelStartX + 295, 85f, 255f, 33f));
        this.DrawBackPanel(new Rect(UITaskDialog.panelStartX + 295, 125f, 255f, 33f));
        // Each of the six blocks pairs a map marker with a checkbox. Checkbox Ys 38, 78 and 118
        // sit 7 px above the panel rows at 45, 85 and 125. Checkbox X is panelStartX + 220 in the
        // left column and panelStartX + 515 in the right.
        if (TaskData.GetInt("WasStationConnected", 0) == 1)
        {
            // Station marker at panelStartX + 55 and Y 25 + 235 = 260, scaled to 80% like the
            // other step markers.
            base.GUIDrawTexture(new Rect(UITaskDialog.panelStartX + 55, offsetY + 235f, stationMarkerOn.width * 0.8f, stationMarkerOn.height * 0.8f), stationMarkerOn);
            base.GUIDrawTexture(new Rect(UITaskDialog.panelStartX + 220, 38f, UIDialog.checkboxChecked.width, UIDialog.checkboxChecked.height), UIDialog.checkboxChecked);
        }
        else
        {
            base.GUIDrawTexture(new Rect(UITaskDialog.panelStartX + 55, offsetY + 235f, stationMarkerOff.width * 0.8f, stationMarkerOff.height * 0.8f), stationMarkerOff);
            base.GUIDrawTexture(new Rect(UITaskDialog.panelStartX + 220, 38f, UIDialog.checkboxUnchecked.width, UIDialog.checkboxUnchecked.height), UIDialog.checkboxUnchecked);
        }
        if (TaskData.GetInt("WasChestOpened", 0) == 1)
        {
            // Chest marker at Y 25 + 135 = 160, the same Y as the top of the map texture.
            base.GUIDrawTexture(new Rect(UITaskDialog.panelStartX + 155, offsetY + 135f, chestMarkerOn.width * 0.8f, chestMarkerOn.height * 0.8f), chestMarkerOn);
            base.GUIDrawTexture(new Rect(UITaskDialog.panelStartX + 220, 78f, UIDialog.checkboxChecked.width, UIDialog.checkboxChecked.height), UIDialog.checkboxChecked);
        }
        else
        {
            base.GUIDrawTexture(new Rect(UITaskDialog.panelStartX + 155, offsetY + 135f, chestMarkerOff.width * 0.8f, chestMarkerOff.height * 0.8f), chestMarkerOff);
            base.GUIDrawTexture(new Rect(UITaskDialog.panelStartX + 220, 78f, UIDialog.checkboxUnchecked.width, UIDialog.checkboxUnchecked.height), UIDialog.checkboxUnchecked);
        }
        if (TaskData.GetInt("WasGameRated", 0) == 1)
        {
            base.GUIDrawTexture(new Rect(UITaskDialog.panelStartX + 175, offsetY + 210f, rateMarkerOn.width * 0.8f, rateMarkerOn.height * 0.8f), rateMarkerOn);
            base.GUIDrawTexture(new Rect(UITaskDialog.panelStartX + 220, 118f, UIDialog.checkboxChecked.width, UIDialog.checkboxChecked.height), UIDialog.checkboxChecked);
        }
        else
        {
            base.GUIDrawTexture(new Rect(UITaskDialog.panelStartX + 175, offsetY + 210f, rateMarkerOff.width * 0.8f, rateMarkerOff.height * 0.8f), rateMarkerOff);
            base.GUIDrawTexture(new Rect(UITaskDialog.panelStartX + 220, 118f, UIDialog.checkboxUnchecked.width, UIDialog.checkboxUnchecked.height), UIDialog.checkboxUnchecked);
        }
        if (TaskData.GetInt("WasGoldBuyed", 0) == 1)
        {
            // Gold marker at panelStartX + 265, Y 275. Its checkbox is the first one in the right
            // column, because 220 + 295 = 515.
            base.GUIDrawTexture(new Rect(UITaskDialog.panelStartX + 265, offsetY + 250f, goldMarkerOn.width * 0.8f, goldMarkerOn.height * 0.8f), goldMarkerOn);
            base.GUIDrawTexture(new Rect((UITaskDialog.panelStartX + 220) + 295, 38f, UIDialog.checkboxChecked.width, UIDialog.checkboxChecked.height), UIDialog.checkboxChecked);
        }
        else
        {
            base.GUIDrawTexture(new Rect(UITaskDialog.panelStartX + 265, offsetY + 250f, goldMarkerOff.width * 0.8f, goldMarkerOff.height * 0.8f), goldMarkerOff);
            base.GUIDrawTexture(new Rect((UITaskDialog.panelStartX + 220) + 295, 38f, UIDialog.checkboxUnchecked.width, UIDialog.checkboxUnchecked.height), UIDialog.checkboxUnchecked);
        }
        if (TaskData.GetInt("WasFriendInvited", 0) == 1)
        {
            base.GUIDrawTexture(new Rect(UITaskDialog.panelStartX + 290, offsetY + 235f, inviteMarkerOn.width * 0.8f, inviteMarkerOn.height * 0.8f), inviteMarkerOn);
            base.GUIDrawTexture(new Rect((UITaskDialog.panelStartX + 220) + 295, 78f, UIDialog.checkboxChecked.width, UIDialog.checkboxChecked.height), UIDialog.checkboxChecked);
        }
        else
        {
            base.GUIDrawTexture(new Rect(UITaskDialog.panelStartX + 290, offsetY + 235f, inviteMarkerOff.width * 0.8f, inviteMarkerOff.height * 0.8f), inviteMarkerOff);
            base.GUIDrawTexture(new Rect((UITaskDialog.panelStartX + 220) + 295, 78f, UIDialog.checkboxUnchecked.width, UIDialog.checkboxUnchecked.height), UIDialog.checkboxUnchecked);
        }
        if (TaskData.GetInt("WasScreenshotPostedMap", 0) == 1)
        {
            // Screenshot marker at panelStartX + 400 and Y 25 + 295 = 320, the furthest right and
            // lowest of the step markers.
            base.GUIDrawTexture(new Rect(UITaskDialog.panelStartX + 400, offsetY + 295f, screenshotMarkerOn.width * 0.8f, screenshotMarkerOn.height * 0.8f), screenshotMarkerOn);
            base.GUIDrawTexture(new Rect((UITaskDialog.panelStartX + 220) + 295, 118f, UIDialog.checkboxChecked.width, UIDialog.checkboxChecked.height), UIDialog.checkboxChecked);
        }
        else
        {
            base.GUIDrawTexture(new Rect(UITaskDialog.panelStartX + 400, offsetY + 295f, screenshotMarkerOff.width * 0.8f, screenshotMarkerOff.height * 0.8f), screenshotMarkerOff);
            base.GUIDrawTexture(new Rect((UITaskDialog.panelStartX + 220) + 295, 118f, UIDialog.checkboxUnchecked.width, UIDialog.checkboxUnchecked.height), UIDialog.checkboxUnchecked);
        }
        // The map is drawn at 80% size at panelStartX + 30 and Y 160, the area that the marker
        // coordinates above refer to.
        base.GUIDrawTexture(new Rect(UITaskDialog.panelStartX + 30, offsetY + 135f, mapTexture.width * 0.8f, mapTexture.height * 0.8f), mapTexture);
    }

    /// <summary>
    /// Shows the Halloween sale: a broom row, a ghost row and a row for decoration 104, followed by
    /// a discounts button and a brooms button. GirlMap is a static field that is loaded only while
    /// it is null, and the Reds Day and Thanksgiving pages use it too, so whichever of these pages
    /// runs first while it is null chooses the image the others then reuse.
    /// </summary>
    private void DrawHalloweenDaySale()
    {
        int offsetY = 175;
        this.title = DialogBase._("HalloweenDaySale_Title");
        Texture broomTexture = Core.loadTexture("GUI/task/ActHelloweenDay/Broomstick");
        Texture ghostTexture = Core.loadTexture("GUI/task/ActHelloweenDay/ghost_02");
        // The witch texture is loaded only when no page has set GirlMap yet.
        if (UITaskDialog.GirlMap == null)
        {
            UITaskDialog.GirlMap = Core.loadTexture("GUI/task/ActHelloweenDay/witch");
        }
        this.TryLoadAddLootTextures();
        // The girl image is drawn at 90% size with its top at Y 75.
        base.GUIDrawTexture(new Rect(-10f, 75f, UITaskDialog.GirlMap.width * 0.9f, UITaskDialog.GirlMap.height * 0.9f), UITaskDialog.GirlMap, -1);
        this.DrawBackPanel(new Rect(UITaskDialog.panelStartX, 45f, UITaskDialog.panelWidth, 480f));
        base.GUILabel(new Rect(UITaskDialog.panelStartX, 55f, UITaskDialog.panelWidth, 105f), DialogBase._("HalloweenDaySale"));
        // The offset becomes 25, so the rows start at Y 25 + 136 = 161, 25 + 246 = 271 and 25 +
        // 356 = 381.
        offsetY -= 150;
        this.DrawBackPanel(new Rect(UITaskDialog.panelStartX, offsetY + 136, UITaskDialog.panelWidth, 100f));
        // The shared panel texture at half size frames the icon at the left end of the row.
        base.GUIDrawTexture(new Rect(UITaskDialog.panelStartX + 10, offsetY + 136, UITaskDialog.panel.width * 0.5f, UITaskDialog.panel.height * 0.5f), UITaskDialog.panel);
        base.GUIDrawTexture(new Rect(UITaskDialog.panelStartX + 15, offsetY + 150, broomTexture.width, broomTexture.height), broomTexture, -1);
        // The label starts 20% of the panel width plus 15 px in from panelStartX, at Y 195, so it
        // sits to the right of the broom icon.
        base.GUILabel(new Rect(UITaskDialog.panelStartX + (UITaskDialog.panelWidth * 0.2f) + 15f, offsetY + 170, 380f, 40f), DialogBase._("useBroomAction"));
        base.GUIDrawTexture(new Rect(UITaskDialog.panelStartX + 10, offsetY + 246, UITaskDialog.panel.width * 0.5f, UITaskDialog.panel.height * 0.5f), UITaskDialog.panel);
        this.DrawBackPanel(new Rect(UITaskDialog.panelStartX, offsetY + 246, UITaskDialog.panelWidth, 100f));
        // The ghost icon sits 27 px in from panelStartX at Y 290, inside the second row, which
        // spans Y 271 to 371.
        base.GUIDrawTexture(new Rect(UITaskDialog.panelStartX + 27, offsetY + 265, ghostTexture.width, ghostTexture.height), ghostTexture, -1);
        base.GUILabel(new Rect(UITaskDialog.panelStartX + (UITaskDialog.panelWidth * 0.2f), offsetY + 275, 435f, 40f), DialogBase._("catchGhost"));
        this.DrawBackPanel(new Rect(UITaskDialog.panelStartX, offsetY + 356, UITaskDialog.panelWidth, 100f));
        // Decoration 104 is looked up by id and drawn at panelStartX + 20 and Y 397, inside the
        // third row, which starts at 381.
        this.DrawDecoration(new Rect(UITaskDialog.panelStartX + 20, offsetY + 372, 0f, 0f), Decorations.GetIndexById(104), 0.5f, 0.5f, false, 0.7f, 0.7f);
        base.GUILabel(new Rect(UITaskDialog.panelStartX + (UITaskDialog.panelWidth * 0.2f), offsetY + 385, 435f, 40f), DialogBase._("HalloweenDecorTitle"));
        // The discounts button sits at 48% of the panel width plus 5 px, at Y 25 + 455 = 480, and
        // is 290 by 50 px.
        Rect discountsButtonRect = new Rect((UITaskDialog.panelStartX + (UITaskDialog.panelWidth * 0.48f)) + 5f, offsetY + 455, 290f, 50f);
        // DrawButton draws the visible button and its text. The GUIButton with empty text over the
        // same rect then handles the click.
        this.DrawButton(discountsButtonRect, DialogBase._("NewElvisDaySaleTutor_2"));
        base.GUIButton(discountsButtonRect, string.Empty, delegate {
            if (this.scale == this.scaleNorm)
            {
                this.OnGoToDiscounts();
            }
        });
        // The brooms button shares Y 480 with the discounts button and starts 160 px left of the
        // 28% mark of the panel width.
        Rect broomsButtonRect = new Rect((UITaskDialog.panelStartX + (UITaskDialog.panelWidth * 0.28f)) - 160f, offsetY + 455, 290f, 50f);
        this.DrawButton(broomsButtonRect, DialogBase._("buyBrooms"));
        base.GUIButton(broomsButtonRect, string.Empty, delegate {
            // OnOkBtnClicked runs on every click, before the scale check. Only the jump to the
            // brooms dialog waits for scale to equal scaleNorm.
            this.OnOkBtnClicked();
            if (this.scale == this.scaleNorm)
            {
                this.OnGoToBrooms();
            }
        });
    }

    /// <summary>
    /// Shows the player's current counts of loot1, loot2 and loot3, each as a number with its icon
    /// to the right. A count label sits 32 px left of its icon, at baseY + 135, and the icon is
    /// raised 14 px. The columns are at 7%, 22% and 35% of the panel width, shifted right by 170,
    /// 190 and 210 px. Icon widths are read without null checks, so the ActionLoot textures must be
    /// loaded before this runs.
    /// </summary>
    private void DrawHalloweenSaleCurrentLoot(float baseY)
    {
        base.GUILabel(new Rect((UITaskDialog.panelStartX + (UITaskDialog.panelWidth * 0.07f)) - 32f + 170f, baseY + 135f, 30f, 20f), Core.getAdditionalLoot("loot1").ToString());
        base.GUIDrawTexture(new Rect((UITaskDialog.panelStartX + (UITaskDialog.panelWidth * 0.07f)) + 170f, (baseY + 135f) - 14f, UITaskDialog.ActionLoot.width * 0.75f, UITaskDialog.ActionLoot.height * 0.75f), UITaskDialog.ActionLoot, -1);
        base.GUILabel(new Rect((UITaskDialog.panelStartX + (UITaskDialog.panelWidth * 0.22f)) - 32f + 190f, baseY + 135f, 30f, 20f), Core.getAdditionalLoot("loot2").ToString());
        base.GUIDrawTexture(new Rect((UITaskDialog.panelStartX + (UITaskDialog.panelWidth * 0.22f)) + 190f, (baseY + 135f) - 14f, UITaskDialog.ActionLoot_2.width * 0.65f, UITaskDialog.ActionLoot_2.height * 0.65f), UITaskDialog.ActionLoot_2, -1);
        base.GUILabel(new Rect((UITaskDialog.panelStartX + (UITaskDialog.panelWidth * 0.35f)) - 32f + 210f, baseY + 135f, 30f, 20f), Core.getAdditionalLoot("loot3").ToString());
        base.GUIDrawTexture(new Rect((UITaskDialog.panelStartX + (UITaskDialog.panelWidth * 0.35f)) + 210f, (baseY + 135f) - 14f, UITaskDialog.ActionLoot.width * 0.75f, UITaskDialog.ActionLoot.height * 0.75f), UITaskDialog.ActionLoot_3, -1);
    }

    /// <summary>
    /// Draws the passed loot value rather than a stored count. The label goes at baseX - 32 and the
    /// ActionLoot icon at baseX, 75% size, raised 14 px.
    /// </summary>
    private void DrawNewYearLoot(float baseX, float baseY, int loot)
    {
        int additionalLoot = Core.getAdditionalLoot("loot1");
        base.GUILabel(new Rect(baseX - 32f, baseY + 135f, 30f, 20f), loot.ToString());
        base.GUIDrawTexture(new Rect(baseX, (baseY + 135f) - 14f, UITaskDialog.ActionLoot.width * 0.75f, UITaskDialog.ActionLoot.height * 0.75f), UITaskDialog.ActionLoot, -1);
    }

    /// <summary>
    /// Returns the label instance so the caller can read its size or position. The icon sits 3 px
    /// right of baseX and is raised 4 px.
    /// </summary>
    private UITextInstance DrawArtistsMoveLoot1(float baseX, float baseY, int loot)
    {
        UITextInstance instance = base.GUILabel(new Rect(baseX - 32f, baseY + 135f, 30f, 20f), loot.ToString());
        base.GUIDrawTexture(new Rect(baseX + 3f, (baseY + 135f) - 4f, UITaskDialog.ActionLoot.width * 0.75f, UITaskDialog.ActionLoot.height * 0.75f), UITaskDialog.ActionLoot, -1);
        return instance;
    }

    /// <summary>
    /// Draws a right-aligned number with an optional icon placed 10 px after the label's measured
    /// width. The icon is centred vertically on the label. For example, a 40 px tall texture at
    /// scale 0.5 is 20 px high, and with a 16 px label it is placed at baseY + 135 - (20 - 16) / 2
    /// = baseY + 133. When lootTextur is null, only the label is drawn.
    /// </summary>
    private UITextInstance DrawLoot(float baseX, float baseY, int loot, Texture lootTextur, float scaleTexture)
    {
        string text = loot.ToString();
        UITextStyle itemStyle = new UITextStyle(UIDialog.labelStyle);
        itemStyle.alignment = TextAnchor.UpperRight;
        // The label is 7 px wide per character, so "250" gets 21 px. Right alignment keeps the
        // digits flush against the icon.
        UITextInstance instance = base.GUILabel(new Rect(baseX, baseY + 135f, text.Length * 7, 20f), text, itemStyle);
        if (lootTextur != null)
        {
            base.GUIDrawTexture(new Rect(baseX + instance.width + 10f, (baseY + 135f) - (((lootTextur.height * scaleTexture) - instance.height) / 2f), lootTextur.width * scaleTexture, lootTextur.height * scaleTexture), lootTextur, -1);
        }
        return instance;
    }

    /// <summary>
    /// Same layout as DrawArtistsMoveLoot1, but uses ActionLoot_2 and raises the icon 18 px instead
    /// of 4.
    /// </summary>
    private UITextInstance DrawArtistsMoveLoot2(float baseX, float baseY, int loot)
    {
        UITextInstance instance = base.GUILabel(new Rect(baseX - 32f, baseY + 135f, 30f, 20f), loot.ToString());
        base.GUIDrawTexture(new Rect(baseX + 3f, (baseY + 135f) - 18f, UITaskDialog.ActionLoot_2.width * 0.75f, UITaskDialog.ActionLoot_2.height * 0.75f), UITaskDialog.ActionLoot_2, -1);
        return instance;
    }

    /// <summary>
    /// Shows only loot1 and loot2 counts, using the same positions and scales as the first two
    /// columns of DrawHalloweenSaleCurrentLoot.
    /// </summary>
    private void DrawBossSaleCurrentLoot(float baseY)
    {
        base.GUILabel(new Rect((UITaskDialog.panelStartX + (UITaskDialog.panelWidth * 0.07f)) - 32f + 170f, baseY + 135f, 30f, 20f), Core.getAdditionalLoot("loot1").ToString());
        base.GUIDrawTexture(new Rect((UITaskDialog.panelStartX + (UITaskDialog.panelWidth * 0.07f)) + 170f, (baseY + 135f) - 14f, UITaskDialog.ActionLoot.width * 0.75f, UITaskDialog.ActionLoot.height * 0.75f), UITaskDialog.ActionLoot, -1);
        base.GUILabel(new Rect((UITaskDialog.panelStartX + (UITaskDialog.panelWidth * 0.22f)) - 32f + 190f, baseY + 135f, 30f, 20f), Core.getAdditionalLoot("loot2").ToString());
        base.GUIDrawTexture(new Rect((UITaskDialog.panelStartX + (UITaskDialog.panelWidth * 0.22f)) + 190f, (baseY + 135f) - 14f, UITaskDialog.ActionLoot_2.width * 0.65f, UITaskDialog.ActionLoot_2.height * 0.65f), UITaskDialog.ActionLoot_2, -1);
    }

    /// <summary>
    /// Opens the hammer dialog. OnGoToWhipsAndCakes does the same.
    /// </summary>
    private void OnGoToBrooms()
    {
        DialogController.ShowHammerDialog();
    }

    private void OnGoToWhipsAndCakes()
    {
        DialogController.ShowHammerDialog();
    }

    /// <summary>
    /// Draws the Reds Day sale screen: bird catching, fallen-tree wood, and the decoration with id
    /// 103 with its price panel, the player's balance and a discounts button.
    /// </summary>
    private void DrawRedsDaySale()
    {
        int offsetY = 175;
        // BanditTexture is static and is loaded only the first time it is found null.
        if (UITaskDialog.BanditTexture == null)
        {
            UITaskDialog.BanditTexture = Core.loadTexture("GUI/FallenTree/Logger");
        }
        // The bird texture is requested on every draw through UILoadTexture.
        UITexture birdTexture = base.UILoadTexture("GUI/task/bird");
        // This fallback is used only when no other sale page has already set GirlMap.
        if (UITaskDialog.GirlMap == null)
        {
            UITaskDialog.GirlMap = Core.loadTexture("GUI/task/ActRedsDay/Indian_girl");
        }
        this.TryLoadAddLootTextures();
        base.GUIDrawTexture(new Rect(-10f, 60f, UITaskDialog.GirlMap.width * 0.9f, UITaskDialog.GirlMap.height * 0.9f), UITaskDialog.GirlMap, -1);
        this.DrawBackPanel(new Rect(UITaskDialog.panelStartX, 60f, UITaskDialog.panelWidth, 455f));
        base.GUILabel(new Rect(UITaskDialog.panelStartX + 10, 50f, UITaskDialog.panelWidth, 105f), DialogBase._("NewRedsDaySale"));
        offsetY -= 150;
        this.DrawBackPanel(new Rect(UITaskDialog.panelStartX, offsetY + 120, UITaskDialog.panelWidth, 100f));
        base.GUIDrawTexture(new Rect(UITaskDialog.panelStartX + 10, offsetY + 120, UITaskDialog.panel.width * 0.5f, UITaskDialog.panel.height * 0.5f), UITaskDialog.panel);
        // The bird icon sits 18 px below the top of the first row, at Y 163.
        base.GUIDrawTexture(new Rect(UITaskDialog.panelStartX + 28, offsetY + 138, birdTexture.width, birdTexture.height), birdTexture);
        base.GUILabel(new Rect(UITaskDialog.panelStartX + (UITaskDialog.panelWidth * 0.2f) + 15f, offsetY + 145, 380f, 40f), DialogBase._("catchBirdsFeatherResource"));
        this.DrawBackPanel(new Rect(UITaskDialog.panelStartX, offsetY + 230, UITaskDialog.panelWidth, 100f));
        // The logger image starts at Y 225, 30 px above its row's panel at 255, so it reaches up
        // over the first row.
        base.GUIDrawTexture(new Rect(UITaskDialog.panelStartX + 4, offsetY + 200, UITaskDialog.BanditTexture.width, UITaskDialog.BanditTexture.height), UITaskDialog.BanditTexture, -1);
        base.GUILabel(new Rect(UITaskDialog.panelStartX + (UITaskDialog.panelWidth * 0.2f), offsetY + 263, 435f, 40f), DialogBase._("collectWoodFallenTrees"));
        this.DrawBackPanel(new Rect(UITaskDialog.panelStartX, offsetY + 340, UITaskDialog.panelWidth, 100f));
        // Decoration 103 is drawn near the right edge, at 80% of the panel width plus 8 px and Y
        // 380, inside the third row, which starts at 365.
        this.DrawDecoration(new Rect(UITaskDialog.panelStartX + (UITaskDialog.panelWidth * 0.8f) + 8f, offsetY + 355, 0f, 0f), Decorations.GetIndexById(103), 0.5f, 0.5f, false, 0.7f, 0.7f);
        // The price of decoration 103 is 45, 25 and 20 of the three loot types. It is drawn at
        // baseY 25 + 225 = 250.
        this.DrawRedsSalePricePanel(offsetY + 225, 45, 25, 20, 103);
        // The balance row sits at 25 + 325 = 350 and uses the same 135 px offset as the price
        // panel, so it lines up under it.
        this.DrawRedsSaleCurrentLoot(offsetY + 325);
        // The discounts button sits at Y 25 + 442 = 467, below the balance row.
        Rect discountsButtonRect = new Rect(UITaskDialog.panelStartX + (UITaskDialog.panelWidth * 0.48f), offsetY + 442, 290f, 50f);
        this.DrawButton(discountsButtonRect, DialogBase._("NewElvisDaySaleTutor_2"));
        base.GUIButton(discountsButtonRect, string.Empty, delegate {
            if (this.scale == this.scaleNorm)
            {
                this.OnGoToDiscounts();
            }
        });
    }

    /// <summary>
    /// Shows the player's counts of loot1, loot2 and loot3, with labels 32 px left of icons placed
    /// at 7%, 22% and 35% of the panel width. Each icon is null-checked on its own, so a missing
    /// texture drops only that icon and the count label is still drawn.
    /// </summary>
    private void DrawRedsSaleCurrentLoot(float baseY)
    {
        base.GUILabel(new Rect((UITaskDialog.panelStartX + (UITaskDialog.panelWidth * 0.07f)) - 32f, baseY + 135f, 30f, 20f), Core.getAdditionalLoot("loot1").ToString());
        if (UITaskDialog.ActionLoot_3 != null)
        {
            base.GUIDrawTexture(new Rect((UITaskDialog.panelStartX + (UITaskDialog.panelWidth * 0.07f)), (baseY + 135f) - 14f, UITaskDialog.ActionLoot_3.width * 0.75f, UITaskDialog.ActionLoot_3.height * 0.75f), UITaskDialog.ActionLoot_3, -1);
        }
        base.GUILabel(new Rect((UITaskDialog.panelStartX + (UITaskDialog.panelWidth * 0.22f)) - 32f, baseY + 135f, 30f, 20f), Core.getAdditionalLoot("loot2").ToString());
        if (UITaskDialog.ActionLoot_2 != null)
        {
            base.GUIDrawTexture(new Rect((UITaskDialog.panelStartX + (UITaskDialog.panelWidth * 0.22f)), (baseY + 135f) - 14f, UITaskDialog.ActionLoot_2.width * 0.65f, UITaskDialog.ActionLoot_2.height * 0.65f), UITaskDialog.ActionLoot_2, -1);
        }
        base.GUILabel(new Rect((UITaskDialog.panelStartX + (UITaskDialog.panelWidth * 0.35f)) - 32f, baseY + 135f, 30f, 20f), Core.getAdditionalLoot("loot3").ToString());
        if (UITaskDialog.ActionLoot != null)
        {
            base.GUIDrawTexture(new Rect((UITaskDialog.panelStartX + (UITaskDialog.panelWidth * 0.35f)), (baseY + 135f) - 14f, UITaskDialog.ActionLoot.width * 0.75f, UITaskDialog.ActionLoot.height * 0.75f), UITaskDialog.ActionLoot, -1);
        }
    }

    /// <summary>
    /// Draws up to three price columns at 13%, 38% and 63% of the panel width, each with a label 35
    /// px left of its icon, followed by a buy button. A price of zero or less skips that column
    /// entirely. baseY is raised 5 px only for the price row and restored before the button is
    /// placed. For the call with baseY 250, prices sit at Y 390 and the button at 250 + 177 = 427.
    /// </summary>
    private void DrawRedsSalePricePanel(float baseY, int firstPrice, int secondPrice, int thirdPrice, int decorId)
    {
        baseY += 5f;
        if (firstPrice > 0)
        {
            base.GUILabel(new Rect(((UITaskDialog.panelStartX + (UITaskDialog.panelWidth * 0.13f)) - 35f), baseY + 135f, 30f, 20f), firstPrice.ToString());
            if (UITaskDialog.ActionLoot != null)
            {
                base.GUIDrawTexture(new Rect(((UITaskDialog.panelStartX + (UITaskDialog.panelWidth * 0.13f))), (baseY + 135f) - 17f, UITaskDialog.ActionLoot.width * 0.95f, UITaskDialog.ActionLoot.height * 0.95f), UITaskDialog.ActionLoot_3, -1);
            }
        }
        if (secondPrice > 0)
        {
            base.GUILabel(new Rect(((UITaskDialog.panelStartX + (UITaskDialog.panelWidth * 0.38f)) - 35f), baseY + 135f, 30f, 20f), secondPrice.ToString());
            if (UITaskDialog.ActionLoot_2 != null)
            {
                base.GUIDrawTexture(new Rect(((UITaskDialog.panelStartX + (UITaskDialog.panelWidth * 0.38f))), (baseY + 135f) - 14f, UITaskDialog.ActionLoot_2.width * 0.7f, UITaskDialog.ActionLoot_2.height * 0.7f), UITaskDialog.ActionLoot_2, -1);
            }
        }
        if (thirdPrice > 0)
        {
            base.GUILabel(new Rect(((UITaskDialog.panelStartX + (UITaskDialog.panelWidth * 0.63f)) - 35f), baseY + 135f, 30f, 20f), thirdPrice.ToString());
            if (UITaskDialog.ActionLoot_3 != null)
            {
                base.GUIDrawTexture(new Rect(((UITaskDialog.panelStartX + (UITaskDialog.panelWidth * 0.63f))), (baseY + 135f) - 17f, UITaskDialog.ActionLoot_3.width * 0.8f, UITaskDialog.ActionLoot_3.height * 0.8f), UITaskDialog.ActionLoot, -1);
            }
        }
        baseY -= 5f;
        bool canBuy = false;
        // Only decoration 103 can enable purchase. Any other id leaves canBuy false, so the button
        // is always silver.
        if (decorId == 103)
        {
            // The Reds decoration rule in PromoActions decides whether the button is enabled.
            canBuy = PromoActions.CanBuyRedsDecor();
        }
        // Gold when the purchase is allowed, silver otherwise. The click still reaches
        // OnBuyRedsSale, which checks CanBuyRedsDecor again, so clicking a silver button does
        // nothing.
        UITexture buttonTexture = !canBuy ? UIDialog.btnSilver1 : UIDialog.btnGold1;
        // The 150 by 38 px button sits at 30% of the panel width, 42 px below the price row.
        UIZoomButton button = base.GUIButton(new Rect(UITaskDialog.panelStartX + (UITaskDialog.panelWidth * 0.3f), (baseY + 135f) + 42f, 150f, 38f), buttonTexture, DialogBase._("buy"), delegate {
            if (this.scale == this.scaleNorm)
            {
                this.OnBuyRedsSale(decorId);
            }
        }) as UIZoomButton;
        // Depends on GUIButton returning a UIZoomButton, because the as-cast yields null for any
        // other type. The target scale of 1 on every axis keeps the zoom animation at normal size.
        button.animationTargetScale = new Vector3(1f, 1f, 1f);
    }

    /// <summary>
    /// Acts only for id 103 while CanBuyRedsDecor holds, and ignores any other id. It plays the
    /// click sound, opens the purchase dialog for decoration 103, and then deactivates this dialog.
    /// </summary>
    private void OnBuyRedsSale(int goodsId)
    {
        if ((goodsId == 103) && PromoActions.CanBuyRedsDecor())
        {
            SoundManagerController.PlaySound(SoundType.onClick);
            DialogController.ShowBuyDecorationDialog(Decorations.GetIndexById(103));
            this.Deactivate();
        }
    }

    /// <summary>
    /// Shows the Thanksgiving sale, which has two price rows. While the sale is on its last step
    /// and the items are not yet bought, it also shows a buy-all button with its gold cost. The
    /// header text is the localised string for currentTask.quest.
    /// </summary>
    private void DrawThanksgivingSale()
    {
        int offsetY = 175;
        if (UITaskDialog.GirlMap == null)
        {
            UITaskDialog.GirlMap = Core.loadTexture("GUI/task/Thanksgivning/Girl_thankgiving");
        }
        this.TryLoadAddLootTextures();
        // The girl image is drawn at full size with its bottom 1 px below the dialog height, since
        // Y = dlgHeight - height + 1.
        base.GUIDrawTexture(new Rect(-35f, (this.dlgHeight - UITaskDialog.GirlMap.height) + 1f, UITaskDialog.GirlMap.width, UITaskDialog.GirlMap.height), UITaskDialog.GirlMap, -1);
        this.DrawBackPanel(new Rect(UITaskDialog.panelStartX, 60f, UITaskDialog.panelWidth, 455f));
        base.GUILabel(new Rect(UITaskDialog.panelStartX + 15, 50f, UITaskDialog.panelWidth - 13, 105f), DialogBase._(currentTask.quest));
        offsetY -= 150;
        // The offset is 25. The decoration row (id 105) costs 50 and 40 at baseY 125; the gold
        // row (id 0) costs 50 and 60 at baseY 245.
        this.DrawThenksgivinSalePricePanel(offsetY + 100, 50, 40, 105);
        this.DrawThenksgivinSalePricePanel(offsetY + 220, 50, 60, 0);
        // Both conditions must hold for the buy-all button to appear. Once
        // IsThanksgivingItemsBought is true, the button and its cost stay hidden.
        if (PromoActions.IsThanksgivingLastStep() && !PromoActions.IsThanksgivingItemsBought())
        {
            Rect buyAllButtonRect = new Rect(UITaskDialog.panelStartX + (UITaskDialog.panelWidth * 0.05f), offsetY + 442, 210f, 55f);
            // The -25 argument passes an extra value to DrawButton for this 210 by 55 px button.
            this.DrawButton(buyAllButtonRect, DialogBase._("buy"), -25f);
            base.GUIButton(buyAllButtonRect, string.Empty, delegate {
                if (this.scale == this.scaleNorm)
                {
                    this.OnBuyThanksgivingSaleItems();
                }
            });
            UITextStyle itemStyle = new UITextStyle(UIDialog.labelStyle);
            itemStyle.color = DialogBase.shadowColor;
            // The shown cost is GetThanksgivingSaleBuyItemsCost times Core.deflatio, truncated by
            // the int cast. For example, a cost of 25 with deflatio 1.5 shows 37.
            base.GUILabel(new Rect((UITaskDialog.panelStartX + (UITaskDialog.panelWidth * 0.05f)) + 150f, offsetY + 460, 30f, 20f), ((int) (PromoActions.GetThanksgivingSaleBuyItemsCost() * Core.deflatio)).ToString(), itemStyle);
            // The gold coin icon sits 30 px right of the cost label, at Y 475.
            base.GUIDrawTexture(new Rect((UITaskDialog.panelStartX + (UITaskDialog.panelWidth * 0.05f)) + 180f, offsetY + 450, UIDialog.coinsGold.width, UIDialog.coinsGold.height), UIDialog.coinsGold);
            // The extra loot row is drawn at baseY 25 + 325 = 350, but only together with the
            // buy-all button.
            this.DrawGrandSaleBuyLoot(offsetY + 325);
        }
    }

    /// <summary>
    /// decorId 0 means the row sells gold, and 105 means the first decoration. Any other id keeps
    /// canBuy true and draws the decoration for that id.
    /// </summary>
    private void DrawThenksgivinSalePricePanel(float baseY, int firstPrice, int secondPrice, uint decorId)
    {
        // canBuy starts true, so only ids 0 and 105 are checked against PromoActions.
        bool canBuy = true;
        if (decorId == 0)
        {
            canBuy = PromoActions.CanBuyThanksgivingDaySaleGold();
        }
        else if (decorId == 105)
        {
            canBuy = PromoActions.CanBuyThanksgivingDaySaleFirstDecor();
        }
        UITexture buttonTexture = !canBuy ? UIDialog.btnSilver1 : UIDialog.btnGold1;
        // The button rect is fixed at baseY + 182 before baseY changes. For baseY 125 the button
        // sits at Y 307, the row panel at 245, and the price labels at 265.
        Rect position = new Rect(UITaskDialog.panelStartX + (UITaskDialog.panelWidth * 0.3f), baseY + 182f, 150f, 38f);
        // baseY is raised 120 px only while the row panel and its picture are drawn, and the two
        // following statements undo that and add 5 px for the price line.
        baseY += 120f;
        if (decorId == 0)
        {
            this.DrawBackPanel(new Rect(UITaskDialog.panelStartX, baseY, UITaskDialog.panelWidth, 100f));
            base.GUIDrawTexture(new Rect(UITaskDialog.panelStartX + (UITaskDialog.panelWidth * 0.8f), baseY, UITaskDialog.panel.width * 0.5f, UITaskDialog.panel.height * 0.5f), UITaskDialog.panel);
            base.GUIDrawTexture(new Rect((UITaskDialog.panelStartX + (UITaskDialog.panelWidth * 0.8f)) + 20f, baseY + 25f, UIDialog.coinsGold.width * 1.2f, UIDialog.coinsGold.height * 1.2f), UIDialog.coinsGold);
            // The gold amount is 5 times Core.deflatio, truncated. A deflatio of 1 shows "x5", and
            // 0.5 shows "x2".
            base.GUILabel(new Rect((UITaskDialog.panelStartX + (UITaskDialog.panelWidth * 0.8f)) + 60f, baseY + 65f, 30f, 20f), "x" + ((int) (5.0 * Core.deflatio)).ToString());
        }
        else
        {
            this.DrawBackPanel(new Rect(UITaskDialog.panelStartX, baseY, UITaskDialog.panelWidth, 100f));
            // Any nonzero decorId is looked up with Decorations.GetIndexById and drawn near the
            // right edge, 15 px below the top of the row.
            this.DrawDecoration(new Rect(UITaskDialog.panelStartX + (UITaskDialog.panelWidth * 0.8f) + 10f, baseY + 15f, 0f, 0f), Decorations.GetIndexById(decorId), 0.5f, 0.5f, false);
        }
        baseY -= 120f;
        baseY += 5f;
        // The "needed" caption sits at panelStartX + 50, in front of the price columns.
        base.GUILabel(new Rect(UITaskDialog.panelStartX + 50, baseY + 135f, 30f, 20f), DialogBase._("ThanksgivingDaySaleNeeded").ToString());
        if (firstPrice > 0)
        {
            // Each price label is placed 130 px right of its column start, and its icon 40 px
            // right, so the icon comes before the "x" count.
            base.GUILabel(new Rect((UITaskDialog.panelStartX + (UITaskDialog.panelWidth * 0.13f)) + 130f, baseY + 135f, 30f, 20f), "x" + firstPrice.ToString());
            if (UITaskDialog.ActionLoot != null)
            {
                base.GUIDrawTexture(new Rect((UITaskDialog.panelStartX + (UITaskDialog.panelWidth * 0.13f)) + 40f, (baseY + 140f) - 20f, UITaskDialog.ActionLoot.width * 0.7f, UITaskDialog.ActionLoot.height * 0.7f), UITaskDialog.ActionLoot, -1);
            }
        }
        if (secondPrice > 0)
        {
            base.GUILabel(new Rect((UITaskDialog.panelStartX + (UITaskDialog.panelWidth * 0.38f)) + 130f, baseY + 135f, 30f, 20f), "x" + secondPrice.ToString());
            if (UITaskDialog.ActionLoot_2 != null)
            {
                base.GUIDrawTexture(new Rect(((UITaskDialog.panelStartX + (UITaskDialog.panelWidth * 0.38f)) + 40f), (baseY + 140f) - 20f, UITaskDialog.ActionLoot_2.width * 0.7f, UITaskDialog.ActionLoot_2.height * 0.7f), UITaskDialog.ActionLoot_2, -1);
            }
        }
        // baseY returns to its value on entry, though the button rect was already computed from it
        // earlier.
        baseY -= 5f;
        // The delegate captures decorId, so each row's button buys its own item. The click acts
        // only when scale equals scaleNorm.
        UIZoomButton button = base.GUIButton(position, buttonTexture, DialogBase._("buy"), delegate {
            if (this.scale == this.scaleNorm)
            {
                this.OnBuyThanksgivingSale(decorId);
            }
        }) as UIZoomButton;
        button.animationTargetScale = new Vector3(1f, 1f, 1f);
    }

    /// <summary>
    /// Plays the click sound on every call, even when the items were already bought and nothing
    /// else happens.
    /// </summary>
    private void OnBuyThanksgivingSaleItems()
    {
        SoundManagerController.PlaySound(SoundType.onClick);
        if (!PromoActions.IsThanksgivingItemsBought())
        {
            // When the player has enough gold, the cost is taken from their gold,
            // PromoActions.SetGrandparentsItemsBought is called, loot1 and loot2 are topped up,
            // and the task switch is triggered for the current task.
            if (Core.getGold() >= PromoActions.GetThanksgivingSaleBuyItemsCost())
            {
                // The cost is negated, so addGold subtracts it. The second argument, 2100, is
                // passed through unchanged.
                Core.addGold(-PromoActions.GetThanksgivingSaleBuyItemsCost(), 2100);
                PromoActions.SetGrandparentsItemsBought();
                // Brings loot1 up to 50 and loot2 up to 40. A player holding 12 of loot1 gets 38;
                // one holding more keeps it.
                int missingLoot1 = Mathf.Max(0, 50 - Core.getAdditionalLoot("loot1"));
                // Max with 0 keeps the top-up from going negative. A player holding 55 of loot2
                // gets 0 more rather than -15.
                int missingLoot2 = Mathf.Max(0, 40 - Core.getAdditionalLoot("loot2"));
                Core.addAdditionalLoot(missingLoot1, "loot1");
                Core.addAdditionalLoot(missingLoot2, "loot2");
                // Passes currentTask to TaskController so the task dialog can move on after the
                // purchase.
                TaskController.OnSwitchDialogTasksByObj(UITaskDialog.currentTask);
            }
            else
            {
                // Passes the shortfall to the out-of-gold dialog. With a cost of 120 and 45 gold,
                // it passes 75.
                DialogController.ShowUpsDialog(true, PromoActions.GetThanksgivingSaleBuyItemsCost() - Core.getGold());
            }
        }
    }
}
