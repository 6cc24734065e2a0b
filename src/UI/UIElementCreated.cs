/*
 * Event raised when a UI element is created. The constructor stores itself in a static field, so
 * Dispatch always uses the most recently constructed instance and needs one to exist. Dispatch
 * sends the event with the element's owner context and a fresh event context.
 */
using System.Threading.Tasks;
using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.UI
{
	public class UIElementCreated : EventBase
	{
		private static UIElementCreated instance;

		public UIElementCreated()
		{
			instance = this;
			contract.label = "UI Element Created";
			contract.description = "Occurs when this instance is created.";
		}

		public static async Task Dispatch(BaseUIElement baseUIElement)
		{
			Context rootContext = baseUIElement.GetOwnerContext();

			Context eventContext = CreateEventContext("UIElementCreated");

			await instance.DispatchEvent(rootContext, eventContext);
		}

		public override string GetTypeName()
		{
			return "UIElementCreated";
		}
	}
}
