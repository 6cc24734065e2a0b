// Stand-in for the Unity engine's UI package (UnityEngine.EventSystems): the event system and EventTrigger.
// Headless there is no pointer: nothing is under it and raycasts find nothing. The selection is only held.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		private static EventSystem s_Current;

		// Unity's current is the active event system of the scene; headless one is made on first use.
		public static EventSystem current
		{
			get
			{
				if (s_Current == null)
					s_Current = new GameObject("EventSystem").AddComponent<EventSystem>();
				return s_Current;
			}
			set => s_Current = value;
		}

		public GameObject currentSelectedGameObject { get; private set; }

		public bool IsPointerOverGameObject()
		{
			return false;
		}

		public void SetSelectedGameObject(GameObject selected)
		{
			currentSelectedGameObject = selected;
		}

		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			raycastResults.Clear();
		}
	}

	public class EventTrigger : MonoBehaviour { }
}
