/*
 * Acts as the clickable marker that sells, times and completes construction of a group of Bridge
 * objects. Awake registers the button in a static list, creates price text and coin icon children,
 * queues Initialize with Initializer and deactivates the object. Initialize looks up the bridge
 * record in Core.userInfo by an id parsed from the object's name. It then classifies the bridge as
 * built, building or not started by comparing elapsed local time with TIME_BRIDGE_BUILD. A click
 * is recorded by OnMouseClickedHandler and handled in LateUpdate, which charges coins, starts the
 * timer and posts records through DataServerCS. LateUpdate then drives animateBuildProcess until
 * time runs out, and setBuildInProcessFinished shows the bridges, grants experience and reports
 * completion.
 */
using UnityEngine;
using System;
using System.Collections;

public class BridgeBuildButton : MouseHandler , IInitializable
{	
	public bool IsAsync() 
	{
		return false;
	}
	
	/// <summary>
	/// Six hours in milliseconds (21,600,000); Initialize uses one minute (60,000) instead when
	/// mapId is 0.
	/// </summary>
	public const double BASE_TIME_BRIDGE_BUILD = 6 * 60 * 60 * 1000;

    public struct MoneyExp
    {
        public int cost;
        public int exp;
        public MoneyExp(int _cost, int _exp)
        {
            cost = _cost;
            exp = _exp;
        }
    }

    /// <summary>
    /// Local Core.getTime value at which the current build started; animateBuildProcess counts down
    /// from it.
    /// </summary>
    public double startTime;
    public double TIME_BRIDGE_BUILD;
    /// <summary>
    /// Set once in Initialize as server time minus local time.
    /// </summary>
    public double diffServerTime = 0;
    /// <summary>
    /// True once experience for this bridge has been granted; after that LateUpdate neither
    /// animates nor reopens the force-build dialog.
    /// </summary>
    public bool expGet = false;
    public GameObject[] bridges;
    public double startBuildTime = 0;
    /// <summary>
    /// Bridge components of bridges, filled in Initialize in the same order; element 0 supplies the
    /// type reported on completion.
    /// </summary>
    public ArrayList bridgesSc = new ArrayList();
    public string idBuilder = string.Empty;
    GameObject textPrice;
    GameObject moneyIcon;
    static Texture coinsMin = null;
    public bool buildInProcess = false;
    public int mapId = 0;
    public int _id = -1;
    /// <summary>
    /// Stays -1 until Initialize parses it from the name, so GetBridgeButton(int) cannot find the
    /// button before then.
    /// </summary>
    public int id { get { return _id; } set { _id = value; } }
    public bool isInited = false;
    /// <summary>
    /// True means the bridge is finished; IsBuilded exposes it.
    /// </summary>
    private bool isBuilding = false;
    public bool IsBuilded
    {
        get{ return isBuilding; }
    }
	
	 /// <summary>
	 /// Last Initializer.initTimestamp seen. A new value means a fresh initialization, so the list
	 /// is emptied before the first button of that round adds itself.
	 /// </summary>
	 private static double initTimestamp = 0;

    public void setStartTime(double time)
    {
        this.startTime = time;
    }
    public void setEndTime(double time)
    {
    }

    public void startCountTime()
    {

    }
    public void stopCountTime()
    {

    }

    public static ArrayList allBridgeButtons = new ArrayList();
    /// <summary>
    /// Linear search over allBridgeButtons: the first match wins and null means none.
    /// </summary>
    public static BridgeBuildButton GetBridgeButton(int id)
    {
        foreach (BridgeBuildButton bb in allBridgeButtons)
        {
            if (id == bb.id)
                return bb;
        }
        return null;
    }
    
    public static BridgeBuildButton GetBridgeButton(string name)
    {
		foreach (BridgeBuildButton bb in allBridgeButtons)
        {
            if (name == bb.name)
                return bb;
        }
        return null;
    }
	
