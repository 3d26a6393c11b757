// Stand-in of SimpleJSON: the members the scripts call. JSONClass keeps its members in order and reaches
// them by index too; a missing key is null. Parsing and writing are handed on to System.Text.Json.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace SimpleJSON
{
	public abstract class JSONNode
	{
		public virtual JSONNode this[string key] { get => null; set { } }
		public virtual JSONNode this[int index] => null;
		public virtual int Count => 0;
		public virtual string Value => "";
		public int AsInt => int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : 0;
		public float AsFloat => float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : 0;

		public static implicit operator JSONNode(string s) => new JSONData(s, true);
		public static implicit operator string(JSONNode node) => node?.Value;

		internal abstract void Write(Utf8JsonWriter writer);

		public override string ToString()
		{
			using (var stream = new MemoryStream())
			{
				using (var writer = new Utf8JsonWriter(stream)) Write(writer);
				return System.Text.Encoding.UTF8.GetString(stream.ToArray());
			}
		}
	}

	public class JSONData : JSONNode
	{
		private readonly string value;
		private readonly bool isString;
		internal JSONData(string value, bool isString) { this.value = value; this.isString = isString; }
		public override string Value => value;

		internal override void Write(Utf8JsonWriter writer)
		{
			// Numbers, true, false and null from parsed text are written back raw and unquoted.
			// SimpleJSON's own JSONData writes every value as a quoted string.
			if (isString) writer.WriteStringValue(value);
			else writer.WriteRawValue(value);
		}
	}

	public class JSONArray : JSONNode
	{
		internal readonly List<JSONNode> items = new List<JSONNode>();
		public override JSONNode this[int index] => index >= 0 && index < items.Count ? items[index] : null;
		public override int Count => items.Count;

		internal override void Write(Utf8JsonWriter writer)
		{
			writer.WriteStartArray();
			foreach (JSONNode item in items) item.Write(writer);
			writer.WriteEndArray();
		}
	}

	public class JSONClass : JSONNode
	{
		private readonly List<KeyValuePair<string, JSONNode>> members = new List<KeyValuePair<string, JSONNode>>();

		public override JSONNode this[string key]
		{
			get => members.FirstOrDefault(m => m.Key == key).Value;
			set
			{
				int i = members.FindIndex(m => m.Key == key);
				if (i >= 0) members[i] = new KeyValuePair<string, JSONNode>(key, value);
				else members.Add(new KeyValuePair<string, JSONNode>(key, value));
			}
		}

		public override JSONNode this[int index] => index >= 0 && index < members.Count ? members[index].Value : null;
		public override int Count => members.Count;

		internal override void Write(Utf8JsonWriter writer)
		{
			writer.WriteStartObject();
			foreach (KeyValuePair<string, JSONNode> member in members)
			{
				writer.WritePropertyName(member.Key);
				member.Value.Write(writer);
			}
			writer.WriteEndObject();
		}
	}

	public static class JSON
	{
		public static JSONNode Parse(string text)
		{
			using (JsonDocument document = JsonDocument.Parse(text)) return From(document.RootElement);
		}

		private static JSONNode From(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					var o = new JSONClass();
					foreach (JsonProperty p in e.EnumerateObject()) o[p.Name] = From(p.Value);
					return o;
				case JsonValueKind.Array:
					var a = new JSONArray();
					a.items.AddRange(e.EnumerateArray().Select(From));
					return a;
				case JsonValueKind.String:
					return new JSONData(e.GetString(), true);
				default:
					return new JSONData(e.GetRawText(), false);
			}
		}
	}
}
