/*
 * Shows one train's condition with a paid repair, and offers either an upgrade to a better train
 * or the unlock of one. SetTrainInfo must run first: it stores the train and breaking times,
 * searches the shop's train list for the next train to move to, and loads the train picture.
 * Activate then calls GetInfo, which turns the breaking times into a condition percentage and a
 * repair cost. DialogInit redraws everything each GUI pass and picks the upgrade or unlock button
 * from upgradeAllowed and newTrainId.
 */
using UnityEngine;
using System.Collections;

public class RefuelDialog : Dialog
{			
	private Train train;
	/// <summary>
	/// Train type is 1-based and indexes the shop's "trains" list as trainType - 1, both here and
	/// in GetInfo.
	/// </summary>
	private int trainType = 1;
	private double breakingTime;
	private double maxBreakingTime = 1;
	
	private string mTrainName;
	
	private string reminingRepair;
	
	private int conditionBreaking;
	
	private int dlgWidth = 513;
	private int dlgHeight = 360;
	
	private int upgradeCost;
	private int repairCost;
	private int unlockCost;
	private bool upgradeAllowed;
	
	public Texture TrainsPic;
	public Vector2 TrainsPicCoords;
	
	public Texture PanelPic;
	public Vector2 PanelPicCoords;
	
	public Texture EngineerPic;
	public Vector2 EngineerPicCoords;	
	
	public Texture EngineerPanel;
	public Vector2 EngineerPanelCoords;
	
	private Texture railsPanel;
	
	public GUIContent RefuelBtnContent;
	public GUIStyle RefuelBtnStyle;
	
	private Rect refuelBtnRect;
	private Rect repairBtnRect;
	private Rect repairCostRect;
	private Rect coinsRepairRect;
	
	private Rect upgradeBtnRect;
	private Rect upgradeTrainCostRect;
	private Rect coinsUpgradeTrainRect;
	
	/// <summary>
	/// Id of the train the upgrade or unlock button refers to; above 10 means no candidate, and no
	/// button is drawn.
	/// </summary>
	private int newTrainId;
			
	void Awake()
	{
		LoadTextures();
		railsPanel = Core.loadTexture("GUI/panels/railsPanel");
		typeDialog = 18;
		height = dlgHeight;
		width = dlgWidth;
		title = _("refuelTrain");
		BasicStart();
		refuelBtnRect = new Rect(290, 115, btnGold1.width, btnGold1.height);
		AddButton("RefuelBtn", refuelBtnRect);
		
		repairBtnRect = new Rect(290, 255, btnGold1.width, btnGold1.height);
		
		repairCostRect = new Rect(repairBtnRect.xMin + 10, repairBtnRect.yMin + 50, 100, 50);
		coinsRepairRect = new Rect(repairBtnRect.xMin + 120, repairBtnRect.yMin + 55, coinsSilver.width, coinsSilver.height);
		
		AddButton("RepairBtn", repairBtnRect);
		
		upgradeBtnRect = new Rect(67, 255, btnGold1.width, btnGold1.height);
		upgradeTrainCostRect = new Rect(upgradeBtnRect.xMin + 10, upgradeBtnRect.yMin + 50, 100, 50);
		coinsUpgradeTrainRect = new Rect(upgradeBtnRect.xMin + 120, upgradeBtnRect.yMin + 55, coinsSilver.width, coinsSilver.height);
						
		AddButton("UpgradeBtn", upgradeBtnRect);
	}
	
