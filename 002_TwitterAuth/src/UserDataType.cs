/// <summary>
/// Eight kinds of user data pieces, numbered zero through seven.
/// </summary>
public enum UserDataType {
	userDataPeace,
	stationsDataPeace,
	railsDataPeace,
	trainsDataPeace,
	collectionsDataPeace,
	taskDataPeace,
	bridgeDataPeace,
    anotherDataPeace
}
