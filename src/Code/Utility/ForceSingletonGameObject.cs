using System.Collections.Generic;
using UnityEngine;

namespace Code.Utility
{
    public class ForceSingletonGameObject : MonoBehaviour
    {
        public static Dictionary<string, GameObject> singletons = new Dictionary<string, GameObject>();
        public GameObject targetObject;
        public string SingletonId;
        
        /// <summary>
        /// A destroyed object compares equal to null in Unity, so its id is taken over; otherwise, if a
        /// different live copy exists, this one is deactivated.
        /// </summary>
        void OnEnable()
        {
            if (singletons.TryGetValue(SingletonId, out var obj))
            {
                if (obj == null)
                {
                    singletons[SingletonId] = targetObject;
                }
                else if (obj != targetObject)
                {
                    targetObject.SetActive(false);
                }
            }
            else
            {
                singletons.Add(SingletonId, targetObject);
            }
        }
    }
}
