/// <summary>
/// Sound identifiers: onOver and noSound have negative values, and the rest count up from onRails
/// at 0 to onSanta at 24.
/// </summary>
public enum SoundType{
	onOver = -2,
	noSound = -1,
    onRails = 0,
    onResource,
    onLevel,
    onStation,
    onUpgrade,
    onClick,
    onTreasure,
    onPress,
    onSteam,
    onTrains,
    onBird1,
    onBird2,
    onBird3,
    onMoney,
    onBuild,
    onFail,
    onFireworks,
    onQuest,
    onCharge,
    onNewQuest,
    onClown,
    onWitch,
    onWind,
    onTakeoff,
    onSanta
}
