// Stand-in for the SimpleJSON library (namespace SimpleJSON): JSON.Parse and JSONNode, built over System.Text.Json.Nodes.
// A missing key gives a node that == null, whose Value is "" and whose numbers read as 0; ToString() gives JSON text
// (strings keep their quotes).
using System;
using System.Globalization;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
	public static class JSON
	{
		static readonly JsonDocumentOptions DocumentOptions = new JsonDocumentOptions
		{
			AllowTrailingCommas = true,
			CommentHandling = JsonCommentHandling.Skip,
		};

		/// <summary>Parses JSON text. Malformed text throws a FormatException naming the problem.</summary>
		public static JSONNode Parse(string aJSON)
		{
			if (aJSON == null)
			{
				throw new ArgumentNullException(nameof(aJSON));
			}
			try
			{
				using (JsonDocument document = JsonDocument.Parse(aJSON, DocumentOptions))
				{
					return new JSONNode(Build(document.RootElement), true);
				}
			}
			catch (JsonException e)
			{
				throw new FormatException("JSON Parse: " + e.Message, e);
			}
		}

		// Builds the node tree; of repeated keys in one object the last one wins.
		static JsonNode Build(JsonElement element)
		{
			switch (element.ValueKind)
			{
				case JsonValueKind.Object:
					JsonObject obj = new JsonObject();
					foreach (JsonProperty property in element.EnumerateObject())
					{
						obj[property.Name] = Build(property.Value);
					}
					return obj;
				case JsonValueKind.Array:
					JsonArray array = new JsonArray();
					foreach (JsonElement item in element.EnumerateArray())
					{
						array.Add(Build(item));
					}
					return array;
				case JsonValueKind.Null:
					return null;
				default:
					return JsonValue.Create(element.Clone());
			}
		}
	}

	public class JSONNode
	{
		static readonly JsonSerializerOptions WriteOptions = new JsonSerializerOptions
		{
			Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
			WriteIndented = false,
		};

		// _node is null for a JSON null literal and for a missing key (then _exists is false).
		readonly JsonNode _node;
		readonly bool _exists;

		internal JSONNode(JsonNode node, bool exists)
		{
			_node = node;
			_exists = exists;
		}

		/// <summary>The member of an object; a node that == null (Value "") when this is no object or lacks the key.</summary>
		public JSONNode this[string aKey]
		{
			get
			{
				JsonObject obj = _node as JsonObject;
				JsonNode child;
				if (obj != null && aKey != null && obj.TryGetPropertyValue(aKey, out child))
				{
					return new JSONNode(child, true);
				}
				return new JSONNode(null, false);
			}
		}

		/// <summary>Members of an object, items of an array, 0 for anything else.</summary>
		public int Count
		{
			get
			{
				if (_node is JsonObject obj)
				{
					return obj.Count;
				}
				if (_node is JsonArray array)
				{
					return array.Count;
				}
				return 0;
			}
		}

		/// <summary>A string's text, a number's or bool's literal text; "" for objects, arrays, null and missing keys.</summary>
		public string Value
		{
			get
			{
				JsonValue value = _node as JsonValue;
				if (value == null)
				{
					return string.Empty;
				}
				switch (value.GetValueKind())
				{
					case JsonValueKind.String:
						return value.GetValue<string>();
					case JsonValueKind.Number:
					case JsonValueKind.True:
					case JsonValueKind.False:
						return value.ToJsonString(WriteOptions);
					default:
						return string.Empty;
				}
			}
		}

		/// <summary>The value read as a number (also from a numeric string), truncated; 0 when it is none.</summary>
		public int AsInt
		{
			get
			{
				double d;
				if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d)
					&& d >= int.MinValue && d <= int.MaxValue)
				{
					return (int)d;
				}
				return 0;
			}
		}

		/// <summary>JSON text of this node: strings in quotes, objects compact; "" for a missing key.</summary>
		public override string ToString()
		{
			if (!_exists)
			{
				return string.Empty;
			}
			if (_node == null)
			{
				return "null";
			}
			return _node.ToJsonString(WriteOptions);
		}

		public static implicit operator string(JSONNode d)
		{
			return d == null ? null : d.Value;
		}

		/// <summary>Missing keys and JSON null equal null and each other; any other node equals a string with the
		/// same Value, and itself.</summary>
		public static bool operator ==(JSONNode a, object b)
		{
			if (ReferenceEquals(a, b))
			{
				return true;
			}
			bool aNull = ReferenceEquals(a, null) || a._node == null;
			bool bNull = b == null || (b is JSONNode other && other._node == null);
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return b is string text && a.Value == text;
		}

		public static bool operator !=(JSONNode a, object b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			return this == obj;
		}

		public override int GetHashCode()
		{
			return Value.GetHashCode();
		}
	}
}
