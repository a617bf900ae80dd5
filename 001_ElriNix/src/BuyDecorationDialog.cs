/*
 * Shows one decoration in one of three modes: buy (default), unlock (SetUnlockMode) and show-only
 * (SetShowMode). SetDecorIndex fills the name, price, coin type, picture and bonus texts from the
 * Decorations tables, and the mode setters read the same index, so SetDecorIndex must be called
 * first. DialogInit draws the picture fitted into a shared panel and shifts the layout upward in
 * show mode. OnOkBtnClicked acts by mode: buying charges gold or money and updates the menu and
 * tasks, unlocking charges gold and sends an unlock request, and show mode just closes.
 */
using UnityEngine;


public class BuyDecorationDialog : Dialog
{
    public Texture DecorPic;
    public Vector2 DecorPicCoords;
    public Vector2 PanelPicCoords;

    public Texture DecorBonusPic;
    public Texture DecorSmallBonusPic;
    public Vector2 DecorSmallBonusPicCoords;
    public Rect DecorSmallBonusPicSrcRect;
    private string infoText;

    /// <summary>
    /// Static, so the panel texture is loaded by the first instance's Awake and shared by every
    /// later one.
    /// </summary>
    private static Texture panel;

    private int index;

    private string mDecorName;
	private string mBonusCount;
	private string mCoinsBonusCount;
    private string mCoinsValue;
    private Texture mCoinsPic;
    /// <summary>
    /// unlocking and showing choose the mode; when both are false the dialog buys.
    /// </summary>
    private bool unlocking = false;
    private bool showing = false;

    public GUISkin skinBigFont;

    int dlgWidth = 513;
    int dlgHeight = 360;

