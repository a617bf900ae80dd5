/*
 * Unity component that keeps the railway name passed to LoadComplete.
 */
using UnityEngine;

public class FallenTreeScript : MonoBehaviour {

	private string railwayName;
	
	public void LoadComplete(string _railwayName)
	{
		this.railwayName = _railwayName;
	}
}
