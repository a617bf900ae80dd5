/*
 * Runs the drag and drop of a train icon: Activate shows the object and loads the sprite frame for
 * a train type, OnGUI draws it under the pointer, and Update calls Deactivate once the mouse is
 * released. Deactivate settles the drop from the railways given to setRailWayForDrag and
 * setRailWayForDrop, falling back to RailWay.SelectedForDrop. It handles railway to railway, panel
 * to railway, railway to panel, and a return to the same railway, selling any train it replaces
 * and sending each change to DataServerCS. The static isDragged flag and MouseHandler.isDragging
 * mark a drag in progress.
 */
using System;
using System.Collections;
using UnityEngine;

public class TrainIcon : MonoBehaviour {
    public static TrainIcon Instance;


    private bool isActivated = false;
	
	
    private static Texture allTrainTex;
    private Rect srcRect_allTrainTex = new Rect (0, 0, 0, 0);
    private Vector2 trainTexSize = Vector2.zero;

    /// <summary>
    /// Train type of the current drag; it is static so getDraggedTrainType can read it without the
    /// instance.
    /// </summary>
    static int typeTrain = 1; 

    public static bool isDragged = false;
	
	
	private RailWay railWayForDrop;
	private RailWay railWayForDrag;
	private bool isPanel;

    void Awake() {
        Instance = this;
        gameObject.active = false;
        useGUILayout = false;
    }
	
	void Update()
	{
		if(!MouseHandler.GetClickedState() && isActivated)
		{
			Deactivate();
		}
	}
	
    public static int getDraggedTrainType()
    {
        return typeTrain;
    }
	
	
    public void OnGUI() {
        if (!isActivated)
            return;
        MenuPanel.Instance.ResetStartTime();
        Vector2 contrPos = MouseHandler.GetControllerPosition();
        //ADD Trains
        if (allTrainTex != null)
        {
                if (!MenuPanel.Instance.activeTrain)
                { 
                    // Drawn at half the frame size with the pointer at bottom centre: a 100x80
                    // frame becomes 50x40, starting 25 left of the pointer and ending at it.
                    // Screen.height minus y flips the controller's y into GUI coordinates, which
                    // grow downward.
                    Rect pos = new Rect (contrPos.x - this.trainTexSize.x/4.0f, Screen.height - contrPos.y - this.trainTexSize.y/2.0f, trainTexSize.x/2.0f, trainTexSize.y/2.0f);		
                    Graphics.DrawTexture(pos, allTrainTex, Functions.PixelsToUV(srcRect_allTrainTex, allTrainTex), 0, 0, 0, 0);
                }
        }
    }

