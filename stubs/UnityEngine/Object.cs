// Stand-in for the Unity engine: UnityEngine.Object, the base of every engine object.
// A destroyed object compares equal to null, as in the engine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace UnityEngine
{
	public class Object
	{
		private static int lastInstanceId;
		private readonly int instanceId = Interlocked.Increment(ref lastInstanceId);
		private string objectName = "";
		internal bool isDestroyed;

		public string name
		{
			get => NameOwner.objectName;
			set => NameOwner.objectName = value;
		}

		// A component shares the name of its GameObject.
		internal virtual Object NameOwner => this;

		public int GetInstanceID() => instanceId;

		public override int GetHashCode() => instanceId;

		public override bool Equals(object other) => (other is Object || other == null) && this == (Object)other;

		public override string ToString() => IsAlive(this) ? $"{name} ({GetType().FullName})" : "null";

		internal static bool IsAlive(Object o) => o is not null && !o.isDestroyed;

		public static implicit operator bool(Object o) => IsAlive(o);

		public static bool operator ==(Object x, Object y)
		{
			if (x is null) return !IsAlive(y);
			if (y is null) return !IsAlive(x);
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) => !(x == y);

		// Destroy takes effect at the end of the frame (or after t seconds).
		public static void Destroy(Object obj, float t = 0f)
		{
			if (IsAlive(obj)) PlayerLoop.ScheduleDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false)
		{
			// allowDestroyingAssets is ignored here; Unity refuses to destroy an asset unless it
			// is true.
			if (IsAlive(obj)) obj.DestroyNow();
		}

		internal virtual void DestroyNow() => isDestroyed = true;

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// A child GameObject moves its whole root into DontDestroyOnLoad here; Unity instead
			// warns that it works only on root GameObjects and leaves the object in place.
			if (IsAlive(go)) SceneManagement.SceneManager.MoveToDontDestroyOnLoad(go.transform.root.gameObject);
		}

		public static Object Instantiate(Object original) => Cloner.Clone(original, null, false);

		public static Object Instantiate(Object original, Transform parent) => Cloner.Clone(original, parent, false);

		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Cloner.Clone(original, parent, instantiateInWorldSpace);

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, null, false, position, rotation);

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Cloner.Clone(original, parent, false, position, rotation);

		public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);

		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Instantiate((Object)original, parent, worldPositionStays);

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Instantiate((Object)original, position, rotation, parent);

		// Only objects of loaded scenes are found; inactive ones only when asked for.
		public static Object[] FindObjectsOfType(Type type, bool includeInactive = false) => FindAll(type, includeInactive).ToArray();

		public static Object FindObjectOfType(Type type, bool includeInactive = false) => FindAll(type, includeInactive).FirstOrDefault();

		public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object => FindAll(typeof(T), includeInactive).Cast<T>().ToArray();

		public static T FindObjectOfType<T>(bool includeInactive = false) where T : Object => (T)FindAll(typeof(T), includeInactive).FirstOrDefault();

		private static IEnumerable<Object> FindAll(Type type, bool includeInactive)
		{
			foreach (GameObject go in GameObject.LiveObjects())
			{
				if (!includeInactive && !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go))
				{
					yield return go;
					continue;
				}

				foreach (Component c in go.components.ToArray())
				{
					if (type.IsInstanceOfType(c) && IsAlive(c)) yield return c;
				}
			}
		}
	}
}
