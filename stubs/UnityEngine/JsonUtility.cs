// Stand-in for UnityEngine.JsonUtility on Newtonsoft.Json, with Unity's serialization rules: public fields and
// [SerializeField] fields (not properties, readonly, static or [NonSerialized] ones). A reference to a Unity
// object is written as its Resources path and read with Resources.Load.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public static class JsonUtility
	{
		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

		public static object FromJson(string json, Type type)
		{
			if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
			return JsonConvert.DeserializeObject(json, type, Settings);
		}

		public static void FromJsonOverwrite(string json, object target) { JsonConvert.PopulateObject(json, target, Settings); }

		public static string ToJson(object obj, bool prettyPrint = false)
		{
			return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, Settings);
		}

		internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
		{
			ContractResolver = new UnityContractResolver(),
			Converters = { new ObjectReferenceConverter() },
			ObjectCreationHandling = ObjectCreationHandling.Replace,
		};

		internal static bool IsSerialized(FieldInfo f)
		{
			// Fields of plain class types are serialized whether or not the class is marked
			// [Serializable], which Unity requires before it writes them.
			return !f.IsStatic && !f.IsInitOnly && (f.Attributes & FieldAttributes.NotSerialized) == 0
				&& (f.IsPublic || f.IsDefined(typeof(SerializeField), true))
				&& !typeof(Delegate).IsAssignableFrom(f.FieldType)
				&& !(f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(Dictionary<,>));
		}

		internal static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			var chain = new List<Type>();
			for (var t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType) chain.Insert(0, t);
			return chain.SelectMany(t => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				.Where(IsSerialized);
		}

		private sealed class UnityContractResolver : DefaultContractResolver
		{
			protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
			{
				return SerializedFields(type).Select(f =>
				{
					var p = CreateProperty(f, memberSerialization);
					p.Readable = p.Writable = true;
					return p;
				}).ToList();
			}
		}

		private sealed class ObjectReferenceConverter : JsonConverter
		{
			public override bool CanConvert(Type t) { return typeof(Object).IsAssignableFrom(t); }

			public override object ReadJson(JsonReader reader, Type t, object existing, JsonSerializer serializer)
			{
				if (reader.TokenType == JsonToken.Null) return null;
				return Resources.Load((string)reader.Value, t);
			}

			public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
			{
				if (writer.WriteState == WriteState.Start)
				{
					// The object itself (ToJson of a ScriptableObject or component): its fields.
					writer.WriteStartObject();
					foreach (var f in SerializedFields(value.GetType()))
					{
						writer.WritePropertyName(f.Name);
						serializer.Serialize(writer, f.GetValue(value));
					}
					writer.WriteEndObject();
					return;
				}
				var o = value as Object;
				if (o == null) writer.WriteNull();
				else writer.WriteValue(o.name);
			}
		}
	}
}