    public override void OnMouseClickedHandler()
    {
        // Clicks are ignored while TaskController.ControllerState is 0, and a marker whose
        // renderer is off cannot be picked.
        if (TaskController.ControllerState == 0)
            return;
		
		MenuPanel.Instance.ResetMapDoubleClick();
		
        if (renderer.enabled)
            SetClickedObject(this, 21);
    }
   	
	
	private void Awake()
	{
        if (_myTransform == null) _myTransform = transform;
		if (initTimestamp != Initializer.initTimestamp)
        {
            initTimestamp = Initializer.initTimestamp;
            allBridgeButtons.Clear();
        }
		allBridgeButtons.Add(this);

        Initializer.setObjectToInit(this, 1156);
		
        Texture t = renderer.sharedMaterial.mainTexture;
        // Sizes the quad to texture pixels divided by 100; for example, a 200×100 texture gives a
        // 2 × 1 scale.
        transform.localScale = new Vector3((float)t.width/100, (float)t.height/100, 1);


        // Текст о нужных деньгах для постройки
        Vector3 curPlus = new Vector3(0, 0, 0);
        GameObject nullText = GameObject.Find("nullText");
        // Clones the scene's "nullText" object at the origin, then offsets it relative to this
        // marker. Translate works in the clone's own rotated axes by default, which is why the
        // components are passed in a different order.
        this.textPrice = (GameObject)Instantiate(nullText, curPlus, Quaternion.identity);

        textPrice.transform.Rotate(90, 0, 180);
        curPlus.x = -textPrice.transform.position.x - this.myTransform.position.x;
        curPlus.y = -textPrice.transform.position.y - this.myTransform.position.y - 2.7f;
        curPlus.z = -textPrice.transform.position.z - this.myTransform.position.z + 0.47f;
        textPrice.transform.Translate(curPlus.x, curPlus.z, curPlus.y);
        textPrice.GetComponent<SceneText>().ResetText(string.Empty);
        // Anchor follows buildInProcess; setBuildInProcess later switches it to UpperCenter.
        if (!buildInProcess)
        {
            textPrice.GetComponent<SceneText>().SetTextAnchor(TextAnchor.UpperRight);
        }
        else
        {
            textPrice.GetComponent<SceneText>().SetTextAnchor(TextAnchor.UpperCenter);
        }
        textPrice.transform.parent = this.myTransform;

        // Иконка деняг
        GameObject nullIcon = GameObject.Find("question");
        moneyIcon = (GameObject)Instantiate(nullIcon, Vector3.zero, nullIcon.transform.rotation);
        curPlus.x = -moneyIcon.transform.position.x + this.myTransform.position.x - 0.2f;
        curPlus.y = -moneyIcon.transform.position.y + this.myTransform.position.y + 0.018f;
        curPlus.z = -moneyIcon.transform.position.z + this.myTransform.position.z - 0.35f;
        moneyIcon.transform.Translate(curPlus.x, -curPlus.z, curPlus.y);
        moneyIcon.transform.parent = this.myTransform;
        coinsMin = Core.loadTexture("GUI/buttons/coins_silver");
        moneyIcon.renderer.material.mainTexture = coinsMin;
        // Dividing by the parent's scale keeps the icon at 0.75 × pixels / 100 world units after
        // parenting; for example, a 40-pixel coin under a parent x scale of 2 gets a local scale
        // of 0.15.
        moneyIcon.transform.localScale = new Vector3((float)coinsMin.width * 0.75f / 100 / myTransform.localScale.x, (float)coinsMin.height * 0.75f / 100 / myTransform.localScale.y, 1);

        this.textPrice.GetComponent<SceneText>().Hide();
        moneyIcon.renderer.enabled = false;

        // The marker starts inactive. Bridge.ActiveBuild reactivates it, and so does Initialize
        // when a build is already running.
        this.gameObject.active = false;
    }

