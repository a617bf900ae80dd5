/*
 * Counts down a troll blocking a railway and clears it when the time runs out. LoadComplete or
 * SetStartTime sets the start time and the state. State 2, 1 or 0 chooses the gold, silver or
 * waiting duration and the matching bonus flags. A nonzero state removes the obstacle icon and
 * shows a timer text. Once LoadComplete has set loaded, Update refreshes the timer; on expiry it
 * drops the troll quest and resets the stored time and state through DataServerCS and the
 * railway's obstacle.
 */
using UnityEngine;

public class TrollScript : MonoBehaviour {
	public const float titleZOrder = -0.5f;
    
    
    private string railwayName;
    private int startTime = 0;
    private int trollTime;
    public bool silverBonus = false;
    public bool goldBonus = false;
    private int trollState = 0;
    private bool loaded = false;
    private GameObject textTreasurerTimer;

    public void LoadComplete(string _railwayName, int _startTime, int _trollState){
        railwayName = _railwayName;
        startTime = _startTime;
        trollState = _trollState;
        // Any state other than 0, 1 or 2 leaves trollTime and both bonus flags unchanged.
        if (trollState == 2) {
            trollTime = (int)Core.getConstant("TrollTimeGold");
            silverBonus = false;
            goldBonus = true;
        }
        if (trollState == 1) {
            trollTime = (int)Core.getConstant("TrollTime");
            silverBonus = true;
            goldBonus = false;
        }
        if (trollState == 0) {
            trollTime = (int)Core.getConstant("TrollTimeWait");
            silverBonus = false;
            goldBonus = false;
        }
        // State 0 keeps the obstacle icon and creates no timer; SetStartTime, unlike this, always
        // removes the icon.
        if (trollState != 0) {
            Obstacle oS = this.gameObject.GetComponent<Obstacle>();
            oS.DestroyObstacleIcon();
            SetTimer();
        }
        loaded = true;
    }
    public void SetStartTime(int _startTime, int _trollState) {
        startTime = _startTime;
        trollState = _trollState;
        if (trollState == 2) {
            trollTime = (int)Core.getConstant("TrollTimeGold"); ;
            silverBonus = false;
            goldBonus = true;
        }
        if (trollState == 1) {
            trollTime = (int)Core.getConstant("TrollTime"); ;
            silverBonus = true;
            goldBonus = false;
        }
        if (trollState == 0) {
            trollTime = (int)Core.getConstant("TrollTimeWait");
            silverBonus = false;
            goldBonus = false;
        }
        Obstacle oS = this.gameObject.GetComponent<Obstacle>();
        oS.DestroyObstacleIcon();
        SetTimer();
        
    }
    private void SetTimer() {
        if (trollState != 0) {
            // Created once and parented to the troll, so later calls reuse it; state 0 destroys
            // it.
            if (textTreasurerTimer == null) {
                textTreasurerTimer = (GameObject)Instantiate(HelpPointers.Instance.nullTextObj, (this.transform.position), new Quaternion(0f, 90, -90, 0f));
				textTreasurerTimer.transform.parent = transform;
                textTreasurerTimer.transform.localPosition = new Vector3(0.68f, 0.75f, 0f);
                textTreasurerTimer.GetComponent<SceneText>().SetTextAnchor(TextAnchor.MiddleLeft);
                textTreasurerTimer.renderer.material.color = DialogBase.highlightColor;
            }
        }
        else if (textTreasurerTimer != null) {
            Destroy(textTreasurerTimer);
            textTreasurerTimer = null;
        }
    }

    public void Update() {
        if (loaded) {
            // Durations are in minutes and Core.getTime in milliseconds: trollTime 5, startTime
            // 1000 and a clock of 1,200,000 give 300 - (1200 - 1000) = 100 seconds left.
            int _remainTime = trollTime * 60 - ((int)(Core.getTime() / 1000d) - startTime);
            if (_remainTime <= 0) {
				Task _taskById = QuestCreator.GetTaskById("trollQuest");
				if (_taskById != null)
				{
					TaskController.currentTasks.Remove(_taskById.quest);
                    MenuPanel.Instance.StartCoroutine(TaskBtnHandler.RemoveTask(_taskById));
                    TaskController.SaveCurrentTasks();
				}
                this.startTime = 0;
                // The railway is found by its object name. After the reset is sent to the server,
                // its obstacle's TrollScript is set back to state 0 with start time 0.
                GameObject _railWayObject = GameObject.Find(railwayName);
                RailWay railObj = _railWayObject.GetComponent<RailWay>();
                GameObject obstacleObj = railObj.obstacle;
                Obstacle oS = obstacleObj.GetComponent<Obstacle>();
                DataServerCS.ChangeTrollStartTime(oS.getObstData(), this.startTime, 0);
                TrollScript trollScript = obstacleObj.GetComponent<TrollScript>();
                trollScript.SetStartTime(this.startTime, 0);
                oS.RemoveChanges(railwayName, false);
            }
            else {
                if (textTreasurerTimer != null)
                    textTreasurerTimer.GetComponent<SceneText>().ResetText(Functions.TimeToShortString(_remainTime));
            }
        }
    }
}
