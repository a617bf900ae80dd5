// The game's dialog type ids (DialogBase.typeDialog) for the dialogs whose id no other code holds; the others use
// the number their twin of the other version sets.
public class DialogTypes
{
	public const int SOCIAL = 401;
	public const int VISIT_REWARD = 402;
	public const int DT_IMPROVE_DIALOG = 403;
	public const int Help = 404;
	public const int EXTRAS = 405;
	public const int DAILY_CONGRATULATING = 406;
	public const int BRIDGE_BUILDING = 407;
	public const int SKILL_AND_RECEPTS = 408;
	public const int NEW_CONGRATULATIONS = 409;
	public const int STARTER_KIT_WINDOW = 410;
	public const int STORE_PROPERTY = 411;
	public const int INVENTORY_INFO_PANEL = 412;
	public const int NEW_STATION_CONNECT = 413;
	public const int OPEN_RAIL = 414;
}
