/*
 * Represents one decoration slot on the map. With id -1 and isMarked set, it shows a marker.
 * Otherwise it shows the decoration at index id, cut from the shared buyselltrainsheet texture,
 * with that decoration's bonus active. Mark and UnMark switch between the two looks, keep the
 * bonus in step and move the object 0.3 along z each way. Each frame, Update hit-tests the last
 * touch against a screen rectangle, either to start a placement from the menu or to become
 * DecorIcon's drop target; OnStartDrag hands a placed decoration to DecorIcon. Trees linked to the
 * slot show only while it is marked.
 */
using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;

public class Decoration : MouseHandler
{
	/// <summary>
	/// Index into the Decorations tables (ids, counts). -1 means the slot is empty.
	/// </summary>
	public int id = -1;
	/// <summary>
	/// Slot number sent to DataServerCS.setDecor as source or destination.
	/// </summary>
	public int placeid;
	public bool isMarked = true;
	public bool isMovingFromMap = true;
	public bool isDraggedOver;
	private bool isDecorForDragSetted;
	private bool isNullDecorForDropSetted;

	public Bounds screenBounds;

	private static Texture _markerTexture = null;
	private Texture markerTexture {
		get
		{
			// The marker is loaded only when the material already shows a marker texture.
			// Otherwise the property stays null and checks again on the next access.
			if (_markerTexture == null) {
				if (this.renderer.sharedMaterial.mainTexture.name == "marker" || this.renderer.sharedMaterial.mainTexture.name == "marker_s")
					_markerTexture = Core.loadTexture ("marker_s");
			}
			return _markerTexture;
		}
	}
	private Vector2 mainTextureSize;
	private Vector2 mainTextureOffset;
	private Vector2 mainTextureScale;

	private Vector2 markerTextureOffset;
	private Vector2 markerTextureScale;
	private Vector2 markerTextureSize;

	private static Vector3 markerScale = new Vector3(1.31f, 0.71f, 1f);

	private static Texture mainTexture = null;
    
    public Transform[] trees;
	
    void Start()
    {
        OnStart();

        // Registers with Decorations, then starts out empty, hidden and showing the marker.
        Decorations.Add(this);
        id = -1;
		
		gameObject.SetActive(false);
		
		if(mainTexture == null)
			mainTexture = Core.loadTexture("buyselltrainsheet");
		
		renderer.material.mainTexture = markerTexture;
        transform.localScale = markerScale;

	    // Start of the salute timer, in getTime units divided by 1000.
	    prevSaluteTime = (int)(Core.getTime()/1000);
	    saluteBangObj = (GameObject)Resources.Load("SaluteBang");
    }
	void Awake()
	{
		// Awake runs before Start, so the 0.4 downward shift is applied once per instance.
		transform.position = new Vector3(transform.position.x, transform.position.y - 0.4f, transform.position.z);
		id = -1;
	}
	
	bool isBoundsSetted;
	bool BoundsSetted;
	bool DraggedOver;
	int prevSaluteTime;
	GameObject saluteBangObj;
	GameObject saluteBang;

