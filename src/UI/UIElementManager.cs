/*
 * Keeps a global registry of UI elements grouped by their tag, so a whole tag can be switched on
 * or off at once. The flat list catches duplicate adds and removes. The per-tag lists say which
 * elements a toggle reaches. The per-tag state is remembered, so an element added after its tag
 * was disabled starts disabled. The same file holds the built-in tag names and a setup class that
 * registers the UI events, value functions and actions with their managers, in that order.
 */
using System.Collections.Generic;
using Archmage.DataStructure;
using Defiance;
using QFSW.QC;

namespace Archmage.UI
{
	[CommandPrefix("UIElementManager.")]
	public static class UIElementManager
	{
		/// <summary>
		/// Flat membership list, used only to reject a duplicate add or a remove of an element that
		/// is not registered.
		/// </summary>
		static List<BaseUIElement> uiElements = new();
		/// <summary>
		/// Tag to elements; a tag's list is created on its first add and is kept even when it
		/// becomes empty.
		/// </summary>
		static Dictionary<string, List<BaseUIElement>> uiElementsByUITag = new();
		/// <summary>
		/// Last global state set per tag; a tag missing here has never been toggled and counts as
		/// neither enabled nor disabled.
		/// </summary>
		static Dictionary<string, bool> tagsEnabled = new();

		public static void AddElement(BaseUIElement baseUIElement)
		{
			// A duplicate add is logged and ignored, so the element never sits twice in a tag list
			// and never gets toggled twice.
			if (uiElements.Contains(baseUIElement))
			{
				DLogger.Error("Tried to add a UI element to our manager that had already been added. Not adding it.", ErrorSeverity.Medium);
				return;
			}

			uiElements.Add(baseUIElement);

			// TryAdd creates the tag's list only the first time and leaves an existing list alone;
			// a null uiTag would throw here from the dictionary.
			uiElementsByUITag.TryAdd(baseUIElement.uiTag, new List<BaseUIElement>());
			uiElementsByUITag[baseUIElement.uiTag].Add(baseUIElement);

			// Only an explicit earlier disable is applied to a new element; a tag that was enabled
			// or never toggled leaves the element in whatever state it already has.
			if (tagsEnabled.TryGetValue(baseUIElement.uiTag, out bool enabled) && !enabled)
			{
				baseUIElement.DisableGlobally();
			}
		}

		public static void RemoveElement(BaseUIElement baseUIElement)
		{
			// Removing an element that is not registered is logged and ignored, and it leaves the
			// tag lists untouched.
			if (!uiElements.Contains(baseUIElement))
			{
				DLogger.Error("Tried to remove a UI element to our manager that had already been removed. Not removing it.", ErrorSeverity.Medium);
				return;
			}

			uiElements.Remove(baseUIElement);

			if (uiElementsByUITag.TryGetValue(baseUIElement.uiTag, out List<BaseUIElement> elements))
			{
				elements.Remove(baseUIElement);
			}
		}

		public static void EnableAllWithTag(string uiTag)
		{
			DLogger.Log($"Enabling UI tag globally: \"{uiTag}\"");
			// A tag not seen before skips this check, so the first call for it always records true
			// and enables its current elements.
			if(tagsEnabled.TryGetValue(uiTag, out bool enabled))
			{
				//If already enabled, we don't do anything. 
				if(enabled)
				{
					return;
				}
			}
			// The state is stored before the loop, so elements added later still see the tag's
			// latest state.
			tagsEnabled[uiTag] = true;
			if (uiElementsByUITag.TryGetValue(uiTag, out List<BaseUIElement> elements))
			{
				foreach (var uiElement in elements)
				{
					uiElement.EnableGlobally();
				}
			}
		}

		public static void DisableAllWithTag(string uiTag)
		{
			DLogger.Log($"Disabling UI tag globally: \"{uiTag}\"");
			// Mirrors EnableAllWithTag. The first call for an unknown tag records false, and from
			// then on AddElement disables every new element with that tag.
			if (tagsEnabled.TryGetValue(uiTag, out bool enabled))
			{
				//If already disabled, we don't do anything. 
				if (!enabled)
				{
					return;
				}
			}
			tagsEnabled[uiTag] = false;
			if (uiElementsByUITag.TryGetValue(uiTag, out List<BaseUIElement> elements))
			{
				foreach (var uiElement in elements)
				{
					uiElement.DisableGlobally();
				}
			}
		}

		public static void Dispose()
		{
			// Clears only the remembered per-tag states; registered elements and their tag lists
			// stay as they are.
			tagsEnabled.Clear();
		}
	}

	public static class UIElementTag
	{
		public static string Unset = "Unset";
		public static string PlayerAction = "PlayerAction";
	}

	public static class UIEvaluateSetup
	{
		/// <summary>
		/// The order is events, then value functions, then actions, each group going to its own
		/// manager.
		/// </summary>
		public static void Initialize()
		{
			InitializeEvents();
			InitializeValueFunctions();
			InitializeActions();
		}

		private static void InitializeEvents()
		{
			EventManager.Register<UIElementCreated>();
			EventManager.Register<Clicked>();
			EventManager.Register<CursorEntered>();
			EventManager.Register<CursorLeft>();
		}

		private static void InitializeValueFunctions()
		{
			ValueFunctionManager.Register<ValueFunctionMyUIElement>();
			ValueFunctionManager.Register<ValueFunctionUIHeader>();
			ValueFunctionManager.Register<ValueFunctionUIDescriptiveHeader>();
			ValueFunctionManager.Register<ValueFunctionUIText>();
			ValueFunctionManager.Register<ValueFunctionUIAP>();
			ValueFunctionManager.Register<ValueFunctionUIAra>();
			ValueFunctionManager.Register<ValueFunctionUILabel>();
			ValueFunctionManager.Register<ValueFunctionUIImage>();
			ValueFunctionManager.Register<ValueFunctionUISpacer>();
			ValueFunctionManager.Register<ValueFunctionUIDivider>();
			ValueFunctionManager.Register<ValueFunctionUITooltip>();
			ValueFunctionManager.Register<ValueFunctionUIBox>();
			ValueFunctionManager.Register<ValueFunctionUIColumn>();
			ValueFunctionManager.Register<ValueFunctionUIRow>();
			ValueFunctionManager.Register<ValueFunctionUIButton>();
			ValueFunctionManager.Register<ValueFunctionUIBullet>();
			ValueFunctionManager.Register<ValueFunctionUISubBullet>();
			ValueFunctionManager.Register<ValueFunctionUISubSubBullet>();
			ValueFunctionManager.Register<ValueFunctionUIPipCollection>();
			ValueFunctionManager.Register<ValueFunctionUISpellTargets>();
		}

		private static void InitializeActions()
		{
			ActionManager.Register<ActionEnableUIElementsWithTag>();
			ActionManager.Register<ActionDisableUIElementsWithTag>();
			ActionManager.Register<ActionEnableUIElement>();
			ActionManager.Register<ActionDisableUIElement>();
			ActionManager.Register<ActionShowUIElementTooltip>();
			ActionManager.Register<ActionRefreshUIElementTooltip>();
			ActionManager.Register<ActionShowSpellBorder>();
			ActionManager.Register<ActionHideSpellBorder>();
		}
	}
}