    private void Awake()
    {
        LoadTextures();
        width = dlgWidth;
        height = dlgHeight;
        typeDialog = 2;
        base.BasicStart();

        if (panel == null)
        {
            panel = Core.loadTexture("GUI/panels/emptyPanel");
        }
    }
    public override void DialogPreInit(int wnd)
    {
        // The window is 12 px taller than dlgHeight, and dlgHeight itself becomes 320 in show
        // mode; with width 513 the x is 255 - left.
        TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, 10, dlgWidth - 2, dlgHeight + 8);
        DrawWindowCenter(TopDialogRealrect);
		DrawWindowBorder(TopDialogRealrect);
    }

    public override void DialogInit(int wnd)
    {	
		DrawWindowCenter (Dialog.backWnd, new Rect (PanelPicCoords.x - 38, 60, dlgWidth - 45, dlgHeight - 85), 8f, 8f, 8f, 8f,
		          new Rect (8f, 8f, 16f, 16f));
		DrawWindowBorder (Dialog.backWnd, new Rect (PanelPicCoords.x - 38, 60, dlgWidth - 45, dlgHeight - 85), 8f, 8f, 8f, 8f);
		
        // Show mode draws the panel 25 px higher (y 75 instead of 100); every picture case below
        // keeps that same 25 px shift.
        if (!showing)
        {
            GUI.DrawTexture(new Rect(PanelPicCoords.x - rect.xMin-20, 100-rect.yMin, panel.width, panel.height), panel);
        }
        else
        {
            GUI.DrawTexture(new Rect(PanelPicCoords.x - rect.xMin - 20, 75 - rect.yMin, panel.width, panel.height), panel);
        }
		
		if(!showing)
		{
			// Wider-than-tall pictures are scaled to 80% of the panel width and centred
			// vertically; e.g. a 200x100 picture in a 100-wide panel is drawn 80x40.
			if( DecorPic.height < DecorPic.width) {
				float rev = DecorPic.height * (( panel.width * 0.8f)/DecorPic.width);          
          	    GUI.DrawTexture(new Rect(PanelPicCoords.x - rect.xMin-20 + panel.width*0.1f, 100-rect.yMin + (panel.height - rev) / 2, panel.width * 0.8f, rev), DecorPic);					
			} 
			else {	
			    // Taller pictures are scaled to 80% of the panel height, with rev the matching
			    // width.
			    float rev = DecorPic.width * ((panel.height * 0.8f)/DecorPic.height);
				// Pictures under 50 px wide are drawn at half the fitted size, 20 px lower and
				// with a different x offset.
				if(DecorPic.width < 50) {
					GUI.DrawTexture(new Rect(PanelPicCoords.x - rect.xMin + 18 + (panel.width - rev) / 2, 120-rect.yMin + panel.height*0.1f, rev/2, panel.height * 0.8f / 2), DecorPic);
				} else {
          GUI.DrawTexture(new Rect(PanelPicCoords.x - rect.xMin - 20 + (panel.width - rev) / 2, 100-rect.yMin + panel.height*0.1f, rev, panel.height * 0.8f), DecorPic);
				}
			}
		}    
		else
		{
			if( DecorPic.height < DecorPic.width) {
				float rev = DecorPic.height * (( panel.width * 0.8f)/DecorPic.width);           
          	    GUI.DrawTexture(new Rect(PanelPicCoords.x - rect.xMin-20 + panel.width*0.1f, 75-rect.yMin + (panel.height - rev) / 2, panel.width * 0.8f, rev), DecorPic);			
			} 
			else {	
			    float rev = DecorPic.width * ((panel.height * 0.8f)/DecorPic.height);
				if(DecorPic.width < 50) {
					GUI.DrawTexture(new Rect(PanelPicCoords.x - rect.xMin + 18 + (panel.width - rev) / 2, 95-rect.yMin + panel.height*0.1f, rev/2, panel.height * 0.8f / 2), DecorPic);
				} else {
          GUI.DrawTexture(new Rect(PanelPicCoords.x - rect.xMin - 20 + (panel.width - rev) / 2, 75-rect.yMin + panel.height*0.1f, rev, panel.height * 0.8f), DecorPic);
				}
			}
		}
		// gstyle is the skin's shared label style, so its alignment and colour changes apply to
		// every label drawn with the default style afterwards until they are set back.
		GUIStyle gstyle = GUI.skin.label;
		gstyle.alignment = TextAnchor.MiddleCenter;
		Color lstyle = gstyle.normal.textColor;
		gstyle.normal.textColor = highlightColor;		
        Rect decorNameBG = new Rect(270, 55, 220, 60);
		GUIStyle labelFont = new GUIStyle();
		labelFont.font = skin.font;
		labelFont.alignment = TextAnchor.MiddleCenter;
		labelFont.normal.textColor = Color.white;
        if(!showing) {
			GUI.Label(decorNameBG, mDecorName, labelFont);
		}
        
        if(showing) {        
            GUI.Label(new Rect(250, 95, 250, 50), infoText);
        } else {
            GUI.Label(new Rect(250, 125, 250, 50), infoText);
        }
        
        // Bonus and price labels below are right-aligned, ending just before their icons.
        gstyle.alignment = TextAnchor.MiddleRight;
        if((!unlocking) && (!showing))
        {
            Debug.Log("enter to unlocking");
            Rect bonusRect = new Rect(225, 195, 220, 50);
            GUI.Label(bonusRect, mBonusCount);   
			
			Rect coinsBonusRect = new Rect(225, 225, 220, 50);
            GUI.Label(coinsBonusRect, mCoinsBonusCount); 
			
			Rect expStarRect = new Rect(bonusRect.xMax + 5, 200, expStar.width, expStar.height);
            GUI.DrawTexture(expStarRect, expStar);
			
			// mCoinsBonusCount is set only for decorations with a resource bonus (see
			// SetDecorIndex), so the resource icon and silver coin appear only then.
			if(!string.IsNullOrEmpty(mCoinsBonusCount))
			{
				// The resource icon is cut from the shared resource sheet with
				// Graphics.DrawTexture, which is limited to the Repaint event.
				if(Event.current.type.Equals(EventType.Repaint))
				{
					Rect SmallBonusRect = new Rect(275, 195, DecorSmallBonusPicSrcRect.width, DecorSmallBonusPicSrcRect.height);
					Graphics.DrawTexture(SmallBonusRect, AllStationsInfo.resTexture,Functions.PixelsToUV(DecorSmallBonusPicSrcRect, AllStationsInfo.resTexture),0,0,0,0);
				}
				Rect coinsBonusPicRect = new Rect(coinsBonusRect.xMax + 5, 230, (int)coinsSilver.width, (int)coinsSilver.height);
				GUI.DrawTexture(coinsBonusPicRect, coinsSilver);
			}
        }
                                
        if(showing)
        {               
                title = Decorations.titles[index];
            
                Rect bonusRect = new Rect(225, 145, 220, 50);
                GUI.Label(bonusRect, mBonusCount);  
				
				Rect coinsBonusRect = new Rect(225, 195, 220, 50);
                GUI.Label(coinsBonusRect, mCoinsBonusCount);
				
                Rect expBonusRect = new Rect(bonusRect.xMax + 5, 147, (int)expStar.width, (int)expStar.height);
                GUI.DrawTexture(expBonusRect, expStar);
				
				if(!string.IsNullOrEmpty(mCoinsBonusCount))
				{
					if(Event.current.type.Equals(EventType.Repaint))
					{
						Rect SmallBonusRect = new Rect(275, 145, DecorSmallBonusPicSrcRect.width, DecorSmallBonusPicSrcRect.height);
						Graphics.DrawTexture(SmallBonusRect, AllStationsInfo.resTexture,Functions.PixelsToUV(DecorSmallBonusPicSrcRect, AllStationsInfo.resTexture),0,0,0,0);
					}
					Rect coinsBonusPicRect = new Rect(coinsBonusRect.xMax + 5, 200, (int)coinsSilver.width, (int)coinsSilver.height);
					GUI.DrawTexture(coinsBonusPicRect, coinsSilver);
				}
        }
		
		// In this branch the label colour saved in lstyle is put back after the price is drawn.
		if(!showing)
		{
			Rect priceTextRect = new Rect(260, 285, 120, 30);
            GUI.Label(priceTextRect, mCoinsValue);
			gstyle.alignment = TextAnchor.MiddleCenter;
			gstyle.normal.textColor = lstyle;
			Rect coinsPicRect = new Rect(390, 280, (int)mCoinsPic.width, (int)mCoinsPic.height);
			GUI.DrawTexture(coinsPicRect, mCoinsPic);
		}
		// Alignment is reset because gstyle is the shared skin style.
		gstyle.alignment = TextAnchor.MiddleCenter;
    }

    public override void OnOkBtnClicked()
    {
		SoundManagerController.PlaySound(SoundType.onPress);
        if ((!unlocking) && (!showing))
        {      
            // A decoration with votes above zero is priced in gold at that vote count; otherwise
            // it costs its silver cost in money.
            int cost = Decorations.votes[index]>0 ? Decorations.votes[index] : Decorations.costs[index];
            // The balance compared is in the same currency as the price chosen above.
            int userMoney = (int)(Decorations.votes[index]>0 ? Core.getGold() : Core.getMoney());
            if (cost <= userMoney)
            {
                GameObject DataServerObj = GameObject.Find("DataServer");
				DataServerObj.SendMessage("buyDecor", Decorations.GetIdByIndex(index));
                // The local count is raised and the server message sent before the currency is
                // deducted.
                Decorations.counts[index]++;
                if (Decorations.votes[index] > 0)
                {
                    Core.addGold(-cost, true);
                }
                else
                {
                    Core.addMoney(-cost, true);
                }
                // Experience is granted after the dialog is deactivated, followed by the menu
                // refresh, the task signal and the collection item roll.
                this.Deactivate();
                Core.addExp(Decorations.exp[index]);
				Debug.Log("Deactivate BuyDecorDialog[ index = " + index + " ]");
                MenuPanel.Instance.updateDecorCount();
				MenuPanel.Instance.SelectDecor(index);
				TaskSignalReceiver.OnDecorationBought(index);
				CollectionController.TryGetItem(this, new Vector2(Screen.width / 2, Screen.height / 2), 60f, false);
			}
            else
            {
                // Shows the shortfall in the right currency; e.g. a 500 money cost against 300
                // money opens the dialog with false and 200.
                DialogController.ShowUpsDialog(Decorations.votes[index]>0, cost - userMoney);
            }
        }
        else if (unlocking)
        {
            int cost = Decorations.unlocks[index];
            // Unlocking is paid only in gold, and the unlock request is sent only when addGold
            // returns true.
            if (Core.addGold(-cost, true))
            {
                GameObject DataServerObj = GameObject.Find("DataServer");
				DataServerObj.SendMessage("unlock", Decorations.GetIdByIndex(index));
                MenuPanel.Instance.checkUnlockedDecors();
                this.Deactivate();
            }
        }
        else if (showing)
        {
            // Show mode has nothing to buy, so OK just closes.
            this.Deactivate();
        }
    }

	public void SetDecorIndex(int _index)
	{
		title = _("buyFancy");
		index = _index;
		mDecorName = Decorations.titles [index];
		Debug.Log("SetDecorIndex : mDecorName=" + mDecorName);
		// Price text and coin icon follow the same gold/money rule as OnOkBtnClicked.
		mCoinsValue = Decorations.votes[index] > 0 ? Decorations.votes[index].ToString() : Decorations.costs[index].ToString();
		mCoinsPic = Decorations.votes[index] > 0 ? coinsGold : coinsSilver;
		DecorPic = Decorations.textures [index];
		// A max_nadezn of 0 gives an experience-only decoration; any other value is a one-based
		// index into imageNameOfResourse for the resource whose bonus is shown.
		if(Decorations.max_nadezn[index]==0)
		{
			mBonusCount = _ ("experience") + ": +" + Decorations.exp [index];
			infoText = _ ("decorSilverInfo");
		} 
		else 
		{
			infoText = _ ("decorGoldInfo");
			mBonusCount = "+" + Decorations.bonuses [index] + "%";
			mCoinsBonusCount = "+" + Decorations.bonuses [index] + "%";
			Debug.Log ("resource " + Decorations.max_nadezn [index]);
			// max_nadezn 1 selects the first entry; the rect is in pixels and converted to UV when
			// drawn.
			DecorSmallBonusPicSrcRect = (Rect)AllStationsInfo.imageNameOfResourse[Decorations.max_nadezn[index]-1];
		}
	}
	public void SetShowMode()
	{
		showing = true;
		isNO = false;
		infoText = _ ("decorShowInfo");
		// Changing dlgHeight here affects only the rectangles computed from it in DialogPreInit,
		// since width and height were already set in Awake.
		this.dlgHeight = 320;
	}
	/// <summary>
	/// Overwrites the buy price with the unlock price in gold, so it needs index already set by
	/// SetDecorIndex.
	/// </summary>
	public void SetUnlockMode()
	{
		unlocking = true;
		title = _("unlockFancy");
		mCoinsValue = Decorations.unlocks[index].ToString();
		mCoinsPic = coinsGold;
	}
	
	public override void Activate()
	{
		// The task signal carries the index, so SetDecorIndex should run before activation.
		base.Activate();
		TaskSignalReceiver.OnBuyDecorationDialog(index);
	}
}
