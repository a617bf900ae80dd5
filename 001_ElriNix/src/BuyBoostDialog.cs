/*
 * Confirms the purchase of one boost chosen through setCurrentValues, which sets its picture, coin
 * type and price. A purchase deducts the cost with Core.addMoney or Core.addGold depending on the
 * boost name, and only when that call returns true does it close the dialog, send buyBoost to the
 * DataServer object and report the purchase. OK and the sell button both route into
 * SellBtnOnMouseClicked.
 */
using UnityEngine;
using System.Collections;

public class BuyBoostDialog : Dialog
{
	public string Text;
	public Vector2 SellPicCoords;
	private Rect btnRect;
	private Texture CurrentPicture;
	private Texture CurrentCoinsPicture;
	public Vector2 CoinsCoord;
	private string CurrentBoostName;
	/// <summary>
	/// Price in the currency chosen by setCurrentValues; silver prices are already multiplied by
	/// 1000.
	/// </summary>
	private int CurrentCost;
	int dlgWidth = 350;
  int dlgHeight = 240;
	private void Awake()
	{
		LoadTextures();
		width = dlgWidth;
		height = dlgHeight;
		typeDialog = 21;
		base.BasicStart();
	}
	
	public void SellBtnOnMouseEnter()
	{
		// The button rectangle is passed by reference so the base class can resize it on hover and
		// restore it on mouse out.
		base.TransformBtnRect(ref btnRect, true);		
	}
	
	public void SellBtnOnMouseOut()
	{
		base.TransformBtnRect(ref btnRect, false);
	}						
	
	public void setCurrentValues(Boost boost)
	{
		CurrentBoostName = boost.name;
		CurrentPicture = boost.Picture;
		// Silver boosts get a larger price and a coin icon 30 px further right; e.g. boost.cost 5
		// gives CurrentCost 5000 drawn beside coinsSilver at (220, 150).
		if(boost.silverBoost)
		{
			CoinsCoord = new Vector2(220, 150);
			CurrentCoinsPicture = coinsSilver;
			CurrentCost = boost.cost * 1000;
		}
		else {
			CoinsCoord = new Vector2(190, 150);
			CurrentCoinsPicture = coinsGold;
			CurrentCost = boost.cost;
		}
	}	
	
    public void SellBtnOnMouseClicked()
    {		
		SoundManagerController.PlaySound(SoundType.onPress);
		// These three names are charged in money; the next block charges three others in gold. A
		// name in neither list charges nothing and leaves the dialog open, though the sound still
		// plays and the counts still refresh.
		if(string.Compare(CurrentBoostName, "Spade") == 0 || string.Compare(CurrentBoostName, "Oil Can") == 0 || string.Compare(CurrentBoostName, "Brown Coal") == 0)
		{
			if(Core.addMoney(-CurrentCost , true))
			{
				Deactivate();
                GameObject DataServerObj = GameObject.Find("DataServer");
                ArrayList list = new ArrayList();
                list.Add(CurrentBoostName);
                DataServerObj.SendMessage("buyBoost",list);
				TaskSignalReceiver.OnBoostBought(CurrentBoostName);
			}
		}
		// Same steps as the money branch, but paid with Core.addGold.
		if(string.Compare(CurrentBoostName, "Shovel") == 0 || string.Compare(CurrentBoostName, "Big Can") == 0 || string.Compare(CurrentBoostName, "Hard-Coal") == 0)
		{
			if (Core.addGold(-CurrentCost, true))
			{
				Deactivate();
				GameObject DataServerObj = GameObject.Find("DataServer");
				ArrayList list = new ArrayList();
                list.Add(CurrentBoostName);
				DataServerObj.SendMessage("buyBoost",list);
				TaskSignalReceiver.OnBoostBought(CurrentBoostName);
			}
		}
		// Runs after either branch whether or not the purchase went through.
		BoostController.UpdateCount();
    }									
		
	
	public override void DialogPreInit(int wnd)															
	{		
		// With dlgWidth 350 the x is (1024 - 350)/2 - left = 337 - left.
		TopDialogRealrect = new Rect((1024 - dlgWidth)/2 - left, 10, dlgWidth-2, dlgHeight-4);
		DrawWindowCenter(TopDialogRealrect);
		DrawWindowBorder(TopDialogRealrect);				
	}
	
									
	public override void DialogInit(int wnd)
	{
		GUIStyle newStyle = new GUIStyle();
		newStyle.normal.background = (Texture2D)btnGold1;
		newStyle.normal.textColor = labelColor;
		newStyle.hover.background = (Texture2D)btnGold2;
		newStyle.hover.textColor = labelColor;		
		newStyle.alignment = TextAnchor.MiddleCenter;		
		
		DrawWindowCenter(Dialog.backWnd, new Rect(50, 50, 280, 150), 8f, 8f, 8f, 8f, new Rect(8f, 8f, 16f, 16f));
		DrawWindowBorder(Dialog.backWnd, new Rect(50, 50, 280, 150), 8f, 8f, 8f, 8f);
		GUI.DrawTexture(new Rect(50, 70, CurrentPicture.width, CurrentPicture.height), CurrentPicture);	
		// The prompt is the public Text with the boost name and a question mark appended.
		GUI.Label (new Rect(120, 5, 200, 200), Text + CurrentBoostName + "?");	
		GUI.DrawTexture(new Rect(CoinsCoord.x, CoinsCoord.y, CurrentCoinsPicture.width, CurrentCoinsPicture.height), CurrentCoinsPicture);
		GUI.Label(new Rect(125, 120, 100, 100), CurrentCost.ToString());		
	}								
	
	public override void OnOkBtnClicked()
	{		
		// OK is handled exactly like a click on the sell button.
		SellBtnOnMouseClicked();		
	}
				
	public override void Activate()
	{
		base.onActivated();					
	}		
			
	public override void Deactivate()
	{
		base.onDeactivated();			
	}			
}
