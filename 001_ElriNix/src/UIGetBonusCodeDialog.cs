/*
 * Shows a reward dialog for any silver, gold, experience or sheriff-star bonus set through the
 * setters, and launches fireworks when it starts. DialogInit places each nonzero currency in a
 * left, middle or right slot chosen from which other currencies are nonzero, so a single reward is
 * centered and two rewards share the row. OK plays the money sound, passes silver and gold to
 * MenuPanel.VisualBonus, stops the fireworks and deactivates. It then opens the fortune wheel for
 * paid rewards and signals TaskSignalReceiver.
 */
using UnityEngine;

public class UIGetBonusCodeDialog : UIDialog
{
	private int dlgWidth = 520;
	private int dlgHeight = 220;
	
	private string infoText = string.Empty;
	private int moneyBonus;
	private double goldBonus;
	private int expBonus;
	
	private int sherifStars;
	private UITexture sheriffStar;

	private bool isPaid = false;

	private Vector2 leftPosition = new Vector2(145, 92);
	private Vector2 midPosition = new Vector2(225, 92);
	private Vector2 rightPosition = new Vector2(300, 92);
	private Vector2 bottomPosition = new Vector2(225, 142);
	
	private void Start()
	{
		LoadTextures();

		width = dlgWidth;
		height = dlgHeight;

		typeDialog = 126;
		isNO = false;
		BasicStart();
		
		// A text set by SetText or SetSherifStarsBonus before Start is kept; only an empty text
		// gets the default.
		if(string.IsNullOrEmpty(infoText))
		{
			infoText = _("youReciveBonus");
		}

		// These fireworks keep running until OK stops them.
		ParticleController.startManyFireWork(new Vector2(dlgWidth, dlgHeight), FireWorkType.bigBang, 600);
		Construct();	    
	}
	
	protected override void onActivated ()
	{
		// While an object named DialogMoney(Clone) exists, the dialog is marked active but the
		// base activation is skipped.
		if(GameObject.Find("DialogMoney(Clone)")!=null)
		{
			isActive = true;
			return;
		}
		base.onActivated();
	}
	
	public void SetSherifStarsBonus(int _sherifStars)
	{
		// The star texture is loaded only here, so sheriffStar stays unset unless this setter is
		// called.
		sheriffStar = new UITexture(Core.loadTexture("GUI/buttons/sherif"));
		sherifStars = _sherifStars;
		infoText = _("congrSherifStarsPurchase");
	}
		
	public void SetMoneyBonus(int _moneyBonus)
	{
		moneyBonus = _moneyBonus;
	}
	
	public void SetGoldBonus(double _goldBonus)
	{
		goldBonus = _goldBonus;
	}
	
	public void SetIsPaid( bool _isPaid)
	{
		isPaid = _isPaid;
	}
	
	public void SetText(string _text)
	{
		infoText = _text;
	}
	
	public void SetExpBonus(int exp)
	{
		expBonus = exp;
	}
	
	public override void DialogPreInit(int wnd)
	{
		TopDialogRealrect =  new Rect((1024 - dlgWidth) / 2 - left, 0, dlgWidth - 2, dlgHeight + 8);
		DrawWindowCenter(TopDialogRealrect, -1);
		DrawWindowBorder(TopDialogRealrect, -1);
	}

