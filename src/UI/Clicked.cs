/*
 * Provides the Clicked script event for UI elements. The constructor stores the constructed event
 * as a static instance. ButtonElement calls the static Dispatch, which fires the event on the
 * element's owner context with a fresh event context.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Archmage.DataStructure;
using Archmage.Combat;

namespace Archmage.UI
{
    // do not combine with Cast.CoreEvents.CastAttempted.
    public class Clicked : EventBase
	{
		/// <summary>
		/// Holds the most recently constructed event. Dispatch uses it, so an instance must exist
		/// before any click is dispatched.
		/// </summary>
		private static Clicked instance;

		public Clicked()
		{
			instance = this;
			contract.label = "Clicked";
			contract.description = "Occurs when the player clicks this instance.";
		}

		// Must be "UI Element"
		public static async Task Dispatch(BaseUIElement baseUIElement)
		{
			// The owner context is the element's child context, so only triggers attached to that
			// element receive the event.
			Context ownerContext = baseUIElement.GetOwnerContext();
			Context eventContext = CreateEventContext("Clicked");
			await instance.DispatchEvent(ownerContext, eventContext);
		}


		public override string GetTypeName()
		{
			return "Clicked";
		}
	}
}
