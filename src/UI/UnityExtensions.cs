/*
 * Helpers for Unity: waits in game time rather than real time, sets layers recursively, finds a
 * camera-relative hand position, and checks whether the mouse is over an object on the UI layer.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Archmage.UI
{
	public static class UnityExtensions
	{
		/// <summary>
		/// Seconds are truncated to whole milliseconds; 1.2345 becomes 1234.
		/// </summary>
		public static async Task AwaitTimescaledSeconds(this float seconds)
		{
			await ((int) (seconds * 1000)).AwaitTimescaledMilliseconds();
		}

		public static async Task AwaitTimescaledMilliseconds(this int milliseconds)
		{
			// While the game is paused, yields each step and does not start the timer; a wait of
			// zero or less skips the pause check.
			while (milliseconds > 0 && Time.timeScale == 0f)
			{
				await Task.Yield();
			}
			// Scales the wait by timeScale, read once after any pause: 1000ms at timeScale 2
			// becomes a 500ms real delay. Later changes to timeScale do not affect a delay already
			// started.
			milliseconds = (int) (milliseconds / Time.timeScale);
			if (milliseconds > 0)
			{
				await Task.Delay(milliseconds);
			}
		}

		/// <summary>
		/// Walks the hierarchy depth-first, so every descendant gets the layer, not just the direct
		/// children.
		/// </summary>
		public static void SetGameLayerRecursive(this GameObject gameObject, int layer)
		{
			gameObject.layer = layer;
			foreach(Transform transform in gameObject.transform)
			{
				transform.gameObject.SetGameLayerRecursive(layer);
			}
		}

		public static Vector3 GetCharacterDominantHandPositionFrom(this Camera camera, Character character)
		{
			bool rightHanded = character.IsRightHanded();

			Transform camTransform = camera.transform;

			// The offset is in camera space: right, down and forward of the camera. x is mirrored
			// for left-handed characters, giving 0.47 or -0.47.
			Vector3 offset = new Vector3(0.47f * (rightHanded ? 1 : -1), -0.48f, 1.35f);
			return camTransform.position           //Make position relative to camera position.
				+  camTransform.rotation * offset; //Rotate by camera rotation to really get the hand relative to the camera.
		}

		/// <summary>
		/// Holds the UI layer index; -1 means it has not been looked up yet, and the lookup happens
		/// lazily on first use.
		/// </summary>
		static int uiLayerMask = -1;
		public static bool IsPointerOverUIElement()
		{
			return IsAnyRaycastResultUI(GetEventSystemRaycastResults());
		}

		/// <summary>
		/// Returns true on the first result whose object is on the UI layer; an empty list gives
		/// false.
		/// </summary>
		public static bool IsAnyRaycastResultUI(List<RaycastResult> eventSystemRaycastResults)
		{
			if(uiLayerMask == -1)
			{
				uiLayerMask = LayerMask.NameToLayer("UI");
			}
			foreach (var curRaycastResult in eventSystemRaycastResults)
			{
				if (curRaycastResult.gameObject.layer == uiLayerMask)
					return true;
			}
			return false;
		}
 
 
		public static List<RaycastResult> GetEventSystemRaycastResults()
		{
			// Raycasts from the current mouse position through every raycaster of the active
			// EventSystem, so an EventSystem must exist in the scene.
			PointerEventData eventData = new PointerEventData(EventSystem.current);
			eventData.position = Input.mousePosition;
			var raycastResults = new List<RaycastResult>();
			EventSystem.current.RaycastAll(eventData, raycastResults);
			return raycastResults;
		}
	}
}
