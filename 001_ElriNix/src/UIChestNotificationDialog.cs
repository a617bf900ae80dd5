/*
 * Shows a reward notice for a chest with a character picture, the money and experience bonuses and
 * fireworks, and grants the bonuses when OK is pressed. Both bonuses default to 1000. The setters
 * can change them at any time before drawing or OK, since both read the fields directly. Closing
 * stops the fireworks and advances the timedTaskChest task when TaskController's check finds it.
 */
using UnityEngine;

public class UIChestNotificationDialog : UIDialog
{
	UITexture	Girl;
	Vector2		GirlCoord;
	Rect		GirlRect;
	int			dlgWidth = 500;
	int			dlgHeight = 350;
	int 		expBonus = 1000, moneyBonus = 1000;
    int         offsetX = 0, offsetY = 0;
	
	public UIChestNotificationDialog()
	{
	}
	
	void Start()
  	{
     	LoadTextures();
 	    typeDialog = 86; 

        Girl = UILoadTexture("GUI/girl/deta4ca00");

		title = DialogBase._("chestDialogTitle");
        // The dialog grows by the picture's full width and a third of its height. The offsets
        // below are fractions of the picture size, so the texture must be loaded before these
        // lines.
        width = dlgWidth + Girl.width;
        height = dlgHeight + Girl.height / 3;
		
        isNO     = false;
        posFonY  = Girl.height / 3;
        offsetY   = Girl.height / 6;
        offsetX  = Girl.width / 3;
        
        BasicStart();
        // InitLayout reads offsetX, offsetY and the picture size, so it must come after they are
        // set above.
        InitLayout();
        Construct();

        ParticleController.startManyFireWork(new Vector2(dlgWidth, dlgHeight), FireWorkType.bigBang, 600);
	}
	
    private void InitLayout()
    {
        GirlCoord = new Vector2();

        GirlCoord.x = 40 + offsetX;
        GirlCoord.y = offsetY + 40;

        GirlRect = new Rect(GirlCoord.x, GirlCoord.y + 14, Girl.width, Girl.height);
    }

	public void SetMoneyBonus(int _moneyBonus)
	{
		moneyBonus = _moneyBonus;
	}
	
	public void SetExpBonus(int _expBonus)
	{
		expBonus = _expBonus;
	}

    public void setTitle(string _title)
    {
        title = _title;
    }



    public override void DialogPreInit(int wnd)
    {
        // (1024 - 500) / 2 is 262, and the frame is then shifted by left and lowered by offsetY.
        TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, offsetY + 12, width - 240, dlgHeight + 8);

        DrawWindowCenter(TopDialogRealrect);
        DrawWindowBorder(TopDialogRealrect);
    }

    public override void DialogInit(int wnd)
	{
        DrawWindowCenter(backWnd, new Rect(200 + offsetX - 30, 60 + offsetY, 345, 260.4f), 8f, 8f, 8f, 8f, new Rect(8f, 8f, 16f, 16f), false);
        DrawWindowBorder(backWnd, new Rect(200 + offsetX - 30, 60 + offsetY, 345, 260.4f), 8f, 8f, 8f, 8f);

		GUIDrawTexture( GirlRect, Girl );

        GUILabel(new Rect(offsetX + 220 - 30, 60 + offsetY - 60 - 3, 300, 250), (DialogBase._("yougetrewards")));

        float insY = 16;

        Vector2 moneyGoldLbl = new Vector2(offsetX + 120-40, 60 + offsetY + 40);
        GUILabel(new Rect(moneyGoldLbl.x, moneyGoldLbl.y, 300, 285), ("+ " + moneyBonus.ToString()));

        Rect lbl = new Rect(moneyGoldLbl.x, moneyGoldLbl.y + insY, 300, 250);
		
        float shift = 0;
        
        // A number longer than three characters pushes its icon 20 to the right: 1000 shifts it,
        // 999 does not.
        if (moneyBonus.ToString().Length > 3)
            shift = 20; 
        
        Rect img = new Rect(lbl.x + 185 + shift, lbl.y + 105, coinsSilver.width, coinsSilver.height);
		GUIDrawTexture(img, coinsSilver);

        Vector2 moneyLbl = new Vector2(moneyGoldLbl.x + 180, moneyGoldLbl.y);
        Rect lblMoney = new Rect(moneyLbl.x, moneyLbl.y, 300, 285);
        GUILabel(lblMoney, ("+ " + expBonus.ToString()));

        shift = 0;
        if (expBonus.ToString().Length > 3)
            shift = 20;

        Rect imgMoney = new Rect(lblMoney.x + 185 + shift, lblMoney.y + 105 + insY, expStar.width, expStar.height);
        GUIDrawTexture(imgMoney, expStar);
	}

    public override void OnOkBtnClicked()
    {
        // VisualBonus receives this dialog and both bonus values. SuppressUnload runs before the
        // base OK handler.
        MenuPanel.Instance.VisualBonus(this, expBonus, moneyBonus, false, 0);

        DialogController.SuppressUnload();
        base.OnOkBtnClicked();
    }

    public override void Activate()
    {
        onActivated();
    }

    public override void Deactivate()
    {
        ParticleController.stopManyFireWork();
        onDeactivated();

        // Each close advances the timedTaskChest task once, provided the name check passes and the
        // task is found.
        if (TaskController.CheckTaskName("timedTaskChest"))
        {
            Task task = TaskController.GetTask("timedTaskChest");
            if (task != null)
                task.ValueIncreased();
        }
    }
}
