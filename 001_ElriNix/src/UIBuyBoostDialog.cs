/*
 * Shows a confirmation dialog for buying one Boost. setCurrentValues must run before the dialog is
 * drawn or confirmed. It picks the picture from the boost type, chooses silver or gold as the
 * currency and computes the cost. DialogInit draws these values. SellBtnOnMouseClicked, which the
 * OK button also reaches, charges the matching currency, asks the data server to add the boost,
 * signals the task system and refreshes the boost counts.
 */
using UnityEngine;

public class UIBuyBoostDialog : UIDialog
{
#region members

	private string Text;
	private int dlgWidth = 350;
	private int dlgHeight = 240;
	public Vector2 SellPicCoords;
	private Rect btnRect;
	private UITexture CurrentPicture;
	private Boost CurrentBoost;
	private UITexture CurrentCoinsPicture;
	public Vector2 CoinsCoord;
	private string CurrentBoostName;
	private int CurrentCost;
#endregion
	
#region methods
	
	private void Start()
	{
		LoadTextures();		
		width = dlgWidth;
		height = dlgHeight;
		typeDialog=21;				
		BasicStart();			
		Construct();
	}

	/// <summary>
	/// Each type check is separate, so a type with no match leaves CurrentPicture at its previous
	/// value. Only the last matching branch counts.
	/// </summary>
	public void setCurrentValues(Boost boost){

		CurrentBoostName=boost.name;
		CurrentBoost = boost;	
		if (CurrentBoost.type == BoostType.spade) {
			CurrentPicture=spade;			
		}
		if (CurrentBoost.type == BoostType.shovel) {
			CurrentPicture=shovel;
		}
		if (CurrentBoost.type == BoostType.oil_can) {
			CurrentPicture=oil;
		} 
		if (CurrentBoost.type == BoostType.big_can) {
			CurrentPicture=can;
		} 
		if (CurrentBoost.type == BoostType.brown_coal) {
			CurrentPicture=bur;
		} 
		if (CurrentBoost.type == BoostType.hard_coal) {
			CurrentPicture=antracit;
		}
		// For BoostType.no_boost the name is cleared, so the purchase checks and the localized text
		// all receive null.
		if (CurrentBoost.type == BoostType.no_boost){
			CurrentBoostName=null;
			ESDebug.Log("No Boost!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!\n");
		}
		// Silver boosts cost 1000 times boost.cost, so a cost of 3 becomes 3000 silver. Gold
		// boosts use boost.cost as it is. The coin icon is placed further right for silver.
		if(boost.silverBoost){
			
			CoinsCoord=new Vector2(220, 150);
			CurrentCoinsPicture=coinsSilver;
			CurrentCost=boost.cost*1000;
		}else{
			CoinsCoord=new Vector2(190, 150);
			CurrentCoinsPicture=coinsGold;		
			CurrentCost=boost.cost;
		}

	}
	
	public void SellBtnOnMouseClicked()
	{
		SoundManagerController.PlaySound(SoundType.onClick);
		// Because of &&, money is taken only when the name is a silver boost. The second argument
		// is 1301 plus the boost index, so index 2 gives 1303. Deactivation, the server call and
		// the task signal follow only when the charge succeeds.
		if(BoostController.IsSilverBoost(CurrentBoostName) && Core.addMoney(-CurrentCost,1301+BoostController.GetBoostIndex(CurrentBoostName))){
			Deactivate();
			DataServerCS.buyBoost(CurrentBoost.type);
			TaskSignalReceiver.OnBoostBought(CurrentBoostName);
		}

		// The gold branch works the same way, with base 1351. It is checked separately from the
		// silver branch.
		if(BoostController.IsGoldBoost(CurrentBoostName)&& Core.addGold(-CurrentCost,1351+BoostController.GetBoostIndex(CurrentBoostName))){
			Deactivate();
			DataServerCS.buyBoost(CurrentBoost.type);
			TaskSignalReceiver.OnBoostBought(CurrentBoostName);
		}

		// The counts are refreshed whether or not a purchase happened.
		BoostController.UpdateCount();

	}

	
	override public void DialogPreInit(int wnd)
	{
		TopDialogRealrect = new Rect((1024 - dlgWidth)/2-left,10,dlgWidth-2,dlgHeight-4);
		DrawWindowCenter(TopDialogRealrect);
		DrawWindowBorder(TopDialogRealrect);		
		
	}
	
	override public void DialogInit(int wnd)
	{				
		DrawWindowCenter(backWnd, new Rect(50, 50, 280,150),8, 8, 8, 8, new Rect(8, 8, 16-1, 16-1), false);
		DrawWindowBorder(backWnd, new Rect(50,50, 280, 150), 8, 8, 8, 8);									
				
		// The text is rebuilt on every draw from the localized template and the localized boost
		// name.
		Text = string.Format(_("buyBoostItem"),_(CurrentBoostName));

		GUIDrawTexture(new Rect(50,70,CurrentPicture.width,CurrentPicture.height),CurrentPicture);
		GUILabel(new Rect(130,5,190,200),Text);
		GUIDrawTexture(new Rect(CoinsCoord.x,CoinsCoord.y,CurrentCoinsPicture.width,CurrentCoinsPicture.height),CurrentCoinsPicture);		
		// Only gold prices are scaled by Core.deflatio. Silver prices are shown unscaled.
		if(BoostController.IsGoldBoost(CurrentBoostName)){		
			GUILabel(new Rect(125,120,100,100),((int)(CurrentCost*Core.deflatio)).ToString());
		}else{
			GUILabel(new Rect(125,120,100,100),(CurrentCost).ToString());
		}
		
		
		
	}
	
	override public void OnOkBtnClicked()
	{	
		SellBtnOnMouseClicked();
		
	}
	
	override public void Activate()
	{		
		onActivated();		
	}
	
	override public void Deactivate()
	{
		onDeactivated();
	}
	
#endregion
	
}
