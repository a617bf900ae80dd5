/*
 * Names seven distinct integer arrow action codes, 0 through 6, with ARROW_NONE as 6.
 */
using UnityEngine;

public class ArrowActionType {
	public ArrowActionType() {
	}
	
	public const int ARROW_ON_SLOT = 0;
	
	public const int ARROW_ON_TOOLBAR = 1;
	
	public const int ARROW_STATION = 2;
	
	public const int ARROW_RAILWAY = 3;
	
	public const int ARROW_DIALOG = 4;
	
	public const int ARROW_ON_DECORATION_SLOT = 5;

	public const int ARROW_NONE = 6;
}
