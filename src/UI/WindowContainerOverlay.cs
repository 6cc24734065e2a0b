/*
 * Uses the same static pattern for overlay windows: Awake stores the transform, Get returns it,
 * and Dispose destroys every child under it.
 */
using UnityEngine;
using Defiance;

namespace Archmage.UI
{
   public class WindowContainerOverlay : MonoBehaviour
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
