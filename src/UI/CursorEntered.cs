/*
 * Provides the CursorEntered script event for UI elements. Its constructor stores a static
 * instance. BaseUIElement calls Dispatch when an enabled element gains the cursor, or when it
 * becomes enabled while under the cursor.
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
    public class CursorEntered : EventBase
	{
		/// <summary>
		/// Dispatch relies on this being set, so the event must have been constructed before any
		/// hover is dispatched.
		/// </summary>
		private static CursorEntered instance;

		public CursorEntered()
		{
			instance = this;
			contract.label = "Cursor Entered";
			contract.description = "Occurs when the player's cursor hovers over this instance.";
		}

		// Must be "UI Element"
		public static async Task Dispatch(BaseUIElement baseUIElement)
		{
			// BaseUIElement calls this only when the element has a context, so the owner context
			// is always its per-element child context.
			Context ownerContext = baseUIElement.GetOwnerContext();
			Context eventContext = CreateEventContext("CursorEntered");
			await instance.DispatchEvent(ownerContext, eventContext);
		}


		public override string GetTypeName()
		{
			return "CursorEntered";
		}
	}
}
