/*
 * Draws the boost shop: three panels (experience, money, both) with a cheaper silver boost and a
 * gold boost in each. DrawBoost lays out each tile through the position helpers, which offset from
 * the boost's own position and scale texture sizes by sc. Clicking a tile with stock sends
 * useBoost to the DataServer object, places the boost in its BoostController.useBoosts slot and
 * turns off its pair. A tile with no stock, or the plus button, goes through OnBoostBuy. That
 * method, during the useBoost task after its get-it-done click, opens the buy dialog only for
 * Spade. Awake refreshes BoostController's start times and counts before the first draw.
 */
using UnityEngine;
using System.Collections;
public class BoostDialog : Dialog {	
	
	Texture boostBorder;
	
	private int dlgWidth = 660;
    private int dlgHeight = 570;
	
	Texture silverCoins;
	Texture goldCoins;
	
	public GUISkin skinNewStile;
	
	private int resfonWidth = 115;
	private int resfonHeight = 115;
	private int resProgressWidth = 106;
	private int resProgressHeight = 85;
	
	/// <summary>
	/// Scale factor applied to every texture-derived size in the tile layout.
	/// </summary>
	private float sc = 0.8f;
	
	private GameObject DS;
	
	Texture plusButton;
	
	
	/// <summary>
	/// Reused argument list for the DataServer message. It is cleared before each send so stale
	/// names are not resent.
	/// </summary>
	System.Collections.ArrayList _params = new System.Collections.ArrayList();
	
