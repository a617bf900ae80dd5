/*
 * Drives the tutorial pointers in the scene: a 3D arrow found as HelpArrowRail, two smaller arrows
 * HelpArrow_1 and HelpArrow_2 under HelpArrowGroup, a screen arrow for collections, and one
 * floating text label cloned from nullText. The Move and Show methods place an arrow over a
 * station, rail, slot, object, train or bird. They then create or reuse the label, give it
 * localized text and put it just in front of the arrow. The Hide and Stop methods move arrows
 * away, turn off their renderers, or both, and hide and clear the label. Scene objects are found
 * by name on first use and cached, the label and the clone map are shared by all these calls, and
 * Update keeps Arrow_1 and the label over a followed train or bird each frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class HelpPointers : MonoBehaviour
{
    /// <summary>
    /// Set in Awake by the first instance to wake; later instances do not replace it.
    /// </summary>
    public static HelpPointers Instance = null;  // singleton
    
    private void Awake()
    {
        if (Instance == null)
            Instance = this;
    }
    
    public bool IsCollectionArrowActive
    {
        get
        {
            return isCollectionArrowActive;
        }
    }

    /// <summary>
    /// Finds the screen arrow by name on every call; if it is absent, nothing changes, including
    /// the flag. When enabling, the texture is shown before Activate is sent; when disabling, Pause
    /// is sent while the arrow is still visible and only then is it hidden.
    /// </summary>
    public void SetCollectionsArrow(bool active)
    {
        GameObject arrow = GameObject.Find("ObjectArrow_noanim");
        if (arrow != null)
        {
            if (active)
            {
                arrow.guiTexture.enabled = active;
                arrow.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                arrow.SendMessage("Pause", SendMessageOptions.DontRequireReceiver);
                arrow.guiTexture.enabled = active;
            }
            isCollectionArrowActive = active;
        }
    }

    public void DisableObjectArrow()
    {
        GameObject arrow = GameObject.Find("ObjectArrow_noanim");
        arrow.active = false;
    }

    private bool isCollectionArrowActive = false;

    /// <summary>
    /// Found by name once and cached; it is the template that InitTextObj clones.
    /// </summary>
    public GameObject nullTextObj
    {
        get
        {
            if (_textObj == null)
            {
                _textObj = GameObject.Find("nullText");
            }
            return _textObj;
        }
    }

    private GameObject _textObj = null;
    /// <summary>
    /// The single label shared by every pointer; InitTextObj creates it lazily and it is kept for
    /// reuse after hiding.
    /// </summary>
    private GameObject textName;

    /// <summary>
    /// Scales the requested size by 0.1, so 0.125 becomes 0.0125 per axis. If the label already
    /// exists it is only shown again and rescaled. Otherwise nullText is cloned at the origin,
    /// turned by (90, 0, 180), emptied and tinted with the dialog highlight colour. Callers set the
    /// text and position afterwards.
    /// </summary>
    private void InitTextObj( Vector3 localScale)
    {
        localScale = new Vector3(localScale.x * 0.1f, localScale.y * 0.1f, localScale.z * 0.1f);

        if (textName != null)
        {
            SetTextEnabled(true);
            textName.transform.localScale = localScale;
            return;
        }
        Vector3 offset;
        offset.x = 0;
        offset.y = 0;
        offset.z = 0;
              
        textName = (GameObject)Instantiate(nullTextObj, offset, Quaternion.identity);
        textName.transform.Rotate(90,0,180);
        textName.transform.localScale = localScale;
        textName.GetComponent<SceneText>().ResetText(string.Empty);
        textName.transform.position = offset;
        textName.renderer.material.color = DialogBase.highlightColor;
    }
    /// <summary>
    /// Uses the default gap of 0.9, which the overload below may narrow.
    /// </summary>
    private void SetTextParentPos(Vector3 posParent)
    {
        SetTextParentPos(posParent, 0.9f);
    }

    /// <summary>
    /// Places the label 0.0735 to the left of the parent and moved toward negative z by the gap; it
    /// does nothing before InitTextObj has created the label. Only the exact default 0.9 becomes
    /// 0.8 when TaskController.ControllerState is 0. Example: a parent at (1, 2, 3) gives (0.9265,
    /// 2, 2.2) in state 0 and (0.9265, 2, 2.1) otherwise.
    /// </summary>
    private void SetTextParentPos(Vector3 posParent, float offset)
    {
        if (textName != null)
        {
            if ((TaskController.ControllerState == 0) && (offset == 0.9f))
            {
                offset = 0.8f;
            }
            Vector3 offsetText;
            offsetText.x = posParent.x - 0.0735f;
            offsetText.y = posParent.y;
            offsetText.z = posParent.z - offset;
            textName.transform.position = offsetText;
        }
    }

    private void SetTextContent(string _text)
    {
        if (textName != null)
        {
            textName.GetComponent<SceneText>().ResetText(_text);
        }
    }

    /// <summary>
    /// Hiding also clears the text, so the label stays empty after the next show until
    /// SetTextContent runs.
    /// </summary>
    private void SetTextEnabled(bool enabled)
    {
        if (textName != null)
        {
            if (enabled)
            {
                textName.GetComponent<SceneText>().Show();
            }
            else
            {
                textName.GetComponent<SceneText>().Hide();
                textName.GetComponent<SceneText>().ResetText(string.Empty);
            }
        }
    }
    
    /// <summary>
    /// Shifts the rail arrow by (-25, 0, -10) in its local axes and hides it. There is no enabled
    /// check, so each call moves it again.
    /// </summary>
    public void DeactivateRailArrow()
    {
        if(BigArrow != null)
        {   
            BigArrow.transform.Translate(-25.0f, 0f, -10.0f);
            BigArrowRenderer.enabled = false;
        }
    }
    
    /// <summary>
    /// Moves both group arrows aside and hides them; the label is left as it is.
    /// </summary>
    public void DeactivateArrowGroup()
    {
        Arrow_1_Transform.Translate(-25.0f, 0f, -10.0f);
        Arrow_1_Renderer.enabled = false;
        Arrow_2_Transform.Translate(-25.0f, 0f, -10.0f);
        Arrow_2_Renderer.enabled = false;
    }
    
    /// <summary>
    /// Each call moves HelpArrowRail 10 further along its local z and starts its bobbing in
    /// automatic mode.
    /// </summary>
    public void ShowRailArrow()
    {
        GameObject arrow3d = GameObject.Find("HelpArrowRail");
        arrow3d.transform.Translate(0f, 0f, 10.0f);
        TextureArrowBehaviour arrScript = arrow3d.GetComponent<TextureArrowBehaviour>();
        arrScript.Activate(false);
    }
    
    /// <summary>
    /// The main pointer, found by name on first use and cached. A destroyed Unity object compares
    /// equal to null, so the lookup then runs again.
    /// </summary>
    private GameObject BigArrow
    {
        get
        {
            if (bigArrow == null)
            {
                bigArrow = GameObject.Find("HelpArrowRail");
            }
            return bigArrow;
        }
    }
    
    private GameObject bigArrow = null;
    
    /// <summary>
    /// Reads the BigArrow property first, so the lookup has run before the bigArrow field is used.
    /// </summary>
    private Transform BigArrowTransform
    {
        get
        {
            if (bigArrowTransform == null && BigArrow != null)
            {
                bigArrowTransform = bigArrow.transform;
            }
            return bigArrowTransform;
        }
    }
    
    private Transform bigArrowTransform = null;
    
    private Renderer BigArrowRenderer
    {
        get
        {
            if (bigArrowRenderer == null && BigArrow != null)
            {
                bigArrowRenderer = bigArrow.renderer;
            }
            return bigArrowRenderer;
        }
    }
    
    private Renderer bigArrowRenderer;
    
    /// <summary>
    /// Places the main arrow at the given position and scale, then sets up the label with a 0.125
    /// request (0.0125 after InitTextObj) and the default gap. Activate comes last because it
    /// records the arrow's current z as the start of the bob.
    /// </summary>
    public void MoveArrowOn(Vector3 objPos, Vector3 locScale, string text)
    {
        BigArrowRenderer.enabled = true;
        BigArrowTransform.position = objPos;
        BigArrowTransform.localScale = locScale;
        InitTextObj(new Vector3(0.125f, 0.125f, 0.125f));
        SetTextContent(text);
        SetTextParentPos(objPos);
        
        TextureArrowBehaviour script = BigArrow.GetComponent<TextureArrowBehaviour>();
        script.Activate(false);
    }
    
    private GameObject clone = null;
    
    /// <summary>
    /// Each clone copies HelpArrowRail, is turned a further 270 degrees about x, is shown and
    /// animates by itself; the label is not used. Ids must be unique, because Dictionary.Add throws
    /// on a key that is already present. HideRailArrowCloneById removes one clone and HideRailArrow
    /// removes all of them.
    /// </summary>
    public void MoveArrowCloneOn(Vector3 objPos, Vector3 locScale, int id)
    {
        clone = GameObject.Instantiate(BigArrow, objPos, Quaternion.identity) as GameObject;
        clone.transform.Rotate(270.0f, 0.0f, 0.0f);
        clone.renderer.enabled = true;
        
        clone.transform.position = objPos;
        clone.transform.localScale = locScale;
        
        TextureArrowBehaviour script = clone.GetComponent<TextureArrowBehaviour>();
        script.Activate(false);
        
        bigArrowClones.Add(id, clone);
    }
    
    /// <summary>
    /// Live clones keyed by the caller's id; HideRailArrow empties it.
    /// </summary>
    private Dictionary<int, GameObject> bigArrowClones = new Dictionary<int, GameObject>();
    
    /// <summary>
    /// Does nothing when the server id has no station. The arrow sits at the station centre shifted
    /// by (0.1, 3.75, -1), so a centre of (2, 0, 5) gives (2.1, 3.75, 4).
    /// </summary>
    public void MoveArrowOnStation(int idOnServer)
    {
        Station station = AllStationsInfo.getStation(idOnServer);
        if (station != null)
        {
            BigArrowRenderer.enabled = true;
            
            Vector3 offset = station.GetCenterPosition();
            offset.x = offset.x + 0.1f;
            offset.y = offset.y + 3.75f;
            offset.z = offset.z - 1f;
            BigArrowTransform.position = offset;
            
            BigArrowTransform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            
            InitTextObj(new Vector3(0.125f, 0.125f, 0.125f));
            SetTextContent(Initializer.Localize("clickOnTheStation"));
            SetTextParentPos(offset);
            
            TextureArrowBehaviour script = BigArrow.GetComponent<TextureArrowBehaviour>();
            script.Activate(false);
        }
    }

    /// <summary>
    /// Does nothing if no object has the slot name; otherwise the arrow goes 1.15 up and 1.1 toward
    /// negative z from that object.
    /// </summary>
    public void MoveArrowOnDecorationSlot(string slotName)
    {
        GameObject gameObjInSlot = GameObject.Find(slotName);
        if (gameObjInSlot != null)
        {
            Vector3 offset = gameObjInSlot.transform.position;
            offset.y = offset.y + 1.15f;
            offset.z = offset.z - 1.1f;
            
            BigArrowRenderer.enabled = true;
            BigArrowTransform.position = offset;
            
            BigArrowTransform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            
            InitTextObj(new Vector3(0.125f, 0.125f, 0.125f));
            SetTextContent(Initializer.Localize("dragTheDecorationHere"));
            SetTextParentPos(offset);
            
            TextureArrowBehaviour script = BigArrow.GetComponent<TextureArrowBehaviour>();
            script.Activate(false);
        }
    }

    /// <summary>
    /// Points at the centre of the rails of the named RailWay, 1.15 up and 0.8 toward negative z.
    /// </summary>
    public void MoveArrowOnRail(string railwayName)
    {
        RailWay railway = GameObject.Find(railwayName).GetComponent<RailWay>();
        Vector3 offset = railway.GetRailsCenter();
        offset.y = offset.y + 1.15f;
        offset.z = offset.z - 0.8f;
        
        BigArrowRenderer.enabled = true;
        BigArrowTransform.position = offset;
        
        BigArrowTransform.localScale = new Vector3( 0.7f, 0.7f, 0.7f);
        
        InitTextObj(new Vector3(0.125f, 0.125f, 0.125f));
        SetTextContent(Initializer.Localize("dragTheTrainHere"));
        SetTextParentPos(offset);
        
        TextureArrowBehaviour script = BigArrow.GetComponent<TextureArrowBehaviour>();
        script.Activate(false);
    }
    
    /// <summary>
    /// The caller supplies both the arrow scale and the text scale; InitTextObj still reduces the
    /// text scale tenfold. Does nothing if the object is not found.
    /// </summary>
    public void MoveArrowOnObject(string objName, string text, Vector3 arrowScale, Vector3 textScale)
    {
        GameObject gameObj = GameObject.Find(objName);
        if (gameObj == null)
        {
            return;
        }
        Vector3 offsetObj = gameObj.transform.position;
        float extraYOffset = 0.0f;
        if (gameObj.transform != null)
        {
            // Taller objects push the arrow further toward negative z. A localScale.y of 1 gives
            // an extra 0.4, so z shifts by -1.0; a y of 0.6 shifts z by -0.6; a y of 0.5 shifts it
            // only by -0.5.
            extraYOffset = gameObj.transform.localScale.y - 0.6f;
        }
        offsetObj.y = offsetObj.y + 1.15f;
        offsetObj.z = offsetObj.z - 0.6f - extraYOffset;
        offsetObj.x = offsetObj.x + 0.1f;
          
        BigArrowRenderer.enabled = true;
        BigArrowTransform.position = offsetObj;
        
        BigArrowTransform.localScale = arrowScale;
        
        InitTextObj(textScale);
        SetTextContent(text);
        SetTextParentPos(offsetObj);
        
        TextureArrowBehaviour script = BigArrow.GetComponent<TextureArrowBehaviour>();
        script.Activate(false);
    }

    public void HideRailArrow()
    {
        // Skips the move when the arrow is already hidden, so it is not shifted again; the clones
        // are still removed below.
        if (BigArrowRenderer.enabled)
        {
            BigArrowTransform.Translate(-125.0f, 0f, -10.0f);
            BigArrowRenderer.enabled = false;

            SetTextEnabled(false);
        }

        if (bigArrowClones.Count > 0)
        {
            foreach (KeyValuePair<int, GameObject> kvp in bigArrowClones)
            {
                Destroy(kvp.Value);
            }
            // Clearing after the loop keeps the dictionary unchanged while it is being enumerated.
            bigArrowClones.Clear();
        }
    }

    /// <summary>
    /// Unknown ids are ignored.
    /// </summary>
    public void HideRailArrowCloneById(int id)
    {
        GameObject cloneZ;
        if (bigArrowClones.TryGetValue(id, out cloneZ))
        {
            Destroy(cloneZ);
            bigArrowClones.Remove(id);
        }
    }

    /// <summary>
    /// Enables the group and puts Arrow_1 2.01 above the rail centre and 0.7 toward negative z,
    /// with a z scale of zero, then starts the group's animation. Passing 1.0 as the gap skips the
    /// 0.9-to-0.8 change, so the label always sits 1 toward negative z.
    /// </summary>
    public void ShowHelpOnRailsIcon(string railName)
    {
        ArrowGroup.active = true;

        RailWay railway = GameObject.Find(railName).GetComponent<RailWay>();
        Vector3 offset = railway.GetRailsCenter();
        offset.y = offset.y + 2.01f;
        offset.z = offset.z - 0.7f;

        Arrow_1_Renderer.enabled = true;
        Arrow_1_Transform.position = offset;

        Arrow_1_Transform.localScale = new Vector3(0.7f, 0.7f, 0f);

        InitTextObj(new Vector3(0.1f, 0.1f, 0.1f));

        SetTextContent(Initializer.Localize("clickOnTheBuildIcon"));

        SetTextParentPos(offset, 1.0f); 
        
        TextureArrowBehaviour script = ArrowGroup.GetComponent<TextureArrowBehaviour>();
        script.Activate(false);
    }

    public void HideHelpOnRailsIcon()
    {
        if (Arrow_1 != null)
        {
            // Returns early if Arrow_1 is already hidden, so it is not moved again.
            if (!Arrow_1_Renderer.enabled) return;

            Arrow_1_Transform.Translate(-125.0f, 0.0f, -10.0f);
            Arrow_1_Renderer.enabled = false;

            SetTextEnabled(false);
        }
    }

    /// <summary>
    /// Arrow_1 is shared by the rails icon, the rail buttons and train and bird following, so
    /// whichever caller positions it last decides where it is.
    /// </summary>
    public GameObject Arrow_1
    {
        get
        {
            if (arrow_1 == null)
            {
                arrow_1 = GameObject.Find("HelpArrow_1");
            }
            return arrow_1;
        }
    }

    private GameObject arrow_1 = null;

    public Transform Arrow_1_Transform
    {
        get
        {
            if (arrow_1_transform == null && Arrow_1 != null)
            {
                arrow_1_transform = arrow_1.transform;
            }
            return arrow_1_transform;
        }
    }

    private Transform arrow_1_transform = null;

    public Renderer Arrow_1_Renderer
    {
        get
        {
            if (arrow_1_renderer == null && Arrow_1 != null)
            {
                arrow_1_renderer = arrow_1.renderer;
            }
            return arrow_1_renderer;
        }
    }

    private Renderer arrow_1_renderer;

    public GameObject Arrow_2
    {
        get
        {
            if (arrow_2 == null)
            {
                arrow_2 = GameObject.Find("HelpArrow_2");
            }
            return arrow_2;
        }
    }

    private GameObject arrow_2 = null;

    public Transform Arrow_2_Transform
    {
        get
        {
            if (arrow_2_transform == null && Arrow_2 != null)
            {
                arrow_2_transform = arrow_2.transform;
            }
            return arrow_2_transform;
        }
    }

    private Transform arrow_2_transform = null;

    public Renderer Arrow_2_Renderer
    {
        get
        {
            if (arrow_2_renderer == null && Arrow_2 != null)
            {
                arrow_2_renderer = arrow_2.renderer;
            }
            return arrow_2_renderer;
        }
    }

    private Renderer arrow_2_renderer;

    public GameObject ArrowGroup
    {
        get
        {
            if (arrowGroup == null)
            {
                arrowGroup = GameObject.Find("HelpArrowGroup");
            }
            return arrowGroup;
        }
    }

    private GameObject arrowGroup = null;

    public bool IsBtnArrowActive
    {
        get
        {
            return isBtnArrowActive;
        }
    }
    
    private bool isBtnArrowActive = false;
    
    /// <summary>
    /// The level the railway had when the button arrows were first shown.
    /// </summary>
    private int railwayLevel = 0;
    
    public string RailWayBtns
    {
        get
        {
            return railWayBtns;
        }
    }
    
    private string railWayBtns = string.Empty;

    /// <summary>
    /// Only while the button arrows are inactive does it record the railway level and, in
    /// controller state 0 at level 0, create the label and set its text; it does not position the
    /// label. Both group arrows are then hidden. Each one is shown again at getFuturePos(1) or
    /// getFuturePos(2) shifted by (0, 0.1, -0.6), unless that position is the zero vector.
    /// </summary>
    public void ShowHelpOnRailsUpgrade(string railName)
    {
        RailWay railway = GameObject.Find(railName).GetComponent<RailWay>();

        if (!isBtnArrowActive)
        {
            railwayLevel = railway.level;
            if ((TaskController.ControllerState == 0) && (railwayLevel == 0))
            {
                InitTextObj(new Vector3(0.1f, 0.1f, 0.1f));
                SetTextContent(Initializer.Localize("clickOnTheBuildButtons"));
            }
        }
        ArrowGroup.active = true;
        TextureArrowBehaviour arrGroupScript = arrowGroup.GetComponent<TextureArrowBehaviour>();
        arrGroupScript.Activate(false);

        SetVisibilityTextureArrow(false);

        if (railway.getFuturePos(1) != new Vector3(0, 0, 0))
        {
            Arrow_1_Renderer.enabled = true;
            Arrow_1_Transform.localScale = new Vector3(0.5f, 0.5f, 0.0f);
            Vector3 arrowPos = railway.getFuturePos(1) + new Vector3(0, 0.1f, -0.6f);
            // If Arrow_1's target equals Arrow_2's current position, Arrow_1 stays hidden rather
            // than stacking on it. Arrow_2 gets the same test against Arrow_1 below.
            if (arrowPos != Arrow_2_Transform.position)
            {
                Arrow_1_Transform.position = arrowPos;
            }
            else
            {
                Arrow_1_Renderer.enabled = false;
            }
        }
        if (railway.getFuturePos(2) != new Vector3(0, 0, 0))
        {
            Arrow_2_Renderer.enabled = true;
            Arrow_2_Transform.localScale = new Vector3(0.5f, 0.5f, 0.0f);
            Vector3 arrowPos = railway.getFuturePos(2) + new Vector3(0, 0.1f, -0.6f);
            if (arrowPos != Arrow_1_Transform.position)
            {
                Arrow_2_Transform.position = arrowPos;
            }
            else
            {
                Arrow_2_Renderer.enabled = false;
            }
        }
        // On a first call railwayLevel was just copied from railway.level, so the arrows become
        // active. On later calls a changed level turns them off and forgets the rail name.
        if (railway.level == railwayLevel)  // don't show arrow once the label is upgraded
        {
            isBtnArrowActive = true;
            railWayBtns = railName;
        }
        else
        {
            isBtnArrowActive = false;
            railWayBtns = string.Empty;
        }
    }

    /// <summary>
    /// Does nothing unless the button arrows are active. It moves both arrows aside by (-125, 0,
    /// -10) without disabling their renderers, then hides the label.
    /// </summary>
    public void HideArrowsOnRailButtons()
    {
        if (!isBtnArrowActive) return;
        isBtnArrowActive = false;
        if (Arrow_1 != null)
        {
            Arrow_1_Transform.Translate(-125.0f, 0f, -10.0f);
        }
        if (Arrow_2 != null)
        {
            Arrow_2_Transform.Translate(-125.0f, 0f, -10.0f);
        }

        SetTextEnabled(false);
    }

    /// <summary>
    /// Finds HelpArrow_1 and HelpArrow_2 by name (i is 1, then 2) and sets their renderers; a
    /// missing object or renderer is skipped.
    /// </summary>
    public void SetVisibilityTextureArrow(bool active)
    {
        string nameArrow = "HelpArrow_";
        for (int i = 1; i < 3; i++)
        {
            GameObject arrFly = GameObject.Find(nameArrow + i.ToString());
            if (arrFly != null)
            {
                if (arrFly.renderer != null)
                {
                    arrFly.renderer.enabled = active;
                }
            }
        }
    }


    public bool DoArrowFollowTrain
    {
        get
        {
            return doFollowTrain;
        }
    }


    private bool doFollowTrain = false;
    private GameObject trainToFollow = null;

    /// <summary>
    /// The first placement, 10 above the train, is replaced on the next Update, which holds Arrow_1
    /// 2.1 above it. The group script is activated in manual mode, so it does not move itself;
    /// Update reads its GetStep to bob Arrow_1 instead.
    /// </summary>
    public void SetArrowFollowTrain(GameObject train)
    {
        doFollowTrain = true;
        trainToFollow = train;

        Vector3 offset = trainToFollow.transform.position;
        offset = offset + new Vector3(0.0f, 10.0f, -1.15f);
        ArrowGroup.active = true;
        Arrow_1.active = true;
        TextureArrowBehaviour arrGroupScript = ArrowGroup.GetComponent<TextureArrowBehaviour>();
        arrGroupScript.Activate(true);
        
        Arrow_1_Renderer.enabled = true;
        
        Arrow_1_Transform.localScale = new Vector3(0.5f, 0.5f, 0f);
        Arrow_1_Transform.position = offset;
        InitTextObj(new Vector3(0.1f, 0.1f, 0.1f));
        SetTextContent(Initializer.Localize("clickOnTheIcon"));
        SetTextParentPos(offset);
    }

    /// <summary>
    /// Stops following and hides Arrow_1 and the label; trainToFollow keeps its reference.
    /// </summary>
    public void StopArrowFollowTrain()
    {
        doFollowTrain = false;
        Arrow_1_Renderer.enabled = false;
        SetTextEnabled(false);
    }


    public bool doFollowBird = false;
    private GameObject birdToFollow = null;

    /// <summary>
    /// Works like train following but uses 0.65 toward negative z and the catch text; Update then
    /// holds Arrow_1 1.1 above the bird.
    /// </summary>
    public void SetArrowFollowBird(GameObject bird)
    {
        doFollowBird = true;
        birdToFollow = bird;

        Vector3 offset = birdToFollow.transform.position;
        offset = offset + new Vector3(0.0f, 10.0f, -0.65f);
        ArrowGroup.active = true;
        Arrow_1.active = true;
        TextureArrowBehaviour arrGroupScript = ArrowGroup.GetComponent<TextureArrowBehaviour>();
        arrGroupScript.Activate(true);

        Arrow_1_Renderer.enabled = true;

        Arrow_1_Transform.localScale = new Vector3(0.5f, 0.5f, 0f);
        Arrow_1_Transform.position = offset;
        InitTextObj(new Vector3(0.1f, 0.1f, 0.1f));
        SetTextContent(Initializer.Localize("tapToCatch"));
        SetTextParentPos(offset);
    }

    public void StopArrowFollowBird()
    {
        doFollowBird = false;
        Arrow_1.renderer.enabled = false;
        SetTextEnabled(false);
    }

    /// <summary>
    /// Both branches write Arrow_1 and the label, so when both are active the bird branch runs
    /// second and its placement wins each frame.
    /// </summary>
    private void Update()
    {
        // A destroyed train ends train following, so the bird branch still runs.
        if (doFollowTrain && trainToFollow == null) doFollowTrain = false;
        if (doFollowTrain)
        {
            if (trainToFollow == null) return;
            
            Vector3 offset = trainToFollow.transform.position;
            offset = offset + new Vector3(0.0f, 2.1f, -1.25f);
            Arrow_1_Transform.position = new Vector3(offset.x, offset.y, offset.z + BigArrowScript.GetStep());
            
            // Subtracting -0.4 adds 0.4 to z. For a train at (0, 0, 5), Arrow_1 sits at (0, 2.1,
            // 3.75 + step) and the label's parent z is 4.15, which SetTextParentPos lowers by 0.8
            // or 0.9.
            offset = offset - new Vector3(0f, 0f, -0.4f);
            SetTextParentPos(offset);
        }
        if (doFollowBird)
        {
            // A missing bird skips the update, and doFollowBird stays set.
            if (birdToFollow == null) return;
            
            Vector3 offset = birdToFollow.transform.position;
            offset = offset + new Vector3(0.0f, 1.1f, -0.65f);
            Arrow_1_Transform.position = new Vector3(offset.x, offset.y, offset.z + BigArrowScript.GetStep());
            
            offset = offset - new Vector3(0f, 0f, -0.4f);
            SetTextParentPos(offset);
        }
    }

    /// <summary>
    /// Cached script of HelpArrowGroup; its manual animation supplies the bob offset used in
    /// Update.
    /// </summary>
    private TextureArrowBehaviour _bigArrowScript = null;
    private TextureArrowBehaviour BigArrowScript
    {
        get
        {
            if (_bigArrowScript == null)
            {
                _bigArrowScript = ArrowGroup.GetComponent<TextureArrowBehaviour>();
            }
            return _bigArrowScript;
        }
    }
}