    public void Initialize()
    {
        // The guard makes Initialize run at most once per button.
        if (this.isInited) return;
        this.isInited = true;
        double serverTime = Core.getServerTime();
        double time = Core.getTime();
        this.diffServerTime = serverTime - time;

        if (this.mapId == 0)
            this.TIME_BRIDGE_BUILD = 60 * 1000;
        else
            this.TIME_BRIDGE_BUILD = BASE_TIME_BRIDGE_BUILD;

        // Подтягиваем скрипты мостов
        for (int i = 0; i < this.bridges.Length; i++)
        {
            bridgesSc.Add(this.bridges[i].GetComponent("Bridge"));
        }
      
        //Получаем информацию с сервера
        Hashtable infoBridges = (Hashtable)Core.userInfo["bridges"];


        // Drops the first 12 characters of the object name and parses the rest as the id. A
        // shorter name makes Remove throw, and a non-numeric remainder makes Convert.ToInt32
        // throw.
        String idS = this.name.Remove(0, 12);
        this.id = Convert.ToInt32(idS);
        Hashtable infoBridge = (Hashtable)infoBridges[this.id.ToString()];
        // The stored start time arrives as a string and is parsed to a double.
        this.startBuildTime = Convert.ToDouble((string)infoBridge["startBuildTime"]);
        this.idBuilder = (string)infoBridge["idBuilder"];
        this.expGet = (Convert.ToInt32(infoBridge["expGet"]) > 0);

        //Проверяем не построен ли уже мост
        double buildTime = time - this.startBuildTime;
        // After a user info reset, the method only reveals finished bridges and hides the marker.
        // It returns without granting experience, posting records or setting the cost text.
        if (Core.userInfoReset)
        {
            if (buildTime > this.TIME_BRIDGE_BUILD)
            {
                // Да, мост построен
                for (int i = 0; i < this.bridgesSc.Count; i++)
                {
                    ((Bridge)this.bridgesSc[i]).setVisible();
                }
            }
            UpdatePosition();
            this.renderer.enabled = false;
            return;
        }


        if (buildTime > this.TIME_BRIDGE_BUILD)
        {

            // Да, мост построен
            isBuilding = true;
            // Experience is granted here only when the stored record says it was not yet given,
            // and that fact is then posted with buildBridge(id, true).
            if (!this.expGet)
            {
                MoneyExp me = getCostExp();
                Core.addExp(me.exp, 180);
                Functions.fallingStars(0, me.exp, this.myTransform.position + new Vector3(0, 2.7f, 0));
                DataServerCS.buildBridge(this.id, true);

                if(bridgesSc.Count > 0)
                {
                    int bridgeType = ((Bridge)this.bridgesSc[0]).GetBridgeType();
                    TaskSignalReceiver.OnBridgeObjectBuilded(bridgeType);
                }
            }

        }
        else
        {
            // Нет, мост не построен
            isBuilding = false;
            // Elapsed time of 0 or less, or exactly equal to the duration, falls through to the
            // not-started case.
            if (buildTime < this.TIME_BRIDGE_BUILD && buildTime > 0)
            {
                // Идет процесс постройки
                this.buildInProcess = true;
                setStartTime(startBuildTime);
                this.setBuildInProcess();
                this.gameObject.active = true;
            }
            else
            {
                // Еще не построен
                this.buildInProcess = false;
            }

        }

        if (isBuilding)
        {
            this.renderer.enabled = false;
            for (int i = 0; i < this.bridgesSc.Count; i++)
            {
                ((Bridge)this.bridgesSc[i]).setVisible();
            }
            // The finished marker is destroyed while its Bridge objects stay visible.
            Destroy(this.gameObject);
        }
        else
        {
            UpdatePosition();
            MoneyExp me = this.getCostExp();
            this.setCost(me.cost.ToString());
        }
    }
    
