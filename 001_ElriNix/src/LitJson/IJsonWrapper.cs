/*
 * Declares JsonType, the kinds of value a JSON node can hold, with None at 0. It also declares
 * IJsonWrapper, a node contract that is both a list and an ordered dictionary. IJsonWrapper has
 * typed Is, Get and Set members and writes JSON to a string or a JsonWriter.
 */
using System.Collections;
using System.Collections.Specialized;

namespace LitJson
{
	public enum JsonType
	{
		None,
		Object,
		Array,
		String,
		Int,
		Long,
		Double,
		Boolean
	}

	public interface IJsonWrapper : IList, IOrderedDictionary
	{
		bool IsArray   { get; }
		bool IsBoolean { get; }
		bool IsDouble  { get; }
		bool IsInt     { get; }
		bool IsLong    { get; }
		bool IsObject  { get; }
		bool IsString  { get; }

		bool     GetBoolean ();
		double   GetDouble ();
		int      GetInt ();
		JsonType GetJsonType ();
		long     GetLong ();
		string   GetString ();

		void SetBoolean  (bool val);
		void SetDouble   (double val);
		void SetInt      (int val);
		void SetJsonType (JsonType type);
		void SetLong     (long val);
		void SetString   (string val);

		string ToJson ();
		void   ToJson (JsonWriter writer);
	}
}
