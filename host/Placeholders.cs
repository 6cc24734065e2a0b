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
		private static readonly Dictionary<(Module, int), HashSet<Type>> fieldComponents = new();
		private static readonly HashSet<(Module, int)> handedIn = new();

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
					if (f.IsNotSerialized || f.IsInitOnly || !f.IsPublic && !f.IsDefined(typeof(SerializeField)) || f.GetValue(target) != null
						|| handedIn.Contains((f.Module, f.MetadataToken))) continue;
					if (target is Component c && Resources.IsLeftEmpty(c, f.Name)) continue;
					Type type = f.FieldType;
					// A reference to another of the component's own kind names a neighbour (a button's next button): left empty.
					if (target is MonoBehaviour && type.IsInstanceOfType(target)) continue;
					Type element = type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
					object value;
					bool template = Instantiated(f);
					if (typeof(Object).IsAssignableFrom(type))
					{
						value = f.GetCustomAttribute<GetByTag>() is GetByTag byTag ? Tagged(owner, byTag.tag, type, depth, work) : Above(owner, type) ?? Blank(owner, f.Name, type, depth, work, template);
						if (((value as Component)?.gameObject ?? value as GameObject) is GameObject prefab) AddFetched(target.GetType(), f, prefab, depth, work);
					}
					else if (element != null)
					{
						// A collection the code leaves unset is the scene's to fill: one blank reference or record in it.
						object one = typeof(Object).IsAssignableFrom(element) ? Blank(owner, f.Name, element, depth, work, template) : IsRecord(element) ? Record(element, owner, depth, work) : null;
						var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
						if (one != null) list.Add(one);
						value = type.IsArray ? list.GetType().GetMethod("ToArray").Invoke(list, null) : list;
					}
					else value = type == typeof(string) ? "" : IsRecord(type) ? Record(type, owner, depth, work) : null;
					// A GameObject (or a component's object) that the code asks for a component (field.GetComponent<T>()) holds one; one of the owner's own
					// kind (a neighbour, as a menu row's next row) is linked by the game, not made here.
					if (((value as Component)?.gameObject ?? value as GameObject) is GameObject go)
						foreach (Type needed in fieldComponents.GetValueOrDefault((f.Module, f.MetadataToken)) ?? new())
							if (!needed.IsInstanceOfType(target)) Add(go, needed, depth, work);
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

		// One of the game's components of the kind that an object above holds is that one (a slot's manager), as the scene
		// wires it.
		private static Component Above(GameObject owner, Type type) =>
			typeof(MonoBehaviour).IsAssignableFrom(type) && type.Assembly != Engine ? owner.transform.parent?.GetComponentInParent(type, true) : null;

		// A blank object of the type: a child GameObject, a component on one, or an asset.
		private static Object Blank(GameObject owner, string name, Type type, int depth, Queue<(MonoBehaviour, int)> work, bool template = false)
		{
			type = Concrete(type);
			if (type == null || type.GetConstructor(Declared & ~BindingFlags.Static, Type.EmptyTypes) == null) return null;
			// A child that the prefab names after the reference is the one it points to, a template row as much as a part (a
			// template may sit in a hidden child, out of sight, as its copies are not; a control in a tab's panel, further down).
			if ((owner.transform.Find(name) ?? owner.GetComponentsInChildren<Transform>(true).Skip(1).FirstOrDefault(t => t.name == name)) is Transform named && (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)))
				return type == typeof(GameObject) ? named.gameObject : Add(named.gameObject, type, depth, work);
			// A reference that the code instantiates, or that is named as a prefab, is a template outside every scene, as a
			// prefab asset is: it receives no messages.
			if ((template || name.EndsWith("Prefab", StringComparison.OrdinalIgnoreCase)) && (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)))
			{
				var copy = (GameObject)typeof(GameObject).GetConstructors(Declared & ~BindingFlags.Static).First(c => c.GetParameters().Length == 3).Invoke(new object[] { name, null, false });
				return type == typeof(GameObject) ? copy : Add(copy, type, depth, work);
			}
			if (type == typeof(GameObject)) return Child(owner, name);
			// One of the game's components that the tree already holds is the one referred to, as a prefab links its parts.
			if (typeof(MonoBehaviour).IsAssignableFrom(type) && type.Assembly != Engine && owner.transform.root.GetComponentInChildren(type, true) is Component part) return part;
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

		// An abstract type's first concrete kind in its own assembly (TMP_Text: TextMeshPro). An abstract type of the game's
		// own (a Scene) stays empty: which of its kinds the scene would hold is the game's choice, made at run time.
		private static Type Concrete(Type type) => !type.IsAbstract ? type : type.Assembly == typeof(ExtensionsCustomTag).Assembly ? null
			: type.Assembly.GetTypes().Where(t => type.IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters).OrderBy(t => t.FullName).FirstOrDefault();

		private static Component Add(GameObject go, Type type, int depth, Queue<(MonoBehaviour, int)> work)
		{
			Component c = go.GetComponent(type) ?? go.AddComponent(type);
			if (c is MonoBehaviour mb) work.Enqueue((mb, depth + 1));
			return c;
		}

		// A UI element, as the scenes' and prefabs' objects are: its transform is a RectTransform. A child that the prefab
		// names after the reference is the one it points to.
		private static GameObject Child(GameObject owner, string name)
		{
			if (owner.transform.Find(name) is Transform named) return named.gameObject;
			var child = new GameObject(name, typeof(RectTransform));
			child.transform.SetParent(owner.transform, false);
			return child;
		}

		// The tags passed as constants to the tag look-ups in the type's code (its methods, lambdas and coroutines,
		// and those of its base classes), with the component type asked for (GameObject for the plain look-ups) and
		// whether an ancestor is looked for (GetParentByCustomTag) rather than a child. A method of that code which hands
		// a string parameter on to a look-up is a look-up too: the constants passed to it are tags. On the way, the
		// components that the code asks of its GameObject and component fields (field.GetComponent<T>()) are noted (fieldComponents).
		private static List<(string tag, Type type, bool parent)> TagLookups(Type type)
		{
			if (lookups.TryGetValue(type, out var found)) return found;
			found = lookups[type] = new List<(string, Type, bool)>();
			var methods = new List<(MethodBase method, List<object> operands)>();
			for (Type t = type; t != null && t.Assembly != Engine; t = t.BaseType)
			{
				foreach (MethodBase m in AllTypes(t).SelectMany(n => n.GetMethods(Declared).Cast<MethodBase>().Concat(n.GetConstructors(Declared))))
					methods.Add((m, Operands(m)));
			}

			var forwarders = new Dictionary<(Module, int), List<(Type type, bool parent)>>();
			for (int known = -1; known != forwarders.Values.Sum(l => l.Count);)
			{
				known = forwarders.Values.Sum(l => l.Count);
				found.Clear();
				foreach ((MethodBase m, List<object> operands) in methods)
				{
					var strings = new List<object>();
					object previous = null;
					foreach (object operand in operands)
					{
						if (previous is FieldInfo { FieldType: var fieldType } field && (fieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(fieldType))
							&& operand is MethodInfo { Name: "GetComponent", IsGenericMethod: true } getComponent && (getComponent.DeclaringType == typeof(GameObject) || getComponent.DeclaringType == typeof(Component)))
						{
							if (!fieldComponents.TryGetValue((field.Module, field.MetadataToken), out var needed))
								fieldComponents[(field.Module, field.MetadataToken)] = needed = new HashSet<Type>();
							needed.Add(getComponent.GetGenericArguments()[0]);
						}

						// A reference field set from a parameter (linkToMenuManager(mm) { menuManager = mm; }) is handed in by the
						// code at run time: the scene leaves it empty.
						if (previous is ParameterInfo && operand is (FieldInfo stored, true) && typeof(Object).IsAssignableFrom(stored.FieldType))
							handedIn.Add((stored.Module, stored.MetadataToken));
						previous = operand;
						if (operand is FieldInfo or ValueTuple<FieldInfo, bool>) continue;
						if (operand is string || operand is ParameterInfo { ParameterType: var parameterType } && parameterType == typeof(string))
						{
							strings.Add(operand);
							continue;
						}

						if (operand is ParameterInfo) continue;

						var called = operand as MethodBase;
						List<(Type type, bool parent)> asked = called?.DeclaringType == typeof(ExtensionsCustomTag) && called.Name.StartsWith("Get")
							? new() { (called.IsGenericMethod ? called.GetGenericArguments()[0] : typeof(GameObject), called.Name.StartsWith("GetParent")) }
							: called == null ? null : forwarders.GetValueOrDefault((called.Module, called.MetadataToken));
						foreach ((Type t, bool parent) in asked ?? new())
						{
							found.AddRange(strings.OfType<string>().Select(s => (s, t, parent)));
							if (strings.Any(s => s is ParameterInfo) && !forwarders.TryAdd((m.Module, m.MetadataToken), new() { (t, parent) })
								&& !forwarders[(m.Module, m.MetadataToken)].Contains((t, parent)))
								forwarders[(m.Module, m.MetadataToken)].Add((t, parent));
						}
						strings.Clear();
					}
				}
			}

			return found;
		}

		// The method's string constants, parameters read, fields read and set ((field, true)) and methods called, in order.
		private static List<object> Operands(MethodBase m)
		{
			var operands = new List<object>();
			ParameterInfo[] parameters = m.GetParameters();
			foreach ((OpCode op, int operand) in Instructions(m))
			{
				int arg = op == OpCodes.Ldarg_0 ? 0 : op == OpCodes.Ldarg_1 ? 1 : op == OpCodes.Ldarg_2 ? 2 : op == OpCodes.Ldarg_3 ? 3
					: op == OpCodes.Ldarg_S || op == OpCodes.Ldarg ? operand : -1;
				if (!m.IsStatic) arg--;
				if (op == OpCodes.Ldstr) operands.Add(m.Module.ResolveString(operand));
				else if (arg >= 0 && arg < parameters.Length) operands.Add(parameters[arg]);
				else if (op.OperandType == OperandType.InlineMethod) operands.Add((object)Resolve(m, operand) ?? op);
				else if (op == OpCodes.Ldfld) operands.Add(ResolveField(m, operand));
				else if (op == OpCodes.Stfld && ResolveField(m, operand) is FieldInfo stored) operands.Add((stored, true));
			}

			return operands;
		}

		// The instructions of a method's body, with their operand: the token of a string, method or field, the index of a
		// variable or argument.
		private static IEnumerable<(OpCode op, int operand)> Instructions(MethodBase m)
		{
			byte[] il = m.GetMethodBody()?.GetILAsByteArray();
			for (int i = 0; il != null && i < il.Length;)
			{
				OpCode op = il[i] == 0xFE ? TwoByte[il[i + 1]] : OneByte[il[i]];
				i += op.Size;
				int operand = op.OperandType switch
				{
					OperandType.InlineString or OperandType.InlineMethod or OperandType.InlineField => BitConverter.ToInt32(il, i),
					OperandType.ShortInlineVar => il[i],
					OperandType.InlineVar => BitConverter.ToInt16(il, i),
					_ => 0,
				};
				i += op.OperandType switch
				{
					OperandType.InlineNone => 0,
					OperandType.ShortInlineBrTarget or OperandType.ShortInlineI or OperandType.ShortInlineVar => 1,
					OperandType.InlineVar => 2,
					OperandType.InlineI8 or OperandType.InlineR => 8,
					OperandType.InlineSwitch => 4 + 4 * BitConverter.ToInt32(il, i),
					_ => 4,
				};
				yield return (op, operand);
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

		// Whether the code of the field's assembly instantiates what the field holds (Instantiate(field, ...), an element of
		// it, or through a method that instantiates its parameter): the field refers to a template.
		private static bool Instantiated(FieldInfo field)
		{
			if (!instantiated.TryGetValue(field.Module, out var fields))
			{
				instantiated[field.Module] = fields = new HashSet<int>();
				var methods = field.Module.GetTypes().SelectMany(t => t.GetMethods(Declared).Cast<MethodBase>().Concat(t.GetConstructors(Declared))).ToList();
				var instantiating = new HashSet<(MethodBase, int)>(new MethodArgumentKey());
				for (int known = -1; known != instantiating.Count;)
				{
					known = instantiating.Count;
					foreach (MethodBase m in methods) ScanInstantiations(m, fields, instantiating);
				}
			}

			return fields.Contains(field.MetadataToken);
		}

		// Follows, on a model of the evaluation stack, where each value comes from (a field, a parameter) to the calls of
		// Instantiate and of the methods that instantiate a parameter.
		private static void ScanInstantiations(MethodBase m, HashSet<int> fields, HashSet<(MethodBase, int)> instantiating)
		{
			var stack = new List<object>();
			int offset = m.IsStatic ? 0 : 1;
			foreach ((OpCode op, int operand) in Instructions(m))
			{
				int arg = op == OpCodes.Ldarg_0 ? 0 : op == OpCodes.Ldarg_1 ? 1 : op == OpCodes.Ldarg_2 ? 2 : op == OpCodes.Ldarg_3 ? 3
					: op == OpCodes.Ldarg_S || op == OpCodes.Ldarg ? operand : -1;
				object origin = null;
				int pops, pushes = op.StackBehaviourPush is StackBehaviour.Push0 ? 0 : op.StackBehaviourPush is StackBehaviour.Push1_push1 ? 2 : 1;
				MethodBase called = op.OperandType == OperandType.InlineMethod ? Resolve(m, operand) : null;
				if (called != null && op != OpCodes.Ldftn && op != OpCodes.Ldvirtftn && op != OpCodes.Ldtoken)
				{
					bool instance = !called.IsStatic && op != OpCodes.Newobj;
					pops = called.GetParameters().Length + (instance ? 1 : 0);
					pushes = op == OpCodes.Newobj || called is MethodInfo { ReturnType: var returns } && returns != typeof(void) ? 1 : 0;
					object[] args = Enumerable.Range(0, pops).Select(i => stack.Count - pops + i >= 0 ? stack[stack.Count - pops + i] : null).ToArray();
					for (int i = instance ? 1 : 0; i < args.Length; i++)
					{
						bool instantiates = i == 0 && called.Name == "Instantiate" && called.DeclaringType?.Assembly == Engine
							|| instantiating.Contains((called, i - (instance ? 1 : 0)));
						if (!instantiates) continue;
						if (args[i] is FieldInfo source && source.Module == m.Module) fields.Add(source.MetadataToken);
						else if (args[i] is int parameter) instantiating.Add((m, parameter));
					}

					// What a part of a template gives (its object, its transform, an element) is the template's.
					if (instance && called.Name is "get_gameObject" or "get_transform" or "get_Item" or "GetChild") origin = args[0];
				}
				else
				{
					pops = op.StackBehaviourPop switch
					{
						StackBehaviour.Pop0 => 0,
						StackBehaviour.Varpop => op == OpCodes.Ret && m is MethodInfo { ReturnType: var returns } && returns != typeof(void) ? 1 : 0,
						var b => b.ToString().Split('_').Length,
					};
					if (op.StackBehaviourPush == StackBehaviour.Varpush) pushes = 0;
					if (op == OpCodes.Ldfld || op == OpCodes.Ldsfld) origin = ResolveField(m, operand);
					else if (arg - offset >= 0 && arg - offset < m.GetParameters().Length) origin = arg - offset;
					else if (op == OpCodes.Dup || op == OpCodes.Castclass || op == OpCodes.Isinst || op.Name.StartsWith("ldelem")) origin = stack.Count > 0 ? stack[^(op.Name.StartsWith("ldelem") ? 2 : 1)] : null;
				}

				if (op.FlowControl is FlowControl.Branch or FlowControl.Cond_Branch or FlowControl.Throw or FlowControl.Return) stack.Clear();
				else
				{
					stack.RemoveRange(Math.Max(0, stack.Count - pops), Math.Min(pops, stack.Count));
					for (int i = 0; i < pushes; i++) stack.Add(origin);
				}
			}
		}

		private static readonly Dictionary<Module, HashSet<int>> instantiated = new();

		private sealed class MethodArgumentKey : IEqualityComparer<(MethodBase method, int argument)>
		{
			public bool Equals((MethodBase method, int argument) a, (MethodBase method, int argument) b) =>
				a.argument == b.argument && a.method.Module == b.method.Module && a.method.MetadataToken == b.method.MetadataToken;
			public int GetHashCode((MethodBase method, int argument) key) => key.method.MetadataToken ^ key.argument;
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
			// Not below the depth where the game's own components are no longer filled.
			foreach (Type fetched in ComponentLookups(owner).GetValueOrDefault(field ?? Self, new List<Type>()))
				if (go.GetComponentInChildren(fetched, true) == null && Concrete(fetched) is Type concrete && (depth < MaxDepth || concrete.Assembly == Engine))
					Add(go, concrete, depth, work);
		}

		private static IEnumerable<Type> AllTypes(Type t) => t.GetNestedTypes(BindingFlags.NonPublic | BindingFlags.Public).SelectMany(AllTypes).Prepend(t);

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
