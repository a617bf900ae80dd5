/*
 * Static entry points for pointer arrows. World arrows go to HelpPointers, toolbar and slot arrows
 * go to MenuPanel, and dialog arrows go to the top dialog from DialogController. The methods also
 * drive the help button's pointer animation. The only instance work is Start, which caches the
 * "HelpTaskBtn" object that the animation methods depend on. Most Show and Move methods call
 * HideArrows first so a single task arrow stays visible. The clone placements, the rail-button
 * arrows, the follow methods and several fixed menu arrows add to what is already shown.
 */
using UnityEngine;

public class ArrowController : MonoBehaviour
{
    public static bool IsShowCollectionArrow;

    /// <summary>
    /// Assigned only in Start. Until a scene instance has started it stays null, and
    /// StartAnimation, RunAnimation and PauseAnimation would throw NullReferenceException.
    /// </summary>
    public static GameObject helpBtn = null;

    private void Start()
    {
        helpBtn = GameObject.Find("HelpTaskBtn");
    }

    public static void StartAnimation()
    {
        HelpPointerBehaviour helpPointerBehaviour = helpBtn.GetComponent<HelpPointerBehaviour>();
        // SendMessage goes to every script on the button's GameObject. DontRequireReceiver means
        // no error is raised when none of them defines Activate. Run and Pause below work the same
        // way.
        helpPointerBehaviour.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public static void RunAnimation()
    {
        HelpPointerBehaviour helpPointerBehaviour = helpBtn.GetComponent<HelpPointerBehaviour>();
        helpPointerBehaviour.SendMessage("Run", SendMessageOptions.DontRequireReceiver);
    }

    public static void PauseAnimation()
    {
        HelpPointerBehaviour helpPointerBehaviour = helpBtn.GetComponent<HelpPointerBehaviour>();
        helpPointerBehaviour.SendMessage("Pause", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// While TaskController.ControllerState is 3 this returns early, so every arrow stays up and
    /// each Show or Move call that hides first simply adds its arrow. Otherwise it clears the
    /// rail-button arrows, the rail arrow, the rail-icon help and the menu panel task arrow.
    /// </summary>
    public static void HideArrows()
    {
        if (TaskController.ControllerState == 3)
        {
            return;
        }
        ArrowController.HideArrowsOnRailButtons();
        ArrowController.HideRailArrow();
        ArrowController.HideArrowOnRailIcon();
        ArrowController.HideArrowOnPanel();
    }

    public static void SetArrowOnQuests(bool state)
    {
        TaskBtnHandler.Instance.ShowNotification(state);
    }

    public static void HideArrowOnPanel()
    {
        MenuPanel.Instance.HideTaskArrow();
    }

    public static void HideArrowsOnRailButtons()
    {
        HelpPointers.Instance.HideArrowsOnRailButtons();
    }

    public static void ShowArrowOnRailButtons(string railName)
    {
        HelpPointers.Instance.ShowHelpOnRailsUpgrade(railName);
    }

    public static void SetArrowFollowTrain(GameObject train)
    {
        HelpPointers.Instance.SetArrowFollowTrain(train);
    }

    public static void StopArrowFollowTrain()
    {
        HelpPointers.Instance.StopArrowFollowTrain();
    }

    public static void SetArrowFollowBird(GameObject bird)
    {
        HelpPointers.Instance.SetArrowFollowBird(bird);
    }

    public static void StopArrowFollowBird()
    {
        HelpPointers.Instance.StopArrowFollowBird();
    }

    public static void MoveArrowOnDecorationSlot(string decorSlotName)
    {
        HideArrows();
        HelpPointers.Instance.MoveArrowOnDecorationSlot(decorSlotName);
    }

    public static void MoveArrowOnRail(string railName)
    {
        HideArrows();
        HelpPointers.Instance.MoveArrowOnRail(railName);
    }

    public static void MoveArrowOnStation(int idOnServer)
    {
        HideArrows();
        HelpPointers.Instance.MoveArrowOnStation(idOnServer);
    }

    /// <summary>
    /// Places nine arrow clones with ids 0 to 8 at fixed scene positions, all at scale 0.7. No hide
    /// happens first, so earlier arrows remain.
    /// </summary>
    public static void MoveArrowOnBotStations()
    {
        ArrowController.MoveArrowCloneOn(new Vector3(3.2f, 2f, -7.1f), new Vector3(0.7f, 0.7f, 0.7f), 0);
        ArrowController.MoveArrowCloneOn(new Vector3(-0.8f, 2.1f, -7.3f), new Vector3(0.7f, 0.7f, 0.7f), 1);
        ArrowController.MoveArrowCloneOn(new Vector3(2.5f, 2.1f, -4.9f), new Vector3(0.7f, 0.7f, 0.7f), 2);
        ArrowController.MoveArrowCloneOn(new Vector3(-3.3f, 2.1f, -5.1f), new Vector3(0.7f, 0.7f, 0.7f), 3);
        ArrowController.MoveArrowCloneOn(new Vector3(3.3f, 2f, -2.2f), new Vector3(0.7f, 0.7f, 0.7f), 4);
        ArrowController.MoveArrowCloneOn(new Vector3(-2.8f, 2.2f, -1.8f), new Vector3(0.7f, 0.7f, 0.7f), 5);
        ArrowController.MoveArrowCloneOn(new Vector3(-6.2f, 2f, -7.4f), new Vector3(0.7f, 0.7f, 0.7f), 6);
        ArrowController.MoveArrowCloneOn(new Vector3(-7.2f, 2.4f, -4.8f), new Vector3(0.7f, 0.7f, 0.7f), 7);
        ArrowController.MoveArrowCloneOn(new Vector3(-6.9f, 2f, -1.5f), new Vector3(0.7f, 0.7f, 0.7f), 8);
    }

    public static void MoveArrowOn(Vector3 objPos, Vector3 locScale, string text)
    {
        HideArrows();
        HelpPointers.Instance.MoveArrowOn(objPos, locScale, text);
    }

    /// <summary>
    /// Unlike MoveArrowOn, this does not hide existing arrows, so several clones with different ids
    /// can be shown together.
    /// </summary>
    public static void MoveArrowCloneOn(Vector3 objPos, Vector3 locScale, int id)
    {
        HelpPointers.Instance.MoveArrowCloneOn(objPos, locScale, id);
    }

    public static void MoveArrowOnObject(string objName, string text, Vector3 arrowScale, Vector3 textScale)
    {
        HideArrows();
        HelpPointers.Instance.MoveArrowOnObject(objName, text, arrowScale, textScale);
    }

    public static void HideRailArrow()
    {
        HelpPointers.Instance.HideRailArrow();
    }

    public static void ShowArrowOnRailIcon(string railName)
    {
        HideArrows();
        HelpPointers.Instance.ShowHelpOnRailsIcon(railName);
    }

    public static void HideArrowOnRailIcon()
    {
        HelpPointers.Instance.HideHelpOnRailsIcon();
    }

    /// <summary>
    /// Shows localized texts on menu slot 0 without hiding other arrows first. ShowArrowOnTrains
    /// does the same on slot 1.
    /// </summary>
    public static void ShowArrowOnRailsPanel()
    {
        MenuPanel.Instance.ShowTaskArrowOnSlot(0, Initializer.Localize("tutor_arrow_text1_1"), Initializer.Localize("tutor_arrow_text1_2"));
    }

    public static void ShowArrowOnSlot(int slot, string text_1, string text_2)
    {
        HideArrows();
        MenuPanel.Instance.ShowTaskArrowOnSlot(slot, text_1, text_2);
    }

    public static void ShowArrowOnToolbar(int toolbar, string text_1, string text_2)
    {
        HideArrows();
        MenuPanel.Instance.ShowTaskArrowOnToolbar(toolbar, text_1, text_2);
    }

    public static void ShowTaskArrowOnToolbarWithOffset(int toolbar, string text_1, string text_2, bool doOffset)
    {
        HideArrows();
        MenuPanel.Instance.ShowTaskArrowOnToolbarWithOffset(toolbar, text_1, text_2, doOffset);
    }

    public static void ShowArrowOnTrains()
    {
        MenuPanel.Instance.ShowTaskArrowOnSlot(1, Initializer.Localize("tutor_arrow_text4_1"), Initializer.Localize("tutor_arrow_text4_2"));
    }

    public static void ShowArrowOnFirstTrain(string text_1, string text_2)
    {
        MenuPanel.Instance.ShowTaskArrowOnToolbar(0, text_1, text_2);
    }

    public static void ShowArrowOnFirstRail()
    {
        MenuPanel.Instance.ShowTaskArrowOnToolbar(0, Initializer.Localize("selectRailType"), string.Empty);
    }

    /// <summary>
    /// The parameterless overload always passes false to HelpPointers.
    /// </summary>
    public static void SetVisibilityTextureArrow()
    {
        ArrowController.SetVisibilityTextureArrow(false);
    }

    public static void SetVisibilityTextureArrow(bool active)
    {
        HelpPointers.Instance.SetVisibilityTextureArrow(active);
    }

    /// <summary>
    /// The top dialog's result is tested before use, so with no dialog open only the hide takes
    /// effect. ShowArrowOnOk follows the same pattern for the OK button.
    /// </summary>
    public static void ShowArrowOnRes(bool isActive)
    {
        HideArrows();
        if (DialogController.TopDialog())
        {
            DialogController.TopDialog().SetCustomArrow(isActive);
        }
    }

    public static void ShowArrowOnOk(bool isActive)
    {
        HideArrows();
        if (DialogController.TopDialog())
        {
            DialogController.TopDialog().SetArrowOnOk(isActive);
        }
    }
}
