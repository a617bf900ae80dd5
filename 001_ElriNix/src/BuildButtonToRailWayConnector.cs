/*
 * Shows a clickable marker on a rail way that builds the currently selected rail type onto one
 * segment at a time. setRailWay binds the marker to a RailWay and to one end of it, and updatePos
 * moves it over the first segment, counted from that end, that is below the selected tier. enable
 * and disable control whether it is shown, based on the rails menu and unlock rules, and register
 * it in the static activeButtons table. A click only registers the button with MouseHandler;
 * LateUpdate then charges the price, upgrades the segment, copies the change onto any rail way
 * sharing that stretch, and rebuilds.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuildButtonToRailWayConnector : MouseHandler
{
    /// <summary>
    /// The same ArrayList object as railWay.rails, so tier changes written through it are seen by
    /// the rail way.
    /// </summary>
    private ArrayList rails;
    /// <summary>
    /// Which end the scan in updatePos starts from: 1 means from index 0 upward, any other value
    /// means from the last index downward.
    /// </summary>
    private int id;
    /// <summary>
    /// Last Initializer.initTimestamp seen; when Awake finds a different one, it empties
    /// activeButtons so entries from an earlier initialization are dropped.
    /// </summary>
    private static double initTimestamp = 0;

    /// <summary>
    /// Static registry of the enabled buttons, keyed by idInButtonsList; enable adds to it and
    /// disable removes from it.
    /// </summary>
    public static Hashtable activeButtons = new Hashtable();
    /// <summary>
    /// Key for this instance, taken in Awake from a static counter that is incremented first, so
    /// the first instance gets 1.
    /// </summary>
    private int idInButtonsList = -1;
    private static int lastIdInButtonsList = 0;

    public Material updateMat;
    public Material buildMat;

    private bool isEnabled;
    private Vector3 scale;

    public int getId()
    {
        return id;
    }

    /// <summary>
    /// Price and experience for one rail tier; when isGold is true, cost is a gold amount taken
    /// from the shop "votes" field and exp is 0.
    /// </summary>
    public struct MoneyExp
    {
        public int cost;
        public int exp;
        public bool isGold;
        public MoneyExp(int _cost, int _exp)
        {
            cost = _cost;
            exp = _exp;
            isGold = false;
        }

        public MoneyExp(int _cost, int _exp, bool _isGold)
        {
            cost = _cost;
            exp = _exp;
            isGold = _isGold;
        }
    }

    private void Awake()
    {
        if (_myTransform == null)
        {
            _myTransform = transform;
        }

        if (BuildButtonToRailWayConnector.initTimestamp != Initializer.initTimestamp)
        {
            BuildButtonToRailWayConnector.initTimestamp = Initializer.initTimestamp;
            activeButtons.Clear();
        }

        // Keeps the prefab's material as buildMat before setRailWay may swap in updateMat.
        buildMat = renderer.sharedMaterial;
        idInButtonsList = ++lastIdInButtonsList;

        extra_scale = 2.0f;

        coinsMin = Core.loadTexture("GUI/buttons/coins_silver");

        scale = transform.localScale;

        Vector3 delta = new Vector3(0, 0, 0);
        // The price label is cloned from a shared template and laid flat, then moved next to the
        // button and parented to it; Translate moves in the label's own rotated space, which is
        // why the y and z offsets swap places in the call.
        textPrice = (GameObject)Instantiate(HelpPointers.Instance.nullTextObj, delta, Quaternion.identity);
        textPrice.transform.Rotate(90, 0, 180);
        delta.x = -textPrice.transform.position.x - myTransform.position.x;
        delta.y = -textPrice.transform.position.y - myTransform.position.y - 0.02f;
        delta.z = -textPrice.transform.position.z - myTransform.position.z + 0.47f;

        textPrice.transform.Translate(delta.x, delta.z, delta.y);
        textPrice.GetComponent<SceneText>().ResetText(string.Empty);
        textPrice.GetComponent<SceneText>().SetTextAnchor(TextAnchor.UpperRight);
        textPrice.transform.parent = myTransform;
        textPrice.renderer.material.color = DialogBase.highlightColor;

        // An object named "question" must exist in the scene when Awake runs, or reading its
        // transform throws.
        GameObject questionIconTemplate = GameObject.Find("question");
        moneyIcon = (GameObject)Instantiate(questionIconTemplate, Vector3.zero, questionIconTemplate.transform.rotation);

        delta.x = -moneyIcon.transform.position.x + myTransform.position.x - 0.2f;
        delta.y = -moneyIcon.transform.position.y + myTransform.position.y + 0.018f;
        delta.z = -moneyIcon.transform.position.z + myTransform.position.z - 0.35f;
        moneyIcon.transform.Translate(delta.x, -delta.z, delta.y);
        moneyIcon.transform.parent = myTransform;
        moneyIcon.renderer.material.mainTexture = coinsMin;
    }

    public bool IsEnabled()
    {
        return isEnabled;
    }

    /// <summary>
    /// Shows the button only while the rails menu is open with a rail type chosen (railsID 1 or
    /// more). A type whose level or friends requirement is above 0 is also refused unless the
    /// user's comma-separated unlocks string contains railsID + 20; for example, type 3 needs "23".
    /// </summary>
    public void enable()
    {
        if (MenuPanel.curState != menuStates.Rails || MenuPanel.Instance.railsID < 1)
        {
            disable();
            return;
        }
        else
        {
            ArrayList railsList = (ArrayList)Core.getShopInfo()["rails"];
            Hashtable hRail = (Hashtable)railsList[MenuPanel.Instance.railsID - 1];
            int lvl = System.Convert.ToInt32((string)hRail["level"]);
            int friends = System.Convert.ToInt32((string)hRail["friends"]);
            ArrayList unlocks = new ArrayList(((string)((Hashtable)Core.userInfo["user"])["unlocks"]).Split(new char[] { ','}));
            if (unlocks.IndexOf((MenuPanel.Instance.railsID + 20).ToString()) == -1)
            {
                if (lvl > 0 || friends > 0) { disable(); return; }
            }
        }
        MoneyExp moneyExp = getCostExp();
        // Gold tiers show the full gold price scaled by Core.deflatio; money tiers show only the
        // difference from the tier already on the target segment, so 500 over an existing 300
        // shows 200.
        if (moneyExp.isGold)
        {
            setCost(((int)(moneyExp.cost * Core.deflatio)).ToString());
        }
        else
        {
            setCost((moneyExp.cost - getPrevCostExp().cost).ToString());
        }

        // The check is needed because Hashtable.Add throws on a duplicate key, and enable can run
        // more than once.
        if(!activeButtons.Contains(idInButtonsList))
        {
            activeButtons.Add(idInButtonsList, this);
        }

        isEnabled = true;
        Functions.renderEnabler(gameObject, true);

        updatePos();
    }

    public void disable()
    {
        activeButtons.Remove(idInButtonsList);
        isEnabled = false;
        Functions.renderEnabler(gameObject, false);
    }

    private RailWay railWay;

    /// <summary>
    /// Index in rails of the segment the button sits over and will build on; updatePos sets it.
    /// </summary>
    public int number;

    /// <summary>
    /// Reads the selected type's shop entry (railsID is 1-based). As a side effect it switches the
    /// money icon between coins and gold, so calling it also refreshes the icon.
    /// </summary>
    public MoneyExp getCostExp()
    {
        ArrayList railItems = (ArrayList)(Core.getShopItems("rails"));
        int costMoney = System.Convert.ToInt32(((Hashtable)railItems[MenuPanel.Instance.railsID - 1])["cost"]);
        int exp = System.Convert.ToInt32(((Hashtable)railItems[MenuPanel.Instance.railsID - 1])["exp"]);
        bool isGold = false;

        if (costMoney != 0)
        {
            int region = 0;

            // The region is the larger of the two station map ids; region 0 keeps the factor at 1,
            // and any other region reads RAIL_PART_TAX_<region> as a percentage.
            if (railWay.station1.mapId > railWay.station2.mapId)
                region = railWay.station1.mapId;
            else
                region = railWay.station2.mapId;

            float reductanceCoef = 1.0f;

            if (region != 0)
                reductanceCoef = System.Convert.ToInt32(Core.getConstant("RAIL_PART_TAX_" + region)) / 100.0f;

            // Adding 0.5 before the int cast rounds non-negative values to the nearest whole
            // number: cost 1000 at tax 125 gives 1250, and 7 at tax 50 gives 3.5 + 0.5, which
            // becomes 4.
            costMoney = (int)((float)costMoney * reductanceCoef + 0.5f);
            exp = (int)((float)exp * reductanceCoef + 0.5f);

            moneyIcon.renderer.material.mainTexture = coinsMin;
        }
        else
        {
            // A shop cost of 0 marks a gold-priced type: the price comes from "votes" and no
            // experience is given.
            costMoney = System.Convert.ToInt32(((Hashtable)railItems[MenuPanel.Instance.railsID - 1])["votes"]);
            exp = 0;
            isGold = true;
            moneyIcon.renderer.material.mainTexture = FallingStars.GoldTex;
        }

        return new MoneyExp(costMoney, exp, isGold);
    }

    /// <summary>
    /// Value of the tier already on segment number, priced with the same regional factor as
    /// getCostExp, so callers can charge and reward only the difference. An empty segment
    /// (lvlRailPart 0) is worth 0/0. Only the "cost" field is read, so a gold-priced tier, whose
    /// cost is 0, adds no money.
    /// </summary>
    public MoneyExp getPrevCostExp()
    {
        MoneyExp result = new MoneyExp(0, 0);

        if (((Rail)rails[number]).lvlRailPart > 0)
        {
            ArrayList railItems = (ArrayList)(Core.getShopItems("rails"));
            int costMoney = System.Convert.ToInt32(((Hashtable)railItems[((Rail)rails[number]).lvlRailPart - 1])["cost"]);
            int exp = System.Convert.ToInt32(((Hashtable)railItems[((Rail)rails[number]).lvlRailPart - 1])["exp"]);

            int region = 0;

            if (railWay.station1.mapId > railWay.station2.mapId)
                region = railWay.station1.mapId;
            else
                region = railWay.station2.mapId;

            float reductanceCoef = 1.0f;

            if (region != 0)
                reductanceCoef = System.Convert.ToInt32(Core.getConstant("RAIL_PART_TAX_" + region)) / 100.0f;

            costMoney = (int)((float)costMoney * reductanceCoef + 0.5f);
            exp = (int)((float)exp * reductanceCoef + 0.5f);

            result = new MoneyExp(costMoney, exp);
        }

        return result;
    }

    /// <summary>
    /// Must run after Awake, since it scales moneyIcon and reads coinsMin. The button is sized from
    /// its texture at 100 pixels per unit, divided by the parent's scale: a 200x100 texture under a
    /// parent scaled 2 on x and z gives a local scale of 1 x 0.5.
    /// </summary>
    public void setRailWay(RailWay _railWay, int _id)
    {
        railWay = _railWay;
        rails = railWay.rails;
        id = _id;
        myTransform.parent = railWay.transform;

        if (railWay.level > 0)
            renderer.sharedMaterial = updateMat;
        else
            renderer.sharedMaterial = buildMat;

        Texture _t = renderer.sharedMaterial.mainTexture;

        myTransform.localScale = new Vector3((float)_t.width / (100 * railWay.transform.localScale.x), (float)_t.height / (100 * railWay.transform.localScale.z), 1);
        scale = myTransform.localScale;
        
        // The icon is drawn at 75% of its texture's pixel size, divided by this button's scale so
        // it is not stretched along with the button.
        moneyIcon.transform.localScale = new Vector3((float)coinsMin.width * 0.75f / 100 / myTransform.localScale.x , (float)coinsMin.height * 0.75f / 100 / myTransform.localScale.y, 1);
        


        // The MouseHandler base is started only after the parent and scale are final; the button
        // then ends hidden until enable is called.
        base.OnStart();
        UpdatePosition();
        updatePos();
        disable();
    }

    /// <summary>
    /// Picks the first segment, scanning from this button's end, that is empty or whose part ranks
    /// below the selected type by RailWay.getRailPosForId, and places the button 2.6 up and 0.25
    /// back from it. If no segment qualifies, number keeps its previous value and the button stays
    /// on that segment.
    /// </summary>
    public void updatePos()
    {
        if (railWay == null)
            return;

        if (railWay.level > 0)
            renderer.sharedMaterial = updateMat;
        else
            renderer.sharedMaterial = buildMat;

        if (id == 1)
        {
            for (int i = 0; i < rails.Count; i++)
            {
                if (RailWay.getRailPosForId(((Rail)rails[i]).lvlRailPart) < RailWay.getRailPosForId(MenuPanel.Instance.railsID) || ((Rail)rails[i]).lvlRailPart == 0)
                {
                    number = i;
                    break;
                }
            }
        }
        else
        {
            for (int i = rails.Count - 1; i >= 0; i--)
            {
                if (RailWay.getRailPosForId(((Rail)rails[i]).lvlRailPart) < RailWay.getRailPosForId(MenuPanel.Instance.railsID) || ((Rail)rails[i]).lvlRailPart == 0)
                {
                    number = i;
                    break;
                }
            }
        }
         
        if (number >= 0 && number < rails.Count)
        {
            Vector3 delta;
            delta.x = ((Rail)rails[number]).pos.x - myTransform.position.x;
            delta.y = ((Rail)rails[number]).pos.y - myTransform.position.y + 2.6f;
            delta.z = ((Rail)rails[number]).pos.z - myTransform.position.z - 0.25f;
            // Translate moves in the button's own space, so the z and y offsets swap roles here,
            // with z negated.
            myTransform.Translate(delta.x, -delta.z, delta.y);
            UpdatePosition();
        }
    }

    void Update()
    {
        base.OnUpdate();
    }

    /// <summary>
    /// Blocks clicks in the after-tutorial state; during the tutorial, clicks are allowed only
    /// while the current task is "addStation".
    /// </summary>
    public bool CheckClickPermission()
    {
        if (TaskController.isAfterTutorialState)
            return false;
        if(TaskController.IsTutorial() && (TaskController.GetTaskName() != "addStation"))
            return false;
        return true;
    }

    /// <summary>
    /// The hover enlargement is reset even on a disabled button; the build itself runs later in
    /// LateUpdate, once the button finds itself registered as the clicked object.
    /// </summary>
    public override void OnMouseClickedHandler()
    {
        if (!CheckClickPermission())
            return;

        MenuPanel.Instance.ResetMapDoubleClick();
        myTransform.localScale = scale;
        if (!isEnabled || MenuPanel.curState != menuStates.Rails)
            return;
        MouseHandler.SetClickedObject(this, 20);
    }

    private static Texture coinsMin;

    GameObject moneyIcon;

    GameObject textPrice;

    private void setCost(string _coins)
    {
        textPrice.GetComponent<SceneText>().ResetText(_coins);
    }

    /// <summary>
    /// Runs the build for a click registered in OnMouseClickedHandler. The steps run in this order:
    /// camera nudge, bridge check, payment, then the segment change, so a refused payment leaves
    /// the rails untouched.
    /// </summary>
    public void LateUpdate()
    {
        if (MouseHandler.GetClickedObject() == this)
        {

            MouseHandler.ResetClickedObject();

            Vector2 point = (Vector2)Camera.main.WorldToScreenPoint(myTransform.position);
            Vector2 delta = new Vector2();

            // Pans the camera when the button is within 100 px of a side or about 80 px of the top
            // or bottom, or when the point 80 px below it falls inside the menu panel. For
            // example, point.x = 60 gives delta.x = +140.
            if (point.x - 100 < 0)
            {
                delta.x += 140;
            }

            if (point.x + 100 > Screen.width)
            {
                delta.x -= 140;
            }

            if (point.y - 81 < 0 || MenuPanel.Instance.isPointInPanelRect(point - new Vector2(0, 80)))
            {
                delta.y += 80;
            }

            if (point.y + 80 > Screen.height)
            {
                delta.y -= 80;
            }
    
            if (delta != Vector2.zero)
                CameraController.Instance.OffsetBy(delta);

            // A segment crossing a bridge can be built only when that Bridge's isItBuilding
            // returns true; otherwise a fail sound and a localized popup end the click with
            // nothing charged.
            int bridgeId = railWay.isBridgeIntersect(number);
            if (bridgeId > -1 && !railWay.bridges[bridgeId].GetComponent<Bridge>().isItBuilding())
            {
                SoundManagerController.PlaySound(SoundType.onFail);
                Functions.popupText(Initializer.Localize("mustBuildBridge"), myTransform.position + new Vector3(0, 0.5f, 0));
                return;
            }

            SoundManagerController.PlaySound(SoundType.onRails);

            MoneyExp moneyExp = getCostExp();
            
            // Gold types charge the full gold price; money types charge only the difference from
            // the current part. A false result from addGold or addMoney ends the click before
            // anything changes.
            if (moneyExp.isGold)
            {
                if (!Core.addGold(-moneyExp.cost, StatType.RailBuildBegin + MenuPanel.Instance.railsID))
                {
                    return;
                }
            }
            else
            {
                if (!Core.addMoney(-(moneyExp.cost - getPrevCostExp().cost), StatType.RailBuildBegin + MenuPanel.Instance.railsID))
                {
                    return;
                }
            }

            // These differences are taken before lvlRailPart is overwritten below, so
            // getPrevCostExp still returns the old tier. For example, a new tier worth 800 money
            // and 40 exp over an old one worth 500 and 25 gives -300 and +15.
            if (!moneyExp.isGold)
            {
                Core.addExp((((MoneyExp)moneyExp).exp - getPrevCostExp().exp), StatType.RailBuildBegin + MenuPanel.Instance.railsID);
                Functions.fallingStars(-(((MoneyExp)moneyExp).cost - getPrevCostExp().cost), ((MoneyExp)moneyExp).exp - getPrevCostExp().exp, myTransform.position + new Vector3(0, 0.5f, 0));
            }
            else
            {
                Functions.fallingStarsGold(-((MoneyExp)moneyExp).cost, 0, myTransform.position + new Vector3(0, 0.5f, 0));
            }

            if (railWay.level == 0)
            {
                railWay.setVertexTransparency(number, 1);
            }

            railWay.setMaterial(number, railWay.level);

            ((Rail)rails[number]).lvlRailPart = MenuPanel.Instance.railsID;

            // When another rail way shares a stretch with this one, the matching segment there
            // gets the same tier. The index is first counted from the shared end: with 10 segments
            // on a rail way that does not intersect on the left, segment 8 becomes 1. It is
            // mirrored again if the other rail way also does not intersect on the left. Only
            // indexes below countCommonPart are copied.
            if (railWay.intersectRailWay != null)
            {
                int _numberTmp = number;
                if (!railWay.itLeftIntersect)
                    _numberTmp = rails.Count - 1 - number;

                if (railWay.intersectRailWay.itLeftIntersect)
                {
                    if (_numberTmp < railWay.countCommonPart)
                    {
                        ((Rail)(railWay.intersectRailWay.rails[_numberTmp])).lvlRailPart = ((Rail)rails[number]).lvlRailPart;
                        railWay.intersectRailWay.setVertexTransparency(_numberTmp, 1);
                    }
                }
                else
                {
                    if (_numberTmp < railWay.countCommonPart)
                    {
                        ((Rail)(railWay.intersectRailWay.rails[railWay.intersectRailWay.rails.Count - 1 - _numberTmp])).lvlRailPart = ((Rail)rails[number]).lvlRailPart;
                        railWay.intersectRailWay.setVertexTransparency(railWay.intersectRailWay.rails.Count - 1 - _numberTmp, 1);
                    }
                }

                railWay.intersectRailWay.build();
            }

            // Both static end buttons are repositioned, since the segment just upgraded may have
            // been the target of either one.
            if (RailWay.buttonScript2 != null)
            {
                RailWay.buttonScript2.updatePos();
            }

            if (RailWay.buttonScript1 != null)
            {
                RailWay.buttonScript1.updatePos();
            }

            railWay.build();

            // Recomputes the price label now that the tiers and the button positions have changed.
            moneyExp = getCostExp();
            if (moneyExp.isGold)
            {
                setCost(((int)(moneyExp.cost * Core.deflatio)).ToString());
            }
            else
            {
                setCost((moneyExp.cost - getPrevCostExp().cost).ToString());
            }

            MenuPanel.Instance.ResetStartTime();

            Vector3 offsetVec = gameObject.transform.position;

            // On screens 854 px wide or narrower, while ControllerState is 0, the camera target is
            // shifted 0.3 lower in z.
            if (Screen.width <= 854 && TaskController.ControllerState == 0)
                offsetVec = new Vector3(offsetVec.x, offsetVec.y, offsetVec.z - 0.3f);

            TaskCamera.MoveTo(offsetVec, false);
        }
    }

    public override void OnMouseEnterHandler()
    {
        // Enlarges the button by 0.1 in x and y over the stored base scale; this is skipped only
        // when the button is disabled and the rails menu is closed at the same time.
        if (!isEnabled && MenuPanel.curState != menuStates.Rails)
            return;
        myTransform.localScale = scale;
        myTransform.localScale += new Vector3(0.1f, 0.1f, 0);
    }

    public override void OnMouseExitHandler()
    {
        myTransform.localScale = scale;
    }
}
