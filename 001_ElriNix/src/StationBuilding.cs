/// <summary>
/// Records which build type applies to a station ID; SetParams overwrites both fields as the
/// constructor does, and as this is a struct, calling it on a copy leaves the original unchanged.
/// </summary>
public struct StationBuilding
{
    public int stationID;
    public Station.BuildType buildType;

    public StationBuilding(int _stationID, Station.BuildType _buildType)
    {
        this.stationID = _stationID;
        this.buildType = _buildType;
    }
    public void SetParams(int _stationID, Station.BuildType _buildType)
    {
        this.stationID = _stationID;
        this.buildType = _buildType;
    }
}