    void Update()
    {
        if(MenuPanel.curState == menuStates.Decorations)
        {
            if(!DecorIcon.isDragged)
            {
                // When a decoration is chosen in the open menu, touching this slot starts a drag
                // of that decoration with this slot as the target. The release then places it.
                if(MenuPanel.Instance.activeDecor)
                {

					if(!BoundsSetted)
					{
					// The rectangle starts half a scaled size left of and below the object's
					// screen point, but is 1.2 times that size, so it reaches further right and
					// up. At screen point (400, 300) with scaled size 100 by 50, it spans x 350 to
					// 470 and y 275 to 335.
					Vector2 Pos = new Vector2(Camera.main.WorldToScreenPoint(transform.position).x - width * scale_x / 2,
	                    Camera.main.WorldToScreenPoint(transform.position).y - height * scale_y / 2);

						rect = new Rect(Pos.x, Pos.y, width * scale_x * 1.2f, height * scale_y * 1.2f);
						BoundsSetted = true;
					}

					if(BoundsSetted)
					{
	                    Vector2 lastTouch = MouseHandler.GetLastTouchPosition ();
	                    // The touch is shifted by one eighth of the icon width and half its height
	                    // before the test.
	                    lastTouch = new Vector2 (lastTouch.x + DecorIcon.width / 8f, lastTouch.y + DecorIcon.height / 2);
	                    Vector3 lastTouchPos = lastTouch;
	                    DraggedOver = rect.Contains (lastTouchPos) && !MouseHandler.blocked && lastTouchPos != Vector3.zero;
					}
                    if(DraggedOver)
                    {
                        int nextDecorID = MenuPanel.Instance.decorID;
                        // Activate must come before setDecorForDrop, because Activate clears the
                        // target.
                        DecorIcon.Instance.Activate(nextDecorID);
                        DecorIcon.Instance.setDecorForDrop(this);
                        MenuPanel.Instance.drawShine = false;
                    }
                }
            }
        }

        // During a drag the rectangle is fixed once, from the camera view at the time the drag
        // began.
        if(DecorIcon.isDragged)
        {
			if (!isBoundsSetted) {
	            Vector2 Pos = new Vector2(Camera.main.WorldToScreenPoint(transform.position).x - width*scale_x/2, Camera.main.WorldToScreenPoint(transform.position).y - height*scale_y/2);
	            rect = new Rect(Pos.x,Pos.y, width*scale_x*1.2f, height*scale_y*1.2f);
				isBoundsSetted = true;
			}

			if (isBoundsSetted) {
                Vector2 lastTouch = MouseHandler.GetLastTouchPosition();
                lastTouch = new Vector2(lastTouch.x + DecorIcon.width / 8, lastTouch.y + DecorIcon.height / 2);
                Vector3 lastTouchPos = lastTouch;
                isDraggedOver = rect.Contains(lastTouchPos) && !MouseHandler.blocked;
			}
			DecorFieldShine();

            // A slot already showing the dragged decoration index never becomes the target.
            if(isDraggedOver && id != DecorIcon.id)
            {
                DecorIcon.Instance.setDecorForDrop(this);
                isNullDecorForDropSetted = false;
            }
            else if(!isNullDecorForDropSetted && DecorIcon.decorForDropId == id)
            {
                DecorIcon.Instance.setNullDecorForDrop();
                isNullDecorForDropSetted = true;
            }
        }
        else
        {
            DecorFieldShine();
            base.OnUpdate();
			// Clearing both flags makes the next drag or menu touch recompute the rectangle.
			isBoundsSetted = false;
			BoundsSetted = false;
        }

        // When no drag is running, decorations with catalog id 94 call Bang once more than 3.6
        // units have passed since the previous one.
        if (!DecorIcon.isDragged && Decorations.GetIdByIndex(id) == 94u && (Core.getTime() / 1000) - prevSaluteTime > 3.6f)
        {
            Bang();
            prevSaluteTime = (int)(Core.getTime() / 1000);
        }
	}

    public void Bang()
    {
        // The salute object is created once as a child, 0.5 nearer on z, and reused for later
        // bangs.
        if (saluteBang == null)
		{
			saluteBang = Instantiate(saluteBangObj, new Vector3(transform.position.x, transform.position.y, transform.position.z - 0.5f), transform.rotation) as GameObject;
			saluteBang.transform.parent = this.transform;
		}
		
		SaluteScript saluteScript = saluteBang.GetComponent<SaluteScript>();
		saluteScript.BeginAnim();
    }
	
    public void DecorFieldShine()
    {		
        if (DecorIcon.isDragged)
        {
            if (isDraggedOver)
            {
                // Colour components above 1 brighten the texture to highlight the slot under the
                // pointer.
                renderer.material.color = new Color(2.0f, 2.0f, 2.0f, 2.0f);
            }
            else
            {
                if (isMarked)
					renderer.material.color = new Color(1.0f, 0.85f, 0.57f, 1.0f);
                else
                    renderer.material.color = UnityEngine.Color.white;
            }
        }
        else
        {
            if (isMarked)
				renderer.material.color = new Color(1.0f, 0.85f, 0.57f, 1.0f);
            else
				renderer.material.color = UnityEngine.Color.white;
        }
    }

    public void MoveFromMapBack()
	{
        // Moves the decoration from this slot to place -1 and adds one to its stock count.
        DataServerCS.setDecor((int)Decorations.GetIdByIndex(id), placeid, -1);
		Decorations.counts[id]++;
        MenuPanel.Instance.updateDecorCount();
        // Mark must run while id still holds the index, because it removes that index's bonus. id
        // is cleared afterwards.
        Mark();
        id = -1;
        UpdatePosition();
	}

