// Stand-in for the Unity engine: Resources, over the folder EngineHost.ResourcesPath.
// Files are stored with their extension (Data/Foo.json, .txt, .xml, .bytes, .xlsx, ...); the path asked for has none,
// and is matched without regard to case, as in the engine. A TextAsset gives the file's text and bytes; any other asset
// type gives a blank placeholder of the type asked for, named after the file; null where no such file exists, save for
// art (sprites, textures, materials, animator controllers, audio and video clips): art is not shipped, so Load gives a blank one.
// LoadAll over a folder gives one asset per file, subfolders included. Assets are cached until UnloadAsset.
//
// Prefabs (Load<GameObject>, or a Component type, or Load(path) of a prefab) are read from "<path>.prefab.json",
// a plain format of this stand-in:
//   { "name": "Root", "components": ["Full.Type.Name", ...], "children": [ { same shape }, ... ] }
// A GameObject given with "active": false is inactive in the prefab (as a panel hidden until shown).
// A component may be given with serialized field values instead: { "type": "Full.Type.Name", "field": value, ... },
// filled as JsonUtility.FromJsonOverwrite does; a reference field given as null is left empty (None in the engine).
// A control's event (a Button's "onClick", a Toggle's, Slider's or TMP_Dropdown's "onValueChanged") is given as a list
// of persistent calls, each naming a component type and its public method, with an "argument" where the method takes a
// fixed one; the target is that component on the control's object or its parents:
//   { "type": "UnityEngine.UI.Button", "onClick": [{ "target": "Full.Type.Name", "method": "Method", "argument": "text" }] }
// A method taking the event's own value type (bool, float, int, string) gets the control's value; one taking nothing is
// called plainly.
// Component types are looked up by full name across the loaded assemblies ("UnityEngine.RectTransform" makes the
// transform a RectTransform). The result is a template GameObject outside every scene: it receives no messages and
// Instantiate copies it into the active scene.
//
// ScriptableObject assets are read from "<path>.asset.json", a plain format of this stand-in: a JSON object of the
// asset's serialized fields as JsonUtility writes them, plus "m_Script" with the full name of the asset's class
// (needed when the asset is loaded without a type):
//   { "m_Script": "Full.Type.Name", "someField": 1, ... }
// The fields are filled with JsonUtility.FromJsonOverwrite before the asset's Awake and OnEnable.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public sealed class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	public static class Resources
	{
		private const string PrefabSuffix = ".prefab.json";
		private const string AssetSuffix = ".asset.json";
		private static readonly object gate = new();
		private static readonly Dictionary<(string file, Type type), Object> cache = new();
		private static readonly Dictionary<string, Type> typeCache = new();
		private static readonly Dictionary<(string path, bool all), List<string>> fileCache = new();
		private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Component, HashSet<string>> emptyReferences = new();

		/// <summary> Whether the prefab gives this reference field of the component as null (left empty). </summary>
		public static bool IsLeftEmpty(Component component, string field) => emptyReferences.TryGetValue(component, out var fields) && fields.Contains(field);

		public static Object Load(string path) => Load(path, typeof(Object));

		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

		public static Object Load(string path, Type systemTypeInstance)
		{
			lock (gate)
			{
				List<string> files = Files(path, false);
				bool wantsPrefab = typeof(GameObject) == systemTypeInstance || typeof(Component).IsAssignableFrom(systemTypeInstance);
				string file = files.FirstOrDefault(f => IsPrefab(f) == wantsPrefab) ?? files.FirstOrDefault();
				if (file == null && IsArt(systemTypeInstance)) file = "art:" + path;
				return file == null ? null : LoadFile(file, systemTypeInstance);
			}
		}

		public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));

		public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();

		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			lock (gate)
			{
				return Files(path, true).Select(f => LoadFile(f, systemTypeInstance)).Where(a => a != null).ToArray();
			}
		}

		public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));

		public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));

		// Loads at once; the request completes on the main thread's next frame.
		public static ResourceRequest LoadAsync(string path, Type type)
		{
			var request = new ResourceRequest { asset = Load(path, type) };
			if (EngineHost.MainThreadContext != null) EngineHost.MainThreadContext.Post(_ => request.Complete(), null);
			else request.Complete();
			return request;
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			lock (gate)
			{
				foreach (var key in cache.Where(p => ReferenceEquals(p.Value, assetToUnload)).Select(p => p.Key).ToList()) cache.Remove(key);
			}
		}

		private static bool IsArt(Type type) => typeof(Sprite) == type || typeof(Texture).IsAssignableFrom(type) || typeof(Material) == type || typeof(RuntimeAnimatorController).IsAssignableFrom(type)
			|| typeof(AudioClip) == type || typeof(Video.VideoClip) == type;

		private static bool IsPrefab(string file) => file.EndsWith(PrefabSuffix, StringComparison.OrdinalIgnoreCase);

		private static bool IsAsset(string file) => file.EndsWith(AssetSuffix, StringComparison.OrdinalIgnoreCase);

		private static string AssetName(string file)
		{
			string name = Path.GetFileName(file);
			if (IsAsset(name)) return name[..^AssetSuffix.Length];
			return IsPrefab(name) ? name[..^PrefabSuffix.Length] : Path.GetFileNameWithoutExtension(name);
		}

		// The files of an asset path; for LoadAll also every file below the folder of that path.
		private static List<string> Files(string path, bool all)
		{
			if (EngineHost.ResourcesPath == null || path == null) return new List<string>();
			var key = (EngineHost.ResourcesPath + "|" + path.ToLowerInvariant(), all);
			if (!fileCache.TryGetValue(key, out List<string> found)) fileCache[key] = found = FindFiles(path, all);
			return found;
		}

		private static List<string> FindFiles(string path, bool all)
		{
			var found = new List<string>();
			string[] parts = path.Replace('\\', '/').Split('/', StringSplitOptions.RemoveEmptyEntries);
			string dir = EngineHost.ResourcesPath;
			for (int i = 0; i < parts.Length - 1 && dir != null; i++) dir = Entry(Directory.GetDirectories(dir), parts[i]);
			if (dir == null || !Directory.Exists(dir)) return found;
			if (parts.Length == 0)
			{
				if (all) found.AddRange(Directory.GetFiles(dir, "*", SearchOption.AllDirectories));
			}
			else
			{
				found.AddRange(Directory.GetFiles(dir).Where(f => string.Equals(AssetName(f), parts[^1], StringComparison.OrdinalIgnoreCase)));
				string sub = all ? Entry(Directory.GetDirectories(dir), parts[^1]) : null;
				if (sub != null) found.AddRange(Directory.GetFiles(sub, "*", SearchOption.AllDirectories));
			}

			found.Sort(StringComparer.Ordinal);
			return found;
		}

		private static string Entry(string[] entries, string name) =>
			entries.FirstOrDefault(e => Path.GetFileName(e) == name) ?? entries.FirstOrDefault(e => string.Equals(Path.GetFileName(e), name, StringComparison.OrdinalIgnoreCase));

		private static Object LoadFile(string file, Type type)
		{
			if (type == typeof(Object)) type = IsPrefab(file) ? typeof(GameObject) : IsAsset(file) ? ScriptType(file) : typeof(TextAsset);
			if (type == null) return null;
			if (cache.TryGetValue((file, type), out Object asset)) return asset;

			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				if (!cache.TryGetValue((file, typeof(GameObject)), out Object template))
				{
					var calls = new List<(GameObject control, Events.UnityEventBase unityEvent, JObject call)>();
					template = IsPrefab(file) ? BuildPrefab(JObject.Parse(File.ReadAllText(file)), calls) : new GameObject(AssetName(file), (SceneManagement.SceneData)null);
					foreach (var (control, unityEvent, call) in calls)
						unityEvent.AddPersistentListener(control.GetComponentInParent(FindType((string)call["target"]), true), (string)call["method"], (string)call["argument"]);
					if (IsPrefab(file)) EngineHost.PrefabBuilder?.Invoke((GameObject)template);
					cache[(file, typeof(GameObject))] = template;
				}

				asset = type == typeof(GameObject) ? template : ((GameObject)template).GetComponent(type);
			}
			else if (type == typeof(TextAsset))
			{
				asset = new TextAsset(File.ReadAllBytes(file));
			}
			else if (typeof(ScriptableObject).IsAssignableFrom(type) && IsAsset(file))
			{
				var so = (ScriptableObject)Activator.CreateInstance(type, true);
				JsonUtility.FromJsonOverwrite(File.ReadAllText(file), so);
				so.SendCreated();
				asset = so;
			}
			else if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				asset = ScriptableObject.CreateInstance(type);
			}
			else if (!type.IsAbstract && typeof(Object).IsAssignableFrom(type))
			{
				asset = (Object)Activator.CreateInstance(type, true);
			}

			if (asset == null) return null;
			if (asset is not Component) asset.name = AssetName(file);
			return cache[(file, type)] = asset;
		}

		// The class named by an asset file's "m_Script" entry.
		private static Type ScriptType(string file)
		{
			string typeName = (string)JObject.Parse(File.ReadAllText(file))["m_Script"];
			Type type = typeName == null ? null : FindType(typeName);
			if (type != null && typeof(ScriptableObject).IsAssignableFrom(type)) return type;
			Debug.LogError($"Asset {file}: no ScriptableObject type {typeName}");
			return null;
		}

		private static GameObject BuildPrefab(JObject node, List<(GameObject, Events.UnityEventBase, JObject)> calls)
		{
			var go = new GameObject((string)node["name"] ?? "", (SceneManagement.SceneData)null);
			foreach (JToken entry in node["components"] ?? new JArray())
			{
				string typeName = (string)(entry is JObject ? entry["type"] : entry);
				Type type = FindType(typeName);
				if (type != null && typeof(Component).IsAssignableFrom(type))
				{
					Component component = go.AddComponent(type);
					if (entry is JObject fields)
					{
						foreach (JProperty p in fields.Properties().Where(p => p.Value is JArray).ToList())
						{
							if ((type.GetProperty(p.Name)?.GetValue(component) ?? type.GetField(p.Name)?.GetValue(component)) is not Events.UnityEventBase unityEvent) continue;
							calls.AddRange(p.Value.Children<JObject>().Select(call => (go, unityEvent, call)));
							p.Remove();
						}

						JsonUtility.FromJsonOverwrite(fields.ToString(), component);
						emptyReferences.Add(component, fields.Properties().Where(p => p.Value.Type == JTokenType.Null).Select(p => p.Name).ToHashSet());
					}
				}
				else Debug.LogError($"Prefab {go.name}: no component type {typeName}");
			}

			foreach (JObject child in node["children"]?.Children<JObject>() ?? Enumerable.Empty<JObject>())
			{
				BuildPrefab(child, calls).transform.SetParent(go.transform, false);
			}

			if (node["active"]?.Type == JTokenType.Boolean && !(bool)node["active"]) go.SetActive(false);
			return go;
		}

		private static Type FindType(string fullName)
		{
			if (!typeCache.TryGetValue(fullName, out Type type))
			{
				type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(fullName)).FirstOrDefault(t => t != null);
				typeCache[fullName] = type;
			}

			return type;
		}
	}
}
