// Stand-in for the Unity engine's JsonUtility (UnityEngine) over System.Text.Json: maps public fields and [SerializeField] fields
// (not properties, not [NonSerialized]); keys without a field are ignored, fields without a key keep their initial value.
using System;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
	public static class JsonUtility
	{
		static readonly JsonSerializerOptions s_options = MakeOptions();

		static JsonSerializerOptions MakeOptions()
		{
			var resolver = new DefaultJsonTypeInfoResolver();
			resolver.Modifiers.Add(FieldsOnly);
			var o = new JsonSerializerOptions
			{
				IncludeFields = true,
				AllowTrailingCommas = true,
				ReadCommentHandling = JsonCommentHandling.Skip,
				NumberHandling = JsonNumberHandling.AllowReadingFromString | JsonNumberHandling.AllowNamedFloatingPointLiterals,
				TypeInfoResolver = resolver,
			};
			o.Converters.Add(new LenientStringConverter());
			return o;
		}

		/// <summary>Keeps the serialized fields of the engine's rules: public or [SerializeField], not [NonSerialized], no properties.</summary>
		static void FieldsOnly(JsonTypeInfo info)
		{
			if (info.Kind != JsonTypeInfoKind.Object)
				return;
			for (int i = info.Properties.Count - 1; i >= 0; i--)
			{
				if (!(info.Properties[i].AttributeProvider is FieldInfo f) || !Serialization.IsSerialized(f))
					info.Properties.RemoveAt(i);
			}
			for (Type t = info.Type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!Serialization.IsSerialized(f))
						continue;
					JsonPropertyInfo p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
					FieldInfo field = f;
					p.Get = o => field.GetValue(o);
					p.Set = (o, v) => field.SetValue(o, v);
					info.Properties.Add(p);
				}
			}
		}

		/// <summary>Strings also take numbers and booleans as their text; objects and arrays in a string field are skipped.</summary>
		sealed class LenientStringConverter : JsonConverter<string>
		{
			public override string Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
			{
				switch (reader.TokenType)
				{
					case JsonTokenType.String:
						return reader.GetString();
					case JsonTokenType.Number:
						using (JsonDocument d = JsonDocument.ParseValue(ref reader))
							return d.RootElement.GetRawText();
					case JsonTokenType.True:
						return "true";
					case JsonTokenType.False:
						return "false";
					case JsonTokenType.Null:
						return null;
					default:
						reader.Skip();
						return null;
				}
			}

			public override void Write(Utf8JsonWriter writer, string value, JsonSerializerOptions options)
			{
				writer.WriteStringValue(value ?? "");
			}
		}

		public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json))
				return null;
			if (typeof(Object).IsAssignableFrom(type))
				throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
			try
			{
				return JsonSerializer.Deserialize(json, type, s_options);
			}
			catch (JsonException e)
			{
				throw new ArgumentException("JSON parse error: " + e.Message, e);
			}
		}
	}
}
