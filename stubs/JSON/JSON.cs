// Stands in for the JSON helper class: JsonDecode gives Hashtable, ArrayList, double, string, bool or null; parsing hands on to System.Text.Json.
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using System.Text.Json;

public class JSON
{
	static readonly JsonDocumentOptions options = new JsonDocumentOptions { AllowTrailingCommas = true };

	// Returns null when the text is empty or not valid JSON.
	public static object JsonDecode(string json)
	{
		if (string.IsNullOrEmpty(json))
			return null;
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(json, options))
				return ToObject(doc.RootElement);
		}
		catch (JsonException)
		{
			return null;
		}
	}

	static object ToObject(JsonElement e)
	{
		switch (e.ValueKind)
		{
		case JsonValueKind.Object:
			Hashtable table = new Hashtable();
			foreach (JsonProperty p in e.EnumerateObject())
				table[p.Name] = ToObject(p.Value);
			return table;
		case JsonValueKind.Array:
			ArrayList list = new ArrayList();
			foreach (JsonElement item in e.EnumerateArray())
				list.Add(ToObject(item));
			return list;
		case JsonValueKind.String: return e.GetString();
		case JsonValueKind.Number: return e.GetDouble();
		case JsonValueKind.True: return true;
		case JsonValueKind.False: return false;
		default: return null;
		}
	}

	public static string JsonEncode(object json)
	{
		StringBuilder sb = new StringBuilder();
		Write(sb, json);
		return sb.ToString();
	}

	static void Write(StringBuilder sb, object value)
	{
		if (value == null)
			sb.Append("null");
		else if (value is string || value is char)
			WriteString(sb, value.ToString());
		else if (value is bool)
			sb.Append((bool)value ? "true" : "false");
		else if (value is IDictionary)
		{
			sb.Append('{');
			bool first = true;
			foreach (DictionaryEntry entry in (IDictionary)value)
			{
				if (!first) sb.Append(',');
				first = false;
				WriteString(sb, entry.Key.ToString());
				sb.Append(':');
				Write(sb, entry.Value);
			}
			sb.Append('}');
		}
		else if (value is IList)
		{
			sb.Append('[');
			IList list = (IList)value;
			for (int i = 0; i < list.Count; i++)
			{
				if (i > 0) sb.Append(',');
				Write(sb, list[i]);
			}
			sb.Append(']');
		}
		else if (value is Enum)
			sb.Append(Convert.ToInt64(value));
		else if (Type.GetTypeCode(value.GetType()) >= TypeCode.SByte && Type.GetTypeCode(value.GetType()) <= TypeCode.Decimal)
			sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
		else
			WriteString(sb, value.ToString());
	}

	static void WriteString(StringBuilder sb, string s)
	{
		sb.Append('"');
		foreach (char c in s)
		{
			switch (c)
			{
			case '"': sb.Append("\\\""); break;
			case '\\': sb.Append("\\\\"); break;
			case '\b': sb.Append("\\b"); break;
			case '\f': sb.Append("\\f"); break;
			case '\n': sb.Append("\\n"); break;
			case '\r': sb.Append("\\r"); break;
			case '\t': sb.Append("\\t"); break;
			default:
				if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
				else sb.Append(c);
				break;
			}
		}
		sb.Append('"');
	}
}
