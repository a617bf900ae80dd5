/// <summary>
/// Integer codes that label kinds of social posts, each constant a distinct value;
/// VkontakteFacade.PostCustomMessage passes an int post type to Java.
/// </summary>
public class SocialPostTypes
{
	public const int LEVEL_UP = 0;
    public const int NEW_STATION_CONNECTED = 1;
    public const int NEW_CITY = 2;
    public const int NEW_COLLECTION = 3;
    public const int NEW_ACHIEVEMENT = 4;
    public const int WISH_LIST = 5;
    public const int BONUS_CODE = 6;
    public const int TUTORIAL_ENDED = 7;
    public const int NEW_STATION_OPENED = 8;
    public const int BONUS_CODE_TO_FRIEND = 10;
    public const int BUY_STARTER_KIT = 11;
}