    public System.Collections.IEnumerator InitializeAsync()
    {
		yield return false;
    }
    private void setCost(string _coins)
    {
        this.textPrice.GetComponent<SceneText>().ResetText(_coins);
    }
    public void setTime(String time)
    {
        this.textPrice.GetComponent<SceneText>().ResetText(time);
    }
    /// <summary>
    /// Switches the marker into countdown mode: the text is shown, the coin icon is hidden, the
    /// texture becomes builderBridge and the marker is resized, and every bridge starts its alpha
    /// animation. Each call moves the text a further 0.1.
    /// </summary>
    public void setBuildInProcess()
    {
        buildInProcess = true;
        this.textPrice.GetComponent<SceneText>().SetTextAnchor(TextAnchor.UpperCenter);
        textPrice.transform.Translate(0, 0.1f, 0);
        this.textPrice.GetComponent<SceneText>().Show();
        for (int i = 0; i < bridgesSc.Count; i++)
        {
            Bridge bridge = (Bridge)bridgesSc[i];
            bridge.setBuildInPoccess(true);
        }
        isBuilding = false;
        this.renderer.enabled = true;
        moneyIcon.renderer.enabled = false;
        Texture texHummer = Core.loadTexture("GUI/buttons/builderBridge");
        this.renderer.material.mainTexture = texHummer;
        Vector3 size = new Vector3((float)texHummer.width / 100, (float)texHummer.height / 100, 1);
        this.gameObject.transform.localScale = size;
    }

    /// <summary>
    /// Sets each bridge's alpha to 1 before setVisible because Bridge.Update keeps applying the
    /// stored alpha. It then grants experience, sets expGet and posts a start time backdated by the
    /// full duration, followed by the finished flag.
    /// </summary>
    public void setBuildInProcessFinished()
    {
        buildInProcess = false;

        for (int i = 0; i < bridgesSc.Count; i++)
        {
            Bridge bridge = (Bridge)bridgesSc[i];
            bridge.setAlfaForAnimateBuild(1.0f);
            bridge.setVisible();
        }
        isBuilding = true;
        this.renderer.enabled = false;
        this.textPrice.GetComponent<SceneText>().Hide();
        moneyIcon.renderer.enabled = false;

        float alpha = 1f;
        Color c = renderer.material.color;
        renderer.material.color = new Color(c.r, c.g, c.b, alpha);

        MoneyExp me = this.getCostExp();
        Core.addExp(me.exp, 180);
        Functions.fallingStars(0, me.exp, this.myTransform.position + new Vector3(0, 2.7f, 0));
        this.expGet = true;
        DataServerCS.buildBridge(this.id, (Core.getTime() - this.TIME_BRIDGE_BUILD),"BugaBuga");
        DataServerCS.buildBridge(this.id, true);

        if(bridgesSc.Count > 0)
        {
            int bridgeType = ((Bridge)this.bridgesSc[0]).GetBridgeType();
            TaskSignalReceiver.OnBridgeObjectBuilded(bridgeType);
        }

    }