	public void SetTrainInfo(Train _train, double _breakingTime, double _maxBreakingTime)
	{
		train = _train;
		trainType = train.getTrainType();
		breakingTime = _breakingTime;
		maxBreakingTime = _maxBreakingTime;
		
		ArrayList trainsJ = (ArrayList)Core.getShopInfo()["trains"];
		Hashtable trainInfo = (Hashtable)trainsJ[trainType - 1];
		
		string unlocks = (string)((Hashtable)Core.userInfo["user"])["unlocks"];
		// Entries are compared as exact strings against newTrainId, so an entry must match the id
		// with no spaces.
		ArrayList userUnlocks = new ArrayList(unlocks.Split(new char[] {','}));
		
		bool loopMark = false;
		upgradeAllowed = true;
		newTrainId = trainType + 1;
	
		// Walks up the ids from trainType + 1. Ids whose train has votes above 0 are skipped, but
		// id 10 is accepted at once with its votes as the cost. The first id with no votes ends
		// the search: the cost is its full price if the current train has votes, otherwise the
		// price difference. If the id is missing from unlocks, its unlock price is kept and
		// upgradeAllowed turns false. Example: type 3, train 4 costs 500 and train 3 costs 200,
		// neither with votes, so upgradeCost is 300, and unlocks "1,2,4" allows it.
		while(upgradeAllowed && !loopMark)
		{
			if(newTrainId<=10)
			{
				Hashtable trainInfoBetter = (Hashtable)trainsJ[newTrainId - 1];
				Debug.Log(" trainInfo = " + JSON.JsonEncode(trainInfo) + " trainInfoBetter = " +  JSON.JsonEncode(trainInfoBetter));
				if(newTrainId == 10)
				{
					int trainVotes = System.Convert.ToInt32((string)trainInfoBetter["votes"]);
					upgradeCost = trainVotes;
					loopMark = true;
					upgradeAllowed = true;
				}
				else
				{
					if(System.Convert.ToInt32((string)trainInfoBetter["votes"]) > 0)
					{
						newTrainId = newTrainId + 1;
						continue;
					}
					else
					{
						int trainCost = System.Convert.ToInt32((string)trainInfoBetter["cost"]);
						int currentTrainCost = System.Convert.ToInt32((string)trainInfo["cost"]);
						
						if(System.Convert.ToInt32((string)trainInfo["votes"]) > 0)
						{
							upgradeCost = trainCost;
						}
						else
						{
							upgradeCost = trainCost - currentTrainCost;
						}
						
						if(userUnlocks.IndexOf(newTrainId.ToString()) == -1)
						{
							unlockCost = System.Convert.ToInt32((string)trainInfoBetter["unlock"]);
							upgradeAllowed = false;
						}
						else
						{
							loopMark = true;
							upgradeAllowed = true;
						}
					}
				}
			}
			else
			{
				// Past the last id the flag goes false, which also ends the loop; newTrainId stays
				// above 10, so DialogInit draws neither button.
				upgradeAllowed = false;
			}
		}
		
		TrainsPic = Core.loadTexture("GUI/trains/parr" + trainType);
	}
	
	private void GetInfo()
	{
		// Integer percentage, truncated: breakingTime 30 with maxBreakingTime 120 gives 25.
		conditionBreaking = (int)(breakingTime*100/maxBreakingTime);
				
		mTrainName = _("train" + trainType + "Title");
		
		ArrayList trainsJ = (ArrayList)Core.getShopInfo()["trains"];
		Hashtable trainInfo = (Hashtable)trainsJ[trainType - 1];
		
		// Scales the train's shop cost by REPAIR_COST and by the missing share of the condition:
		// REPAIR_COST 0.1, condition 25 and cost 1000 give 0.1 × 0.75 × 1000 = 75.
		repairCost = (int)(Core.getConstant("REPAIR_COST")*(1f - (float)conditionBreaking/100f)*System.Convert.ToInt32((string)trainInfo["cost"]));
		
		reminingRepair = _("condition");
		
	}
	
	private void RefuelBtnOnMouseEnter()
	{
		TransformBtnRect(ref refuelBtnRect, true);
	}
	
	private void RefuelBtnOnMouseOut()
	{
		TransformBtnRect(ref refuelBtnRect, false);
	}
	
	private void RepairBtnOnMouseEnter()
	{
		TransformBtnRect(ref repairBtnRect, true);
	}
	
	private void RepairBtnOnMouseOut()
	{
		TransformBtnRect(ref repairBtnRect, false);
	}
	
	private void UpgradeBtnOnMouseEnter()
	{
		TransformBtnRect(ref upgradeBtnRect, true);
	}
	
	private void UpgradeBtnOnMouseOut()
	{
		TransformBtnRect(ref upgradeBtnRect, false);
	}
	
	public override void DialogPreInit (int wnd)
	{
		// Centres the frame in a 1024-wide layout: (1024 - 513) / 2 is 255 in integer division,
		// shifted by the window's own left edge.
		Rect newRect = new Rect((1024 - dlgWidth)/2 - left, 10, dlgWidth - 2, dlgHeight - 4);
		DrawWindowCenter(newRect);
		DrawWindowBorder(newRect);
	}
	
