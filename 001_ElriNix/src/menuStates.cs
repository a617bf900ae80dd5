/*
 * Six menu states, from Friends at 0 through GoHome at 5.
 */
using UnityEngine;
public enum menuStates {
	Friends,
	Rails,
	Trains,
	Decorations,
	Closed,
	GoHome
}
