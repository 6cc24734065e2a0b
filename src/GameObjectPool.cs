/*
 * Pools inactive copies of a prefab, handing out the first inactive one and instantiating more
 * only when all are in use. The pool fills lazily: the first GetAvailableInstance call records its
 * parent and creates minimumPoolCount instances under it, and later creations reuse that recorded
 * parent. An instance counts as free purely because its GameObject is inactive, so handing one out
 * does not mark it taken. The caller must activate it, and deactivating it returns it to the pool.
 */
using System.Collections.Generic;
using Defiance;
using UnityEngine;

namespace Archmage
{
    [System.Serializable]
    public class GameObjectPool<T> where T : MonoBehaviour
    {
        public GameObject prefab;
        public int minimumPoolCount = 10;
        protected List<T> instances;
        protected Transform parent;

        public T GetAvailableInstance(Transform setParent)
        {
            if (instances == null)
            {
                InitializePool(setParent);
            }

            T available = default(T);

            for (int i = 0; i < instances.Count; i++)
            {
                if (!instances[i].gameObject.activeSelf)
                {
                    available = instances[i];
                    break;
                }
            }

            if (available == null)
            {
                available = CreateInstance();
            }

            // Reparents only when needed, because every pooled copy is created under the parent
            // recorded at initialization rather than the one passed now.
            if (available.transform.parent != setParent)
            {
                available.transform.SetParent(setParent);
            }

            return available;
        }

        public List<T> GetAllActiveInstances()
        {
            List<T> activeInstances = new List<T>();
            if (instances == null)
            {
                return activeInstances;
            }
            for (int i = 0; i < instances.Count; i++)
            {
                if (instances[i].gameObject.activeSelf)
                {
                    activeInstances.Add(instances[i]);
                }
            }
            return activeInstances;
        }

        public void DeactivateAll()
        {
            if (instances == null)
            {
                return;
            }
            foreach (T t in instances)
            {
                t.gameObject.SetActive(false);
            }
        }

        protected void InitializePool(Transform setParent)
        {
            parent = setParent;
            instances = new List<T>();

            for (int i = 0; i < minimumPoolCount; i++)
            {
                CreateInstance();
            }
        }

        protected T CreateInstance()
        {
            if (prefab == null)
            {
                DLogger.Error(815, "Prefab is null. Must set a prefab for this to be used internally properly.", ErrorSeverity.Critical, ProcessTag.Pool);
                return default(T);
            }

            GameObject instantiated = Object.Instantiate(prefab, parent);
            // Includes inactive children, so the component may sit below the prefab root. Only
            // that component's GameObject is then deactivated and tested for activity, not
            // necessarily the root.
            T newInstance = instantiated.GetComponentInChildren<T>(true);
            newInstance.gameObject.SetActive(false);
            instances.Add(newInstance);

            return newInstance;
        }
    }
}
