/*
 * Converts JSON text to and from plain dictionaries, lists and scalars by recursion. Deserialize
 * parses with JsonDocument and lets ToObject map each element in turn. Serialize walks the object
 * graph with Write into a UTF-8 stream and decodes the bytes back to a string. Neither keeps any
 * state between calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

/// <summary>
/// JSON text to and from plain objects, through System.Text.Json: objects are
/// Dictionary&lt;string, object&gt;, arrays List&lt;object&gt;, true/false bool, whole numbers long
/// and other numbers double.
/// </summary>
public static class SpJson
{
	/// <summary>
	/// Returns null when the text is not valid JSON.
	/// </summary>
	public static object Deserialize(string json)
	{
		// A null text gives null without parsing, just as invalid text does.
		if (json == null) return null;
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(json))
			{
				return ToObject(doc.RootElement);
			}
		}
		catch (JsonException)
		{
			return null;
		}
	}

	public static string Serialize(object obj)
	{
		using (MemoryStream stream = new MemoryStream())
		{
			using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
			{
				Write(writer, obj);
			}
			return Encoding.UTF8.GetString(stream.ToArray());
		}
	}

	private static object ToObject(JsonElement e)
	{
		switch (e.ValueKind)
		{
			case JsonValueKind.Object:
				Dictionary<string, object> dict = new Dictionary<string, object>();
				foreach (JsonProperty p in e.EnumerateObject()) dict[p.Name] = ToObject(p.Value);
				return dict;
			case JsonValueKind.Array:
				List<object> list = new List<object>();
				foreach (JsonElement item in e.EnumerateArray()) list.Add(ToObject(item));
				return list;
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			case JsonValueKind.Number:
				long whole;
				// Integers that fit a long stay long, so 42 gives 42L; 2.5, or an integer beyond
				// the long range, gives a double.
				if (e.TryGetInt64(out whole)) return whole;
				return e.GetDouble();
			default: return null;
		}
	}

	private static void Write(Utf8JsonWriter writer, object value)
	{
		// The order of tests matters: strings and enums are IConvertible too, so they are caught
		// before the numeric fallback, where other IConvertible values such as int go through
		// Convert.ToInt64. Dictionary keys are written with ToString.
		if (value == null) writer.WriteNullValue();
		else if (value is string) writer.WriteStringValue((string)value);
		else if (value is bool) writer.WriteBooleanValue((bool)value);
		else if (value is IDictionary)
		{
			writer.WriteStartObject();
			foreach (DictionaryEntry entry in (IDictionary)value)
			{
				writer.WritePropertyName(entry.Key.ToString());
				Write(writer, entry.Value);
			}
			writer.WriteEndObject();
		}
		else if (value is IList)
		{
			writer.WriteStartArray();
			foreach (object item in (IList)value) Write(writer, item);
			writer.WriteEndArray();
		}
		else if (value is float || value is double || value is decimal) writer.WriteNumberValue(Convert.ToDouble(value));
		else if (value is Enum || value is char) writer.WriteStringValue(value.ToString());
		else if (value is IConvertible) writer.WriteNumberValue(Convert.ToInt64(value));
		else writer.WriteStringValue(value.ToString());
	}
}
