// Stand-in for the JSONObject library (the game's variant), parsing and printing through System.Text.Json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

public class JSONObject
{
	public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

	public Type type = Type.NULL;
	public string str;
	public float n;
	public bool b;
	public List<JSONObject> list = new List<JSONObject>();
	public List<string> keys = new List<string>();

	private static readonly JsonDocumentOptions ReadOptions = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };

	public JSONObject()
	{
	}

	public JSONObject(Type t)
	{
		type = t;
	}

	/// <summary>Parses JSON text; empty or unparseable text gives a NULL object.</summary>
	public JSONObject(string str)
	{
		if (string.IsNullOrWhiteSpace(str))
			return;
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(str, ReadOptions))
				Load(doc.RootElement);
		}
		catch (Exception)
		{
			type = Type.NULL;
			list.Clear();
			keys.Clear();
		}
	}

	private void Load(JsonElement e)
	{
		switch (e.ValueKind)
		{
			case JsonValueKind.Object:
				type = Type.OBJECT;
				foreach (JsonProperty p in e.EnumerateObject())
				{
					JSONObject child = new JSONObject();
					child.Load(p.Value);
					keys.Add(p.Name);
					list.Add(child);
				}
				break;
			case JsonValueKind.Array:
				type = Type.ARRAY;
				foreach (JsonElement item in e.EnumerateArray())
				{
					JSONObject child = new JSONObject();
					child.Load(item);
					list.Add(child);
				}
				break;
			case JsonValueKind.String: type = Type.STRING; str = e.GetString(); break;
			case JsonValueKind.Number: type = Type.NUMBER; n = (float)e.GetDouble(); break;
			case JsonValueKind.True:
			case JsonValueKind.False: type = Type.BOOL; b = e.GetBoolean(); break;
			default: type = Type.NULL; break;
		}
	}

	public void Add(JSONObject obj)
	{
		if (type != Type.ARRAY)
		{
			type = Type.ARRAY;
			keys.Clear();
		}
		list.Add(obj ?? new JSONObject());
	}

	public void AddField(string name, string val) => AddField(name, new JSONObject(Type.STRING) { str = val });

	public void AddField(string name, int val) => AddField(name, (float)val);

	public void AddField(string name, float val) => AddField(name, new JSONObject(Type.NUMBER) { n = val });

	public void AddField(string name, bool val) => AddField(name, new JSONObject(Type.BOOL) { b = val });

	public void AddField(string name, JSONObject obj)
	{
		if (type != Type.OBJECT)
		{
			type = Type.OBJECT;
			list.Clear();
			keys.Clear();
		}
		keys.Add(name);
		list.Add(obj ?? new JSONObject());
	}

	public void SetField(string name, int val) => SetField(name, (float)val);

	public void SetField(string name, float val)
	{
		int i = keys.IndexOf(name);
		if (type == Type.OBJECT && i >= 0)
			list[i] = new JSONObject(Type.NUMBER) { n = val };
		else
			AddField(name, val);
	}

	public bool HasField(string name) => type == Type.OBJECT && keys.Contains(name);

	/// <summary>The first field of that name, or defaultValue when there is none.</summary>
	public JSONObject GetField(string name, JSONObject defaultValue = null)
	{
		int i = type == Type.OBJECT ? keys.IndexOf(name) : -1;
		return i >= 0 ? list[i] : defaultValue;
	}

	public string GetStringField(string name) => GetField(name)?.str;

	public JSONObject this[string index] => GetField(index);

	public string print()
	{
		using (MemoryStream ms = new MemoryStream())
		{
			using (Utf8JsonWriter w = new Utf8JsonWriter(ms, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping, SkipValidation = true }))
				Write(w);
			return System.Text.Encoding.UTF8.GetString(ms.ToArray());
		}
	}

	private void Write(Utf8JsonWriter w)
	{
		switch (type)
		{
			case Type.OBJECT:
				w.WriteStartObject();
				for (int i = 0; i < list.Count; i++)
				{
					w.WritePropertyName(i < keys.Count ? keys[i] : string.Empty);
					list[i].Write(w);
				}
				w.WriteEndObject();
				break;
			case Type.ARRAY:
				w.WriteStartArray();
				foreach (JSONObject item in list)
					item.Write(w);
				w.WriteEndArray();
				break;
			case Type.STRING: w.WriteStringValue(str ?? string.Empty); break;
			case Type.NUMBER:
				if (!float.IsFinite(n))
					w.WriteNullValue();
				else if (n == MathF.Floor(n) && Math.Abs(n) < 1e18f)
					w.WriteNumberValue((long)n);
				else
					w.WriteNumberValue(n);
				break;
			case Type.BOOL: w.WriteBooleanValue(b); break;
			default: w.WriteNullValue(); break;
		}
	}
}
