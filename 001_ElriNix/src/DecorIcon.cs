/*
 * Manages a single decoration drag. Activate starts it for a decoration index, and OnGUI draws
 * that decoration's icon under the pointer. Releasing the button makes Update call Deactivate,
 * which settles the drop. Decoration objects report the slot that was picked up through
 * setDecorForDrag and the slot under the pointer through setDecorForDrop. Depending on both, and
 * on where the pointer ends, Deactivate returns a decoration to stock, puts it back, moves or
 * swaps it, or places one from the menu, and it reports each change through DataServerCS.setDecor.
 */
using System;
using System.Collections;
using UnityEngine;
using Hashtable = System.Collections.Hashtable;



public class DecorIcon : MonoBehaviour {

	/// <summary>
	/// Index held by the current drop target, or -1. Each Decoration compares it with its own id to
	/// tell whether it is that target.
	/// </summary>
	public static int decorForDropId = -1;

    private static int _id = 1;
    /// <summary>
    /// Decoration index being dragged, as passed to Activate. Deactivate converts it to a catalog
    /// id with Decorations.GetIdByIndex.
    /// </summary>
    public static int id
	{
		get
        {
            return _id;
        }
		private set
        {
            _id = value;
        }
	}

	public static DecorIcon Instance;
	public static float width; //ширина иконки
	public static float height; //длинна иконки
	private Rect srcRect_allDecorTex = new Rect(0,0,0,0);
	private bool isActivated;
	private static Texture allDecorTex;
	private Rect texRect;
	private Decoration decorForDrop;
	private Decoration decorForDrag;


	public static bool isDragged;
    void Awake()
    {
        Instance = this;
        gameObject.SetActive(false);

        useGUILayout = false;
    }
    void Update()
    {
        // A drag ends on the frame the button comes up, and Deactivate then carries out the drop.
        if (isActivated && MouseHandler.GetMousePhase() == MouseHandler.MouseState.MOUSE_BUTTON_UP)
        {
            Deactivate();
            isActivated = false;
        }
    }
    public void OnGUI()
    {
        if (!isActivated)
            return;
        MenuPanel.Instance.ResetStartTime();
        Vector2 posCon = MouseHandler.GetControllerPosition();
        if (allDecorTex != null)
        {
            // GUI y grows downward, while the controller position is measured from the bottom.
            // With Screen.height 768, pointer y 100 and height 64, the icon spans y 604 to 668, so
            // its bottom edge sits at the pointer and it is centred horizontally.
            texRect = new Rect(posCon.x - width / 2, Screen.height - posCon.y - height, width, height);
            if (!MenuPanel.Instance.activeDecor)
                Graphics.DrawTexture(texRect, allDecorTex, Functions.PixelsToUV(srcRect_allDecorTex, allDecorTex), 0, 0, 0, 0);

        }
    }
	public void setDecorForDrop(Decoration _decor){ decorForDrop = _decor; decorForDropId = _decor.id; }
	public void setNullDecorForDrop(){ if(decorForDrop == null) return; else decorForDrop = null; decorForDropId = -1;}
	public void setDecorForDrag(Decoration _decor){ decorForDrag = _decor;}


	/// <summary>
	/// Ignored while a drag is running. The drag-started signal carries the id of the decoration
	/// now being dragged.
	/// </summary>
	public void Activate(int _decorId)
	{
		if(isActivated)
			return;
		gameObject.SetActive(true);
		TaskSignalReceiver.OnDecorationDragStarted(_decorId);
        CameraController.Instance.DeactivateMove();
		isDragged = true;
		MouseHandler.isDragging = true;
	    isActivated = true;
	    id = _decorId;
		// Clears any old target. A caller that already knows the target, such as
		// Decoration.Update, must call setDecorForDrop after Activate.
		decorForDrop = null;

        // The sheet is loaded once and kept in a static field for every later drag.
        if (allDecorTex == null)
            allDecorTex = Core.loadTexture("buyselltrainsheet");

        UITextureInfo uiTexInfo = UISpriteManager.getTextureInfo("buyselltrainsheet", "decor_" + Decorations.ids[_decorId] + ".png");
		srcRect_allDecorTex = new Rect(uiTexInfo.frame.x, uiTexInfo.frame.y, uiTexInfo.frame.width, uiTexInfo.frame.height);
		// The static size lets Decoration shift the pointer by width/8 and height/2 when it
		// hit-tests slots.
		height = uiTexInfo.frame.height;
		width = uiTexInfo.frame.width;
	}

