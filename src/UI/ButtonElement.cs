/*
 * Provides a scripted button element. Setup supplies UIButtonData, whose image becomes the icon
 * and whose trigger GUIDs are attached to the element's context. Its tooltip evaluator is stored
 * for the base class to use. A click on the Unity Button dispatches the Clicked script event.
 * Disabling greys the icon and makes the button non-interactable.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using Archmage.DataStructure;
using Archmage.Combat;
using System;
using Archmage.GameSaveSystems;
using Defiance;

namespace Archmage.UI
{
	public class ButtonElement : BaseUIElement
	{
		[GetByTag("Icon")][SerializeField]Image icon = null;
		[GetByTag("Button")][SerializeField]Button button = null;

		// actions
		ActionEvaluate actionEvaluate;
        private void Awake() {
			// Clicks arrive through the Button's onClick listener rather than through the
			// pointer-click handler.
			button.onClick.AddListener(OnButtonClick);
        }

        protected override void SetupInternal() {
			// The data is re-read each time Setup runs, for example after Overwrite.
			UIButtonData data = evaluateValue.Get<UIButtonData>(context);

			Sprite sprite = SpriteCache.GetIcon(data.image, null);
			icon.sprite = sprite;

			// Each trigger is attached to the element's own child context, so
			// BaseUIElement.OnDestroy disposes all of them with it.
			foreach (string triggerGuid in data.triggerGuids)
			{
				TriggerManager.AddTriggerTo(triggerGuid, context);
			}

			evaluateValueTooltip = data.tooltipEvaluate;
		}

		/// <summary>
		/// Left empty so a click is handled only once, through the Button listener.
		/// </summary>
		public override void OnPointerClick(PointerEventData eventData) { }

		/// <summary>
		/// The method is async void because onClick cannot await. Exceptions from the dispatch are
		/// not returned to any caller.
		/// </summary>
		async void OnButtonClick() {
			await Clicked.Dispatch(this);
		}

        protected override void EnableInternal() {
			icon.color = Color.white;
			button.interactable = true;
		}
        protected override void DisableInternal() {
			icon.color = Color.gray;
			button.interactable = false;
		}

		public static ButtonElement Create(Transform parentTransform, EvaluateValue evaluateValue, Context context, string uiTag, string prefabName) {
			ButtonElement instance = ResourceLoader.GetPrefabInstance<ButtonElement>(parentTransform, prefabName);
			// The tag is assigned before Setup, so it is already set when Setup registers the
			// element and runs SetupInternal.
			instance.uiTag = uiTag;
			instance.Setup(evaluateValue, context);
			return instance;
		}
	}
}
