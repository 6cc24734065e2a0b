/*
 * Provides the shared base for data-driven UI elements. It covers setup against a scripting
 * context, hover tracking, tooltips and a two-flag enable state. A factory on a subclass calls
 * Setup, which wraps the caller's context, registers the element with UIElementManager the first
 * time and runs the subclass's SetupInternal. It then dispatches UIElementCreated. Pointer events
 * feed "always" and "active" hover events, and the active ones also dispatch the CursorEntered and
 * CursorLeft script events. On destroy, the element releases its context's triggers and leaves the
 * manager.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Rendering;
using QFSW.QC;
using UnityEngine.Video;
using Archmage.DataStructure;
using Defiance;

namespace Archmage.UI
{
	public abstract class BaseUIElement : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
	{
		/// <summary>
		/// Null until Setup runs. Several steps check it to tell whether the element has been set
		/// up.
		/// </summary>
		protected Context context;
		protected EvaluateValue evaluateValue;
		protected EvaluateValue evaluateValueTooltip;
		/// <summary>
		/// An element counts as enabled only while both flags are true. Each flag is switched
		/// independently by the Local and Global method pairs.
		/// </summary>
		bool enabledLocally = true, enabledGlobally = true;
		bool isFocused; // This will get turned off if they are destroyed.
		/// <summary>
		/// Set by factories before Setup. UIElementManager's tag-based enable and disable actions
		/// presumably match against this value.
		/// </summary>
		protected internal string uiTag = UIElementTag.Unset;



		/// <summary>
		/// The "Always" events fire on every hover change. The "Active" events fire only while the
		/// element is enabled, and also on enable or disable while the cursor is over it.
		/// </summary>
		public event Action<BaseUIElement> OnHoverActive, OnHoverAlways;
		public event Action OnLeaveActive, OnLeaveAlways;

		/* Common things like name should be standardized. "Label" is the holy name for these labels, for example. */
		protected abstract void SetupInternal();

		bool IsEnabled() {
			return enabledLocally && enabledGlobally;
		}

		/// <summary>
		/// A focused element gets a synthetic pointer exit, so leave listeners see a matching
		/// leave. Context is non-null only after Setup, so unset elements skip trigger disposal and
		/// manager removal.
		/// </summary>
		void OnDestroy() {
			if(isFocused) OnPointerExit(null);
			if(context != null) {
				TriggerManager.Dispose(context);
				UIElementManager.RemoveElement(this);
			}
			RemoveHookups();
		}

		protected virtual void RemoveHookups() { }

		protected virtual bool IsAbleToShowTooltipOnSelf() {
			return true;
		}

		/// <summary>
		/// Wraps a fixed value in an evaluator and reruns the full Setup. An already-set-up element
		/// is refreshed in place this way.
		/// </summary>
		public void Overwrite(object value, Context context) {
			EvaluateValue evaluate = new EvaluateStaticValue(value);
			Setup(evaluate, context);
		}

		protected void Setup(EvaluateValue evaluateValue, Context context) {
			this.evaluateValue = evaluateValue;
			// An element set up again (a button refreshed) is already registered with the manager.
			bool registered = this.context != null;
			// The new context is a child of the given one, named after this element. Triggers
			// added to it are disposed with it in OnDestroy.
			this.context = new Context(context, "" + this); // For consistency's sake, any triggers held by a UIElement should be disposed if the UI is destroyed.
			
			// The Set and Dispatch tasks are blocked on with Wait, so Setup is synchronous. The
			// element is findable in its own context before SetupInternal and the created event
			// run.
			this.context.Set<ValueFunctionMyUIElement>(this).Wait();
			if(!registered) UIElementManager.AddElement(this);
			SetupInternal();
			UIElementCreated.Dispatch(this).Wait();
		}

		public virtual void Refresh() { }

		public virtual void OnPointerClick(PointerEventData eventData) { }

		public virtual void OnPointerEnter(PointerEventData eventData) {
			isFocused = true;

			// The tooltip task is not awaited here, so the hover events below fire without waiting
			// for the tooltip.
			if(IsAbleToShowTooltipOnSelf()) CreateTooltip(this);

			OnHoverAlways?.Invoke(this);
			if(IsEnabled()) RunOnHoverActive();
		}

		public virtual void OnPointerExit(PointerEventData eventData) {
			// A leave without a matching enter is logged and ignored, so the leave events never
			// fire twice for one hover.
			if(!isFocused) {
				DLogger.Error("This element is presently not focused, but we attempted to leave. This could be indicative of not acknowledging the element while loading it in, or of it not receiving events properly.", ErrorSeverity.Medium);
				return;
			}
			isFocused = false;

			OnLeaveAlways?.Invoke();
			if(IsEnabled()) RunOnLeaveActive();
		}

		protected void RunOnHoverActive() {
			OnHoverActive?.Invoke(this);
			// The script event is skipped when Setup never ran, since there is no owner context to
			// dispatch on.
			if(context != null) CursorEntered.Dispatch(this).Wait();
		}
		protected void RunOnLeaveActive() {
			OnLeaveActive?.Invoke();
			if(context != null) CursorLeft.Dispatch(this).Wait();
		}

		/// <summary>
		/// Returns null when no tooltip evaluator was set by SetupInternal. Otherwise the tooltip
		/// is built from the evaluator in this element's context and anchored to hoverTarget.
		/// </summary>
		public async Task<TooltipBase> CreateTooltip(BaseUIElement hoverTarget = null) {
			TooltipBase tooltip = null;
			if(hoverTarget == null) hoverTarget = this;
			if(evaluateValueTooltip != null) {
				tooltip = await TooltipBase.Create(hoverTarget, evaluateValueTooltip, context);
			}

			return tooltip;
		}

		public void RefreshTooltip() {
			
		}

		public void EnableGlobally() {
			// Enable runs only on a disabled-to-enabled transition. For example, if both flags are
			// false, EnableGlobally leaves the element disabled because the local flag is still
			// false, and Enable does not run.
			bool previouslyEnabled = IsEnabled();
			enabledGlobally = true;
			if(previouslyEnabled == false && IsEnabled() == true) Enable();
		}

		public void DisableGlobally() {
			bool previouslyEnabled = IsEnabled();
			enabledGlobally = false;
			// Disable runs only when this call turns an enabled element off. Disabling an element
			// that is already off through the other flag does nothing.
			if(previouslyEnabled == true && IsEnabled() == false) Disable();
		}

		public void EnableLocally() {
			bool previouslyEnabled = IsEnabled();
			enabledLocally = true;
			if(previouslyEnabled == false && IsEnabled() == true) Enable();
		}
		public void DisableLocally() {
			bool previouslyEnabled = IsEnabled();
			enabledLocally = false;
			if(previouslyEnabled == true && IsEnabled() == false) Disable();
		}

		void Enable() {
			EnableInternal();
			// If the cursor is already over the element, the active hover events are replayed, so
			// listeners see it as entered from now on.
			if(isFocused) RunOnHoverActive();
		}
		void Disable() {
			DisableInternal();
			// If the cursor is over the element, the active leave events are fired, so every
			// active enter gets a matching leave.
			if(isFocused) RunOnLeaveActive();
		}

		public void MoveToClickthroughLayer() {
			// Applies layer 7 through the SetGameLayerRecursive extension on this GameObject.
			gameObject.SetGameLayerRecursive(7);
		}

		protected virtual void EnableInternal() { }
		protected virtual void DisableInternal() { }

		public Context GetOwnerContext() => context;
	}
}
