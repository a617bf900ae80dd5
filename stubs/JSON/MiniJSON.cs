// Stands in for MiniJSON: jsonDecode reads JSON into the same Hashtable/ArrayList/double/string/bool/null values as JSON.JsonDecode.
public class MiniJSON
{
	public static object jsonDecode(string json)
	{
		return JSON.JsonDecode(json);
	}
}
