/*
 * Loads a typed asset by path from Unity's Resources folders.
 */
using UnityEngine;

namespace Archmage
{
    public class InstanceLoader
    {
        public static T Load<T>(string name) where T : Object
        {
            return Resources.Load<T>(name);
        }
    }
}
