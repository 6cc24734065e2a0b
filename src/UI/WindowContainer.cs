/*
 * Holds the transform of the last instance to run Awake as a static window parent. Get returns
 * null before any Awake, and Dispose destroys its children.
 */
using UnityEngine;
using Defiance;

namespace Archmage.UI
{
   public class WindowContainer : MonoBehaviour
   {
      private static Transform container;
      private void Awake()
      {
         container = transform;
      }

      public static Transform Get()
      {
         return container;
      }

      public static void Dispose()
      {
         container.DestroyAllChildren();
      }
   }
}
