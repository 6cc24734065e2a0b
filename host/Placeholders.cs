// The start: the references that a scene or a prefab would have set. Scenes and art are not shipped, so on each of
// the game's components that the host puts in a scene, and on each prefab that Resources builds from its plain file,
// the serialized fields left empty get blank placeholders of the type asked for, and each tag that the component's
// code looks up below its GameObject (GetChildByCustomTag and the like, read from the code) gets a tagged child.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using Defiance;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Archmage.Host
{
	internal static class Placeholders
	{
		private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		private const int MaxDepth = 3;
		private static readonly Assembly Engine = typeof(Object).Assembly;
		private static readonly OpCode[] OneByte = new OpCode[256], TwoByte = new OpCode[256];
		private static readonly Dictionary<Type, List<(string tag, Type type, bool parent)>> lookups = new();

		static Placeholders()
		{
			foreach (OpCode op in typeof(OpCodes).GetFields(BindingFlags.Public | BindingFlags.Static).Select(f => (OpCode)f.GetValue(null)))
				(op.Size == 1 ? OneByte : TwoByte)[op.Value & 0xFF] = op;
		}

		// Fills the game's components in the tree of root, and the placeholders of the game's types that this adds.
		// Prefabs may be built on worker threads: one fill at a time.
		internal static void Fill(GameObject root)
		{
			lock (lookups) FillTree(root);
		}

		private static void FillTree(GameObject root)
		{
			var work = new Queue<(MonoBehaviour component, int depth)>(root.GetComponentsInChildren<MonoBehaviour>(true).Select(c => (c, 0)));
			while (work.TryDequeue(out var item))
			{
				(MonoBehaviour component, int depth) = item;
				if (component.GetType().Assembly == Engine || depth > MaxDepth) continue;
				foreach ((string tag, Type type, bool parent) in TagLookups(component.GetType()))
				{
					if (!parent) Tagged(component.gameObject, tag, type, depth, work);
					else if (component.transform.parent?.GetComponentInParent(type, true) is Component above) TagOf(above.gameObject).tags.Add(tag);
				}
				FillFields(component, component.gameObject, depth, work);
				AddFetched(component.GetType(), null, component.gameObject, depth, work);
			}
		}

		// Public and [SerializeField] fields: references get placeholders, collections and [Serializable] records are made.
		private static void FillFields(object target, GameObject owner, int depth, Queue<(MonoBehaviour, int)> work)
		{
			for (Type t = target.GetType(); t != null && t.Assembly != Engine && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(Declared & ~BindingFlags.Static))
				{
					if (f.IsNotSerialized || f.IsInitOnly || !f.IsPublic && !f.IsDefined(typeof(SerializeField)) || f.GetValue(target) != null) continue;
					Type type = f.FieldType;
					Type element = type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
					object value;
					if (typeof(Object).IsAssignableFrom(type))
					{
						value = f.GetCustomAttribute<GetByTag>() is GetByTag byTag ? Tagged(owner, byTag.tag, type, depth, work) : Blank(owner, f.Name, type, depth, work);
						if (((value as Component)?.gameObject ?? value as GameObject) is GameObject go) AddFetched(target.GetType(), f, go, depth, work);
					}
					else if (element != null)
					{
						// A collection the code leaves unset is the scene's to fill: one blank reference or record in it.
						object one = typeof(Object).IsAssignableFrom(element) ? Blank(owner, f.Name, element, depth, work) : IsRecord(element) ? Record(element, owner, depth, work) : null;
						var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
						if (one != null) list.Add(one);
						value = type.IsArray ? list.GetType().GetMethod("ToArray").Invoke(list, null) : list;
					}
					else value = type == typeof(string) ? "" : IsRecord(type) ? Record(type, owner, depth, work) : null;
					if (value != null) f.SetValue(target, value);
				}
			}
		}

		private static bool IsRecord(Type type) => type.IsClass && !type.IsAbstract && !type.IsGenericType && type.IsSerializable && type.Assembly != typeof(object).Assembly
			&& !typeof(Object).IsAssignableFrom(type) && !typeof(Delegate).IsAssignableFrom(type) && type.GetConstructor(Declared & ~BindingFlags.Static, Type.EmptyTypes) != null;

		private static object Record(Type type, GameObject owner, int depth, Queue<(MonoBehaviour, int)> work)
		{
			if (depth >= MaxDepth) return null;
			object record = Activator.CreateInstance(type, true);
			FillFields(record, owner, depth + 1, work);
			return record;
		}

		// A blank object of the type: a child GameObject, a component on one, or an asset.
		private static Object Blank(GameObject owner, string name, Type type, int depth, Queue<(MonoBehaviour, int)> work)
		{
			type = Concrete(type);
			if (type == null || type.GetConstructor(Declared & ~BindingFlags.Static, Type.EmptyTypes) == null) return null;
			if (type == typeof(GameObject)) return Child(owner, name);
			if (typeof(Component).IsAssignableFrom(type)) return Add(Child(owner, name), type, depth, work);
			Object asset = typeof(UnityEngine.ScriptableObject).IsAssignableFrom(type) ? UnityEngine.ScriptableObject.CreateInstance(type) : (Object)Activator.CreateInstance(type, true);
			asset.name = name;
			return asset;
		}

		// The object below owner carrying the tag (made if there is none), with a component of the type asked for.
		private static Object Tagged(GameObject owner, string tag, Type type, int depth, Queue<(MonoBehaviour, int)> work)
		{
			GameObject tagged = owner.GetChildByCustomTag(tag);
			if (tagged == null)
			{
				tagged = Child(owner, tag);
				TagOf(tagged).tags.Add(tag);
			}

			return type == typeof(GameObject) ? tagged : tagged.GetComponent(type) ?? Add(tagged, Concrete(type), depth, work);
		}

		private static CustomTag TagOf(GameObject go) => go.GetComponent<CustomTag>() ?? go.AddComponent<CustomTag>();

		// An abstract type's first concrete kind in its own assembly (TMP_Text: TextMeshPro).
		private static Type Concrete(Type type) => !type.IsAbstract ? type
			: type.Assembly.GetTypes().Where(t => type.IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters).OrderBy(t => t.FullName).FirstOrDefault();

		private static Component Add(GameObject go, Type type, int depth, Queue<(MonoBehaviour, int)> work)
		{
			Component c = go.GetComponent(type) ?? go.AddComponent(type);
			if (c is MonoBehaviour mb) work.Enqueue((mb, depth + 1));
			return c;
		}

		private static GameObject Child(GameObject owner, string name)
		{
			var child = new GameObject(name);
			child.transform.SetParent(owner.transform, false);
			return child;
		}

		// The tags passed as constants to the tag look-ups in the type's code (its methods, lambdas and coroutines,
		// and those of its base classes), with the component type asked for (GameObject for the plain look-ups) and
		// whether an ancestor is looked for (GetParentByCustomTag) rather than a child.
		private static List<(string tag, Type type, bool parent)> TagLookups(Type type)
		{
			if (lookups.TryGetValue(type, out var found)) return found;
			found = lookups[type] = new List<(string, Type, bool)>();
			for (Type t = type; t != null && t.Assembly != Engine; t = t.BaseType)
			{
				foreach (MethodBase m in AllTypes(t).SelectMany(n => n.GetMethods(Declared).Cast<MethodBase>().Concat(n.GetConstructors(Declared))))
				{
					var strings = new List<string>();
					foreach ((OpCode op, int token) in Instructions(m))
					{
						if (op == OpCodes.Ldstr) strings.Add(m.Module.ResolveString(token));
						else if (op.OperandType == OperandType.InlineMethod)
						{
							MethodBase called = Resolve(m, token);
							if (called?.DeclaringType == typeof(ExtensionsCustomTag) && called.Name.StartsWith("Get"))
								found.AddRange(strings.Select(s => (s, called.IsGenericMethod ? called.GetGenericArguments()[0] : typeof(GameObject), called.Name.StartsWith("GetParent"))));
							strings.Clear();
						}
					}
				}
			}

			return found;
		}

		// The instructions of a method's body, with the token of those that take a string, method or field.
		private static IEnumerable<(OpCode op, int token)> Instructions(MethodBase m)
		{
			byte[] il = m.GetMethodBody()?.GetILAsByteArray();
			for (int i = 0; il != null && i < il.Length;)
			{
				OpCode op = il[i] == 0xFE ? TwoByte[il[i + 1]] : OneByte[il[i]];
				i += op.Size;
				int token = op.OperandType is OperandType.InlineString or OperandType.InlineMethod or OperandType.InlineField ? BitConverter.ToInt32(il, i) : 0;
				i += op.OperandType switch
				{
					OperandType.InlineNone => 0,
					OperandType.ShortInlineBrTarget or OperandType.ShortInlineI or OperandType.ShortInlineVar => 1,
					OperandType.InlineVar => 2,
					OperandType.InlineI8 or OperandType.InlineR => 8,
					OperandType.InlineSwitch => 4 + 4 * BitConverter.ToInt32(il, i),
					_ => 4,
				};
				yield return (op, token);
			}
		}

		// The components that the type's code fetches (GetComponent, GetComponentInChildren) from the copy of a prefab
		// field it instantiates (by field), or from its own object (by Self): the prefab or the object would hold them.
		private static Dictionary<FieldInfo, List<Type>> ComponentLookups(Type type)
		{
			if (components.TryGetValue(type, out var found)) return found;
			found = components[type] = new Dictionary<FieldInfo, List<Type>>(new FieldKey());
			for (Type t = type; t != null && t.Assembly != Engine; t = t.BaseType)
			foreach (MethodBase m in AllTypes(t).SelectMany(n => n.GetMethods(Declared)))
			{
				FieldInfo loaded = null, copied = null;
				bool self = false;
				Type fetchedHere = null;
				foreach ((OpCode op, int token) in Instructions(m))
				{
					// What is fetched from the object itself counts when it is used at once (kept in a field or called on),
					// not when it is only tested for being there.
					if (fetchedHere != null && (op == OpCodes.Stfld || op.FlowControl == FlowControl.Call)) Found(Self, fetchedHere);
					fetchedHere = null;
					MethodInfo called = op.OperandType == OperandType.InlineMethod ? Resolve(m, token) as MethodInfo : null;
					bool fetch = called?.DeclaringType?.Assembly == Engine && called.IsGenericMethod && called.Name is "GetComponent" or "GetComponentInChildren";
					if (op == OpCodes.Ldfld && ResolveField(m, token) is FieldInfo field)
					{
						// In a lambda or coroutine, the component is a field of the generated class.
						self = field.FieldType == t;
						if (field.DeclaringType.IsAssignableFrom(type) && field.FieldType != typeof(Transform)
							&& (field.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(field.FieldType))) loaded ??= field;
						continue;
					}

					if (fetch && typeof(Component).IsAssignableFrom(called.GetGenericArguments()[0]))
					{
						// From itself, only the engine's own parts (a button, an image, a text): the game's are the scene's to place.
						if (self && called.GetGenericArguments()[0].Assembly == Engine) fetchedHere = called.GetGenericArguments()[0];
						else if (copied != null) Found(copied, called.GetGenericArguments()[0]);
					}

					if (op.FlowControl == FlowControl.Call)
					{
						copied = called?.DeclaringType?.Assembly == Engine && called.Name == "Instantiate" ? loaded : null;
						loaded = null;
					}
					self = op == OpCodes.Ldarg_0 && !m.IsStatic && m.DeclaringType == t || self && (called?.Name == "get_gameObject" || op == OpCodes.Ldc_I4_0 || op == OpCodes.Ldc_I4_1);
				}
			}

			return found;

			void Found(FieldInfo key, Type fetched)
			{
				if (!found.TryGetValue(key, out var list)) found[key] = list = new List<Type>();
				list.Add(fetched);
			}
		}

		// The key of the components a type fetches from its own object.
		private static readonly FieldInfo Self = typeof(Placeholders).GetField(nameof(components), Declared);
		private static readonly Dictionary<Type, Dictionary<FieldInfo, List<Type>>> components = new();

		private sealed class FieldKey : IEqualityComparer<FieldInfo>
		{
			public bool Equals(FieldInfo a, FieldInfo b) => a?.Module == b?.Module && a?.MetadataToken == b?.MetadataToken;
			public int GetHashCode(FieldInfo f) => f.MetadataToken;
		}

		// Adds to the object what the code of the owner type fetches from it: from its own object (field null), or from
		// the copies of the prefab that the field holds.
		private static void AddFetched(Type owner, FieldInfo field, GameObject go, int depth, Queue<(MonoBehaviour, int)> work)
		{
			foreach (Type fetched in ComponentLookups(owner).GetValueOrDefault(field ?? Self, new List<Type>()))
				if (go.GetComponentInChildren(fetched, true) == null && Concrete(fetched) is Type concrete) Add(go, concrete, depth, work);
		}

		private static FieldInfo ResolveField(MethodBase m, int token)
		{
			try
			{
				return m.Module.ResolveField(token, m.DeclaringType.IsGenericType ? m.DeclaringType.GetGenericArguments() : null, m.IsGenericMethod ? m.GetGenericArguments() : null);
			}
			catch (ArgumentException)
			{
				return null;
			}
		}

		private static IEnumerable<Type> AllTypes(Type t) => t.GetNestedTypes(BindingFlags.NonPublic | BindingFlags.Public).SelectMany(AllTypes).Prepend(t);

		private static MethodBase Resolve(MethodBase m, int token)
		{
			try
			{
				return m.Module.ResolveMethod(token, m.DeclaringType.IsGenericType ? m.DeclaringType.GetGenericArguments() : null, m.IsGenericMethod ? m.GetGenericArguments() : null);
			}
			catch (ArgumentException)
			{
				return null;
			}
		}
	}
}
