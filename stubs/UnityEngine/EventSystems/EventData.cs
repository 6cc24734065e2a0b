// Stand-in for the Unity engine's UI package (UnityEngine.EventSystems): event data passed to the handlers,
// raycast results and ExecuteEvents. Plain value holders.
using System;

namespace UnityEngine.EventSystems
{
	public abstract class AbstractEventData
	{
		protected bool m_Used;

		public virtual bool used => m_Used;

		public virtual void Use()
		{
			m_Used = true;
		}
	}

	public class BaseEventData : AbstractEventData
	{
		private readonly EventSystem m_EventSystem;

		public BaseEventData(EventSystem eventSystem)
		{
			m_EventSystem = eventSystem;
		}
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton
		{
			Left = 0,
			Right = 1,
			Middle = 2
		}

		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

		public InputButton button { get; set; }
		public Vector2 position { get; set; }
		public int clickCount { get; set; }
		public bool dragging { get; set; }
		public Camera pressEventCamera { get; set; }
	}

	/// <summary>
	/// Only gameObject is kept here, while the package's RaycastResult also carries the hit
	/// distance, the raycaster module and the screen position.
	/// </summary>
	public struct RaycastResult
	{
		public GameObject gameObject { get; set; }
	}

	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		public static T ValidateEventData<T>(BaseEventData data) where T : class
		{
			if (data is not T result)
				throw new ArgumentException($"Invalid type: {data.GetType()} passed to event expecting {typeof(T)}");
			return result;
		}
	}
}
