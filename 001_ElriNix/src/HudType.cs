// The game's click priorities of map objects that no other code holds (MouseHandler.SetClickedObject): a train wins
// over the station it stands at (5) and loses to the refuel, whip and cake icons on it (15).
public enum HudType
{
	Train = 10
}
