/*
 * Holds one bridge segment's visual and build state, mostly driven by BridgeBuildButton.
 * setVisibleForBuilding shows the segment half-transparent as a preview and setInvisible hides it.
 * setVisible makes it opaque, marks it built and drops its buildButton link, after which the
 * preview and hide calls return early. While isBuildInProcess is set, Update writes
 * alphaForAnimateBuild into the colour every frame. The two build setters also pass their values
 * down to child objects that carry Bridge.
 */
using UnityEngine;


public class Bridge : MonoBehaviour
{

	/// <summary>
	/// Returns 1 when the object's name contains "bridge" (case-sensitive), otherwise 0.
	/// </summary>
	public int GetTrollBridge() 
	{
		var bridgeName = gameObject.name;
		int trollBridge = 0;
			if(bridgeName.Contains("bridge"))
				trollBridge = 1;
		return trollBridge;
	}
	
		
    /// <summary>
    /// Starts empty; addRailWay grows it by exactly one element per call.
    /// </summary>
    public RailWay[] railways = new RailWay[0];

    public GameObject buildButton = null;
    /// <summary>
    /// Becomes true only in setVisible; after that the segment can no longer be hidden or turned
    /// back into a preview.
    /// </summary>
    bool isBuilding = false;
    public bool isBuildInProcess = false;
    private float alphaForAnimateBuild;

    public BridgeBuildButton GetBridgeBuildbutton() 
    {
        if (this.buildButton != null)
        {
            BridgeBuildButton bb = this.buildButton.GetComponent<BridgeBuildButton>();
            return bb;
        }
        return null;
    }

    public void addRailWay(RailWay railway)
    {
        // Copies everything into an array one slot longer, so adding n railways copies about n²/2
        // elements in total.
        RailWay[] newRailways = new RailWay[railways.Length + 1];
        railways.CopyTo(newRailways, 0);
        newRailways[railways.Length] = railway;
        railways = newRailways;
    }

    #region Activate/Deactivate

    /// <summary>
    /// Acts only once Initializer reports the scene as inited; the "Activate" message reaches
    /// BridgeBuildButton.Activate.
    /// </summary>
    public void ActiveBuild() 
    { 
        if (this.buildButton != null && Initializer.isSceneInited)
        {
            this.buildButton.active = true;
            this.buildButton.SendMessage("Activate");
        }
    }
    public void DeactiveBuild()
    {
        if (this.buildButton != null && this.buildButton.active && Initializer.isSceneInited)
        {
            BridgeBuildButton bb = this.buildButton.GetComponent<BridgeBuildButton>();
            // While the button's build is running, the button is kept active so its countdown
            // stays on screen.
            if (!bb.buildInProcess)
            {
                buildButton.SendMessage("Deactivate");
                this.buildButton.active = false;
            }
        }
    }

    #endregion

    public bool isItBuilding()
    {
        return isBuilding;
    }

    public void setVisibleForBuilding()
    {
        if (isBuilding)
        {
            return;
        }

        Color c = renderer.material.color;
        renderer.material.color = new Color(c.r, c.g, c.b, 0.5f);
        Functions.renderEnabler(gameObject, true);


    }

    public void setVisible()
    {
        Color c = renderer.material.color;
        renderer.material.color = new Color(c.r, c.g, c.b, 1f);

        Functions.renderEnabler(gameObject, true);
        isBuilding = true;
        // With the link cleared, ActiveBuild and DeactiveBuild do nothing and GetBridgeBuildbutton
        // returns null.
        this.buildButton = null;
    }

    public void setInvisible()
    {
        if (isBuilding)
        {
            return;
        }
        Functions.renderEnabler(gameObject, false);
    }

    /// <summary>
    /// Forces rendering on and recurses into direct children that have Bridge, which recurse in
    /// turn, so the whole hierarchy enters or leaves animation mode.
    /// </summary>
    public void setBuildInPoccess(bool isBuild)
    {
        isBuildInProcess = isBuild;
        Functions.renderEnabler(this.gameObject, true);
        foreach (Transform child in gameObject.transform)//бегаем по детям
        {

            Bridge bridgeSC = child.GetComponent<Bridge>();//подачи скрипт с детей
            if (bridgeSC != null)
            {
                bridgeSC.setBuildInPoccess(isBuild);
            }
        }

    }

    /// <summary>
    /// Only stores the value; Update applies it while isBuildInProcess is set.
    /// </summary>
    public void setAlfaForAnimateBuild(float alpha)
    {
        alphaForAnimateBuild = alpha;
        foreach (Transform child in gameObject.transform)//бегаем по детям
        {

            Bridge bridgeSC = child.GetComponent<Bridge>();//подачи скрипт с детей
            if (bridgeSC != null)
            {
                bridgeSC.setAlfaForAnimateBuild(alpha);
            }
        }
    }
    /// <summary>
    /// Returns 1 for names containing "mountain" or "tunel", otherwise 0. BridgeBuildButton reports
    /// this value to TaskSignalReceiver when a build completes.
    /// </summary>
    public int GetBridgeType() 
    {
        var bridgeName = gameObject.name;
        int bridgeType = 0;
        if(bridgeName.Contains("mountain") || bridgeName.Contains("tunel"))
                bridgeType = 1;
        return bridgeType;

    }

    void Update()
    {
        // Runs every frame even after setVisible has set alpha to 1, so the stored value wins.
        // This is why the finishing code sets it to 1.0 before calling setVisible.
        if (isBuildInProcess)
        {
            Color c = renderer.material.color;
            renderer.material.color = new Color(c.r, c.g, c.b, alphaForAnimateBuild);
        }
    }
}
