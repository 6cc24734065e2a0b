// Stand-in for the Unity engine: JsonUtility, with the engine's serializer rules, built on Newtonsoft.Json.
// Serialized: public fields and [SerializeField] fields (base class first) whose type is a primitive, string, enum (as
// its number), engine value type, [Serializable] class or struct, or an array or List<T> of those. Never properties,
// dictionaries, [NonSerialized], static, readonly or engine-object fields. [SerializeReference] fields keep the object's
// actual type in a "$type" entry. Missing keys leave the field's default; unknown keys are ignored.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public static class JsonUtility
	{
		private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
		{
			ContractResolver = new FieldResolver(),
			NullValueHandling = NullValueHandling.Ignore,
			DateParseHandling = DateParseHandling.None,
			ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
			ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
		};

		public static string ToJson(object obj) => ToJson(obj, false);

		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null)
				return "";
			StringWriter text = new StringWriter();
			using (JsonTextWriter writer = new JsonTextWriter(text) { Formatting = prettyPrint ? Formatting.Indented : Formatting.None, Indentation = 4 })
				JsonSerializer.Create(Settings).Serialize(writer, obj);
			return text.ToString();
		}

		public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json))
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			return JsonConvert.DeserializeObject(json, type, Settings);
		}

		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			if (string.IsNullOrEmpty(json))
				return;
			if (objectToOverwrite == null)
				throw new ArgumentNullException(nameof(objectToOverwrite));
			JsonConvert.PopulateObject(json, objectToOverwrite, Settings);
		}

		private sealed class FieldResolver : DefaultContractResolver
		{
			// Engine value types whose data sits in private fields: the members the engine writes for them.
			private static readonly Dictionary<Type, string[]> EngineShapes = new Dictionary<Type, string[]>
			{
				{ typeof(Vector2Int), new[] { "x", "y" } },
				{ typeof(Vector3Int), new[] { "x", "y", "z" } },
				{ typeof(Rect), new[] { "x", "y", "width", "height" } },
				{ typeof(Bounds), new[] { "center", "extents" } },
				{ typeof(LayerMask), new[] { "value" } },
				{ typeof(UI.Slider), new[] { "minValue", "maxValue" } },
				{ typeof(UI.Toggle), new[] { "isOn" } },
			};

			protected override JsonContract CreateContract(Type objectType)
			{
				Type t = Nullable.GetUnderlyingType(objectType) ?? objectType;
				// Top-level primitives, strings, enums and one-dimensional arrays or lists keep
				// Newtonsoft's ordinary contracts, so in this stub FromJson with such a type
				// parses JSON such as [1,2] into that type, whereas Unity's JsonUtility throws an
				// ArgumentException because the JSON must represent an object type.
				if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || ElementType(t) != null)
					return base.CreateContract(objectType);
				JsonObjectContract contract = base.CreateObjectContract(objectType);
				contract.Converter = null;
				contract.OverrideCreator = null;
				contract.DefaultCreatorNonPublic = false;
				contract.DefaultCreator = () => Create(t);
				contract.ExtensionDataGetter = null;
				contract.ExtensionDataSetter = null;
				contract.OnDeserializedCallbacks.Clear();
				contract.OnDeserializingCallbacks.Clear();
				contract.OnSerializedCallbacks.Clear();
				contract.OnSerializingCallbacks.Clear();
				return contract;
			}

			protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
			{
				List<JsonProperty> props = new List<JsonProperty>();
				if (EngineShapes.TryGetValue(type, out string[] shape))
				{
					foreach (string name in shape)
						props.Add(MakeProperty(type.GetProperty(name), type.GetProperty(name).PropertyType, false));
					return props;
				}
				Stack<Type> chain = new Stack<Type>();
				for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
					if (t.Assembly != typeof(JsonUtility).Assembly || t.IsValueType)
						chain.Push(t);
				foreach (Type t in chain)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						// Fields whose type derives from the engine's Object are skipped in this
						// stub, while Unity's JsonUtility writes such a field as an object holding
						// the referenced object's instanceID.
						if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || typeof(Object).IsAssignableFrom(f.FieldType))
							continue;
						bool byReference = f.IsDefined(typeof(SerializeReference));
						if (!f.IsPublic && !byReference && !f.IsDefined(typeof(SerializeField)))
							continue;
						if (!byReference && !IsSerializable(f.FieldType, true))
							continue;
						props.RemoveAll(p => p.PropertyName == f.Name);
						props.Add(MakeProperty(f, f.FieldType, byReference));
					}
				}
				return props;
			}

			private static JsonProperty MakeProperty(MemberInfo member, Type type, bool byReference)
			{
				JsonProperty p = new JsonProperty
				{
					PropertyName = member.Name,
					UnderlyingName = member.Name,
					DeclaringType = member.DeclaringType,
					PropertyType = type,
					ValueProvider = new UnityValueProvider(member, type),
					Readable = true,
					Writable = true,
				};
				if (ElementType(type) != null)
					p.ObjectCreationHandling = ObjectCreationHandling.Replace;
				if (byReference)
				{
					p.TypeNameHandling = TypeNameHandling.Auto;
					p.ItemTypeNameHandling = TypeNameHandling.Auto;
				}
				return p;
			}

			private static bool IsSerializable(Type t, bool allowCollection)
			{
				if (t.IsPrimitive || t.IsEnum || t == typeof(string))
					return true;
				Type element = ElementType(t);
				if (element != null)
					return allowCollection && IsSerializable(element, false);
				if (t.Assembly == typeof(JsonUtility).Assembly)
					return t.IsValueType;
				if (t.IsAbstract || t.IsInterface || t.ContainsGenericParameters || typeof(Delegate).IsAssignableFrom(t) || typeof(Object).IsAssignableFrom(t)
					|| (t.Namespace ?? "").StartsWith("System", StringComparison.Ordinal))
					return false;
				return t.IsDefined(typeof(SerializableAttribute), false);
			}

			private static Type ElementType(Type t)
			{
				if (t.IsArray)
					return t.GetArrayRank() == 1 ? t.GetElementType() : null;
				return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
			}

			private static object Create(Type t) => t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
				? Activator.CreateInstance(t, true)
				: RuntimeHelpers.GetUninitializedObject(t);
		}

		// The engine never writes null for a string or a list: it writes "" and [].
		private sealed class UnityValueProvider : IValueProvider
		{
			private readonly ReflectionValueProvider inner;
			private readonly Type type;

			public UnityValueProvider(MemberInfo member, Type type)
			{
				inner = new ReflectionValueProvider(member);
				this.type = type;
			}

			public void SetValue(object target, object value) => inner.SetValue(target, value);

			public object GetValue(object target)
			{
				object value = inner.GetValue(target);
				if (value != null)
					return value;
				if (type == typeof(string))
					return "";
				if (type.IsArray)
					return Array.CreateInstance(type.GetElementType(), 0);
				// A null field of a [Serializable] class type gives null here and is then left out
				// under NullValueHandling.Ignore, whereas Unity's serializer has no null for such
				// classes and writes the field as an object holding its fields' default values.
				return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? Activator.CreateInstance(type) : null;
			}
		}
	}
}
