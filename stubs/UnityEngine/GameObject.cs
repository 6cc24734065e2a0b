// Stand-in for the Unity engine: GameObject, a named holder of components in a Transform tree.
// A GameObject is live (receives messages) while its root belongs to a loaded scene; prefab templates belong to none.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new();
		internal SceneData ownScene;
		private Transform transformRef;
		private bool activeSelfFlag = true;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, SceneManager.SceneForNewObjects) { }

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type type in components) AddComponent(type);
		}

		internal GameObject(string name, SceneData scene, bool rect = false)
		{
			this.name = name;
			SetTransform(rect ? new RectTransform() : new Transform());
			ownScene = scene;
			scene?.roots.Add(this);
		}

		public Transform transform => transformRef;

		public GameObject gameObject => this;

		/// <summary>
		/// Any string is accepted here, while the engine throws when the tag is not defined in the
		/// project's tag list.
		/// </summary>
		public string tag { get; set; } = "Untagged";

		/// <summary>
		/// Any int is stored here, while the engine accepts only layers 0 to 31 and logs an error
		/// for any other value.
		/// </summary>
		public int layer { get; set; }

		public bool activeSelf => activeSelfFlag;

		public bool activeInHierarchy => activeSelfFlag && (transformRef.parentT == null || transformRef.parentT.gameObject.activeInHierarchy);

		public Scene scene => new Scene(RootScene?.handle ?? 0);

		internal SceneData RootScene => transformRef.root.gameObject.ownScene;

		internal bool IsLive => IsAlive(this) && RootScene != null;

		public bool CompareTag(string tag) => this.tag == tag;

		internal void SetTransform(Transform t)
		{
			t.go = this;
			if (transformRef != null) components.Remove(transformRef);
			components.Insert(0, t);
			transformRef = t;
		}

		public void SetActive(bool value)
		{
			if (activeSelfFlag == value) return;
			bool was = activeInHierarchy;
			activeSelfFlag = value;
			if (was != activeInHierarchy && IsLive) SendActivation(!was);
		}

		// Awake/OnEnable (or OnDisable) down the tree, as the engine does when a hierarchy changes activity.
		internal void SendActivation(bool active)
		{
			foreach (Component c in components.ToArray())
			{
				if (c is MonoBehaviour mb && IsAlive(mb))
				{
					if (active) mb.Activate();
					else mb.Deactivate(true);
				}
			}

			foreach (Transform child in transformRef.children.ToArray())
			{
				if (child.gameObject.activeSelfFlag) child.gameObject.SendActivation(active);
			}
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				// Only the first type of each RequireComponent is added here, while the engine
				// adds every type the attribute names.
				if (GetComponent(require.m_Type0) == null) AddComponent(require.m_Type0);
			}

			if (typeof(Transform).IsAssignableFrom(componentType))
			{
				if (componentType == typeof(RectTransform) && transformRef is not RectTransform) transformRef.ReplaceWith(new RectTransform());
				return transformRef;
			}

			var c = (Component)Activator.CreateInstance(componentType, true);
			c.go = this;
			components.Add(c);
			if (c is MonoBehaviour mb && IsLive && activeInHierarchy) mb.Activate();
			return c;
		}

		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

		public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type);

		public Component[] GetComponents(Type type) => components.Where(type.IsInstanceOfType).ToArray();

		public T[] GetComponents<T>() => components.Where(c => c is T).Cast<T>().ToArray();

		public void GetComponents<T>(List<T> results)
		{
			results.Clear();
			results.AddRange(GetComponents<T>());
		}

		public Component GetComponentInChildren(Type type, bool includeInactive = false) => InChildren(type, includeInactive).FirstOrDefault();

		public T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => InChildren(type, includeInactive).ToArray();

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => InChildren(typeof(T), includeInactive).Cast<T>().ToArray();

		public void GetComponentsInChildren<T>(bool includeInactive, List<T> result)
		{
			result.Clear();
			result.AddRange(GetComponentsInChildren<T>(includeInactive));
		}

		public Component GetComponentInParent(Type type, bool includeInactive = false) => InParents(type, includeInactive).FirstOrDefault();

		public T GetComponentInParent<T>(bool includeInactive = false) => (T)(object)GetComponentInParent(typeof(T), includeInactive);

		public Component[] GetComponentsInParent(Type type, bool includeInactive = false) => InParents(type, includeInactive).ToArray();

		public T[] GetComponentsInParent<T>(bool includeInactive = false) => InParents(typeof(T), includeInactive).Cast<T>().ToArray();

		private IEnumerable<Component> InChildren(Type type, bool includeInactive) =>
			Tree(includeInactive).SelectMany(go => go.components.Where(type.IsInstanceOfType)).ToList();

		private IEnumerable<Component> InParents(Type type, bool includeInactive)
		{
			var found = new List<Component>();
			for (Transform t = transformRef; t != null; t = t.parentT)
			{
				if (includeInactive || t.gameObject.activeInHierarchy) found.AddRange(t.gameObject.components.Where(type.IsInstanceOfType));
			}

			return found;
		}

		// This object and its descendants, depth first; inactive ones only when asked for.
		internal IEnumerable<GameObject> Tree(bool includeInactive = true)
		{
			if (!includeInactive && !activeInHierarchy) yield break;
			yield return this;
			foreach (Transform child in transformRef.children.ToArray())
			{
				foreach (GameObject go in child.gameObject.Tree(includeInactive)) yield return go;
			}
		}

		// Every GameObject of the loaded scenes, in hierarchy order.
		internal static List<GameObject> LiveObjects() =>
			SceneManager.AllScenes().SelectMany(s => s.roots.ToArray()).SelectMany(root => root.Tree()).Where(IsAlive).ToList();

		public static GameObject Find(string name)
		{
			if (name.Contains('/'))
			{
				string[] parts = name.TrimStart('/').Split('/', 2);
				foreach (GameObject root in SceneManager.AllScenes().SelectMany(s => s.roots))
				{
					if (root.name != parts[0] || !root.activeInHierarchy) continue;
					Transform t = parts.Length > 1 ? root.transform.Find(parts[1]) : root.transform;
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}

				return null;
			}

			return LiveObjects().FirstOrDefault(go => go.name == name && go.activeInHierarchy);
		}

		internal override void DestroyNow()
		{
			if (isDestroyed) return;
			if (IsLive && activeInHierarchy) SendActivation(false);
			bool live = IsLive;
			transformRef.Detach();
			ownScene?.roots.Remove(this);
			DestroyTree(live);
		}

		private void DestroyTree(bool live)
		{
			foreach (Component c in components.ToArray())
			{
				if (c is MonoBehaviour mb) mb.DestroyBehaviour(live);
				c.isDestroyed = true;
			}

			isDestroyed = true;
			foreach (Transform child in transformRef.children.ToArray()) child.gameObject.DestroyTree(live);
		}
	}
}
