// Stand-in for the Unity engine: SceneManager and Scene (UnityEngine.SceneManagement), an in-memory list of scenes.
// Scenes are not shipped: a loaded scene starts empty, and EngineHost.SceneBuilder may fill it before sceneLoaded.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	internal sealed class SceneData
	{
		internal readonly int handle;
		internal readonly string name;
		internal readonly List<GameObject> roots = new();
		internal bool isLoaded;

		internal SceneData(int handle, string name)
		{
			this.handle = handle;
			this.name = name;
		}
	}

	public struct Scene : IEquatable<Scene>
	{
		internal Scene(int handle) => this.handle = handle;

		public int handle { get; }

		private SceneData Data => SceneManager.Get(handle);

		public string name => Data?.name;

		/// <summary>
		/// Built from a fixed folder and the scene name; Unity reports the scene asset's real path.
		/// </summary>
		public string path => Data == null ? "" : "Assets/Scenes/" + Data.name + ".unity";

		public bool isLoaded => Data?.isLoaded ?? false;

		/// <summary>
		/// Always -1, which Unity gives only to scenes missing from the build settings, so no scene
		/// here has a build index.
		/// </summary>
		public int buildIndex => -1;

		public int rootCount => Data?.roots.Count ?? 0;

		public bool IsValid() => Data != null;

		public GameObject[] GetRootGameObjects() => Data?.roots.Where(Object.IsAlive).ToArray() ?? Array.Empty<GameObject>();

		public void GetRootGameObjects(List<GameObject> rootGameObjects)
		{
			rootGameObjects.Clear();
			rootGameObjects.AddRange(GetRootGameObjects());
		}

		public static bool operator ==(Scene lhs, Scene rhs) => lhs.handle == rhs.handle;

		public static bool operator !=(Scene lhs, Scene rhs) => lhs.handle != rhs.handle;

		public bool Equals(Scene other) => handle == other.handle;

		public override bool Equals(object other) => other is Scene s && Equals(s);

		public override int GetHashCode() => handle;
	}

	public static class SceneManager
	{
		private static readonly Dictionary<int, SceneData> scenes = new();
		private static readonly List<SceneData> loaded = new();
		private static readonly List<(AsyncOperation operation, Action run, bool isLoad)> pending = new();
		private static SceneData active, dontDestroyOnLoad, building;
		private static int lastHandle;

		// Before the first load there is one empty, valid first scene.
		static SceneManager()
		{
			active = Create("");
			active.isLoaded = true;
		}

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static event UnityAction<Scene> sceneUnloaded;
		public static event UnityAction<Scene, Scene> activeSceneChanged;

		public static int sceneCount => loaded.Count;

		internal static SceneData Get(int handle) => scenes.TryGetValue(handle, out SceneData data) ? data : null;

		// New GameObjects go into the scene being built, else into the active scene.
		internal static SceneData SceneForNewObjects => building ?? active;

		internal static IEnumerable<SceneData> AllScenes() => dontDestroyOnLoad == null ? loaded.ToArray() : loaded.Append(dontDestroyOnLoad).ToArray();

		private static Scene ToScene(SceneData data) => new Scene(data?.handle ?? 0);

		private static SceneData Create(string name)
		{
			var data = new SceneData(++lastHandle, name);
			scenes[data.handle] = data;
			loaded.Add(data);
			return data;
		}

		public static Scene GetSceneAt(int index) => ToScene(loaded[index]);

		public static Scene GetActiveScene() => ToScene(active);

		public static Scene GetSceneByName(string name) => ToScene(loaded.FirstOrDefault(s => s.name == name));

		public static bool SetActiveScene(Scene scene)
		{
			SceneData data = Get(scene.handle);
			if (data == null || !data.isLoaded || data == dontDestroyOnLoad) return false;
			SetActive(data);
			return true;
		}

		private static void SetActive(SceneData data)
		{
			if (data == active) return;
			Scene previous = ToScene(active);
			active = data;
			activeSceneChanged?.Invoke(previous, ToScene(data));
		}

		public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

		// Loads at once (the engine finishes on the next frame).
		public static void LoadScene(string sceneName, LoadSceneMode mode) => Load(sceneName, mode);

		public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

		// Loads at the start of the next frame once allowSceneActivation is true.
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			var operation = new AsyncOperation();
			pending.Add((operation, () => Load(sceneName, mode), true));
			return operation;
		}

		public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));

		public static AsyncOperation UnloadSceneAsync(Scene scene)
		{
			SceneData data = Get(scene.handle);
			if (data == null || !loaded.Contains(data) || loaded.Count == 1)
			{
				Debug.LogError("Scene to unload is invalid or is the last loaded scene.");
				return null;
			}

			var operation = new AsyncOperation();
			pending.Add((operation, () => Unload(data), false));
			return operation;
		}

		public static void MoveGameObjectToScene(GameObject go, Scene scene)
		{
			SceneData data = Get(scene.handle);
			// A child GameObject or an unknown scene is ignored without a message; Unity reports
			// an error for both.
			if (data == null || go.transform.parent != null) return;
			go.ownScene?.roots.Remove(go);
			go.ownScene = data;
			data.roots.Add(go);
		}

		internal static void MoveToDontDestroyOnLoad(GameObject root)
		{
			if (root.ownScene == null) return;
			dontDestroyOnLoad ??= new SceneData(-1, "DontDestroyOnLoad") { isLoaded = true };
			scenes[-1] = dontDestroyOnLoad;
			MoveGameObjectToScene(root, ToScene(dontDestroyOnLoad));
		}

		private static void Load(string sceneName, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
			{
				foreach (SceneData old in loaded.ToArray()) Unload(old);
			}

			// Any name yields a new empty scene, unlike Unity, which logs an error and loads
			// nothing for a scene not in the build settings.
			SceneData data = Create(sceneName);
			data.isLoaded = true;
			if (mode == LoadSceneMode.Single || active == null)
				SetActive(data);

			building = data;
			try
			{
				EngineHost.SceneBuilder?.Invoke(ToScene(data));
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			finally
			{
				building = null;
			}

			sceneLoaded?.Invoke(ToScene(data), mode);
		}

		private static void Unload(SceneData data)
		{
			Scene scene = ToScene(data);
			foreach (GameObject root in data.roots.ToArray()) Object.DestroyImmediate(root);
			data.isLoaded = false;
			loaded.Remove(data);
			scenes.Remove(data.handle);
			if (data == active)
			{
				active = null;
				if (loaded.Count > 0) SetActive(loaded[0]);
			}

			sceneUnloaded?.Invoke(scene);
		}

		// Runs the queued loads and unloads, in order; a load waiting for allowSceneActivation holds the queue.
		internal static void RunPending()
		{
			while (pending.Count > 0)
			{
				(AsyncOperation operation, Action run, bool isLoad) = pending[0];
				if (isLoad && !operation.allowSceneActivation)
				{
					operation.progress = 0.9f;
					return;
				}

				pending.RemoveAt(0);
				try
				{
					run();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}

				operation.Complete();
			}
		}
	}
}