    private void animateBuildProcess()
    {
        // tempTime is the remaining milliseconds, and buildTime is truncated to whole seconds, so
        // 999 ms remaining already gives 0 and finishes the build.
        double tempTime = TIME_BRIDGE_BUILD - (Core.getTime() - this.startTime);
        int buildTime = (int)(tempTime / 1000);
        if (buildTime <= 0)
        {
            setBuildInProcessFinished();
        }
        else
        {
            string text = Functions.TimeToShortString(buildTime);
            setTime(text);

            #region Тень анимация

            int frameDuration = 8000;
            // Gives an 8-second pulse from 0.2 to 1.0 alpha. For example, 10,000 ms remaining
            // gives 10,000 % 8,000 = 2,000, sin(2π·0.25) = 1 and alpha 1.0, while 6,000 ms gives
            // sin(1.5π) = -1 and alpha 0.2.
            float frameTimeFactor = (((int)tempTime % frameDuration));
            float frequencyOsc = Mathf.Sin(2 * Mathf.PI * (frameTimeFactor / frameDuration));

            float alpha = 0.6f + 0.4f * frequencyOsc;
            for (int i = 0; i < bridgesSc.Count; i++)
            {
                Bridge bridge = (Bridge)bridgesSc[i];
                bridge.setAlfaForAnimateBuild(alpha);
            }

            #endregion
        }
    }
    public void LateUpdate()
    {
        // Handles the click recorded by OnMouseClickedHandler and clears it so it is processed
        // once.
        if (MouseHandler.GetClickedObject() == this)
        {
			MouseHandler.ResetClickedObject();
            if (!buildInProcess)
            {
                SoundManagerController.PlaySound(SoundType.onClick);

                MoneyExp me = getCostExp();
                // A false result from the coin deduction aborts before any build state changes,
                // although the click sound has already played.
                if (!Core.addMoney(-me.cost, 180))
                {
                    return;
                }
                Functions.fallingStars(-me.cost, 0, this.myTransform.position + new Vector3(0, 2.7f, 0));
                double t = Core.getTime();
                this.setStartTime(t);
                this.startCountTime();
                this.setBuildInProcess();

                const int EXP = 2;
                string STATUS = string.Empty;
                // Posts all three helper slots with state 2 and an empty friend id, then the start
                // time and the not-finished flag.
                DataServerCS.buildBridge(1, this.id, EXP, STATUS);
                const int EXP1 = 2;
                string STATUS1 = string.Empty;
                DataServerCS.buildBridge(2, this.id, EXP1, STATUS1);
                const int EXP2 = 2;
                string STATUS2 = string.Empty;
                DataServerCS.buildBridge(3, this.id, EXP2, STATUS2);

                DataServerCS.buildBridge(this.id, t, "BugaBuga");
                DataServerCS.buildBridge(this.id, false);
                DialogController.ShowForceBuildBridgeDialog(this);
            }
            else if (!expGet)
            {
                SoundManagerController.PlaySound(SoundType.onClick);
                DialogController.ShowForceBuildBridgeDialog(this);
            }

        }

        if (buildInProcess && !this.expGet)
        {
            this.animateBuildProcess();
        }
    }
	
	
	/// <summary>
	/// Posts the same records as a paid click but charges nothing and plays no sound, then
	/// completes the build at once through ForceBridgeBuilding.
	/// </summary>
	public void InternalBuild() {
		double t = Core.getTime();
        this.setStartTime(t);
        this.startCountTime();
        this.setBuildInProcess();

        DataServerCS.buildBridge(1, this.id, 2, string.Empty);
        DataServerCS.buildBridge(2, this.id, 2, string.Empty);
        DataServerCS.buildBridge(3, this.id, 2, string.Empty);

        DataServerCS.buildBridge(this.id, t, "BugaBuga");
        DataServerCS.buildBridge(this.id, false); 
        
		ForceBridgeBuilding();
	}

    /// <summary>
    /// Called by SendMessage from Bridge.ActiveBuild. The coin icon shows only before a build
    /// starts, and bridge previews appear only in the Rails menu state while the menu is not
    /// animating.
    /// </summary>
    void Activate()
    {
        if (!this.isBuilding)
        {
            this.textPrice.GetComponent<SceneText>().Show();
            this.moneyIcon.renderer.enabled = !this.buildInProcess;
        }


        if (MenuPanel.curState == menuStates.Rails &&
            !MenuPanel.Instance.IsAnimating() && 
            !this.isBuilding)
        {
            for (int i = 0; i < this.bridgesSc.Count; i++)
            {
                ((Bridge)this.bridgesSc[i]).setVisibleForBuilding();
            }
        }
    }

    /// <summary>
    /// During a build, the text and bridges stay visible; the coin icon is hidden in every case.
    /// </summary>
    void Deactivate()
    {
        if (!this.buildInProcess)
        {
            this.textPrice.GetComponent<SceneText>().Hide();
            for (int i = 0; i < this.bridgesSc.Count; i++)
            {
                ((Bridge)this.bridgesSc[i]).setInvisible();
            }
        }
        this.moneyIcon.renderer.enabled = false;
    }

