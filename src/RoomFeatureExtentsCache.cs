/*
 * A lazily created singleton that maps a resource path to the half-size of the combined renderer
 * bounds of the prefab at that path. Each path is loaded and measured only once. A path whose
 * prefab fails to load is cached as zero extents, so it is not loaded again.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Archmage
{
	public class RoomFeatureExtentsCache
	{
		private static RoomFeatureExtentsCache _instance;
		private static Dictionary<string, DV3> extentsCache;
		private GameObject go;

		public static RoomFeatureExtentsCache Instance
		{
			get
			{
				if (_instance == null) {
					_instance = new RoomFeatureExtentsCache();
				}
				return _instance;
			}
		}

		private RoomFeatureExtentsCache()
		{
			extentsCache = new Dictionary<string, DV3>();
		}

		/// <summary>
		/// The bounds start at the first renderer with nonzero extents and grow to take in every
		/// later nonzero one. If every renderer has zero extents, the first renderer's bounds are
		/// used, and an object with no renderers gives zero. For example, two size-2 cubes at x 0
		/// and x 4 span -1 to 5, so the x extent is 3.
		/// </summary>
		public DV3 ComputeExtentsOfGameObject(GameObject go)
		{
			Renderer[] renderers = go.GetComponentsInChildren<Renderer>();
			if (renderers.Length != 0) {
				Bounds bounds = renderers[0].bounds;
				bool seeded = false;
				foreach (Renderer renderer in renderers) {
					if (renderer.bounds.extents != Vector3.zero) {
						if (!seeded) {
							bounds = renderer.bounds;
							seeded = true;
						} else {
							bounds.Encapsulate(renderer.bounds);
						}
					}
				}
				return new DV3(bounds.extents);
			}
			return new DV3();
		}

		public DV3 GetExtentsFor(string prefabPath)
		{
			if (!extentsCache.ContainsKey(prefabPath)) {
				go = Resources.Load<GameObject>(prefabPath);
				if (go == null) {
					extentsCache.Add(prefabPath, new DV3());
					return new DV3();
				}
				extentsCache.Add(prefabPath, ComputeExtentsOfGameObject(go));
			}
			// The cached DV3 itself is returned, so changing it changes the cache for every later
			// caller.
			return extentsCache[prefabPath];
		}

		public void Log()
		{
			foreach (string key in extentsCache.Keys) {
				LogFile.Write("ExtentsCache", string.Format("{0}: {1}", key, extentsCache[key]));
			}
		}
	}
}
