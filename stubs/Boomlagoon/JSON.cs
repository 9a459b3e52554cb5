// Stand-in for Boomlagoon JSON (Boomlagoon.JSON): read-only objects over System.Text.Json.
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;

namespace Boomlagoon.JSON
{
	public class JSONValue
	{
		readonly JsonElement e;

		/// <summary>
		/// Internal, so scripts cannot build values; Boomlagoon's JSONValue has public constructors
		/// and implicit conversions from string, number and bool.
		/// </summary>
		internal JSONValue(JsonElement e)
		{
			this.e = e;
		}

		public string Str { get { return e.ValueKind == JsonValueKind.String ? e.GetString() : null; } }
		public double Number { get { return e.ValueKind == JsonValueKind.Number ? e.GetDouble() : double.NaN; } }
		public bool Boolean { get { return e.ValueKind == JsonValueKind.True; } }
		public JSONObject Obj { get { return e.ValueKind == JsonValueKind.Object ? new JSONObject(e) : null; } }
		public JSONArray Array { get { return e.ValueKind == JsonValueKind.Array ? new JSONArray(e) : null; } }

		public override string ToString()
		{
			return e.GetRawText();
		}
	}

	public class JSONArray : IEnumerable<JSONValue>
	{
		readonly JsonElement e;

		internal JSONArray(JsonElement e)
		{
			this.e = e;
		}

		public int Length { get { return e.GetArrayLength(); } }
		public JSONValue this[int index] { get { return new JSONValue(e[index]); } }

		public IEnumerator<JSONValue> GetEnumerator()
		{
			foreach (JsonElement item in e.EnumerateArray())
				yield return new JSONValue(item);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	// A missing key or a value of another kind reads as null, NaN or false.
	public class JSONObject : IEnumerable<KeyValuePair<string, JSONValue>>
	{
		/// <summary>
		/// Only read here: this stub has no Add, Remove or indexer setter, which Boomlagoon's
		/// JSONObject uses to build and change objects.
		/// </summary>
		readonly JsonElement e;

		internal JSONObject(JsonElement e)
		{
			this.e = e;
		}

		// Throws JsonException on malformed text; null when the text is not a JSON object.
		public static JSONObject Parse(string text)
		{
			using (JsonDocument doc = JsonDocument.Parse(text))
				return doc.RootElement.ValueKind == JsonValueKind.Object ? new JSONObject(doc.RootElement.Clone()) : null;
		}

		public bool ContainsKey(string key)
		{
			return e.TryGetProperty(key, out _);
		}

		public JSONValue GetValue(string key)
		{
			return e.TryGetProperty(key, out JsonElement v) ? new JSONValue(v) : null;
		}

		public string GetString(string key)
		{
			return GetValue(key)?.Str;
		}

		public double GetNumber(string key)
		{
			JSONValue v = GetValue(key);
			return v == null ? double.NaN : v.Number;
		}

		public bool GetBoolean(string key)
		{
			return GetValue(key)?.Boolean ?? false;
		}

		public JSONArray GetArray(string key)
		{
			return GetValue(key)?.Array;
		}

		public IEnumerator<KeyValuePair<string, JSONValue>> GetEnumerator()
		{
			foreach (JsonProperty p in e.EnumerateObject())
				yield return new KeyValuePair<string, JSONValue>(p.Name, new JSONValue(p.Value));
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public override string ToString()
		{
			return e.GetRawText();
		}
	}
}
