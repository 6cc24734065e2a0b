/*
 * Provides the CursorLeft script event for UI elements. Its constructor stores a static instance.
 * BaseUIElement calls Dispatch when an enabled element loses the cursor, or when it becomes
 * disabled while under the cursor.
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
    public class CursorLeft : EventBase
	{
		/// <summary>
		/// Dispatch relies on this being set, so the event must have been constructed before any
		/// leave is dispatched.
		/// </summary>
		private static CursorLeft instance;

		public CursorLeft()
		{
			instance = this;
			contract.label = "Cursor Left";
			contract.description = "Occurs when the player's cursor moves off this instance.";
		}

		// Must be "UI Element"
		public static async Task Dispatch(BaseUIElement baseUIElement)
		{
			// BaseUIElement calls this only when the element has a context, so triggers on that
			// element's child context receive it.
			Context ownerContext = baseUIElement.GetOwnerContext();
			Context eventContext = CreateEventContext("CursorLeft");
			await instance.DispatchEvent(ownerContext, eventContext);
		}


		public override string GetTypeName()
		{
			return "CursorLeft";
		}
	}
}
