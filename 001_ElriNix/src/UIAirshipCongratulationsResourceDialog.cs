/*
 * Shows a thank-you dialog with a player's name, avatar and message, and pays a coin bonus scaled
 * by the player's current level when OK is pressed. Start loads the textures and builds the
 * window. setParams reads the player data and computes the bonus. DialogPreInit draws the frame
 * and DialogInit draws the contents. setParams has to run before the dialog draws, because
 * DialogInit reads the coin string it fills in.
 */
using System;
using UnityEngine;
using System.Collections;

public class UIAirshipCongratulationsResourceDialog : UIDialog
{
    string mCoinsValue;
    int coinsValue;
    Texture AirshipCom;
    public Vector2 SellPicCoords;
    /// <summary>
    /// Hashtable passed to setParams; its "par" entry is itself a Hashtable holding the string keys
    /// "ava", "text" and "name".
    /// </summary>
    Hashtable par;  

    UITexture girlAva;
    UITexture boyAva;
    UITexture anon;
    UITexture panel;

    /// <summary>
    /// 1 selects the boy avatar, 2 the girl avatar, and any other value the anonymous one.
    /// </summary>
    int avatar;
    string text;
    int lvl;
    string namePlayer;

    int dlgWidth = 613;
    int dlgHeight = 320;
    Vector2 pos = new Vector2(290, 80);

    void Start()
    {
        LoadTextures();
        height = dlgHeight;
        width = dlgWidth;
        typeDialog = 20;
        BasicStart();

        title = _("thankyou");
        panel = UILoadTexture("GUI/panels/friendPanel");
        girlAva = UILoadTexture("GUI/panels/avatar_girl");
        boyAva = UILoadTexture("GUI/panels/avatar_boy");
        anon = UILoadTexture("GUI/panels/avatar_nobody");
        AirshipCom = Core.loadTexture("GUI/Airship/airship_comming");
        Construct();
    }

    public void setParams(Hashtable _par)
    {
        par = _par;
        Hashtable p = (Hashtable)par["par"];
        // Convert.ToInt32 throws on a non-numeric string, while a missing key gives null, which
        // converts to 0 and so shows the anonymous avatar.
        avatar = Convert.ToInt32((string)p["ava"]);
        text = _((string)p["text"]);
        lvl= Core.getLevel();
        namePlayer = (string)p["name"];

        // The bonus grows as level to the power 1.5: at level 4 it is COEF_MONEY * 4 * 2 before
        // the int cast and the Round call with 1000. The level is read once here, not at payout.
        coinsValue = Functions.Round((int)(Core.getConstant("COEF_MONEY") * lvl * Mathf.Sqrt(lvl) * 1f), 1000);
        // Sets a floor of 1000 coins for low levels, after rounding.
        if (coinsValue < 1000)
            coinsValue = 1000;
        mCoinsValue = coinsValue.ToString();
    }

    public override void DialogPreInit(int wnd)
    {
        // Centres the frame on a 1024-wide layout, where (1024 - 613) / 2 is 205 in integer
        // division, then shifts it by left.
        TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, 10, dlgWidth - 2, dlgHeight - 4);
        DrawWindowCenter(TopDialogRealrect);
        DrawWindowBorder(TopDialogRealrect);
    }

    public override void DialogInit(int wnd)
    {
        // Centres the airship picture vertically in the dialog, 10 pixels low, with x measured
        // from rect.xMin.
        GUIDrawTexture(new Rect(SellPicCoords.x - rect.xMin + 45, dlgHeight / 2 - AirshipCom.height / 2 + 10, AirshipCom.width, AirshipCom.height), AirshipCom);

        DrawWindowCenter(backWnd, new Rect(SellPicCoords.x + 40, 55, dlgWidth - 45, dlgHeight - 90), 8, 8, 8, 8, new Rect(8, 8, 16, 16) );
        DrawWindowBorder(backWnd, new Rect(SellPicCoords.x + 40, 55, dlgWidth - 45, dlgHeight - 90), 8, 8, 8, 8);

        if (avatar == 1)
            GUIDrawTexture(new Rect(pos.x - 10, pos.y, boyAva.width, boyAva.height), boyAva);
        else if (avatar == 2)
            GUIDrawTexture(new Rect(pos.x - 10, pos.y, girlAva.width, girlAva.height), girlAva);
        else
            GUIDrawTexture(new Rect(pos.x - 10, pos.y, anon.width, anon.height), anon);

        GUIDrawTexture(new Rect(pos.x - 5 - 10, pos.y - 5, panel.width, panel.height), panel);
        // The icon slot is sized from coinsGold's dimensions, though coinsSilver is drawn into it
        // below.
        Rect CoinsValuePos = new Rect(pos.x + 265, pos.y + 150 + 10, coinsGold.width, coinsGold.height);

        UITextStyle styleNameAndText = new UITextStyle(textStyle);
        styleNameAndText.alignment = TextAnchor.MiddleLeft;

        UITextStyle styleBonus = new UITextStyle(titleStyle);
        styleBonus.alignment = TextAnchor.MiddleLeft;

        Label3D(new Rect(pos.x + 130, pos.y - 15, dlgWidth - pos.x - 60, 80), namePlayer,Color.black,UIDialog.highlightColor, styleNameAndText, 1);
        Label3D(new Rect(pos.x + 75, pos.y + 40 - 15, dlgWidth - pos.x - 80, 80), text, Color.black, UIDialog.highlightColor, styleNameAndText, 1);
        Label3D(new Rect(pos.x - 40, pos.y + 150 + 15, dlgWidth - pos.x - 60, 80), _("bonusTutor"), Color.black, UIDialog.highlightColor, styleBonus, 1);
        GUIDrawTexture(CoinsValuePos, coinsSilver);
        // The value box ends at CoinsValuePos.xMin - 5, because its x is xMin - width - 100 and
        // its width is width + 95. The right-aligned number therefore sits just left of the icon.
        Rect CoinsValueRect = new Rect(CoinsValuePos.xMin - CoinsValuePos.width - 100, CoinsValuePos.yMin + 5, CoinsValuePos.width + 95, CoinsValuePos.height);

        UITextStyle styleNormalValue = new UITextStyle(titleStyle);
        styleNormalValue.alignment = TextAnchor.MiddleRight;

        UITextStyle styleMinValue = new UITextStyle(labelStyle);
        styleMinValue.alignment = TextAnchor.MiddleRight;

        // Strings longer than 7 characters, which are amounts of 10,000,000 or more, switch from
        // the title-based style to the label-based one.
        Label3D(CoinsValueRect, mCoinsValue, Color.black, UIDialog.highlightColor, mCoinsValue.Length > 7 ? styleMinValue : styleNormalValue, 1);
       
    }

    public override void OnOkBtnClicked()
    {
        // Shows and pays the same coinsValue that was displayed, then closes through Deactivate
        // rather than the base OK handling.
        MenuPanel.Instance.VisualBonus(this, 0, coinsValue, false);
        Core.addMoney(coinsValue, 2302);
        Deactivate();
   }

    public override void Activate()
    {
        ArrowController.ShowArrowOnRes(false);
        onActivated();
    }


    public override void Deactivate()
    {
        onDeactivated();
    }
}
