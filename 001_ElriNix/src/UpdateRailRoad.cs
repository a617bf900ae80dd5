/*
 * Calls updateBuildVisibility on each direct child of RailView that has a RailWay component and
 * skips the other children.
 */
using UnityEngine;

public class UpdateRailRoad : MonoBehaviour 
{
	public static void updateVisibleAllRailRoad()
	{
        GameObject railView = GameObject.Find("RailView");
        
        foreach (Transform child in railView.transform)
        {
            RailWay rail = child.GetComponent<RailWay>();
            if (rail != null)
            {
                rail.updateBuildVisibility();
            }
        }
	}
}