	public override void DialogInit(int wnd)
	{
		UITextStyle rightStyle = new UITextStyle(labelStyle);
		rightStyle.alignment = TextAnchor.MiddleRight;
		UITextStyle centerStyle = new UITextStyle(labelStyle);
		centerStyle.alignment = TextAnchor.MiddleCenter;

		GUILabel(new Rect(110, 40, 350, 60), infoText, centerStyle, -5);
		
		DrawWindowCenter(backWnd, new Rect(60, 55, dlgWidth - 80, 130), 8, 8, 8, 8, 
					new Rect(8, 8, 16, 16), false, -5);
		DrawWindowBorder(backWnd, new Rect(60, 55, dlgWidth - 80, 130), 8, 8, 8, 8, -5);
								
		// Each icon sits 90 units right of its label's x. offsety drops shifted items from the 92
		// baseline to 112.
		int coinsOffsetx = 90;
		int offsety = 20;
		
		if(moneyBonus > 0)
		{
		    Rect tmpRect = new Rect(leftPosition.x,	leftPosition.y,	80,	50);
						
			Rect coinsRect = new Rect(leftPosition.x + coinsOffsetx, leftPosition.y,
					coinsSilver.width, coinsSilver.height);
			
			// Silver alone goes to the middle (225, 112), and with exactly one of gold or exp it
			// takes the left slot (145, 112). With both set it keeps the unshifted left position
			// at y 92.
			if(goldBonus == 0)
			{
				if(expBonus == 0)
				{
					tmpRect.x = midPosition.x;
					tmpRect.y = midPosition.y + offsety;
					coinsRect.x = midPosition.x + coinsOffsetx;
					coinsRect.y = midPosition.y + offsety;
				}
				else
				{
					tmpRect.x = leftPosition.x;
					tmpRect.y = leftPosition.y + offsety;
					coinsRect.x = leftPosition.x + coinsOffsetx;
					coinsRect.y = leftPosition.y + offsety;
				}
			}
			else
			{
				if(expBonus == 0)
				{
					tmpRect.x = leftPosition.x;
					tmpRect.y = leftPosition.y + offsety;
					coinsRect.x = leftPosition.x + coinsOffsetx;
					coinsRect.y = leftPosition.y + offsety;						
				}				
			}

			GUILabel(tmpRect, "+" + moneyBonus.ToString(), rightStyle, -5);			
			GUIDrawTexture(coinsRect, coinsSilver, -5);
		}
		
		if(goldBonus > 0)
		{
		    Rect tmpRect = new Rect(rightPosition.x, rightPosition.y, 80, 50);
					
			Rect coinsRect = new Rect(rightPosition.x + coinsOffsetx, rightPosition.y,
					coinsGold.width, coinsGold.height);
			
			// Gold alone goes to the middle, with exp only it goes left, and with silver only it
			// goes right. With all three it stays at the right slot at y 92.
			if(moneyBonus == 0)
			{
				if(expBonus == 0)
				{
					tmpRect.x = midPosition.x;
					tmpRect.y = midPosition.y + offsety;
					coinsRect.x = midPosition.x + coinsOffsetx;
					coinsRect.y = midPosition.y + offsety;
				}
				else
				{
					tmpRect.x = leftPosition.x;
					tmpRect.y = leftPosition.y + offsety;
					coinsRect.x = leftPosition.x + coinsOffsetx;
					coinsRect.y = leftPosition.y + offsety;
				}
			}
			else
			{
				if(expBonus == 0)
				{
					tmpRect.x = rightPosition.x;
					tmpRect.y = rightPosition.y + offsety;
					coinsRect.x = rightPosition.x + coinsOffsetx;
					coinsRect.y = rightPosition.y + offsety;						
				}				
			}

			GUILabel(tmpRect, "+" + ((int) (goldBonus * Core.deflatio)).ToString(), rightStyle, -5);			
			GUIDrawTexture(coinsRect, coinsGold, -5);			
		}
	
		if(expBonus > 0)
		{
		    // Experience uses the bottom slot (225, 142) only when silver and gold are both set.
		    // Alone it is centered, and beside one other currency it takes the right slot.
		    Rect tmpRect = new Rect(bottomPosition.x, bottomPosition.y,	80,	50);
			
			Rect coinsRect = new Rect(bottomPosition.x + coinsOffsetx, bottomPosition.y, 
					coinsGold.width, coinsGold.height);
			
			if(moneyBonus == 0)
			{
				if(goldBonus == 0)
				{
					tmpRect.x = midPosition.x;
					tmpRect.y = midPosition.y + offsety;
					coinsRect.x = midPosition.x + coinsOffsetx;
					coinsRect.y = midPosition.y + offsety;
				}
				else
				{
					tmpRect.x = rightPosition.x;
					tmpRect.y = rightPosition.y + offsety;
					coinsRect.x = rightPosition.x + coinsOffsetx;
					coinsRect.y = rightPosition.y + offsety;
				}
			}
			else
			{
				if(goldBonus == 0)
				{
					tmpRect.x = rightPosition.x;
					tmpRect.y = rightPosition.y + offsety;
					coinsRect.x = rightPosition.x + coinsOffsetx;
					coinsRect.y = rightPosition.y + offsety;
				}				
			}

			GUILabel(tmpRect, "+" + expBonus.ToString(), rightStyle, -5);			
			GUIDrawTexture(coinsRect, expStar, -5);
		}	
	
		if(sherifStars > 0)
		{
			// Sheriff stars always use the middle slot at the 92 baseline, with the icon 5 units
			// higher.
			Rect tmpRect = new Rect(midPosition.x, midPosition.y, 80, 50);
			Rect tmpRect1 = new Rect(midPosition.x + coinsOffsetx, midPosition.y - 5, 
				sheriffStar.width, sheriffStar.height);
			GUILabel(tmpRect, "+" + sherifStars.ToString(), rightStyle, -5);
			GUIDrawTexture(tmpRect1, sheriffStar, -5);
		}
	}	 

	public override void OnOkBtnClicked()
	{		
		SoundManagerController.PlaySound(SoundType.onMoney);	

		MenuPanel.Instance.VisualBonus(this, 0, moneyBonus, false, 0);
		MenuPanel.Instance.VisualBonus(this, 0, goldBonus, true, 30);
		
		ParticleController.stopManyFireWork();
		
		Deactivate();

		// The fortune wheel opens only for paid rewards, after this dialog has deactivated.
		if(isPaid)
		{
			DialogController.ShowFortuneWheelDialog();
		}
		
		
		// Runs whether or not the reward was paid.
		TaskSignalReceiver.OnMoneyBuyed ();
	}
}
