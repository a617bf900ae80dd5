/// <summary>
/// Two firework kinds: smallWhite has value 0 and bigBang has value 1.
/// </summary>
public enum FireWorkType
{
	smallWhite,
	bigBang
}