	public override void DialogInit (int wnd)
	{
		GUIStyle btnStyle = new GUIStyle();			
		btnStyle.normal.background = (Texture2D)btnGold1;
		btnStyle.normal.textColor = labelColor;
		btnStyle.hover.background = (Texture2D)btnGold2;
		btnStyle.hover.textColor = labelColor;
		btnStyle.alignment = TextAnchor.MiddleCenter;		
				
		GUI.DrawTexture(new Rect(PanelPicCoords.x - rect.xMin - 15, PanelPicCoords.y - rect.yMin, PanelPic.width, PanelPic.height), PanelPic);	
		GUI.DrawTexture(new Rect(PanelPicCoords.x - rect.xMin - 10, PanelPicCoords.y - rect.yMin - 5, railsPanel.width, railsPanel.height), railsPanel);
		
		Vector2 trainPicCoords;
		trainPicCoords.x = PanelPicCoords.x - rect.xMin + PanelPic.width/2f;
		trainPicCoords.y = PanelPicCoords.y - rect.yMin + PanelPic.height/2f;
		
		GUI.DrawTexture(new Rect(trainPicCoords.x - TrainsPic.width/2f, trainPicCoords.y - TrainsPic.height/2f, TrainsPic.width, TrainsPic.height), TrainsPic);
		
		// This is the shared skin's label style, not a copy, so every alignment change below is
		// set back to MiddleCenter.
		GUIStyle style = GUI.skin.label;
		style.alignment = TextAnchor.MiddleCenter;
		
		Rect trainNameRect = new Rect(80, 40, 150, 30);
		GUI.Label(trainNameRect, mTrainName);
		
		Rect conditionRect2 = new Rect(270, 180, 220, 100);
		GUI.Label(conditionRect2, reminingRepair + " " + conditionBreaking.ToString() + " %");
		
		if(GUI.Button(repairBtnRect, new GUIContent(_("repair"),"RepairBtn"), btnStyle)) 
			OnRepairTrain();
		
		style.alignment = TextAnchor.MiddleRight;
		GUI.Label(repairCostRect, repairCost.ToString());
		
		GUI.DrawTexture(coinsRepairRect, coinsSilver);
		
		style.alignment = TextAnchor.MiddleCenter;
		
		if(upgradeAllowed)
		{
			if(GUI.Button(upgradeBtnRect, new GUIContent(_("upgrade"),"UpgradeBtn"), btnStyle))
				OnUpgradeTrain();
			style.alignment = TextAnchor.MiddleRight;
			GUI.Label(upgradeTrainCostRect, upgradeCost.ToString());
			
			// The id 10 train is priced in votes and shows gold coins; lower ids show silver.
			if(newTrainId<10)
				GUI.DrawTexture(coinsUpgradeTrainRect, coinsSilver);
			else
				GUI.DrawTexture(coinsUpgradeTrainRect, coinsGold);
			style.alignment = TextAnchor.MiddleCenter;
		}
		else if (newTrainId <= 10)
		{	
			if(GUI.Button(upgradeBtnRect, new GUIContent(_("unlock"),"UpgradeBtn"), btnStyle)) 
				OnUnlockTrain();
			style.alignment = TextAnchor.MiddleRight;
			GUI.Label(upgradeTrainCostRect, unlockCost.ToString());
			
			GUI.DrawTexture(coinsUpgradeTrainRect, coinsGold);
			style.alignment = TextAnchor.MiddleCenter;	
		}
	}
	
	private void OnRepairTrain()
	{
		// Only the balance is checked here; with money 50 and repairCost 75, the shortfall dialog
		// gets 25.
		if((Core.getMoney() >= repairCost))
		{
			Deactivate();
			train.repair();
		}
		else
		{
			DialogController.ShowUpsDialog(false, repairCost - Core.getMoney());
		}
	}
	
	private void OnUpgradeTrain()
	{
		return;
	}
	
	private void OnUnlockTrain()
	{
		return;
	}
	
	public override void Activate ()
	{
		// Recomputes condition and repair cost from what SetTrainInfo stored, so SetTrainInfo must
		// come first.
		GetInfo();
		onActivated();
	}
	
	public override void Deactivate()
	{
		onDeactivated();
	}
}
