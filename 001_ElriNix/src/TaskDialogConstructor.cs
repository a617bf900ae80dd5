/*
 * Computes GUI rectangles for the get-it-done buttons on task dialog panels of three sizes, plus a
 * helper that centres a texture in a panel. A zero-size rect means no button should be drawn. The
 * medium and small variants consult NoStateButtonAtStateIndex first, while the big variant checks
 * overall completion itself.
 */
using UnityEngine;

public class TaskDialogConstructor : MonoBehaviour {

    public TaskDialogConstructor()
    {

    }

	/// <summary>
	/// For ordinary quests with ordered steps, there is no button once the step is passed, or when
	/// the task is done at this step, or when progress is -1. Free-step tasks hide it when that
	/// step's value is -1. For sale-spring quests, states 0 and 1 follow their decoration and every
	/// other state has no button.
	/// </summary>
	public static bool NoStateButtonAtStateIndex(int stateIndex, Task currentTask) {
		if (!Core.IsSaleSpring(currentTask.quest)) {

			if (!currentTask.isFreeSteps) {
				return (currentTask.LocalStep > stateIndex) || ( (currentTask.currentValToComplete >= currentTask.valToComplete) && (currentTask.LocalStep == stateIndex) ) || currentTask.currentValToComplete == -1;
			} else {
				return currentTask.localCurrentVals[stateIndex] == -1;
			}
		} else {
			if (stateIndex == 0) {
				return GameInfo.IsDecorationBoughtOrPlaced(currentTask.decorId);
			} else if (stateIndex == 1) {
				return GameInfo.IsDecorationBoughtOrPlaced(currentTask.decorId_2);
			}

			return true;
		}
	}

	/// <summary>
	/// The shared zero-size rect; callers receive copies, so this one is never changed.
	/// </summary>
	private static Rect NullRect = new Rect(0,0,0,0);

	public static Rect SetBigGetItDoneRect(int stateIndex, Rect rect, Task currentTask) {
        float _panelOffset = 4f;
		float xCoord = 2f;
		float length = 0;
		if ((currentTask.currentValToComplete >= currentTask.valToComplete) || (currentTask.currentValToComplete == -1))
			return new Rect(NullRect);
		if (currentTask.DailyId != "catchBirds" || !QuestCreator.birdsIntroduced) {
			if (currentTask.localValsToComplete[stateIndex] == 1) {
				length = 22;
			}
			// The x offset always works out to rect.x + 1. A state needing just one unit lifts the
			// button 22 pixels.
			return new Rect(rect.x+xCoord - (xCoord - 1), rect.y+50 + _panelOffset - length, rect.width * 1.0f, rect.height*0.4f);
		} else
	{
			return new Rect(NullRect);
	}
	}


	public static Rect SetMediumGetItDoneRect(int stateIndex, Rect rect, Task currentTask) {
		if (NoStateButtonAtStateIndex(stateIndex, currentTask)) {
			return new Rect(NullRect);
		}
		
		float length = 0;

		if (currentTask.localValsToComplete[stateIndex] == 1) {
			length = 22;
		}
		
		// The offsets sum to rect.y + 55, minus 22 for a single-unit state.
		return new Rect(rect.x+2, rect.y+73 - 8 - 10 - length, rect.width * 1.0f, rect.height*0.4f);
	}

	public static Rect SetSmallGetItDoneRect(int stateIndex, Rect rect, Task currentTask) {

		if (NoStateButtonAtStateIndex(stateIndex, currentTask)) {
			return new Rect(NullRect);
		}
		
		float length = 0;

		if (currentTask.localValsToComplete[stateIndex] == 1) {
			length = 19;
		}

		return new Rect(rect.x+2, rect.y+50 - length, rect.width * 1.0f, rect.height*0.4f);
	}

    /// <summary>
    /// Centres the texture within the panel width scaled by _widthCoef. For example, width 200 with
    /// coef 0.5 and texture width 40 gives x = panel x + 30.
    /// </summary>
    public static Rect PlaceTextureInRect(Rect _panelRect, float _textureWidth, float _textureHeight, float _widthCoef)
    {
        float panelWidth = _panelRect.width * _widthCoef;

        Rect newRect = new Rect(
            _panelRect.x + 0.5f * (panelWidth - _textureWidth),
            _panelRect.y + 0.5f * (_panelRect.height - _textureHeight),
            _textureWidth,
            _textureHeight
        );

        return newRect;
    }
}
