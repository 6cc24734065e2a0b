// Stand-in for the Unity engine: Object.Instantiate's copy. A GameObject is copied with its children and
// components; serialized fields are copied as the engine's serializer would (public or [SerializeField], lists,
// arrays and [Serializable] classes copied deeply), and references to objects inside the copied tree are remapped.
// The stand-ins' own components (assembly Stubs) copy all their fields but [NonSerialized] ones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		private static readonly object Skip = new();
		private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new();
		private static readonly HashSet<Type> engineCore = new() { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(ScriptableObject) };

		internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position = null, Quaternion? rotation = null)
		{
			if (!Object.IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				var copy = (Object)CopyValue(original.GetType(), original, map, true);
				copy.name = original.name + "(Clone)";
				if (copy is ScriptableObject so) so.SendCreated();
				return copy;
			}

			GameObject root = CopyTree(source, map);
			foreach (KeyValuePair<object, object> pair in map.ToArray())
			{
				if (pair.Key is Component c && c is not Transform) CopyFields(c, pair.Value, map);
			}

			root.name = source.name + "(Clone)";
			Transform t = root.transform;
			if (parent != null)
			{
				t.parentT = parent;
				parent.children.Add(t);
			}
			else
			{
				root.ownScene = SceneManagement.SceneManager.SceneForNewObjects;
				root.ownScene.roots.Add(root);
			}

			if (position.HasValue)
			{
				t.position = position.Value;
				t.rotation = rotation.Value;
			}
			else if (parent != null && worldSpace)
			{
				t.position = source.transform.position;
				t.rotation = source.transform.rotation;
			}

			if (root.IsLive && root.activeInHierarchy) root.SendActivation(true);
			return (Object)map[original];
		}

		private static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
		{
			var copy = new GameObject(source.name, null, source.transform is RectTransform) { tag = source.tag, layer = source.layer };
			if (!source.activeSelf) copy.SetActive(false);
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			if (source.transform is RectTransform) CopyFields(source.transform, copy.transform, map);

			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.go = copy;
				if (c is Behaviour b) ((Behaviour)nc).enabledFlag = b.enabledFlag;
				copy.components.Add(nc);
				map[c] = nc;
			}

			foreach (Transform child in source.transform.children)
			{
				Transform ct = CopyTree(child.gameObject, map).transform;
				ct.parentT = copy.transform;
				copy.transform.children.Add(ct);
			}

			return copy;
		}

		private static FieldInfo[] SerializedFields(Type type)
		{
			lock (fieldCache)
			{
				if (fieldCache.TryGetValue(type, out FieldInfo[] fields)) return fields;
				var list = new List<FieldInfo>();
				for (Type t = type; t != null && t != typeof(object) && !engineCore.Contains(t); t = t.BaseType)
				{
					bool stub = t.Assembly == typeof(Object).Assembly;
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (f.IsNotSerialized) continue;
						if (stub || !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField)) || f.IsDefined(typeof(SerializeReference)))) list.Add(f);
					}
				}

				return fieldCache[type] = list.ToArray();
			}
		}

		private static void CopyFields(object source, object target, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in SerializedFields(source.GetType()))
			{
				object value = CopyValue(f.FieldType, f.GetValue(source), map, false);
				if (value != Skip) f.SetValue(target, value);
			}
		}

		private static object CopyValue(Type declared, object value, Dictionary<object, object> map, bool topLevel)
		{
			// A null is copied as null for every field type here, while the engine's serializer
			// gives a field of a [Serializable] class type without [SerializeReference] a new
			// default instance.
			if (value == null) return null;
			// A plain [Serializable] object reached through two fields is copied once, and both
			// fields share that copy, while the engine's serializer without [SerializeReference]
			// gives each field its own copy.
			if (map.TryGetValue(value, out object mapped)) return mapped;
			// The copy takes the value's runtime type, so a derived instance stays derived, while
			// the engine's serializer without [SerializeReference] writes the field by its
			// declared type and drops the derived part.
			Type type = value.GetType();
			if (!topLevel && value is Object) return value;
			if (type.IsValueType || value is string) return value;
			if (value is Delegate) return Skip;
			if (value is Array array)
			{
				var copy = Array.CreateInstance(type.GetElementType(), array.Length);
				map[value] = copy;
				for (int i = 0; i < array.Length; i++)
				{
					object element = CopyValue(type.GetElementType(), array.GetValue(i), map, false);
					copy.SetValue(element == Skip ? null : element, i);
				}

				return copy;
			}

			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				// A list of a type the serializer can't write (System.Type, say) is not serialized: the copy keeps its own.
				Type of = type.GetGenericArguments()[0];
				if (!of.IsValueType && of != typeof(string) && !typeof(Object).IsAssignableFrom(of) && (of.Attributes & TypeAttributes.Serializable) == 0) return Skip;
				var copy = (IList)Activator.CreateInstance(type);
				map[value] = copy;
				foreach (object element in (IList)value)
				{
					object e = CopyValue(type.GetGenericArguments()[0], element, map, false);
					copy.Add(e == Skip ? null : e);
				}

				return copy;
			}

			if (!topLevel && ((type.Attributes & TypeAttributes.Serializable) == 0 || value is IEnumerable)) return Skip;
			object instance;
			try
			{
				instance = Activator.CreateInstance(type, true);
			}
			catch (MissingMethodException)
			{
				instance = RuntimeHelpers.GetUninitializedObject(type);
			}

			map[value] = instance;
			CopyFields(value, instance, map);
			return instance;
		}
	}
}
