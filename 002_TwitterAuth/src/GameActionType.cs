/*
 * Names twenty-nine distinct integer action codes covering 0 through 28 with no gaps.
 */
using UnityEngine;

public class GameActionType {
	/// <summary>
	/// The class has no instance state; the constants are read through the class name.
	/// </summary>
	public GameActionType() {
	}
	
	/// <summary>
	/// Declaration order does not follow the values. OPEN_STATION and OPEN_CITY are 0 and 1, and
	/// FRIENDS_PANEL (7) comes before GO_TO_NEXT_TERRITORY (6), so the number, not the position,
	/// identifies an action.
	/// </summary>
	public const int GO_TO_RAILWAY = 2;
	
	public const int GO_TO_TRAIN = 3;
	
	public const int TRAIN_PANEL = 4;
	
	public const int RAILS_PANEL = 5;

	public const int FRIENDS_PANEL = 7;
	
	public const int GO_TO_NEXT_TERRITORY = 6;
	
	public const int OPEN_STATION = 0;

	public const int OPEN_CITY = 1;

	public const int OPEN_DIALOG = 8;
	
	public const int MOVE_TO_STATION = 9;
	
	public const int DECORATION_PANEL = 10;
	
	public const int FIND_RES = 11;

	public const int FIND_RES_TO_UNLOCK = 12;

	public const int FIND_RES_TO_LAUNCH = 13;

	public const int MOVE_TO_STATION_UPGRADE = 14;

	public const int GO_TO_NEW_RAILWAY = 15;

	public const int GO_TO_AIRHSIP = 16;
	public const int SPAWN_BIRD = 17;

	public const int RAILS_UNLOCK = 18;

	public const int TRAINS_UNLOCK = 19;

	public const int DECORATION_INDEX = 20;

	public const int GO_TO_BOOST = 21;

	public const int GO_TO_OBSTACLE = 22;

	public const int GO_TO_TRANSPORTATION = 23;

	public const int GO_TO_VECTOR = 24;

	public const int FIND_RES_CUSTOM = 25;

	public const int BUY_SHERIF_STARS = 26;

	public const int GO_TO_GROUNDHOG = 27;

	public const int GO_TO_BIRD = 28;
}
