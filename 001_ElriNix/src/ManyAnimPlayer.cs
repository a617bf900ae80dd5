/*
 * Draws queued PlayFlashAnimation objects in OnGUI; setObgectToPlay expects element 0 to be the
 * animation and element 1 its key.
 */
using System;
using System.Collections;
using UnityEngine;

public class ManyAnimPlayer : MonoBehaviour
{
	private Hashtable queue = new Hashtable();
	private ArrayList _keys = new ArrayList();
	
	void Start () {
		_keys.Sort();
		useGUILayout = false;
	}
	
	void OnGUI() {
		for(int i =0; i < _keys.Count; i++) {
			((PlayFlashAnimation)queue[_keys[i]]).draw();	
		}
	}
	
	public void setObgectToPlay(ArrayList param) {
		_keys.Add(param[1]);
		queue.Add(param[1], param[0]);
	}
	
}