	public void Deactivate()
	{
		if(!isActivated)
			return;
        // Decorations with catalog id 92 are not sent back to stock here. They are put back with
        // UnMark instead.
        uint decorIdByIndex = Decorations.GetIdByIndex(id);
		TaskSignalReceiver.OnDecorationDragCanceled();
		isDragged = false;
		isActivated = false;
        CameraController.Instance.ActivateMove();

		// decorForDrag is set only when a placed decoration was picked up, so this branch handles
		// moves out of a slot.
		if(decorForDrag != null)
		{
			if(decorForDrop == null || MenuPanel.isMouseOnPanel())
			{
				// Releasing over the menu window, measured from the screen top and extended 45
				// pixels down, returns the decoration to stock.
				Rect menuPanelOpenBounds = new Rect(MenuPanel.Instance.windowRect.xMin, 0f, MenuPanel.Instance.windowRect.width, MenuPanel.Instance.windowRect.height + 45f);
				if(menuPanelOpenBounds.Contains(GUIMouseHandler.lastTouchPosition))
				{
					if(decorIdByIndex != 92u)
					{
						decorForDrag.MoveFromMapBack();
					}
					else
					{
						decorForDrag.UnMark(id);
					}
				}
				else
				{
					// Released elsewhere with no target, the decoration is restored to its own
					// slot under the same index.
					decorForDrag.UnMark(id);
				}
			}
			else if(decorForDrag != null && decorForDrop != null)
			{
				Rect menuPanelOpenBounds = new Rect(MenuPanel.Instance.windowRect.xMin, 0f, MenuPanel.Instance.windowRect.width, MenuPanel.Instance.windowRect.height + 45f);
				if(menuPanelOpenBounds.Contains(GUIMouseHandler.lastTouchPosition))
				{
					if(decorIdByIndex != 92u)
					{
						decorForDrag.MoveFromMapBack();
					}
					else
					{
						decorForDrag.UnMark(id);
					}
				}
				else
				{
					// A marked target that still holds an index takes the dragged decoration,
					// unless that index maps to catalog id 92. The source slot's index becomes -1.
					if(decorForDrop.isMarked && decorForDrop.id > -1)
					{
                        uint newDecorIdByIndex = Decorations.GetIdByIndex(decorForDrop.id);
						if(newDecorIdByIndex != 92u)
						{
							decorForDrag.id = -1;
							decorForDrop.UnMark(id);
							DataServerCS.setDecor((int)Decorations.GetIdByIndex(id), decorForDrag.placeid, decorForDrop.placeid);
						}
					}
					else
					{
						// Target slot is filled: the two decorations trade slots, recorded as two
						// setDecor calls. The target's bonus comes off first, since each slot adds
						// the bonus of the decoration it takes.
						if(decorForDrop.id > -1)
						{
							Decorations.RemoveActiveBonus(decorForDrop.id);
							decorForDrag.UnMark(decorForDrop.id);
							DataServerCS.setDecor((int)Decorations.GetIdByIndex(decorForDrop.id), decorForDrop.placeid, decorForDrag.placeid);
						}
						else{
					    	// The target was empty, so the source slot keeps its marker and loses
					    	// its index.
					    	decorForDrag.id = -1;
						}
						DataServerCS.setDecor((int)Decorations.GetIdByIndex(id), decorForDrag.placeid, decorForDrop.placeid);
						decorForDrop.UnMark(id);
					}
				}
			}
		}
		else if(decorForDrag == null && decorForDrop != null && !MenuPanel.isMouseOnPanel())
		{
			bool flag = true;
			// An occupied target is cleared first by sending its decoration back to stock. If that
			// decoration has catalog id 92, nothing is placed.
			if(!decorForDrop.isMarked)
			{
				if(decorIdByIndex != 92u)
				{
                    uint newDecorIdByIndex = Decorations.GetIdByIndex(decorForDrop.id);
					if(newDecorIdByIndex != 92u)
					{
						decorForDrop.MoveFromMapBack();
					}
					else
					{
						flag = false;
					}
				}
				else
				{
					decorForDrop.UnMark(id);
				}
			}

			if(flag)
			{
	            OnDecorPlacedOnMap();
			}
		}

		// Clears the drag state so the next Activate starts fresh.
		decorForDrop = null;
		decorForDrag = null;
		MouseHandler.isDragging = false;
		setNullDecorForDrop();
		gameObject.SetActive(false);
	}

    private void OnDecorPlacedOnMap()
    {
        // Moves the decoration from place -1, the menu stock, into the target slot. The stock
        // count drops by one, matching the increment in Decoration.MoveFromMapBack.
        DataServerCS.setDecor((int)Decorations.GetIdByIndex(id), -1, decorForDrop.placeid);
		Decorations.counts[id]--;
        MenuPanel.Instance.updateDecorCount();
        decorForDrop.UnMark(id);
		
		TaskSignalReceiver.OnDecorationSetted(id, decorForDrop.placeid);
    }

	
}
