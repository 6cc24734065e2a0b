using UnityEngine;

namespace Defiance
{
    /// <summary>
    /// Keeps objects created at run time together under one object. The scene may provide it;
    /// otherwise it is created on first use.
    /// </summary>
    public class SceneLoader : MonoBehaviour
    {
        private static SceneLoader instance;

        public static SceneLoader Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameObject("SceneLoader").AddComponent<SceneLoader>();
                }
                return instance;
            }
        }

        void Awake()
        {
            instance = this;
        }

        void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }

        /// <summary>
        /// A copy of the prefab at the given world position and rotation, as a child of this object.
        /// </summary>
        public GameObject Instantiate(GameObject prefab, Vector3 position, Quaternion rotation)
        {
            return Instantiate(prefab, position, rotation, transform);
        }
    }
}
