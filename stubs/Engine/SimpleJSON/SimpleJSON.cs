// Stand-in for the SimpleJSON library the game shipped (only its JSONBinaryTag enum is in the tree): parses with
// System.Text.Json into nodes read by key, and builds JSON objects of strings. A missing key reads as a node whose
// Value is "" and whose string is null.
using System.Collections.Generic;
using System.Text.Json;

namespace SimpleJSON
{
	public class JSONNode
	{
		readonly JsonElement? _element;

		internal JSONNode(JsonElement? element) { _element = element; }

		public virtual JSONNode this[string key]
		{
			get
			{
				if (_element is JsonElement e && e.ValueKind == JsonValueKind.Object && e.TryGetProperty(key, out JsonElement child))
					return new JSONNode(child);
				return new JSONNode(null);
			}
		}

		public virtual string Value
		{
			get
			{
				if (!(_element is JsonElement e) || e.ValueKind == JsonValueKind.Null) return "";
				return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
			}
		}

		public static implicit operator string(JSONNode node) { return node == null || node._element == null ? null : node.Value; }

		public override string ToString() { return _element is JsonElement e ? e.GetRawText() : ""; }
	}

	public class JSONClass : JSONNode
	{
		readonly Dictionary<string, string> _values = new Dictionary<string, string>();

		public JSONClass() : base(null) { }

		public void Add(string key, string value) { _values[key] = value; }

		public override string ToString() { return JsonSerializer.Serialize(_values); }
	}

	public static class JSON
	{
		public static JSONNode Parse(string json)
		{
			using (JsonDocument doc = JsonDocument.Parse(json))
				return new JSONNode(doc.RootElement.Clone());
		}
	}
}
