/// <summary>
/// Pairs a city station with a fabric station, left null on construction, and a ResourseInfo built
/// on a new empty Hashtable.
/// </summary>
public struct CityResource
{
    public Station City, Fabric;
    public ResourseInfo inf;
    public CityResource(Station s)
    {
        City = s;
        Fabric = null;
        inf = new ResourseInfo(new System.Collections.Hashtable());
    }
}