	void Awake() {		
		isOK = true;
		isNO = false;
        LoadTextures();
        width = dlgWidth;
        height = dlgHeight;
        typeDialog = 8; 
        base.BasicStart();
		
		DS = GameObject.Find("DataServer");
		
		plusButton = Core.loadTexture("GUI/buttons/plus");
		
		boostBorder = Core.loadTexture("GUI/panels/formboost");
		
		silverCoins = Core.loadTexture("GUI/buttons/coins_silver_min");
		goldCoins = Core.loadTexture("GUI/buttons/coins_gold_min");
		
		BoostController.UpdateStartTime();
		BoostController.UpdateCount();		
		title = _("boostsTitle");
	}
	
	
	public override void DialogPreInit(int wnd)
    {
        TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, 10, dlgWidth - 2, dlgHeight - 4);
        DrawWindowCenter(TopDialogRealrect);
        DrawWindowBorder(TopDialogRealrect);
    }
	
	void DrawBoost(Boost CurBoost)
	{
		// Graphics.DrawTexture draws immediately, so it is limited to Repaint events to avoid
		// drawing during layout and input passes. The colour tints the tile background.
		if (Event.current.type.Equals(EventType.Repaint))
			Graphics.DrawTexture(getFonPosition (CurBoost.position), resfon, new Rect(0, 0, 1, 1), 0, 0, 0, 0, new Color (130f / 255f, 119f / 255f, 53f / 255f));
		
        GUI.DrawTexture(getItemPosition(CurBoost.position, CurBoost.Picture), CurBoost.Picture);
		
		// A factor of 1.25 shows as "+25%": (1.25 - 1) * 100.
		Functions.Label3D (getFactorPosition (CurBoost.position), "+" + ((CurBoost.factor - 1) * 100).ToString() + "%", shadowColor);
		
		// The locked overlay marks boosts that are neither running nor in stock.
		if ((!CurBoost.isUsing) && (CurBoost.count == 0))
		{
			GUI.DrawTexture(getShadowRect (CurBoost.position), resfon_locked);
		}
		
        GUI.DrawTexture(getBorderItem(CurBoost.position), boostBorder);
		
		if(CurBoost.silverBoost)
		{
			GUI.DrawTexture (getCoinsPositionSilver (CurBoost.position, silverCoins), silverCoins);
		}
		else
		{
			GUI.DrawTexture (getCoinsPositionGold (CurBoost.position, goldCoins), goldCoins);
		}
		
		Functions.Label3D (getCountPosition (CurBoost.position), "x"+CurBoost.count, shadowColor);	
		
		GUIStyle selectedStyle = new GUIStyle();
		selectedStyle.font = skinNewStile.font;
		selectedStyle.alignment = TextAnchor.UpperCenter;
		selectedStyle.normal.textColor = new Color(0.291f, 0.227f, 0.007f, 1);
		selectedStyle.wordWrap = true;
		
		
		if(CurBoost.silverBoost)
		{
			// Silver costs get a "k" suffix and a wider label (100 rather than 90).
			GUI.Label (getCostPositionSilver (CurBoost.position), CurBoost.cost.ToString()+"k", selectedStyle);
		}
		else
		{
			GUI.Label (getCostPositionGold (CurBoost.position), CurBoost.cost.ToString(), selectedStyle);
		}
		
		GUI.Label (getNamePosition (CurBoost.position), _(CurBoost.name),selectedStyle);
		
		if (CurBoost.isUsing)
		{
			// Remaining time is compared with useTime * 60. With useTime 30 and 900 left, curP is
			// 50, so the bar height is (85 + 3) * 0.5 * 0.8 = 35.2, shrinking as time runs out.
			float curP = (float)(BoostController.getTimeLeftDouble(CurBoost.useTime, CurBoost.startTime) * 100) / (CurBoost.useTime * 60);
			GUI.DrawTexture (new Rect (getProgressPosition(CurBoost.position).x, getProgressPosition(CurBoost.position).y, (resProgressWidth + 2)*sc, (resProgressHeight + 3)*(curP/100)*sc), resProgress);
		}
		
		if(CurBoost.isUsing)
		{
			string left = "";
			
			left = BoostController.getTimeLeft(CurBoost.useTime, CurBoost.startTime);
			
			// When the remaining time goes negative, isUsing is cleared, so the next frame shows
			// the duration in minutes instead of a countdown.
			if(BoostController.getTimeLeftDouble(CurBoost.useTime, CurBoost.startTime) < 0)
			{
				CurBoost.isUsing = false;
			}	
			
			GUI.Label (getTimePosition (CurBoost.position), left, selectedStyle);
		}
		else
		{
			GUI.Label (getTimePosition (CurBoost.position), CurBoost.useTime+" min", selectedStyle);	
		}
		
		if (GUI.Button (getAddBoostBtnPosition (CurBoost.position), plusButton))
        {
			SoundManagerController.PlaySound(SoundType.onClick);
			OnBoostBuy(CurBoost);
        }

		
		if ( GUI.Button (getFonPosition (CurBoost.position), "") )
		{
			SoundManagerController.PlaySound(SoundType.onClick);
			
			if(CurBoost.count > 0)
			{
						// usedToday is refreshed first. A silver boost at 2 uses today shows a
						// gold-only notice and returns before anything is consumed.
						BoostController.setUsedToday();
					
						if(CurBoost.silverBoost && (CurBoost.usedToday == 2) )
						{
							DialogController.ShowSpecialContractInfoDialog(_("NowUCanUseOnlyGoldBoosts"), null, null, false, false, false, null);
							return;
						}
						 _params.Clear();
						_params.Add(CurBoost.name);
						DS.SendMessage("useBoost", _params);
				
				if(CurBoost.silverBoost)
				{
					// The collection call is made from the centre of the boost picture, with 20
					// for silver boosts and 50 for gold.
					CollectionController.TryGetItem(this, new Vector2(CurBoost.position.x + CurBoost.Picture.width/2, CurBoost.position.y + CurBoost.Picture.height/2), 20, false);
				}
				else
				{
					CollectionController.TryGetItem(this, new Vector2(CurBoost.position.x + CurBoost.Picture.width/2, CurBoost.position.y + CurBoost.Picture.height/2), 50, false);
				}
				
				// Slot 0 holds experience-only boosts, slot 1 money-only and slot 2 boosts raising
				// both. A boost with neither flag leaves useBoosts unchanged.
				if(CurBoost.increaseEXP && !CurBoost.increaseMON)
				{
					BoostController.useBoosts[0] = CurBoost;
				}
				
				if(!CurBoost.increaseEXP && CurBoost.increaseMON)
				{
					BoostController.useBoosts[1] = CurBoost;
				}
				
				if(CurBoost.increaseEXP && CurBoost.increaseMON)
				{
					BoostController.useBoosts[2] = CurBoost;
				}
				
				// Counts and start times are refreshed after the use message so the tile reflects
				// the consumed item.
				BoostController.UpdateCount();
				BoostController.UpdateStartTime();
				BoostController.startListen = true;
				
				CurBoost.isUsing = true;
				// Switching off the pair keeps at most one boost of a panel's pair marked as
				// running.
				CurBoost.pair.isUsing = false;
				
				TaskSignalReceiver.OnBoostUsed(CurBoost.name);

			}
			else
			{
				OnBoostBuy(CurBoost);
			}
			
		}
	}
	
	private void OnBoostBuy(Boost CurBoost)
	{
		bool isAvaible = true;
		// Without an active useBoost task, or before its get-it-done click, every boost can be
		// bought.
		if(TaskController.CheckTaskName("useBoost"))
		{	
			Task curTask = TaskController.GetTask("useBoost");
			
			if(curTask.isGetItDoneClicked)
			{
				if(CurBoost.name != "Spade")
				{
					isAvaible = false;	
				}
			}
		}
		
		if(isAvaible)
		{
			DialogController.ShowBuyBoostDialog(CurBoost);
			TaskSignalReceiver.OnBuyBoostDialog(CurBoost.name);
		}
	}
	
	public override void DialogInit(int wnd) {		
		// The three panels sit at y 145, 285 and 425, each 119 high with a 21-pixel gap. The
		// labels cover the left half.
		DrawWindowCenter(backWnd, new Rect (40, 145, 600, 119), 8, 8, 8, 8, new Rect(8, 8, 16, 16), false);			
		DrawWindowBorder(backWnd, new Rect (40, 145, 600, 119), 8, 8, 8, 8);
		
		GUI.Label(new Rect(40,145, 300, 119), _("expBoost"));
		
		DrawWindowCenter(backWnd, new Rect (40, 285, 600, 119), 8, 8, 8, 8, new Rect(8, 8, 16, 16), false);			
		DrawWindowBorder(backWnd, new Rect (40, 285, 600, 119), 8, 8, 8, 8);
		GUI.Label(new Rect(40,285, 300, 119), _("monBoost"));
		
		DrawWindowCenter(backWnd, new Rect (40, 425, 600, 119), 8, 8, 8, 8, new Rect(8, 8, 16, 16), false);			
		DrawWindowBorder(backWnd, new Rect (40, 425, 600, 119), 8, 8, 8, 8);
		GUI.Label(new Rect(40,425, 300, 119), _("expMonBoost"));
		
		GUI.Label (new Rect(40, 60, 600, 80), _("boostExplanation"));
		// Boosts are drawn in pairs matching the experience, money and combined panels.
		DrawBoost (BoostController.spade);
		DrawBoost (BoostController.shovel);
		
		DrawBoost (BoostController.oil_can);
		DrawBoost (BoostController.big_can);
		
		DrawBoost (BoostController.brown_coal);
		DrawBoost (BoostController.hard_coal);
	}
	
	/// <summary>
	/// Shares the +7 offset with getProgressPosition, so the countdown bar covers the same area as
	/// the locked overlay.
	/// </summary>
	public Rect getShadowRect(Vector2 cur_position)
	{
		return new Rect(cur_position.x + 7, cur_position.y + 7, resfonWidth*sc, resfonHeight*sc);
	}
	
	public Rect getCountPosition(Vector2 borderPosition)
	{
		return new Rect(borderPosition.x + 22, borderPosition.y + 32, resfonWidth, resfonHeight);
    }
	
	public Vector2 getProgressPosition(Vector2 curPos)
	{
		return new Vector2(curPos.x + 7, curPos.y + 7);	
	}
	
	public Rect getNamePosition(Vector2 borderPosition)
	{
		return new Rect (borderPosition.x + 12, borderPosition.y + 8, 80, 30);
	}
	
	public Rect getTimePosition(Vector2 borderPosition)
	{
		return new Rect (borderPosition.x - 5, borderPosition.y + 65, resfonWidth, resfonHeight);
    }
	
    public Rect getAddBoostBtnPosition(Vector2 borderPosition)
    {
		// Raises the plus button by height * sc / 2.3 so it straddles the tile's top edge.
		return new Rect(borderPosition.x + 80, borderPosition.y - plusButton.height*sc/2.3f, plusButton.width*sc, plusButton.height*sc);
    }
	
	public Rect getBorderItem(Vector2 cur_pos)
	{
		return new Rect(cur_pos.x, cur_pos.y, boostBorder.width * sc, boostBorder.height*sc);
	}
	
	/// <summary>
	/// This rect is both the background texture area and the invisible click button for using the
	/// boost.
	/// </summary>
	public Rect getFonPosition(Vector2 borderPosition)
	{
		return new Rect(borderPosition.x + 6, borderPosition.y + 3, (resfonWidth - 2)*sc, resfonHeight*sc);
	}
	
	public Rect getItemPosition(Vector2 itemPosition, Texture t)
    {
		return new Rect(itemPosition.x + 17, itemPosition.y + 10, t.width*sc, t.height*sc);
    }
	
	public Rect getCoinsPositionSilver(Vector2 itemPosition, Texture t)
    {
		return new Rect(itemPosition.x + 37, itemPosition.y + 80, t.width*sc, t.height*sc);
    }
	
	public Rect getCoinsPositionGold(Vector2 itemPosition, Texture t)
    {
		return new Rect(itemPosition.x + 25, itemPosition.y + 80, t.width*sc, t.height*sc);
    }
	
	public Rect getCostPositionGold(Vector2 itemPosition)
    {
		return new Rect(itemPosition.x - 30, itemPosition.y + 82, 90, 50);
    }
	
	public Rect getCostPositionSilver(Vector2 itemPosition)
    {
       return new Rect(itemPosition.x - 30, itemPosition.y + 82, 100, 50);
    }
	
    public Rect getFactorPosition(Vector2 borderPosition)
    {
        return new Rect(borderPosition.x + 5, borderPosition.y + 30, 100, 50);
    }
	
    /// <summary>
    /// Both opening and returning via onPopUp notify the task receiver that the boost dialog is
    /// showing.
    /// </summary>
    public override void Activate()
    {
        base.onActivated();
		TaskSignalReceiver.OnBoostDialog();
    }
	
	public override void onPopUp(){
		TaskSignalReceiver.OnBoostDialog();
	}

    public override void Deactivate()
    {
        base.onDeactivated();
    }
	
	public static void SetArrowOnBoost(string text_1, string text_2)
	{
		// Places a custom arrow relative to the spade tile, 20 right and 100 down from its
		// position.
		SetCustomArrowParameters(new Vector2(BoostController.spade.position.x + 20, BoostController.spade.position.y + 100), (string)text_1, (string)text_2, 180f, -1f);
	}
}
