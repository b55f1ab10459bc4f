// Stand-in for the JSONObject / JSONArray / JSONValue JSON library (Boomlagoon-style API) that the dialogue files are
// read with. Parsing is handed to System.Text.Json; a missing key or a value of another kind reads as null, NaN or false.
using System.Text.Json;

public class JSONObject
{
	readonly JsonElement element;

	internal JSONObject(JsonElement element)
	{
		this.element = element;
	}

	/// <summary>
	/// Text that is malformed or empty throws a JsonException from JsonDocument.Parse here, whereas
	/// Boomlagoon's JSONObject.Parse returns null.
	/// </summary>
	public static JSONObject Parse(string jsonString)
	{
		using (JsonDocument document = JsonDocument.Parse(jsonString)) {
			return new JSONObject(document.RootElement.Clone());
		}
	}

	public bool ContainsKey(string key)
	{
		return element.TryGetProperty(key, out _);
	}

	public JSONValue GetValue(string key)
	{
		JsonElement value;
		return element.TryGetProperty(key, out value) ? new JSONValue(value) : null;
	}

	public string GetString(string key)
	{
		JsonElement value;
		return element.TryGetProperty(key, out value) && value.ValueKind == JsonValueKind.String ? value.GetString() : null;
	}

	public double GetNumber(string key)
	{
		JsonElement value;
		return element.TryGetProperty(key, out value) && value.ValueKind == JsonValueKind.Number ? value.GetDouble() : double.NaN;
	}

	public bool GetBoolean(string key)
	{
		JsonElement value;
		return element.TryGetProperty(key, out value) && value.ValueKind == JsonValueKind.True;
	}

	public JSONObject GetObject(string key)
	{
		JSONValue value = GetValue(key);
		return value == null ? null : value.Obj;
	}

	public JSONArray GetArray(string key)
	{
		JSONValue value = GetValue(key);
		return value == null ? null : value.Array;
	}
}

public class JSONArray
{
	readonly JsonElement element;

	internal JSONArray(JsonElement element)
	{
		this.element = element;
	}

	public int Length { get { return element.GetArrayLength(); } }

	public JSONValue this[int index] { get { return new JSONValue(element[index]); } }
}

public class JSONValue
{
	readonly JsonElement element;

	internal JSONValue(JsonElement element)
	{
		this.element = element;
	}

	public JSONObject Obj { get { return element.ValueKind == JsonValueKind.Object ? new JSONObject(element) : null; } }

	public JSONArray Array { get { return element.ValueKind == JsonValueKind.Array ? new JSONArray(element) : null; } }
}
