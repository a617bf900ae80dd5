/*
 * Draws a Unity IMGUI dialog in a fixed 1024x768 markup space, animates it in by scaling, and
 * turns pointer input into button hover, click and close-on-outside-touch behaviour. BasicStart
 * must run first: it pads and centres the layout, picks scaleForResolution and restores the
 * Facebook and Twitter toggles from PlayerPrefs. LoadTextures fills the shared static textures
 * that every drawing helper reads. Each OnGuiHandler pass runs Appear while animate is set, builds
 * GUI.matrix from position and scale, and opens a window whose callback Init draws the OK/No
 * buttons, the title, subclass content and guide arrows inside a group at left/top.
 * ListenMouseEvents then hit-tests the named button rects, sends
 * "<name>OnMouseEnter"/"<name>OnMouseOut" messages, and sets ShouldDeactivate after a press and
 * release outside the dialog. Init's full-screen button then calls OnNoBtnClicked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Dialog : DialogBase
{
    /// <summary>
    /// OK and No button images, static so that every dialog shares them; they stay null until
    /// LoadTextures runs, and updateOkBtn/updateNoBtn read their sizes.
    /// </summary>
    protected static Texture OkBtnTexture2;
    protected static Texture NoBtnTexture2;

    /// <summary>
    /// Assigned to GUI.skin on every OnGuiHandler pass, and Init reads skin.window.font for the
    /// title, so it must be set before the dialog draws.
    /// </summary>
    public GUISkin skin;

    /// <summary>
    /// Name of the button under the pointer on the previous ListenMouseEvents call, kept so that
    /// OnMouseOut is sent once when the pointer leaves it.
    /// </summary>
    protected string lastTooltip;

    /// <summary>
    /// Shared textures, each loaded at most once by LoadTextures (only while the field is null) and
    /// then reused by all dialog instances.
    /// </summary>
    protected static Texture titleSlot;
    protected static Texture marqueeBackground;
    protected static Texture backWnd;
    protected static Texture btnGold1;
    protected static Texture btnSilver1;
    protected static Texture btnGold2;
    protected static Texture btnSilver2;
    protected static Texture coinsGold;
    protected static Texture coinsSilver;
    protected static Texture expStar;
    protected static Texture leftBtnTexture;
    protected static Texture rightBtnTexture;
    protected static Texture ExpTexture;
    protected static Texture pero;
    protected static Texture zBtn;
    protected static Texture FbBtn;
    protected static Texture TwBtn;
    protected static Texture FbBtn_gray;
    protected static Texture TwBtn_gray;
    protected static Texture borderItem;

    protected static Texture gorodPanel02;
    protected static Texture fabricbg;
    protected static Texture resfon;
    protected static Texture resfon_locked;
    protected static Texture resfon_question;
    protected static Texture resLight;
    protected static Texture resProgress;
    protected static Texture resLock;
    protected static Texture shopPanel1;
    protected static Texture storePanel1;
    protected static Texture academyPanel1;
    protected static Texture townhallPanel1;
    protected static Texture shopkeeper;
    protected static Texture shopkeeper_monochrome;
    protected static Texture ActiveAirship;
    protected static Texture Airship;
    protected static Texture fortunetellerActive;
    protected static Texture fortuneteller;
    protected static Texture windowPanel;
	protected static Texture helpPanel;
	protected static Texture particle;
	
	/// <summary>
	/// Checkbox images used by AddFBButton and AddTWButton; checkboxChecked's size also positions
	/// the unchecked and highlight images.
	/// </summary>
	protected static Texture taskCompletedIcon;
	protected static Texture CompletedButton;
	protected static Texture UnCompletedButton;
	protected static Texture checkboxHighlight;
	protected static Texture checkboxChecked;
	protected static Texture checkboxUnchecked;
	
	/// <summary>
	/// Spinner image drawn by DrawLoader(Vector2) at its own pixel size.
	/// </summary>
	protected static Texture loader;

    protected static Texture bonusMarker;
    protected static Texture plusMarker;
    protected static Texture minusMarker;

    /// <summary>
    /// Maps a button name to its hover rect in layout coordinates (relative to left/top);
    /// ListenMouseEvents tests pointer positions against the values and builds message names from
    /// the keys.
    /// </summary>
    private ArrayHashtable buttons = new ArrayHashtable();
    /// <summary>
    /// Spinner rotation in degrees, advanced by DrawLoader and kept under 360 by subtracting 360
    /// once it passes that value.
    /// </summary>
    private float loaderAngle;

    /// <summary>
    /// Registers a hover region under btnName; ListenMouseEvents then reports entering and leaving
    /// it by that name.
    /// </summary>
    public override void AddButton(string btnName, Rect btnRect)
    {
        buttons.Add(btnName, btnRect);
    }

    public override void RemoveButton(string btnName)
    {
        buttons.Remove(btnName);
    }

    /// <summary>
    /// Scans the keys linearly and stops at the first equal one, so Remove is only called for a
    /// name that is present.
    /// </summary>
    public void RemoveButtonIfExists(string btnName)
    {
        bool isFound = false;

        for (int i = 0; i < buttons.Count && !isFound; ++i) if(btnName == (string) buttons.Keys[i]) isFound = true;

        if(isFound) buttons.Remove(btnName);
    }

    /// <summary>
    /// Opens a GUI group at left/top sized width x height, so everything drawn before EndLayout
    /// uses coordinates relative to the dialog's top-left corner; the same offset is subtracted
    /// from pointer positions in GetLocalMousePosition and ListenMouseEvents.
    /// </summary>
    protected void BeginLayout()
    {
        Rect rect = new Rect(left, top, width, height);
        GUI.BeginGroup(rect);
    }

    protected void EndLayout()
    {
        GUI.EndGroup();
    }

    protected void Label3D(Rect rc, string title)
    {
        Label3D(rc, title, GUI.skin.label, 1);
    }

    protected void Label3D(Rect rc, string title, GUIStyle labelStyle)
    {
        Label3D(rc, title, labelStyle, 1);
    }

    /// <summary>
    /// Draws an outlined label: four copies in shadowColor, offset by delta diagonally, then the
    /// text in its own colour at the original spot. With delta 1 and rc at (10,10) the shadows land
    /// at (9,9), (11,9), (11,11) and (9,11), and the final label at (10,10). The style's text
    /// colour is restored before the last draw, so the caller's style is left unchanged.
    /// </summary>
    protected void Label3D(Rect rc, string title, GUIStyle labelStyle, int delta)
    {
        Color oldColor = labelStyle.normal.textColor;
        labelStyle.normal.textColor = shadowColor;
        rc.x -= delta; rc.y -= delta;
        GUI.Label(rc, title, labelStyle);
        rc.x += 2 * delta;
        GUI.Label(rc, title, labelStyle);
        rc.y += 2 * delta;
        GUI.Label(rc, title, labelStyle);
        rc.x -= 2 * delta;
        GUI.Label(rc, title, labelStyle);
        rc.x += delta;
        rc.y -= delta;
        labelStyle.normal.textColor = oldColor;
        GUI.Label(rc, title, labelStyle);
    }

    /// <summary>
    /// Fills the interior of windowPanel, inset 25 px at the top and 7 px on the other sides, by
    /// tiling the texture's pixel region (32,51,181,172).
    /// </summary>
    public static void DrawWindowCenter(Rect rc)
    {
        float tm = 25;
        float bm = 7;
        float lm = 7;
        float rm = 7;
        Rect centerPixels = new Rect(32, 51, 181, 172);
        DrawWindowCenter(windowPanel, rc, lm, tm, rm, bm, centerPixels, true);
    }

    /// <summary>
    /// Graphics.DrawTexture is only used during Repaint, so layout and input passes return at once.
    /// </summary>
    public static void DrawWindowCenter(Texture tex, Rect rc, float lm, float tm, float rm, float bm, Rect centerPixels, bool tile = false)
    {
        if (!Event.current.type.Equals(EventType.Repaint)) return;

		// cw/ch start as the source region's size in pixels; in tile mode they become the
		// on-screen tile size.
		int cw = (int)centerPixels.width;
		int ch = (int)centerPixels.height;

        // Calculate texture coordinates
        Rect texc = Functions.PixelsToUV(centerPixels, tex);

        // Calculate rectangle for middle part
        Rect mrc = new Rect(rc.x + lm, rc.y + tm, rc.width - lm - rm, rc.height - tm - bm);

        // Tile mode fits a whole number of tiles into the middle rect and stretches each one
        // slightly so they fill it with no partial tile.
        if (tile)
        {
            // Calculate the number of repeats for middle part
            int rvc = (int)Mathf.Round(mrc.width / cw);
            // rvc counts tiles along the width and rhc along the height, each rounded to the
            // nearest whole tile.
            int rhc = (int)Mathf.Round(mrc.height / ch);

            // Set minimum to 1
            if (rvc < 1) rvc = 1;
            // A middle area smaller than half a tile rounds to 0 tiles; clamping to 1 stretches a
            // single tile over it.
            if (rhc < 1) rhc = 1;

            // Calculate texture coords for middle part
            cw = (int)Mathf.Ceil(mrc.width / rvc);
            // Tile size is rounded up so rvc tiles cover the width. Example: width 401 with a 181
            // px source gives rvc = round(2.215) = 2 and cw = ceil(200.5) = 201.
            ch = (int)Mathf.Ceil(mrc.height / rhc);
            // Integer division halves the overflow to centre the tiles. Continuing the example:
            // (201*2 - 401 + 1) / 2 = 1, so the tiles start 1 px further left. With width 400, cw
            // is 200 and the shift is (400 - 400 + 1) / 2 = 0.
            lm -= (cw * rvc - (int)mrc.width + 1) / 2;
            tm -= (ch * rhc - (int)mrc.height + 1) / 2;

            // Recalculate rectangle for middle part
            mrc = new Rect(rc.x + lm, rc.y + tm, cw * rvc, ch * rhc);

            // Vertical
            for (int x = 0; x < rvc; x++)
            {
                for (int y = 0; y < rhc; y++)
                {
                    // Every tile maps the whole source region texc onto cw x ch, so the pattern is
                    // scaled slightly rather than cropped.
                    Graphics.DrawTexture(new Rect(mrc.x + x * cw, mrc.y + y * ch, cw, ch), tex, texc, 0, 0, 0, 0);
                }
            }
        }
        else Graphics.DrawTexture(mrc, tex, texc, 0, 0, 0, 0);
    }

    /// <summary>
    /// Top band 46 px high, bottom band 28 px, side strips 16 px wide, all cut from windowPanel.
    /// </summary>
    public static void DrawWindowBorder(Rect rc)
    {
        float th = 46;
        float bh = 28;
        float lw = 16;
        float rw = 16;
        DrawWindowBorder(windowPanel, rc, lw, th, rw, bh);
    }

    /// <summary>
    /// Builds a frame from slices of tex. The texture is split at its horizontal middle: each half
    /// of the top and bottom bands is drawn at its own size at the matching corner. Narrow side
    /// strips continue the corners, a centre slice of the bands stretches across the gap, and the
    /// remaining side height is stretched to fit rc. Repaint only, like DrawWindowCenter.
    /// </summary>
    public static void DrawWindowBorder(Texture tex, Rect rc, float lw, float th, float rw, float bh)
    {
        if (!Event.current.type.Equals(EventType.Repaint)) return;

        // Calculate coordinates
        Rect texc = new Rect(0, 0, tex.width / 2, th);
        // texc is the left half of the top band, drawn at the top-left corner; trc is an lw x th
        // strip just below it, drawn beneath so that the corner extends one more th downward.
        Rect trc = new Rect(0, th, lw, th);

        Graphics.DrawTexture(new Rect(rc.xMin + texc.x, rc.yMin + texc.y, texc.width, texc.height), tex, Functions.PixelsToUV(texc, tex), 0, 0, 0, 0);
        Graphics.DrawTexture(new Rect(rc.xMin + trc.x, rc.yMin + trc.y, trc.width, trc.height), tex, Functions.PixelsToUV(trc, tex), 0, 0, 0, 0);
        
        // Same pair for the right side, aligned to rc.xMax.
        texc = new Rect(tex.width / 2, 0, tex.width / 2, th);
        trc = new Rect(tex.width - rw, th, rw, th);

        Graphics.DrawTexture(new Rect(rc.xMax - texc.width, rc.yMin + texc.y, texc.width, texc.height), tex, Functions.PixelsToUV(texc, tex), 0, 0, 0, 0);
        Graphics.DrawTexture(new Rect(rc.xMax - trc.width, rc.yMin + trc.y, trc.width, trc.height), tex, Functions.PixelsToUV(trc, tex), 0, 0, 0, 0);

        //bottom
        texc = new Rect(0, tex.height - bh, tex.width / 2, bh);
        // Bottom band halves come from the last bh rows, and the side pieces from the bh rows
        // above them, drawn 2*bh up from rc.yMax.
        trc = new Rect(0, tex.height - 2 * bh, lw, bh);

        Graphics.DrawTexture(new Rect(rc.xMin + texc.x, rc.yMax - bh, texc.width, texc.height), tex, Functions.PixelsToUV(texc, tex), 0, 0, 0, 0);
        Graphics.DrawTexture(new Rect(rc.xMin + trc.x, rc.yMax - 2 * bh, trc.width, trc.height), tex, Functions.PixelsToUV(trc, tex), 0, 0, 0, 0);

        texc = new Rect(tex.width / 2, tex.height - bh, tex.width / 2, bh);
        trc = new Rect(tex.width - rw, tex.height - 2 * bh, rw, bh);

        Graphics.DrawTexture(new Rect(rc.xMax - texc.width, rc.yMax - bh, texc.width, texc.height), tex, Functions.PixelsToUV(texc, tex), 0, 0, 0, 0);
        Graphics.DrawTexture(new Rect(rc.xMax - trc.width, rc.yMax - 2 * bh, trc.width, trc.height), tex, Functions.PixelsToUV(trc, tex), 0, 0, 0, 0);

        //middle
        texc = new Rect(0, (2 * th), lw, tex.height - 2 * th - 2 * bh);
        // Side strips take the texture's height left between the corner pieces (tex.height - 2*th
        // - 2*bh) and stretch it over rc's matching height; rc should be at least 2*th + 2*bh tall
        // (148 px with the defaults) for a non-negative strip height.
        trc = new Rect(tex.width - rw, 2 * th, rw, tex.height - 2 * th - 2 * bh);

        Graphics.DrawTexture(new Rect(rc.xMin + texc.x, rc.yMin + texc.y, texc.width, rc.height - 2 * th - 2 * bh), tex, Functions.PixelsToUV(texc, tex), 0, 0, 0, 0);
        Graphics.DrawTexture(new Rect(rc.xMax - trc.width, rc.yMin + trc.y, trc.width, rc.height - 2 * th - 2 * bh), tex, Functions.PixelsToUV(trc, tex), 0, 0, 0, 0);

        // An 8 px wide column around the texture's horizontal centre, from the top band and from
        // the bottom band, used as stretchable filler.
        texc = new Rect(tex.width / 2 - 4, 0, 8, th);
        trc = new Rect(tex.width / 2 - 4, tex.height - bh, 8, bh);

        // Fills between the two band halves: it starts tex.width/2 in and is rc.width - tex.width
        // wide. Example: a 256 px texture and a 600 px rc give halves at 0..128 and 472..600 and
        // filler over 128..472.
        Graphics.DrawTexture(new Rect(rc.xMin + tex.width / 2, rc.yMin + texc.y, rc.width - tex.width, texc.height), tex, Functions.PixelsToUV(texc, tex), 0, 0, 0, 0);
        Graphics.DrawTexture(new Rect(rc.xMin + tex.width / 2, rc.yMax - trc.height, rc.width - tex.width, trc.height), tex, Functions.PixelsToUV(trc, tex), 0, 0, 0, 0);
    }

    //add Facebook button
    protected override void AddFBButton(Vector2 _fbButtonPos, int silverReward, int goldReward, int expReward, bool checkbox)
    {
        // Stores the unscaled rewards on the instance; only the drawn gold text below is scaled.
        this.fbSilverReward = silverReward;
        this.fbGoldReward   = goldReward;
        this.fbExpReward    = expReward;
        
        if(checkbox)
        {
        	// Checkbox sits a third of its width left of the given point and is centred vertically
        	// on it.
        	Rect checkRect = new Rect(_fbButtonPos.x - checkboxChecked.width / 3,
                               _fbButtonPos.y - checkboxChecked.height / 2,
                               checkboxChecked.width,
                               checkboxChecked.height);
        	// Shown as checked only when logged in and fbClicked is set; when logged out it is
        	// always unchecked, even if the saved preference is 1.
        	if(IsLoggedOnFacebook()&&fbClicked) GUI.DrawTexture(checkRect, checkboxChecked);
        	else GUI.DrawTexture(checkRect, checkboxUnchecked);
        	
        	// fbButtonHighlight comes from ListenMouseEvents on the previous pass, when the
        	// pointer was inside fbButtonRect.
        	if(fbButtonHighlight)
            	GUI.DrawTexture(checkRect, checkboxHighlight);
        }
        
        // Icon drawn half an icon width right of the point; the gray variant is used while not
        // logged in.
        GUI.DrawTexture(new Rect(_fbButtonPos.x + FbBtn.width / 2,
                               _fbButtonPos.y - FbBtn.height / 2,
                               FbBtn.width,
                               FbBtn.height),
                               IsLoggedOnFacebook() ? FbBtn : FbBtn_gray);
        
        // Click area spans two icon widths, from half an icon left of the point, so it covers both
        // checkbox and icon.
        fbButtonRect = new Rect(_fbButtonPos.x - FbBtn.width / 2,
                               _fbButtonPos.y - FbBtn.height / 2,
                               FbBtn.width * 2,
                               FbBtn.height);

        // All three reward rects start 10 px inside the click area's right edge with zero width;
        // each branch below sets its own width and row.
        Rect silverRect = new Rect(fbButtonRect.xMax - 10, fbButtonRect.yMin, 0, FbBtn.height);
        Rect goldRect = new Rect(fbButtonRect.xMax - 10, fbButtonRect.yMin, 0, FbBtn.height);
        Rect expRect = new Rect(fbButtonRect.xMax - 10, fbButtonRect.yMin, 0, FbBtn.height);

        // The shared skin's label alignment is switched to MiddleRight for the reward text and
        // restored after the last reward, so later labels keep their own alignment.
        TextAnchor bkAnchor = GUI.skin.label.alignment;
        GUI.skin.label.alignment = TextAnchor.MiddleRight;
        if (silverReward > 0)
        {
            string reward = "+ " + silverReward;
            // Width is estimated at 16 px per character: "+ 150" has 5 characters and gets 80 px.
            silverRect.width = reward.Length * 16;
            // When gold is also shown, silver moves up a third of the icon height and gold moves
            // down a third, giving two rows.
            if (goldReward > 0) silverRect.y -= FbBtn.height / 3;

            GUI.Label(silverRect, reward);
            // The coin goes 5 px right of the label and is centred on the label's row: y moves to
            // the row's middle, then up half the coin height.
            silverRect.x += silverRect.width + 5;
            silverRect.y += silverRect.height / 2;
            silverRect.width = coinsSilver.width; silverRect.height = coinsSilver.height;
            silverRect.y -= coinsSilver.height / 2;
            GUI.DrawTexture(silverRect, coinsSilver);
        }

        if (goldReward > 0)
        {

            // The displayed gold is goldReward times Core.deflatio, truncated to int; if that
            // factor were 0.5, a reward of 15 would show as "+ 7".
            string reward = "+ " + (int)(goldReward * Core.deflatio);
            goldRect.width = reward.Length * 16;
            // With silver present, silverRect.x now holds the silver coin's x, so gold's
            // right-aligned text ends 5 px before that coin, under the silver text, on the lower
            // row.
            if (silverReward > 0) { goldRect.x = silverRect.x - goldRect.width - 5; goldRect.y += FbBtn.height / 3; }

            GUI.Label(goldRect, reward);
            goldRect.x += goldRect.width + 5;
            goldRect.y += goldRect.height / 2;
            goldRect.width = coinsGold.width; goldRect.height = coinsGold.height;
            goldRect.y -= coinsGold.height / 2;
            GUI.DrawTexture(goldRect, coinsGold);
        }

        if (expReward > 0)
        {
            string reward = "+ " + expReward;
            expRect.width = reward.Length * 16;
            // Exp is right-aligned against the silver coin if silver is shown, otherwise against
            // the gold coin, and moved to the lower row; with neither, it keeps the starting row.
            if (silverReward > 0) { expRect.x = silverRect.x - expRect.width - 5; expRect.y += FbBtn.height / 3; }
            else if (goldReward > 0) { expRect.x = goldRect.x - expRect.width - 5; expRect.y += FbBtn.height / 3; }

            GUI.Label(expRect, reward);
            expRect.x += expRect.width + 5;
            expRect.y += expRect.height / 2;
            expRect.width = expStar.width; expRect.height = expStar.height;
            expRect.y -= expStar.height / 2;
            GUI.DrawTexture(expRect, expStar);
        }
        GUI.skin.label.alignment = bkAnchor;

        // Clicking while logged out starts a Facebook connection and marks the option on; while
        // logged in it flips the option.
        if (GUI.Button(this.fbButtonRect, string.Empty))
        {
            if (!IsLoggedOnFacebook())
            {
                ConnectFacebook(string.Empty);
                fbClicked = true;
            }
            else fbClicked = !fbClicked;
            // Only checkbox mode saves the choice; BasicStart reads "fbClicked" back, with 1 when
            // no value is stored.
            if(checkbox)
            	PlayerPrefs.SetInt("fbClicked", (fbClicked)? 1 : 0);
        }
        // Without a checkbox the option always follows the login state, which overrides any toggle
        // made in the click branch.
        if(!checkbox)
        	fbClicked = IsLoggedOnFacebook(); 
    }

    //add twitter button
    protected override void AddTWButton(Vector2 _twButtonPos, int silverReward, int goldReward, int expReward, bool checkbox)
    {
        // Same layout, reward rows and toggle rules as AddFBButton, using the Twitter images,
        // twButtonRect, twClicked and the "twClicked" preference.
        this.twSilverReward = silverReward;
        this.twGoldReward   = goldReward;
        this.twExpReward    = expReward;
        
        if(checkbox)
        {
        	Rect checkRect = new Rect(_twButtonPos.x - checkboxChecked.width / 3,
                               _twButtonPos.y - checkboxChecked.height / 2,
                               checkboxChecked.width,
                               checkboxChecked.height);
        	// Checked only when logged on to Twitter and twClicked is set.
        	if(IsLoggedOnTwitter() && twClicked) GUI.DrawTexture(checkRect, checkboxChecked);
        	else GUI.DrawTexture(checkRect, checkboxUnchecked);
        	
        	if(twButtonHighlight)
            	GUI.DrawTexture(checkRect, checkboxHighlight);
        }
        
        GUI.DrawTexture(new Rect(_twButtonPos.x + TwBtn.width / 2,
                               _twButtonPos.y - TwBtn.height / 2,
                               TwBtn.width,
                               TwBtn.height),
                               IsLoggedOnTwitter() ? TwBtn : TwBtn_gray);
        
        twButtonRect = new Rect(_twButtonPos.x - TwBtn.width / 2,
                               _twButtonPos.y - TwBtn.height / 2,
                               TwBtn.width * 2,
                               TwBtn.height);

        Rect silverRect = new Rect(twButtonRect.xMax - 10, twButtonRect.yMin, 0, TwBtn.height);
        Rect goldRect = new Rect(twButtonRect.xMax - 10, twButtonRect.yMin, 0, TwBtn.height);
        Rect expRect = new Rect(twButtonRect.xMax - 10, twButtonRect.yMin, 0, TwBtn.height);

        TextAnchor bkAnchor = GUI.skin.label.alignment;
        GUI.skin.label.alignment = TextAnchor.MiddleRight;
        if (silverReward > 0)
        {
            string reward = "+ " + silverReward;
            silverRect.width = reward.Length * 16;
            if (goldReward > 0) silverRect.y -= TwBtn.height / 3;

            GUI.Label(silverRect, reward);
            silverRect.x += silverRect.width + 5;
            silverRect.y += silverRect.height / 2;
            silverRect.width = coinsSilver.width; silverRect.height = coinsSilver.height;
            silverRect.y -= coinsSilver.height / 2;
            GUI.DrawTexture(silverRect, coinsSilver);
        }

        if (goldReward > 0)
        {

            // Gold is shown scaled by Core.deflatio and truncated, as for Facebook.
            string reward = "+ " + (int)(goldReward * Core.deflatio);
            goldRect.width = reward.Length * 16;
            if (silverReward > 0) { goldRect.x = silverRect.x - goldRect.width - 5; goldRect.y += TwBtn.height / 3; }

            GUI.Label(goldRect, reward);
            goldRect.x += goldRect.width + 5;
            goldRect.y += goldRect.height / 2;
            goldRect.width = coinsGold.width; goldRect.height = coinsGold.height;
            goldRect.y -= coinsGold.height / 2;
            GUI.DrawTexture(goldRect, coinsGold);
        }

        if (expReward > 0)
        {
            string reward = "+ " + expReward;
            expRect.width = reward.Length * 16;
            if (silverReward > 0) { expRect.x = silverRect.x - expRect.width - 5; expRect.y += TwBtn.height / 3; }
            else if (goldReward > 0) { expRect.x = goldRect.x - expRect.width - 5; expRect.y += TwBtn.height / 3; }

            GUI.Label(expRect, reward);
            expRect.x += expRect.width + 5;
            expRect.y += expRect.height / 2;
            expRect.width = expStar.width; expRect.height = expStar.height;
            expRect.y -= expStar.height / 2;
            GUI.DrawTexture(expRect, expStar);
        }
        GUI.skin.label.alignment = bkAnchor;

        // Logged out: connect and set the option on; logged in: flip it.
        if (GUI.Button(this.twButtonRect, string.Empty))
        {
            if (!IsLoggedOnTwitter())
            {
                ConnectTwitter(string.Empty);
                twClicked = true;
            }
            else twClicked = !twClicked;
            
            if(checkbox)
            	PlayerPrefs.SetInt("twClicked", (twClicked)? 1 : 0);
        }
        // Without a checkbox, twClicked is reset to the login state on every call.
        if(!checkbox)
        	twClicked = IsLoggedOnTwitter();
    }

    /// <summary>
    /// Each texture is loaded only while its field is null, so after the first call later calls
    /// only cost the null checks. The elapsed Core.getTime difference is logged at the end.
    /// </summary>
    public static void LoadTextures()
    {
        double t0 = Core.getTime();
        if (marqueeBackground == null)//black back for titles
        {
            marqueeBackground = Core.loadTexture("GUI/panels/forexfon");
        }

        if (titleSlot == null)//black back for titles
        {
            titleSlot = Core.loadTexture("GUI/panels/lunka");
        }

        //ok button
        if (OkBtnTexture2 == null)
        {
            OkBtnTexture2 = Core.loadTexture("GUI/buttons/vBtn2");
        }

        //no button
        if (NoBtnTexture2 == null)
        {
            NoBtnTexture2 = Core.loadTexture("GUI/buttons/xBtn2");
        }

        //main panel
        if (backWnd == null)
        {
            backWnd = Core.loadTexture("GUI/panels/backWnd");
        }

        //buttons gold
        if (btnGold1 == null)
        {
            btnGold1 = Core.loadTexture("GUI/buttons/btnGold");
        }

        if (btnGold2 == null)
        {
            btnGold2 = Core.loadTexture("GUI/buttons/btnGold2");
        }

        //buttons silver
        if (btnSilver1 == null)
        {
            btnSilver1 = Core.loadTexture("GUI/buttons/btnSilver");
        }

        if (btnSilver2 == null)
        {
            btnSilver2 = Core.loadTexture("GUI/buttons/btnSilver2");
        }

        if (coinsGold == null)
        {
            coinsGold = Core.loadTexture("GUI/buttons/coins_gold");
        }

        if (coinsSilver == null)
        {
            coinsSilver = Core.loadTexture("GUI/buttons/coins_silver");
        }

        if (expStar == null)
        {
            expStar = Core.loadTexture("GUI/icons/exp");
        }

        if (leftBtnTexture == null)
        {
            leftBtnTexture = Core.loadTexture("GUI/buttons/lev");
        }

        if (rightBtnTexture == null)
        {
            rightBtnTexture = Core.loadTexture("GUI/buttons/prav");
        }

        // Loads the same path as expStar into a separate field.
        if (ExpTexture == null)
        {
            ExpTexture = Core.loadTexture("GUI/icons/exp");
        }

        if (pero == null)
        {
            pero = Core.loadTexture("GUI/panels/pero");
        }

        if (zBtn == null)
        {
            zBtn = Core.loadTexture("GUI/buttons/zBtn");
        }

        if (FbBtn == null)
        {
            FbBtn = Core.loadTexture("GUI/icons/Facebook_icon");
        }

        if (TwBtn == null)
        {
            TwBtn = Core.loadTexture("GUI/icons/Twitter_icon");
        }

        if (FbBtn_gray == null)
        {
            FbBtn_gray = Core.loadTexture("GUI/icons/Facebook_icon_gray");
        }

        if (TwBtn_gray == null)
        {
            TwBtn_gray = Core.loadTexture("GUI/icons/Twitter_icon_gray");
        }

        if (gorodPanel02 == null)
        {
            gorodPanel02 = Core.loadTexture("GUI/panels/gorodPanel02");
        }

        if (fabricbg == null)
        {
            fabricbg = Core.loadTexture("fabricbg");
        }

        if (borderItem == null)
        {
            borderItem = Core.loadTexture("GUI/panels/ooo01");
        }

        if (resfon == null)
        {
            resfon = Core.loadTexture("GUI/panels/resfon");
        }

        if (resfon_locked == null)
        {
            resfon_locked = Core.loadTexture("GUI/panels/resfon_locked");
        }

        if (resfon_question == null)
        {
            resfon_question = Core.loadTexture("GUI/panels/resfon_question");
        }

        if (resLight == null)
        {
            resLight = Core.loadTexture("GUI/panels/resLight");
        }

        if (resProgress == null)
        {
            resProgress = Core.loadTexture("GUI/panels/progress");
        }

        if (resLock == null)
        {
            resLock = Core.loadTexture("GUI/panels/resLock");
        }

        if (shopPanel1 == null)
        {
            shopPanel1 = Core.loadTexture("GUI/CityBuildings/shop1");
        }

        if (storePanel1 == null)
        {
            storePanel1 = Core.loadTexture("GUI/CityBuildings/storehouse1");
        }

        if (academyPanel1 == null)
        {
            academyPanel1 = Core.loadTexture("GUI/CityBuildings/academy1");
        }

        if (townhallPanel1 == null)
        {
            townhallPanel1 = Core.loadTexture("GUI/CityBuildings/townhall1");
        }

        if (shopkeeper == null)
        {
            shopkeeper = Core.loadTexture("GUI/shopkeeper/shopkeeper_reflected");
        }

        if (shopkeeper_monochrome == null)
        {
            shopkeeper_monochrome = Core.loadTexture("GUI/shopkeeper/shopkeeper_monochrome");
        }

        if (ActiveAirship == null)
        {
            ActiveAirship = Core.loadTexture("GUI/Airship/derejabl1");
        }

        if (Airship == null)
        {
            Airship = Core.loadTexture("GUI/Airship/derejabl_lock");
        }

        if (fortunetellerActive == null)
        {
            fortunetellerActive = Core.loadTexture("GUI/shopkeeper/gadalka");
        }

        if (fortuneteller == null)
        {
            fortuneteller = Core.loadTexture("GUI/shopkeeper/gadalka_monochrome");
        }

        if (windowPanel == null)
        {
            windowPanel = Core.loadTexture("GUI/panels/windowPanel");
        }

		if (helpPanel == null) {
			helpPanel = Core.loadTexture("GUI/panels/helpPanel");
		}

		if (particle == null)
		{
			particle = Core.loadTexture("particle");
		}
		
		if (taskCompletedIcon == null)
			taskCompletedIcon = Core.loadTexture("GUI/buttons/completed_icon");
		
		if (CompletedButton == null)
			CompletedButton = Core.loadTexture("GUI/buttons/completed");
		
		if (UnCompletedButton == null)
			UnCompletedButton = Core.loadTexture("GUI/buttons/nocompleted");
		
		if(checkboxHighlight == null)
			checkboxHighlight = Core.loadTexture("GUI/buttons/checkbox_highlight");
		
		if(checkboxChecked == null)
			checkboxChecked = Core.loadTexture("GUI/buttons/checkbox_checked");
		
		if(checkboxUnchecked == null)
			checkboxUnchecked = Core.loadTexture("GUI/buttons/checkbox_unchecked");
		
		if(loader == null)
			loader = Core.loadTexture("GUI/loader");

        if (bonusMarker == null)
        {
            bonusMarker = Core.loadTexture("GUI/buttons/bonusmarker");
        }

        if (plusMarker == null)
        {
            plusMarker = Core.loadTexture("GUI/buttons/plusmarker");
        }

        if (minusMarker == null)
        {
            minusMarker = Core.loadTexture("GUI/buttons/minusmarker");
        }
        double t2 = Core.getTime() - t0;
        ESDebug.Log("FUUUUUUUUUUUUUUUUUUCK!!!!!!!!!!!!!!!!!!!!!!! ! ! LoadTextures takes " + t2 + " ms");
	}

    public void BasicStart()
    {
        // Markup height is fixed at 768 and the width follows the screen's aspect ratio: 1920x1080
        // gives 768 * 1920 / 1080 = 1365.33.
        markupWidth = 768f * Screen.width / Screen.height; //little hack to support both portrait and landscape.
        markupHeight = 768f;

        // Adds 36 px of width and 48 px of height padding; each call adds them again, so one call
        // per dialog keeps the intended size.
        width += 36;
        // Centres the padded layout in 1024x768: a width of 500 becomes 536 and left = (1024 -
        // 536) / 2 = 244.
        left = (1024 - width) / 2;

        height += 48;
        top = (768 - height) / 2;

        // -1 marks right/bottom as unset; they then mirror the left and top margins.
        if (right == -1) right = 1024 - left;
        if (bottom == -1) bottom = 768 - top;

        // The largest scale at which the dialog, at its peak animation scale scaleMax, still fits
        // the screen, with 10% extra vertical room.
        float scale1 = Mathf.Min(Screen.width / (width * scaleMax), Screen.height / (height * scaleMax * 1.1f));

        // Grows with the square root of the screen height, so a 1080 px high screen gives
        // sqrt(1.406) = 1.186, capped by the fit above.
        scaleForResolution = Mathf.Min(Mathf.Sqrt(Screen.height / 768f), scale1);

        
        // A missing key defaults to 1, so both social options start on.
        fbClicked = (PlayerPrefs.GetInt("fbClicked", 1) == 0)? false : true;
        twClicked = (PlayerPrefs.GetInt("twClicked", 1) == 0)? false : true;
    }

    // Updates btnOK rect to match its current image, should be invoked every time Ok Class Dialog Window is moved.
    protected void updateOkBtn()
    {
        // Reset first so that a hidden OK button leaves a zero-height rect, which Init tests
        // before drawing or clicking it.
        OkBtnRect = new Rect(0, 0, 0, 0);
        if (isOK)
        {
            float noBtnOffset = 0f;

            if (isNO)
            {
                // With a No button present, OK moves left by 1.15 No-button widths so that the two
                // sit side by side.
                noBtnOffset = NoBtnTexture2.width * 1.15f;

            }
            // Anchored to the drawn window's bottom-right corner: about 74% of the width (1/1.35)
            // and 62.5% of the height (1/1.6) lie inside it.
            OkBtnCoord.x = TopDialogRealrect.xMax - (OkBtnTexture2.width / 1.35f) - noBtnOffset;
            OkBtnCoord.y = TopDialogRealrect.yMax - (OkBtnTexture2.height) / 1.6f;
            OkBtnRect = new Rect(OkBtnCoord.x,
                                OkBtnCoord.y,
                                OkBtnTexture2.width,
                                OkBtnTexture2.height);
            // _OkBtnRect is the larger click and hover rect, 1.5x the image, moved up-left by
            // scaleToNormDuration image sizes; if that factor were 0.25, the rect would be centred
            // on the image.
            _OkBtnRect = new Rect(OkBtnRect.x - scaleToNormDuration * OkBtnTexture2.width, OkBtnCoord.y - scaleToNormDuration * OkBtnTexture2.height,
				                                OkBtnTexture2.width * 1.5f, OkBtnTexture2.height * 1.5f);
        }
    }

    /// <summary>
    /// Same placement as the OK button, but always at the corner itself; the OK button moves aside
    /// for it.
    /// </summary>
    protected void updateNoBtn()
    {
        NoBtnRect = new Rect(0, 0, 0, 0);
        if (isNO)
        {
            NoBtnCoord.x = TopDialogRealrect.xMax - (NoBtnTexture2.width / 1.35f);
            NoBtnCoord.y = TopDialogRealrect.yMax - (NoBtnTexture2.height) / 1.6f;
            NoBtnRect = new Rect(NoBtnCoord.x,
                                NoBtnCoord.y,
                                NoBtnTexture2.width,
                                NoBtnTexture2.height);
            _NoBtnRect = new Rect(NoBtnRect.x - scaleToNormDuration * NoBtnTexture2.width, NoBtnCoord.y - scaleToNormDuration * NoBtnTexture2.height,
				                                NoBtnTexture2.width * 1.5f, NoBtnTexture2.height * 1.5f);
        }
    }

    protected void Appear()
    {
        // Runs only on Repaint, so the animation advances once per frame and not on every GUI
        // event.
        if (!Event.current.type.Equals(EventType.Repaint))
            return;

        //изчезновение/появление
        if (!started)
        {
            // The first call snaps the dialog to its smallest scale and sets started, which lets
            // OnGuiHandler begin drawing.
            scale = scaleMin;
            started = true;
        }

        // Animation time runs at twice real time.
        animationTime += Time.deltaTime * 2;
        // First phase, from scaleMin up to scaleMax, with ease-out 1 - (1 - p)^2: at p = 0.5 the
        // scale is already 75% of the way.
        if (!isScaledToMax && scale < scaleMax)//масштабируем до максимального
        {
            float percent = Mathf.Clamp01(animationTime / scaleToMaxDuration);
            scale = Mathf.Lerp(scaleMin, scaleMax, 1 - (1 - percent) * (1 - percent));
        }
        else//масштабируем от максимального до нормального
        {
            // On entering the second phase the timer restarts, so scaleToNormDuration is measured
            // from the peak.
            if (!isScaledToMax)
            {
                animationTime = 0;
                isScaledToMax = true;
            }
            if (animationTime < scaleToNormDuration)
            {
                float percent = animationTime / scaleToNormDuration;
                // Settles from scaleMax to scaleNorm with ease-in p^2.
                scale = Mathf.Lerp(scaleMax, scaleNorm, percent * percent);
            }
            else
            {
                scale = scaleNorm;
                // Clearing animate stops OnGuiHandler from calling Appear; scale stays at
                // scaleNorm.
                animate = false;//конец анимации

            }
        }
        // Centres the scaled 1024x768 space on screen: a 1920x1080 screen with total scale 1 gives
        // (448, 156).
        position = new Vector3((Screen.width - 1024 * scaleForResolution * scale) / 2, (Screen.height - 768 * scaleForResolution * scale) / 2, 0);
    }

    private void Disappear()
    {
    }

    /// <summary>
    /// Called for every GUI event; it draws nothing until Appear has run once during a Repaint with
    /// animate set.
    /// </summary>
    override
	//вызывается при рендеринге гуи
	public void OnGuiHandler()
	{
		if (animate)
			Appear();

		if (!started)
			return;

		// The skin, depth and matrix are set again on every pass because they are global GUI state
		// that other code can change.
		GUI.skin = skin;
		GUI.depth = 1;

		// Uniform scale scale * scaleForResolution around the screen position from Appear; pointer
		// helpers invert this matrix.
		GUI.matrix = Matrix4x4.TRS(position, Quaternion.identity, new Vector3(scale * scaleForResolution, scale * scaleForResolution, 1));
		// The window covers the whole markup space; the dialog itself sits inside it at left/top
		// through BeginLayout.
		rect = new Rect(0, 0, markupWidth, markupHeight);

		// Init is the window callback that draws all content; the empty GUIContent gives the
		// window no caption.
		GUI.Window(ID, rect, Init, new GUIContent(string.Empty));
		GUI.BringWindowToFront(ID);
	}

    /// <summary>
    /// The controller position has a bottom-left origin, so y is flipped before the inverse GUI
    /// matrix maps it into markup space, and left/top are subtracted to get layout coordinates.
    /// This only holds while GUI.matrix is the scaled one set in OnGuiHandler.
    /// </summary>
    protected Vector2 GetLocalMousePosition()
    {
        Vector2 pt = MouseHandler.GetControllerPosition();
        Vector2 pos = GUI.matrix.inverse.MultiplyPoint(new Vector2(pt.x, Screen.height - pt.y));
        pos.x -= left;
        pos.y -= top;

        return pos;
    }

    protected void ListenMouseEvents()
    {
        // On the first call the OK/No rects are computed and registered as "OkBtn" and "NoBtn", so
        // the hover messages become OkBtnOnMouseEnter, OkBtnOnMouseOut and the No versions defined
        // below.
        if (!isButtonsInited)
        {
            isButtonsInited = true;
            updateOkBtn();
            updateNoBtn();
            if(isOK)
            	AddButton("OkBtn", _OkBtnRect);
            if(isNO)
            	AddButton("NoBtn", _NoBtnRect);
        }

        Vector2 pt = MouseHandler.GetControllerPosition();
        Vector2 pos = GUI.matrix.inverse.MultiplyPoint(new Vector2(pt.x, Screen.height - pt.y));
        pos.x -= left;
        pos.y -= top;

        MouseHandler.MouseState eventType = MouseHandler.GetMousePhase();

        string button = null;
        // A zero position counts as no pointer: highlights clear and button stays null, so a
        // hovered button gets its OnMouseOut.
        if (pt != Vector2.zero)
        {
            fbButtonHighlight = fbButtonRect.Contains(pos);
            twButtonHighlight = twButtonRect.Contains(pos);
            // There is no break, so where rects overlap the last one registered that contains the
            // pointer wins.
            for (int i = 0; i < buttons.Count; i++)
            {
                Rect btnRect = (Rect)(buttons.Values[i]);
                if (((Rect)btnRect).Contains(pos))
                {
                    button = (string)buttons.Keys[i];
                }

            }
        }
        else
        {
            fbButtonHighlight = false;
            twButtonHighlight = false;
        }
        // Leaving is reported before entering, so moving straight from one button to another sends
        // OnMouseOut for the old one, then OnMouseEnter and the hover sound for the new one.
        if (lastTooltip != null && lastTooltip != button)
        {
            SendMessage(lastTooltip + "OnMouseOut", SendMessageOptions.DontRequireReceiver);
            lastTooltip = null;
        }
        if (button != null && lastTooltip != button)
        {
            lastTooltip = button;
            SendMessage(lastTooltip + "OnMouseEnter", SendMessageOptions.DontRequireReceiver);
            SoundManagerController.PlaySound(SoundType.onOver);
        }
        
        // A press outside is remembered only when the dialog is not animating and
        // keepOpenedOnTouchedOutside is off; a press inside clears it.
        if (MouseHandler.MouseState.BEGAN == eventType)
        {
            if (IsTouchOutside(pos))
            {
                if (keepOpenedOnTouchedOutside)
                {
                    touchedOutside = false;
                }
                else
                    touchedOutside = !animate;
            }
            else touchedOutside = false;
        }
        else if (MouseHandler.MouseState.ENDED == eventType && touchedOutside)
        {
            // The dialog is marked to close only when both press and release fall outside; Init's
            // full-screen button then calls OnNoBtnClicked.
            if (IsTouchOutside(pos))
            {
                if (keepOpenedOnTouchedOutside)
                    ShouldDeactivate = false;
                else 
                	ShouldDeactivate = true;
            }
            touchedOutside = false;
        }
        
    }

    /// <summary>
    /// Outside the dialog's layout area, or, with hasSpecificRegionForTouch, outside its drawn
    /// window TopDialogRealrect. pos is relative to the layout's top-left corner.
    /// </summary>
    private bool IsTouchOutside(Vector2 pos)
    {
        if (hasSpecificRegionForTouch)
            return !TopDialogRealrect.Contains(pos);
        // Edges count as inside, because the comparisons are strict.
        return pos.x < 0 || pos.y < 0 || pos.x > width || pos.y > height;
    }

    /// <summary>
    /// Grows a rect by 10% about its centre, or shrinks it by the inverse. Example: 100x50 at (0,0)
    /// grows to 110x55 at (-5,-2.5); shrinking that gives 100x50 with x = -5 + 110/1.1*0.1/2 = 0,
    /// back at (0,0).
    /// </summary>
    protected void TransformBtnRect(ref Rect btnRect, bool isInc)
    {
        Rect _rect = new Rect(0, 0, 0, 0);
        if (isInc)
            _rect = new Rect(btnRect.xMin - btnRect.width * 0.1f / 2,
                             btnRect.yMin - btnRect.height * 0.1f / 2,
                             btnRect.width * 1.1F,
                             btnRect.height * 1.1F);
        else
            _rect = new Rect(btnRect.xMin + btnRect.width / 1.1f * 0.1f / 2,
                             btnRect.yMin + btnRect.height / 1.1f * 0.1f / 2,
                             btnRect.width / 1.1f,
                             btnRect.height / 1.1f);
        btnRect = _rect;
    }
    

	//main draw
	public void Init(int wnd)
    {
        // Order matters here: the click areas are created before the images, the subclass content
        // comes after the title, and input is read last, still inside the group and under the
        // scaled matrix.
        GUI.BringWindowToFront(wnd);
        BeginLayout();

        //OK button
        if (isOK && OkBtnRect.height > 0f)
		{
			// The larger _OkBtnRect takes the click, while the image is drawn later over
			// OkBtnRect.
			if(GUI.Button(_OkBtnRect, string.Empty))
            {
                OnOkBtnClicked();
            }
		}

        //No button
        if (isNO && NoBtnRect.height > 0f)
            if (GUI.Button(_NoBtnRect, string.Empty))
            {
                OnNoBtnClicked();
            }

        // Runs after the OK/No click areas and before the title, so subclass content drawn here
        // sits under the title.
        DialogPreInit(wnd);

        //draw title text
        if (!string.IsNullOrEmpty(title))
        {
            // Title slot width is title.Length * title_koef * 0.8, centred on posFonX + width/2:
            // 10 characters with a factor of 20 give 160 px, starting 80 px left of that centre.
            titleRect = new Rect(posFonX + width / 2 - title.Length * title_koef * 0.8f / 2,
                                posFonY / 2f + 12,
                                title.Length * title_koef * 0.8f, 22);
            GUI.DrawTexture(titleRect, titleSlot);
        }

        //draw texts like style for them.
        Rect rc = titleRect;
        // When the title is empty, titleRect keeps its last value and an empty label is drawn.
        rc.y -= 16;
        rc.height += 14;

        // A fresh style each pass; the black copy stays 3 px below the coloured one and reads as a
        // drop shadow.
        GUIStyle labelStyle = new GUIStyle();
        labelStyle.alignment = TextAnchor.MiddleCenter;
        labelStyle.font = skin.window.font;

        labelStyle.normal.textColor = Color.black;
        GUI.Label(rc, title, labelStyle);

        // Colour given as byte components divided by 255.
        labelStyle.normal.textColor = new Color(250F / 255, 231F / 255, 165F / 255);
        rc.y -= 3;
        GUI.Label(rc, title, labelStyle);

        //draw oK and No buttons
        if (isOK && OkBtnRect.height > 0f)
		{
			GUI.DrawTexture(OkBtnRect, OkBtnTexture2);
		}

        if (isNO && NoBtnRect.height > 0f)
            GUI.DrawTexture(NoBtnRect, NoBtnTexture2);
        
        // Subclass content; the base DialogInit only calls onDeactivated.
        DialogInit(wnd);
        
        DrawArrowOnGetItDone();
        
        DrawArrowOnOk();
        
        DrawCustomArrow();
        
        // Must stay inside the group with the scaled matrix, because it maps the pointer through
        // GUI.matrix and subtracts left/top.
        ListenMouseEvents();

        EndLayout();

        // After the matrix is reset, an invisible full-screen button catches a click anywhere; it
        // only closes the dialog when ListenMouseEvents has set ShouldDeactivate.
        GUI.matrix = Matrix4x4.identity;
        //not touching this
        if (GUI.Button(new Rect(0, 0, Screen.width, Screen.height), string.Empty))
            if (ShouldDeactivate)
                OnNoBtnClicked();
    }
    
    protected void SetLabelHighlightStyle()
    {

    }

	//Draws customizable arrow.
	protected void DrawCustomArrow()
	{
		// SetTaskArrow is called on every pass before the arrow fields are read.
		if (doShowCustomArrow)
		{
			SetTaskArrow();
			Rect arrowPositionRect;
            // Upright and 180-degree arrows bob vertically by TaskPointerArrowOffset, and sideways
            // arrows (±90) bob horizontally; Update advances that offset.
            if (arrowFlip != -90 && arrowFlip != 90)
            {
                arrowPositionRect = new Rect(arrowPosition.x, arrowPosition.y + TaskPointerArrowOffset, TaskPointerArrow.width, TaskPointerArrow.height);
            }
            else
            {
                arrowPositionRect = new Rect(arrowPosition.x + TaskPointerArrowOffset, arrowPosition.y, TaskPointerArrow.width, TaskPointerArrow.height);
            }
			
            float xPos = arrowPosition.x;
            float yPos = arrowPosition.y;
            GUISkin buf = GUI.skin;
            // textSkin temporarily replaces the skin for the help text, and buf restores it before
            // the arrow is drawn.
            if (textSkin != null) GUI.skin = textSkin;
            const int arrowTextAddDestFromCenter = 60;
            // A 300x120 help bubble appears only when the arrow and text directions match: for
            // direction 0 it sits above the point, 130 px up, otherwise it sits 85 px below.
            if (arrowFlip == arrowTextFlip)
            {
                if (arrowFlip == 0)
                {
                    ESDebug.Log("11111");
                    Rect arrowHelpRect = new Rect(arrowPositionRect.x - 115, yPos - arrowTextAddDestFromCenter - 70, 300,
                                                  120);
                    HelpDrawer.DrawHelpWindow(arrowHelpRect);
                    Functions.Label3D(
                        new Rect(arrowHelpRect.x + arrowHelpRect.width * .05f, arrowHelpRect.y + arrowHelpRect.height * .05f,
                                 arrowHelpRect.width * .9f, arrowHelpRect.height * .9f),
                        arrowText_1 + " " + arrowText_2, Color.black, highlightColor);
                    // helpGirl is drawn at whichever lower corner of the bubble faces the dialog's
                    // centre.
                    if (!hasGirl)
                    {
                        if ((arrowHelpRect.x + arrowHelpRect.width / 2) < width / 2)
                            GUI.DrawTexture(
                                new Rect(arrowHelpRect.xMax - helpGirl.width / 2,
                                         arrowHelpRect.yMax - helpGirl.height / 2,
                                         helpGirl.width, helpGirl.height), helpGirl);
                        else
                            GUI.DrawTexture(
                                new Rect(arrowHelpRect.x - helpGirl.width / 2 - 5,
                                         arrowHelpRect.yMax - helpGirl.height / 2,
                                         helpGirl.width, helpGirl.height), helpGirl);
                    }
                }
                else
                {
                    ESDebug.Log("22222");
                    Rect arrowHelpRect = new Rect(arrowPositionRect.x - 120, yPos + arrowTextAddDestFromCenter + 25, 300,
                                                  120);
                    // The bubble is slid back within the layout width: x = -20 moves right by 20,
                    // and xMax = width + 15 moves left by 15.
                    if (arrowHelpRect.xMin < 0)
                    {
                        arrowHelpRect.x += -arrowHelpRect.xMin;
                    }
                    else if (arrowHelpRect.xMax > width)
                    {
                        arrowHelpRect.x -= arrowHelpRect.xMax - width;
                    }
                    HelpDrawer.DrawHelpWindow(arrowHelpRect);
                    Functions.Label3D(
                        new Rect(arrowHelpRect.x + arrowHelpRect.width * .05f, arrowHelpRect.y + arrowHelpRect.height * .05f,
                                 arrowHelpRect.width * .9f, arrowHelpRect.height * .9f),
                        arrowText_1 + " " + arrowText_2, Color.black, highlightColor);
                    if (!hasGirl)
                    {
                        if ((arrowHelpRect.x + arrowHelpRect.width / 2) < width / 2)
                            GUI.DrawTexture(
                                new Rect(arrowHelpRect.xMax - helpGirl.width / 2,
                                         arrowHelpRect.yMax - helpGirl.height / 2,
                                         helpGirl.width, helpGirl.height), helpGirl);
                        else
                            GUI.DrawTexture(
                                new Rect(arrowHelpRect.x - helpGirl.width / 2 - 5,
                                         arrowHelpRect.yMax - helpGirl.height / 2,
                                         helpGirl.width, helpGirl.height), helpGirl);
                    }
                }


            }
            else if (arrowTextFlip == -90)
            {
                // For a -90 text direction without a matching arrow, a single 300x25 line ends
                // left of the arrow's x.
                Functions.Label3D(
                    new Rect(xPos - 265, arrowPosition.y + 15,
                             300, 25), arrowText_1 + " " + arrowText_2, Color.black, highlightColor);
            }
            GUI.skin = buf;
            // Rotated arrows save GUI.matrix and restore it afterwards, so the rotation does not
            // reach later drawing.
            if (arrowFlip == 180)
			{
                Matrix4x4 prevMatrix = GUI.matrix;
                GUI.matrix *= Matrix4x4.TRS(new Vector3(arrowPositionRect.x, arrowPositionRect.y, 0), Quaternion.identity, Vector3.one);
                // Rotating 180 degrees about (x + w, y + h) makes the rect drawn from the origin
                // cover exactly x..x+w, y..y+h, so the arrow flips in place.
                GUI.matrix *= Matrix4x4.TRS(new Vector3(arrowPositionRect.width, arrowPositionRect.height, 0), Quaternion.AngleAxis(arrowFlip, Vector3.forward), Vector3.one);

                GUI.DrawTexture(new Rect(0, 0, arrowPositionRect.width, arrowPositionRect.height), TaskPointerArrow);
                GUI.matrix = prevMatrix;
			}
            else if (arrowFlip == -90)
            {
                Matrix4x4 prevMatrix = GUI.matrix;
                GUI.matrix *= Matrix4x4.TRS(new Vector3(arrowPositionRect.x, arrowPositionRect.y + arrowPositionRect.height * 0.5f, 0), Quaternion.identity, Vector3.one);
                GUI.matrix *= Matrix4x4.TRS(new Vector3(arrowPositionRect.width / 2, 2 * left + arrowPositionRect.height / 2, 0), Quaternion.AngleAxis(arrowFlip, Vector3.forward), Vector3.one);

                GUI.DrawTexture(new Rect(0, 0, arrowPositionRect.width, arrowPositionRect.height), TaskPointerArrow);
                GUI.matrix = prevMatrix;
            }
            else if (arrowFlip == 90)
            {
                Matrix4x4 prevMatrix = GUI.matrix;
                GUI.matrix *= Matrix4x4.TRS(new Vector3(arrowPositionRect.x + 15, arrowPositionRect.y + arrowPositionRect.height * 0.5f, 0), Quaternion.identity, Vector3.one);
                GUI.matrix *= Matrix4x4.TRS(new Vector3(2 * left + arrowPositionRect.height / 2, -arrowPositionRect.width / 2, 0), Quaternion.AngleAxis(arrowFlip, Vector3.forward), Vector3.one);

                GUI.DrawTexture(new Rect(0, 0, arrowPositionRect.width, arrowPositionRect.height), TaskPointerArrow);
                GUI.matrix = prevMatrix;
            }
            else
            {
                GUI.DrawTexture(arrowPositionRect, TaskPointerArrow);
            }
		}
	}
    
    /// <summary>
    /// Draws the shared loader image at its own size with its top-left corner at loaderPos.
    /// </summary>
    protected void DrawLoader(Vector2 loaderPos)
    {
        DrawLoader(new Rect(loaderPos.x, loaderPos.y, loader.width, loader.height), loader);
    }
    
    /// <summary>
    /// The local width hides the dialog's width field for the rest of the method.
    /// </summary>
    protected void DrawLoader(Rect loaderRect,Texture _loader)
    {
    	float width = loaderRect.width;
    	Matrix4x4 prevMatrix = GUI.matrix;
    
    	GUI.matrix *= Matrix4x4.TRS (new Vector3 (loaderRect.x, loaderRect.y, 0), Quaternion.identity, Vector3.one);
    	
    	
    	// Rotates by loaderAngle degrees, with 3.14 used for pi, and adds a translation built from
    	// that angle's cos and sin, left, top and the rect width. At angle 0 the cos-1 and sin
    	// terms vanish, so the translation is zero.
    	GUI.matrix *= Matrix4x4.TRS (new Vector3 (left*(1-Mathf.Cos(loaderAngle*3.14f/180)+Mathf.Sin(loaderAngle*3.14f/180))-0.5f*width*(Mathf.Cos(loaderAngle*3.14f/180)-1)-0.7f*width*Mathf.Sin(loaderAngle*3.14f/180),
    	-2*left*Mathf.Sin(loaderAngle*3.14f/180)+top*(1-Mathf.Cos(loaderAngle*3.14f/180))+top*Mathf.Sin(loaderAngle*3.14f/180)-0.5f*width*(Mathf.Cos(loaderAngle*3.14f/180)-1)+0.7f*width*Mathf.Sin(loaderAngle*3.14f/180), 0), Quaternion.AngleAxis (loaderAngle, Vector3.forward), Vector3.one);
    	GUI.DrawTexture(new Rect(0,0,loaderRect.width,loaderRect.height),_loader);
    	GUI.matrix = prevMatrix;
    	// Turns 100 degrees per second of deltaTime on every call, and wraps once the angle passes
    	// 360.
    	loaderAngle+=Time.deltaTime*100;
    	if(loaderAngle>360)
    		loaderAngle-=360;   	
    }
	
	//called when cursor moves over 'OK' button
	protected virtual void OkBtnOnMouseEnter()
	{
		// Reached through SendMessage("OkBtnOnMouseEnter") from ListenMouseEvents; the drawn image
		// grows 10% while the click rect stays the same.
		TransformBtnRect(ref OkBtnRect, true);
	}
	
	//called when cursor moves out from 'OK' button
	protected virtual void OkBtnOnMouseOut()
	{
		// Undoes the growth from OkBtnOnMouseEnter; enter and out always come in pairs, so the
		// image returns to its size.
		TransformBtnRect(ref OkBtnRect, false);
	}

	/// <summary>
	/// Same grow and shrink for the No button image.
	/// </summary>
	protected virtual void NoBtnOnMouseEnter()
	{
		TransformBtnRect(ref NoBtnRect, true);
	}
	
	protected virtual void NoBtnOnMouseOut()
	{
		TransformBtnRect(ref NoBtnRect, false);
	}

    //Overrided for drawing each dialog
	public virtual void DialogInit(int wnd)
	{
		// The base version draws nothing and only calls onDeactivated; subclasses replace it with
		// their content.
		onDeactivated();
	}

    //Overrided for drawing each dialog before  dialog initialization
	public virtual void DialogPreInit(int wnd)
	{
	}
	
	//Overrided for updating each dialog
	public virtual void Update()
	{
		// Steps the "TaskArrow" animation that DrawCustomArrow reads as TaskPointerArrowOffset; an
		// override that skips base leaves the offset fixed.
		if (null != TaskPointerArrowAnim)
            TaskPointerArrowOffset= TaskPointerArrowAnim.DoStep("TaskArrow");
	}
	
}
