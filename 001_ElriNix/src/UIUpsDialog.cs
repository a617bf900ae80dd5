/*
 * Shows a failure dialog when the player lacks gold or silver. Start loads the character texture,
 * sizes the window around it, derives the layout offsets and builds the one button rect, which
 * DialogInit later reuses for drawing. DialogPreInit draws the top frame. DialogInit draws the
 * inner panel, the character and the message, and when coinsCount is positive it also draws the
 * amount with a coin icon. The button closes this dialog and opens a money dialog chosen by
 * DataServerCS.useElriNix and isGold, while showHoods swaps the message and drops both the button
 * and the coin display.
 */
using System.Collections;
using UnityEngine;

public class UIUpsDialog : UIDialog
{
  private string UpsText;

  private Texture Girl;
  private Vector2 GirlCoord = new Vector2(0f, 0f);
  private Rect GirlRect;
  bool isLoaded = false;

  private int dlgWidth = 484;
  private int dlgHeight = 294;

  /// <summary>
  /// Set in Start from the character size: a third of its width and a sixth of its height, so a
  /// 300x240 texture gives offsetX 100 and offsetY 40.
  /// </summary>
  int offsetX = 0, offsetY = 0;

  private Texture addLoot;

  private Rect btnRect;

  bool isGold = false;

  int _coinsCount;
  int coinsCount
  {
    get
    {
      return _coinsCount;
    }
    set
    {
      _coinsCount = value;
    }
  }

  bool isShowHoods;

  private int cost;

  private void Start()
  {
    LoadTextures();

    typeDialog = 23;

    if(LoadResources())
    {
      isLoaded = true;
    
      // The window grows by the full character width and a third of its height; with a 300x240
      // texture that gives 784 by 374.
      width = dlgWidth + Girl.width;
      height = dlgHeight + Girl.height / 3;
    }

    isNO = false;
    posFonY = Girl.height / 3 - 18;

    offsetY = Girl.height / 6;
    offsetX = Girl.width / 3;

    BasicStart();

    // Centred in the dialog and shifted 25 right; for the "ru" locale the button is 1.6 times
    // wider and moves left by 0.3 of its width, so a 100-wide button becomes 160 wide, starting 30
    // further left.
    btnRect = new Rect((right - left) / 2f - btnGold1.width / 2 + 25f - (Initializer.locale == "ru" ? 0.30f : 0f) * btnGold1.width,
                       bottom - (rect.height / 2f - btnGold1.height * 1.60f) - offsetY / 2,
                       btnGold1.width * (Initializer.locale == "ru" ? 1.6f : 1f),
                       btnGold1.height);

    // DialogInit draws the button with this same btnRect, so the two stay aligned.
    AddButton("GetMoneyBtn", btnRect);

    if(doShowArrowOnOk)
    {
      ArrowController.ShowArrowOnOk (false);
    }
      
    // Must follow the offset calculation above, because InitLayout places the character using
    // offsetX and offsetY.
    InitLayout();

    InitBaseParams();

    Construct();
  }

  private bool LoadResources()
  {
    Girl = Core.loadTexture("GUI/girl/deta4ca01");
    addLoot = Core.loadTexture("GUI/task/ActHotDog/HotDog");

    if(Girl == null)
    {
      return false;
    }

    return true;
  }

  public void showHoods()
  {
    isShowHoods = true;
  }

  private void InitLayout()
  {
    GirlCoord.x = 30 + offsetX;
    GirlCoord.y = -8 + offsetY;

    GirlRect = new Rect(GirlCoord.x, GirlCoord.y, 
      Girl.width, Girl.height);
  }

  private void InitBaseParams()
  {
    title = _("oops");

    SoundManagerController.PlaySound(SoundType.onFail);
  }

  /// <summary>
  /// Expects "isGold" as a bool and "coinsCount" as an int; a missing key unboxes null and throws.
  /// </summary>
  private void setUpsInfo(Hashtable param)
  {
    isGold = (bool)param["isGold"];
    coinsCount = (int)param["coinsCount"];

    if (isGold)
    {
      UpsText = _("notEnoughGold");
    }
    else
    {
      UpsText = _("notEnoughSilver");
    }
  }

  public override void DialogPreInit(int wnd)
  {
    // Centres the frame in a 1024-wide space: (1024 - 484) / 2 = 270, minus left.
    TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, offsetY + 2, dlgWidth - 2, dlgHeight + 8);

    DrawWindowCenter(TopDialogRealrect);
    DrawWindowBorder(TopDialogRealrect);
  }

  private void OnGetHoods()
  {
    if(cost == 0)
    {
      return;
    }

    // The cost is charged as a negative gold change, and the task key is removed only when that
    // change succeeds; the dialog closes either way.
    if (Core.addGold(-cost, StatType.GetHoods, true))
    {
      TaskData.DeleteKey("requiredAmountForAction");
    }

    Deactivate();
  }

  public override void DialogInit(int wnd)
  {
    if(isLoaded)
    {
      DrawWindowCenter(backWnd, new Rect(160 + offsetX, 80 + offsetY, 328f, 151.9f), 8, 8, 8, 8, new Rect(8, 8, 16, 16), false);
      DrawWindowBorder(backWnd, new Rect(160 + offsetX, 80 + offsetY, 328f, 151.9f), 8, 8, 8, 8);

      GUIDrawTexture(GirlRect, Girl);

      if (coinsCount > 0)
      {
        UITextStyle textStyle = new UITextStyle(labelStyle);
        textStyle.alignment = TextAnchor.MiddleRight;

        if(!isShowHoods)
        {
          GUILabel(new Rect(130 + offsetX, 170f, 368f, 30), UpsText);
        }
        else
        {
          GUILabel(new Rect(130 + offsetX, 170f, 368f, 30), _("notEnoughHoods"));
        }

        if(isShowHoods)
        {

        }
        else
        if(isGold)
        {
          GUIDrawTexture(new Rect(370,210, coinsGold.width, coinsGold.height), coinsGold);
          // Gold is shown scaled by Core.deflatio and truncated to an int, while silver is shown
          // unscaled.
          GUILabel(new Rect(210,215,150,30), ((int)(coinsCount * Core.deflatio)).ToString(), textStyle);
        }
        else
        {
          GUIDrawTexture(new Rect(370,210, coinsSilver.width, coinsSilver.height), coinsSilver);
          GUILabel(new Rect(210,215,150,30), coinsCount.ToString(), textStyle);
        }
      }
      else
      {
        // With no amount to show, the message sits beside the character instead, in a box twice
        // the character's width.
        GUILabel(new Rect((GirlCoord.x - rect.xMin) + offsetX + 120, (GirlCoord.y - rect.yMin - 45) + offsetY, Girl.width * 2, Girl.height), UpsText);
      }

      if(!isShowHoods)
      {
        GUIButton(btnRect, btnGold1, _("getMoney"), OnGetMoneyClicked);
      }
    }
  }

  private void OnGetMoneyClicked()
  {
    SoundManagerController.PlaySound(SoundType.onClick);
    // Closes this dialog before the money dialog opens.
    Deactivate();

    if (DataServerCS.useElriNix)
    {
      if(isGold)
      {
        DialogController.ShowGoldMoneyDialog();
      }
      else
      {
        DialogController.ShowSilverMoneyDialog();
      }
    }
    else
    {
      DialogController.ShowMoneyDialog();
    }
  }
}
