/*
 * A reward dialog drawn beside a character picture, showing a money bonus and an experience bonus,
 * each with its icon. Awake loads the default picture and derives the dialog size and drawing
 * offsets from its dimensions. The bonuses default to 1000 and can be changed by setters, as can
 * the title and picture. Content is drawn only on repaint events. Deactivate also advances a
 * "timedTaskChest" task by one when that task exists.
 */
using UnityEngine;
using System;

public class ChestNotificationDialog : Dialog
{
    int dlgWidth = 500;
    int dlgHeight = 339;

    int expBonus = 1000;
    int moneyBonus = 1000;

    Texture Girl;
    Vector2 GirlCoord;
    Rect GirlRect;

    int offsetX;
    int offsetY;

    void Awake()
    {
        LoadTextures();
        typeDialog = 86;        //ChestNotification

        Girl = Core.loadTexture("GUI/girl/deta4ca00");

        // The size grows with the picture, using integer division. For example, a picture 300 tall
        // adds 100 to the height, making it 439.
        width = dlgWidth + Girl.width;
        height = dlgHeight + Girl.height / 3;
        isNO = false;

        posFonY = Girl.height / 3;

        offsetY = Girl.height / 6;
        offsetX = Girl.width / 3;

        BasicStart();
        // Must run after the offsets are set, because GirlRect is built from them.
        InitLayout();
    }

    void InitLayout()
    {
        GirlCoord = new Vector2();
        GirlCoord.x = -15 + offsetX;
        GirlCoord.y = -2 + offsetY + 38;

        // GirlRect is computed once, from the picture loaded in Awake. setTexture swaps the
        // texture but not this rect, so a new picture is drawn at the old size.
        GirlRect = new Rect(GirlCoord.x,
                            GirlCoord.y + 14,
                            Girl.width,
                            Girl.height);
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

    public void setTexture(string textName)
    {
        Girl = Core.loadTexture("GUI/girl/" + textName);
    }

    public override void DialogPreInit(int wnd)
    {
        TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, offsetY + 12, width - 240, dlgHeight + 8);

        //background
        DrawWindowCenter(TopDialogRealrect);

        DrawWindowBorder(TopDialogRealrect);
    }

    public override void DialogInit(int wnd)
    {
        // Everything here is drawing only, so events other than Repaint are skipped.
        if(!Event.current.type.Equals(EventType.Repaint))
            return;

        SetLabelHighlightStyle();
        
        //back
        DrawWindowCenter(backWnd, new Rect(200 + offsetX - 30, 60 + offsetY, 357-12, 216 + 44.4f),
                8, 8, 8, 8, new Rect(8, 8, 16, 16));

        DrawWindowBorder(backWnd, new Rect(200 + offsetX - 30, 60 + offsetY, 357-12, 216 + 44.4f),
                8, 8, 8, 8);

        // Draw children picture.
        GUI.DrawTexture(GirlRect, Girl);

        // Draw header.
        GUI.Label(new Rect(offsetX + 220 - 30, 60 + offsetY - 60, 300, 250), 
            _("yougetrewards"));
        
        // Draw money bonus.
        Vector2 bonusPosition = new Vector2(offsetX + 120 - 40, 60 + offsetY + 25 + 15);
        GUI.Label(new Rect(bonusPosition.x, bonusPosition.y , 300, 250), "+ " + moneyBonus.ToString());
        int iMoneyOffset = 0;
        // A bonus string longer than 3 characters moves its icon 20 units right. For example, the
        // default 1000 gives "1000", so the coin is drawn at x + 205.
        if (moneyBonus.ToString().Length > 3) { iMoneyOffset = 20; }
        Rect moneyRect = new Rect(bonusPosition.x + 185 + iMoneyOffset, bonusPosition.y + 105, coinsSilver.width, coinsSilver.height);
        GUI.DrawTexture(moneyRect, coinsSilver);

        // Draw experience bonus.
        Vector2 expBonusPosition = new Vector2(bonusPosition.x + 180, bonusPosition.y);
        GUI.Label(new Rect(expBonusPosition.x, expBonusPosition.y, 300, 250), "+ " + expBonus.ToString());
        int iExpOffset = 0;
        if (expBonus.ToString().Length > 3) { iExpOffset = 20; }
        Rect expRect = new Rect(expBonusPosition.x + 185 + iExpOffset, expBonusPosition.y + 105, ExpTexture.width, ExpTexture.height);
        GUI.DrawTexture(expRect, ExpTexture);
    }
    
    public override void Activate()
    {
        base.onActivated();
    }

    public override void Deactivate()
    {
        base.onDeactivated();

        // The task is advanced only when the name check passes and GetTask returns a non-null
        // task.
        if (TaskController.CheckTaskName("timedTaskChest"))
        {
            Task tmp = TaskController.GetTask("timedTaskChest");
            if (tmp != null)
            {
                tmp.ValueIncreased(1);
            }
        }
    }
}
