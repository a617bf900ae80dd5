/*
 * Records one pointer-arrow instruction as a numeric type plus its arguments, and replays it later
 * by calling the matching static ArrowController method. The constructor reads arguments only for
 * types 0, 1, 2, 3 and 5, and ProcessAction dispatches on the same type. Types 4 and 6 need no
 * arguments.
 */
using UnityEngine;

public class ArrowAction
{
    private int type;
    private int stationId = -1;
    private string railWay = string.Empty;
    private int slot = -1;
    private string text_1 = string.Empty;
    private string text_2 = string.Empty;
    private string decorSlotName = string.Empty;

    /// <summary>
    /// Arguments are cast by position, so a value of the wrong type throws InvalidCastException.
    /// Types 0, 1, 2, 3 and 5 with an empty list throw IndexOutOfRangeException. Any other type
    /// value keeps the field defaults.
    /// </summary>
    public ArrowAction(int _type, params object[] _list)
    {
        type = _type;
        if (type == 2)
        {
            stationId = (int)_list[0];
            return;
        }
        if (type == 3)
        {
            railWay = (string)_list[0];
            return;
        }
        if (type == 5)
        {
            decorSlotName = (string)_list[0];
            return;
        }
        if ((type == 0 || type == 1))
        {
            slot = (int)_list[0];
            // The texts are optional. For example, new ArrowAction(1, 3) gives slot 3 with two
            // empty texts, and ProcessAction then shows a toolbar arrow with the offset on.
            if (_list.Length > 1)
            {
                text_1 = (string)_list[1];
            }
            if (_list.Length > 2)
            {
                text_2 = (string)_list[2];
            }
        }
    }

    /// <summary>
    /// Type 4 always passes true to ShowArrowOnOk. A type outside 0 to 6 does nothing.
    /// </summary>
    public void ProcessAction()
    {
        if (type == 2)
        {
            ArrowController.MoveArrowOnStation(stationId);
            return;
        }
        if (type == 3)
        {
            ArrowController.MoveArrowOnRail(railWay);
            return;
        }
        if (type == 4)
        {
            ArrowController.ShowArrowOnOk(true);
            return;
        }
        if (type == 0)
        {
            ArrowController.ShowArrowOnSlot(slot, text_1, text_2);
            return;
        }
        if (type == 1)
        {
            ArrowController.ShowTaskArrowOnToolbarWithOffset(slot, text_1, text_2, true);
            return;
        }
        if (type == 6)
        {
            ArrowController.HideArrows();
            return;
        }
        if (type == 5)
        {
            ArrowController.MoveArrowOnDecorationSlot(decorSlotName);
        }
    }
}
