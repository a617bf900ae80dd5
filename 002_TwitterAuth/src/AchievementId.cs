/// <summary>
/// Holds twenty achievement identifiers as string constants and builds platform achievement names
/// from them. Callers get the string values, not the constant names, and several differ from their
/// names, such as GOLD_COLLECTOR being "scrooge".
/// </summary>
public class AchievementId {
	public AchievementId() {
	}

	public const string MILLIONARE = "millionaire";

	public const string GOLD_COLLECTOR = "scrooge";

	public const string BIRD_CATCHER = "birdcatcher";

	public const string TYCOON = "tycoon";

	public const string CITY_LEVEL_UP = "citylevelup";

	public const string FABRIC_LEVEL_UP = "fabriclevelup";

	public const string PHOTO_MAKER = "photomaker";

	public const string TUNNEL_BUILDER = "tunnelbuilder";

	public const string BRIDGE_BUILDER = "bridgebuilder";

	public const string FRIEND_INVITER = "friendinvite";

	public const string SHERIF = "sherif";

	public const string ARCHITECT_GOLD = "architect";

	public const string CHIEF = "chief";

	public const string MODERNIZER = "modernizer";

	public const string ROAD_BUILDER = "roadbuilder";

	public const string TREASURE_HUNTER = "treasurehunter";

	public const string COLLECTIONER = "collector";

	public const string GENEROUS_FRIEND = "generousfriend";

	public const string SKY_VANQUISHER = "skylord";

	public const string SKY_TYCOON = "aviator";

	/// <summary>
	/// The tier is lower-cased and the name is used as given, so ("tycoon", "Gold") returns
	/// "goldtycoon". A null tier throws, since ToLower is called on it.
	/// </summary>
	public static string GetIOSAchievementName(string achName,string achType)
	{
		return achType.ToLower() + achName;
	}
}