    public MoneyExp getCostExp()
    {
        int cost;
        int exp;


        cost = (int)(Core.getConstant("BRIDGE_BASE_PRICE"));
        exp = (int)(Core.getConstant("BRIDGE_BASE_EXP"));

        float k = 1f;
        // Off map 0, k = tax / 100 × (mapId² / 2 + 1). For mapId 2 and a tax of 50, k = 0.5 × 3 =
        // 1.5, so a base price of 100 becomes 150.
        if (this.mapId != 0)
        {
            k = Convert.ToInt32(Core.getConstant("RAIL_PART_TAX_" + this.mapId)) / 100F;
            k *= (mapId * mapId / 2f + 1);
        }

        // Adding 0.5 before truncating rounds half up for positive values.
        cost = (int)(cost * k + 0.5f);
        exp = (int)(exp * k + 0.5f);

        MoneyExp me = new MoneyExp(cost, exp);
        return me;
    }
	
    public void ForceBridgeBuilding()
    {
        // Backdates the start by the full duration so the remaining time reads zero, then
        // completes at once.
        double t = Core.getTime() - TIME_BRIDGE_BUILD;
        setStartTime(t);
        setBuildInProcessFinished();
    }

    // Helper slots of the bridge dialog (1 materials, 2 builder, 3 keeper): 0 empty, 1 friend asked,
    // 2 filled. A bought slot holds the friend id "bot". The textures are set on the object.
    public Texture firstTex, secondTex, thirdTex, firstTexOn, secondTexOn, thirdTexOn;
    public int isRes = 0, isBuilder = 0, isKeeper = 0;
    public string idFirstFriend = string.Empty, idSecondFriend = string.Empty, idThirdFriend = string.Empty;

    public GameObject InvokeBridgeDialog()
    {
        // Passes this button to the shared bridge dialog and activates it; receivers are optional
        // for both messages.
        GameObject dlg = DialogController.GetUIDialogObj("DialogBridgeBuilding");
        dlg.SendMessage("setBridge", this, SendMessageOptions.DontRequireReceiver);
        dlg.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
        return dlg;
    }

    public bool buyOnRes() { return buySlot(1, "COST_BRIDGE_RES"); }
    public bool buyOnBuilder() { return buySlot(2, "COST_BRIDGE_BUILDER"); }
    public bool buyOnKeeper() { return buySlot(3, "COST_BRIDGE_KEEPER"); }
    public void clickOnRes(string friendId) { setSlot(1, 1, friendId); }
    public void clickOnBuilder(string friendId) { setSlot(2, 1, friendId); }
    public void clickOnKeeper(string friendId) { setSlot(3, 1, friendId); }
    public void closeRes() { setSlot(1, 0, string.Empty); }
    public void closeBuilder() { setSlot(2, 0, string.Empty); }
    public void closeKeeper() { setSlot(3, 0, string.Empty); }

    /// <summary>
    /// Gold is deducted first; if that fails, the slot is left unchanged.
    /// </summary>
    private bool buySlot(int slot, string costName)
    {
        if (!Core.addGold(-Core.getConstant(costName), 180))
            return false;
        setSlot(slot, 2, "bot");
        return true;
    }

    /// <summary>
    /// A friend who is asked stays busy until the slot is closed or refilled.
    /// </summary>
    private void setSlot(int slot, int state, string friendId)
    {
        // Any slot number other than 1 or 2 reads the third friend id.
        string old = slot == 1 ? idFirstFriend : (slot == 2 ? idSecondFriend : idThirdFriend);
        // The previous friend is released before the slot is reassigned. Only state 1 marks the
        // new friend busy, so a bought "bot" slot is never added.
        if (old != string.Empty)
            FriendHelper.removeBusyFriend(old);
        if (state == 1)
            FriendHelper.addBusyFriend(friendId);
        switch (slot)
        {
            case 1: isRes = state; idFirstFriend = friendId; break;
            case 2: isBuilder = state; idSecondFriend = friendId; break;
            case 3: isKeeper = state; idThirdFriend = friendId; break;
        }
        // The record is posted even when the switch matched no slot.
        DataServerCS.buildBridge(slot, this.id, state, friendId);
    }

}