    public void setRailWayForDrop(RailWay _railWay) {
        railWayForDrop = _railWay;
    }
    public void setNullRailWayForDrop() {
        railWayForDrop = null;
    }
    public void setRailWayForDrag(RailWay _railWay) {
        railWayForDrag = _railWay;
    }
	public void setPanel(bool _isPanel) {
		isPanel = _isPanel;
	}
    public void Activate(int _typeTrain) {
		CameraController.Instance.DeactivateMove();
        isDragged = true;
        isActivated = true;
        MouseHandler.isDragging = true;
        typeTrain = _typeTrain;
        railWayForDrop = null;
        // The sheet texture is static and loaded once; only the frame rectangle changes with the
        // type.
        if (allTrainTex == null) {
            allTrainTex = Core.loadTexture ("buyselltrainsheet");
        }
		
		// The frame name is built from the type, so type 3 reads parr3.png on the sheet.
		UITextureInfo textureInfo = UISpriteManager.getTextureInfo("buyselltrainsheet", "parr" + typeTrain + ".png");
		
        srcRect_allTrainTex = new Rect (textureInfo.frame.x, textureInfo.frame.y, textureInfo.frame.width, textureInfo.frame.height);
        trainTexSize = new Vector2(textureInfo.frame.width, textureInfo.frame.height);
		
        gameObject.active = true;
    }
    public void Deactivate() {
        ESDebug.Log("TrainIcon deactivating");
        // A second call after the first returns here, so a drop is settled only once.
        if (!isActivated) return;
        isDragged = false;
        isActivated = false;
        MouseHandler.isDragging = false;

		CameraController.Instance.ActivateMove();
        // An explicit drop target wins; otherwise the railway currently highlighted for dropping
        // is used.
        if (railWayForDrop == null)
			railWayForDrop = RailWay.SelectedForDrop;
        ESDebug.Log("railWayForDrag = " + railWayForDrag + " railWayForDrop = " + railWayForDrop);
        if (railWayForDrag != null && railWayForDrop != null) {
			if (TaskController.IsTutorial()) return;
            ESDebug.Log(" way to way ");
            // Taken when the target is empty or holds a different type; any train already on the
            // target is sold first.
            if (railWayForDrop.GetTrain() == null || railWayForDrop.GetTrain().getTrainType() != typeTrain) // Type is null or does not match
            {
                ArrayList updateData = new ArrayList(); 
                if (railWayForDrop.GetTrain() != null) // IF RailWay have Train - we should Sell it
                {
                    int trainType = railWayForDrop.GetTrain().getTrainType();
                    // Trains of type 10 or 11 on the target can't be replaced: the dragged train
                    // ends its drag and nothing is sent.
                    if(trainType == 10 || trainType == 11)
                    {
                        if(railWayForDrag.GetTrain() != null)
						{
                            railWayForDrag.GetTrain().OnFinishDrag();
						}
                        return;
                    }
                    ArrayList trains = (ArrayList)Core.getShopInfo()["trains"];
                    // Shop entries are indexed from type 1, so type 3 reads trains[2]. Its cost
                    // string is credited back, and a null cost converts to 0 and credits nothing.
                    Hashtable trainSelled = (Hashtable)trains[railWayForDrop.GetTrain().getTrainType() - 1];
                    int deltaCost = Convert.ToInt32((string)trainSelled["cost"]);

                    if (deltaCost > 0) {
                        Core.addMoney(deltaCost, 250 + railWayForDrop.GetTrain().getTrainType());
                        Functions.fallingStars(deltaCost, 0, (railWayForDrop.GetRailsCenter() + new Vector3(0, 1.0f, 0)));
                    }

                    updateData.Add(railWayForDrop.station1.idOnServer);
                    updateData.Add(railWayForDrop.station2.idOnServer);
                    updateData.Add(railWayForDrop.GetTrain().getTrainType());
                    DataServerCS.deleteTrain(updateData);
                }
                if (railWayForDrop != railWayForDrag) // Place Train
                {
                    // The server payload is the drop station ids, then the drag station ids, then
                    // the type; the other branches put a 0, 0 pair where the panel takes a
                    // railway's place.
                    updateData.Clear();
                    updateData.Add(railWayForDrop.station1.idOnServer);
                    updateData.Add(railWayForDrop.station2.idOnServer);
                    updateData.Add(railWayForDrag.station1.idOnServer);
                    updateData.Add(railWayForDrag.station2.idOnServer);
                    updateData.Add(typeTrain);
					SoundManagerController.PlaySound(SoundType.onTrains);
                    DataServerCS.setTrain(updateData);
                    railWayForDrag.DeleteTrain();
                    railWayForDrop.SetToot(true);
                    railWayForDrop.SetTrain(typeTrain);
        			TaskSignalReceiver.OnTrainDropped(railWayForDrop.station1.idOnServer, railWayForDrop.station2.idOnServer, railWayForDrop.name);
                }
                else {
                    railWayForDrag.GetTrain().OnFinishDrag();
                }
            }
            else if (railWayForDrop == railWayForDrag) // Just return
            {
				railWayForDrag.GetTrain().OnFinishDrag();
            }
        }
        else if (railWayForDrag == null && railWayForDrop != null) {
            ESDebug.Log(" panel to way ");
            ArrayList updateData = new ArrayList();
            if (railWayForDrop.GetTrain() != null) // IF RailWay have Train - we should do deltaCost
            {
                // From the panel, only type 10 on the target blocks the drop; type 11 is sold like
                // any other.
                if (railWayForDrop.GetTrain().getTrainType() == 10) return;
                ArrayList trains = (ArrayList)Core.getShopInfo()["trains"];
                Hashtable trainSelled = (Hashtable)trains[railWayForDrop.GetTrain().getTrainType() - 1];
                int deltaCost = Convert.ToInt32((string)trainSelled["cost"]);

                if (deltaCost > 0) {
                    Core.addMoney(deltaCost, 250 + railWayForDrop.GetTrain().getTrainType());
                    Functions.fallingStars(deltaCost, 0, (railWayForDrop.GetRailsCenter() + new Vector3(0, 1.0f, 0)));
                }

                updateData.Add(railWayForDrop.station1.idOnServer);
                updateData.Add(railWayForDrop.station2.idOnServer);
                updateData.Add(railWayForDrop.GetTrain().getTrainType());
                DataServerCS.deleteTrain(updateData);
            }
            updateData.Clear();
            updateData.Add(railWayForDrop.station1.idOnServer);
            updateData.Add(railWayForDrop.station2.idOnServer);
            // Zero drag ids mark a train coming from the panel; updateTrainCount then refreshes
            // the panel's count.
            updateData.Add(0);
            updateData.Add(0);
            updateData.Add(typeTrain);
            DataServerCS.setTrain(updateData);
            railWayForDrop.SetToot(true);
            railWayForDrop.SetTrain(typeTrain);
			SoundManagerController.PlaySound(SoundType.onTrains);
            MenuPanel.Instance.updateTrainCount();
			TaskSignalReceiver.OnTrainDropped(railWayForDrop.station1.idOnServer, railWayForDrop.station2.idOnServer, railWayForDrop.name);
        }
        else if (railWayForDrag != null && railWayForDrop == null && isPanel) {
			// A type 11 train can't go back to the panel, so it returns to its railway.
			if(typeTrain == 11)
			{
				Train _train = railWayForDrag.GetTrain();
                if (_train != null)
                {
					_train.OnFinishDrag();
				}
				
				return;
			}
			ArrayList updateData = new ArrayList();
            railWayForDrag.DeleteTrain();
            updateData.Add(0);
            updateData.Add(0);
            updateData.Add(railWayForDrag.station1.idOnServer);
            updateData.Add(railWayForDrag.station2.idOnServer);
            updateData.Add(typeTrain);
            DataServerCS.setTrain(updateData);
            MenuPanel.Instance.updateTrainCount();
        }
        else if (railWayForDrag != null && railWayForDrop == null) {
            Train _train = railWayForDrag.GetTrain();
            if (_train != null)
            {
                _train.OnFinishDrag();
            }
        }
        else {
        	// Nothing was dragged from a railway and no target was found, so the drag counts as
        	// cancelled.
        	TaskSignalReceiver.OnTrainDragCanceled();
        }	
		// Clears both targets and the shared selection so the next drag starts empty, then hides
		// the icon.
		railWayForDrop = null;
        railWayForDrag = null;
		RailWay.SelectedForDrop = null;
		setNullRailWayForDrop();
		gameObject.active = false;
    }
}
