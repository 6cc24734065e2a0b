// Stand-in for the Unity engine: the built-in components the game touches (camera, renderers, light, physics,
// particles, audio, animation). Value holders and no-ops: nothing is rendered, simulated or played; rays are cast against
// the colliders' boxes, and a thrown body comes to rest on the collider below it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public sealed class Camera : Behaviour
	{
		private static readonly List<Camera> cameras = new();

		public Camera()
		{
			lock (cameras) cameras.Add(this);
		}

		// The first enabled camera tagged MainCamera, as in the engine; null while the scenes hold none.
		public static Camera main
		{
			get
			{
				lock (cameras)
				{
					cameras.RemoveAll(c => c.isDestroyed);
					return cameras.Find(c => c.isActiveAndEnabled && c.CompareTag("MainCamera"));
				}
			}
		}

		public float orthographicSize { get; set; } = 5f;
		public float aspect { get; set; } = 16f / 9f;
		public float farClipPlane { get; set; } = 1000f;
		public RenderTexture targetTexture { get; set; }
		public int pixelWidth => Screen.width;
		public int pixelHeight => Screen.height;

		public Vector3 ScreenToWorldPoint(Vector3 position) => position;
		public Vector3 WorldToScreenPoint(Vector3 position) => position;
		public Ray ScreenPointToRay(Vector3 position) => new Ray(position, Vector3.forward);
		public void Render() { }
	}

	public struct Ray
	{
		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}

		public Vector3 origin { get; set; }
		public Vector3 direction { get; set; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; set; }
		public Transform transform => collider?.transform;
	}

	// Rays against the axis-aligned bounds of the colliders of the loaded scenes (no simulation): the nearest one hit.
	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity) =>
			Raycast(ray.origin, ray.direction, out hitInfo, maxDistance);

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
		{
			hitInfo = default;
			float nearest = maxDistance;
			foreach ((Collider collider, float distance) in Hits(origin, direction, maxDistance))
				if (distance <= nearest) { nearest = distance; hitInfo = new RaycastHit { collider = collider }; }
			return hitInfo.collider != null;
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity) =>
			Hits(origin, direction, maxDistance).Select(h => new RaycastHit { collider = h.collider }).ToArray();

		// The slab test of each live, enabled collider's box with volume; the distance along the ray where it enters.
		internal static List<(Collider collider, float distance)> Hits(Vector3 origin, Vector3 direction, float maxDistance)
		{
			Vector3 d = direction.normalized;
			var hits = new List<(Collider, float)>();
			foreach (Collider collider in Collider.Live())
			{
				Bounds b = collider.bounds;
				if (b.size == Vector3.zero) continue;
				float near = 0f, far = maxDistance;
				for (int i = 0; i < 3 && near <= far; i++)
				{
					if (MathF.Abs(d[i]) < 1e-6f)
					{
						if (origin[i] < b.min[i] || origin[i] > b.max[i]) far = -1f;
						continue;
					}
					float t1 = (b.min[i] - origin[i]) / d[i], t2 = (b.max[i] - origin[i]) / d[i];
					near = MathF.Max(near, MathF.Min(t1, t2));
					far = MathF.Min(far, MathF.Max(t1, t2));
				}
				if (near <= far) hits.Add((collider, near));
			}
			return hits;
		}
	}

	public class Collision
	{
		public Vector3 relativeVelocity { get; set; }
	}

	public class Renderer : Component
	{
		private Material[] materialList = Array.Empty<Material>();

		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }
		public int sortingLayerID { get; set; }
		public Bounds bounds => new Bounds(transform.position, Vector3.zero);

		public Material material
		{
			get => materialList.Length > 0 ? materialList[0] : null;
			set => materialList = new[] { value };
		}

		public Material[] materials
		{
			get => (Material[])materialList.Clone();
			set => materialList = value ?? Array.Empty<Material>();
		}
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public sealed class MeshRenderer : Renderer { }

	public sealed class LineRenderer : Renderer { }

	public sealed class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
	}

	public sealed class Light : Behaviour
	{
		public float intensity { get; set; } = 1f;
		public float range { get; set; } = 10f;
	}

	public class Collider : Component
	{
		private static readonly List<Collider> colliders = new();

		public Collider()
		{
			lock (colliders) colliders.Add(this);
		}

		public bool enabled { get; set; } = true;
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

		// The enabled colliders on active objects of the loaded scenes (not those of prefab templates).
		internal static List<Collider> Live()
		{
			lock (colliders)
			{
				colliders.RemoveAll(c => c.isDestroyed);
				return colliders.FindAll(c => c.enabled && c.go != null && c.go.IsLive && c.go.activeInHierarchy);
			}
		}
	}

	// A box of the given size (the engine's default: a unit cube) about its centre; its bounds are not turned with the object.
	public sealed class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		public override Bounds bounds
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, new Vector3(MathF.Abs(scale.x), MathF.Abs(scale.y), MathF.Abs(scale.z))));
			}
		}
	}

	public class Collider2D : Behaviour { }

	public sealed class PolygonCollider2D : Collider2D { }

	// A body that a force sets moving comes to rest a short while later (no simulation): it rests on the nearest collider
	// below it that no body holds (the ground, not another die thrown with it), and one of its own colliders, a random pick
	// (the face it lands on), touches that one: the scripts of that collider's object get OnTriggerStay with it.
	public sealed class Rigidbody : Component
	{
		private const float MovingTime = 2f;
		private static readonly List<Rigidbody> moving = new();
		private float restTime;

		public Vector3 velocity { get; set; }
		public bool isKinematic { get; set; }
		public float sleepThreshold { get; set; } = 0.005f;

		public void AddForce(Vector3 force)
		{
			restTime = Time.fixedTime + MovingTime;
			lock (moving) if (!moving.Contains(this)) moving.Add(this);
		}

		public bool IsSleeping()
		{
			lock (moving) return !moving.Contains(this);
		}

		// The physics step after FixedUpdate: the bodies whose while is up come to rest.
		internal static void Step()
		{
			List<Rigidbody> resting;
			lock (moving)
			{
				resting = moving.FindAll(b => b.isDestroyed || b.restTime <= Time.fixedTime);
				moving.RemoveAll(resting.Contains);
			}

			foreach (Rigidbody body in resting.Where(b => !b.isDestroyed))
			{
				Collider[] own = body.GetComponentsInChildren<Collider>();
				Collider below = Physics.Hits(body.transform.position, Vector3.down, float.PositiveInfinity)
					.Where(h => h.collider.GetComponentInParent<Rigidbody>() == null).OrderBy(h => h.distance).Select(h => h.collider).FirstOrDefault();
				if (below == null || own.Length == 0) continue;
				foreach (MonoBehaviour mb in own[Random.Range(0, own.Length)].GetComponents<MonoBehaviour>())
					if (mb.isActiveAndEnabled && Messages.Find(mb.GetType(), "OnTriggerStay", 1) != null) Messages.Call(mb, "OnTriggerStay", below);
			}
		}
	}

	public sealed class ParticleSystem : Component
	{
		private float simulationSpeed = 1f;

		public MainModule main => new MainModule(this);
		public void Play() { }
		public void Stop() { }
		public void Emit(int count) { }
		public bool IsAlive() => false;

		public struct MainModule
		{
			private readonly ParticleSystem system;

			internal MainModule(ParticleSystem system) => this.system = system;

			public float duration => 5f;
			public MinMaxCurve startLifetime => new MinMaxCurve { constantMax = 5f };
			public MinMaxCurve startDelay => new MinMaxCurve();

			public float simulationSpeed
			{
				get => system.simulationSpeed;
				set => system.simulationSpeed = value;
			}
		}

		public struct MinMaxCurve
		{
			public float constantMax { get; set; }
		}
	}

	public sealed class AudioSource : Behaviour
	{
		public float panStereo { get; set; }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
	}

	public sealed class AudioListener : Behaviour { }

	public sealed class AudioReverbZone : Behaviour { }

	public struct AnimatorStateInfo
	{
		public float normalizedTime;
	}

	// No animation runs: bools are remembered, every state is at its end.
	public class Animator : Behaviour
	{
		private readonly Dictionary<string, bool> bools = new();

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		public void SetBool(string name, bool value) => bools[name] = value;
		public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
		public void SetTrigger(string name) { }
		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { }
		public void StopPlayback() { }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { normalizedTime = 1f };
	}
}