	public void Mark()
	{
		if(isMarked)
			return;
		// Pushes the marker 0.3 back on z; UnMark undoes this.
		transform.Translate(0f, 0f, 0.3f);
        isMarked = true;
		// Outside the decorations menu, empty slots are hidden.
		if(MenuPanel.curState != menuStates.Decorations)
			gameObject.SetActive(false);
        renderer.material.mainTexture = markerTexture;
		// Resets the sheet cut-out that UnMark set, so the whole marker texture shows.
		renderer.material.SetTextureScale("_MainTex", new Vector2(1f, 1f));
		renderer.material.SetTextureOffset("_MainTex", new Vector2(0f, 0f));
		transform.localScale = markerScale;

        Decorations.RemoveActiveBonus(id);
        ShowTrees(true);
		UpdatePosition();
	}

	public void UnMark(int _index)
	{
		if(isMarked)
			transform.Translate(0f, 0f, -0.3f);
		id = _index;
		isMarked = false;

		UITextureInfo uiTexInfo = UISpriteManager.getTextureInfo("buyselltrainsheet", "decor_" + Decorations.ids[_index] + ".png");
		// UV origin is bottom-left, while frame y counts from the top. In a 1024 pixel high sheet,
		// a frame at y 100 that is 200 high gets offset 1 − 300/1024 ≈ 0.707 and scale ≈ 0.195.
		mainTextureOffset = new Vector2(uiTexInfo.frame.x / mainTexture.width, 1.0f - (uiTexInfo.frame.y + uiTexInfo.frame.height) / mainTexture.height);
		mainTextureScale = new Vector2(uiTexInfo.frame.width / mainTexture.width, uiTexInfo.frame.height / mainTexture.height);
		mainTextureSize = new Vector2(uiTexInfo.frame.width, uiTexInfo.frame.height);

		renderer.material.mainTexture = mainTexture;
		renderer.material.mainTextureOffset = mainTextureOffset;
		renderer.material.mainTextureScale = mainTextureScale;
		// One world unit per 100 pixels: a 200 by 150 frame gives a scale of 2 by 1.5.
		transform.localScale = new Vector3(mainTextureSize.x/100f, mainTextureSize.y/100f, 1.0f);

		gameObject.SetActive(true);
        ShowTrees (false);
		UpdatePosition();

        Decorations.AddActiveBonus(id);
	}

    public void UnMark(uint _id)
    {
        UnMark(Decorations.GetIndexById(_id));
    }

	public void SetActive(bool state)
	{
		// A marker is shown only where FogOfWar reports it visible. The test bounds use the
		// object's x and z, with scale x and y as the size.
		if(isMarked)
		{		
			Bounds tempBounds = new Bounds(new Vector3(transform.position.x, 1f, transform.position.z), new Vector3(transform.localScale.x, 1f, transform.localScale.y));
			if(FogOfWar.isItVisible(tempBounds))
			{
				gameObject.SetActive(state);
			}
			else if(gameObject.activeSelf)
			{
				this.gameObject.SetActive(false);
			}
		}
		else if(state)
		{
            UpdatePosition();
		}
	}

	public override void OnStartDrag()
	{
		// Only placed decorations in the decorations menu can be picked up, and only once until
		// OnFinishDrag.
		if(MenuPanel.curState != menuStates.Decorations || isDecorForDragSetted || isMarked)
			return;
		UpdatePosition();
		// setDecorForDrag comes first so Deactivate knows the source slot. Mark then turns the
		// slot into a marker and removes its bonus while the icon follows the pointer.
		DecorIcon.Instance.setDecorForDrag(this);
		DecorIcon.Instance.Activate(id);
		Mark();
		isDecorForDragSetted = true;
	}

    public override void OnMouseClickedHandler()
    {
        // The click is stored here and handled in LateUpdate of the same object.
        MouseHandler.SetClickedObject(this, 1);
    }

    public void LateUpdate()
    {
        if(MouseHandler.GetClickedObject() == this)
        {
            MouseHandler.ResetClickedObject();

            // Outside an open decorations menu, a click opens the buy dialog for this index.
            if (MenuPanel.curState != menuStates.Decorations || !MenuPanel.IsShowing())
            {
                DialogController.ShowBuyDecorationDialog(id, false, true);
            }
        }
    }

	public override void OnFinishDrag()
	{
		if(MenuPanel.curState != menuStates.Decorations)
			return;
	    UpdatePosition();
	    isDraggedOver = false;
	    isDecorForDragSetted = false;
	    isNullDecorForDropSetted = false;
	}

    public void SetTrees(ArrayList _trees)
    {
        // Copies the list. Any element that is not a Transform makes the cast throw.
        trees = new Transform[_trees.Count];
        for (int i = 0; i < _trees.Count; i++)
        {
            trees[i] = (Transform)_trees[i];
        }
    }

    public void ShowTrees(bool isVisible)
    {
        foreach(var t in trees)
        {
            t.gameObject.active = isVisible;
        }
    }
}
