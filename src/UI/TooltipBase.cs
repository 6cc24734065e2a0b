/*
 * Tooltip window built from an evaluate value and anchored to a target UI element. Create
 * instantiates it under the window container, registers it with TooltipManager, which hides any
 * previous tooltip, and subscribes Hide to the target's OnLeaveAlways. It then renders the
 * UITooltipData children into blockContainer and places the window next to the target. Until
 * rendering starts, Update makes the window follow the mouse. SetPosition converts into the canvas
 * scaler's reference resolution and clamps the window to the screen.
 */
using System;
using System.Threading.Tasks;
using Archmage.DataStructure;
using Archmage.GameSaveSystems;
using Archmage.Utility.Unity;
using Defiance;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage.UI
{
	public class TooltipBase : MonoBehaviour
	{
		/// <summary>
		/// Raised by Hide after the tooltip has unsubscribed from its target.
		/// </summary>
		public event Action<TooltipBase> OnDestroy;

		#region Settings

		/// <summary>
		/// Gap between the target point and the tooltip in reference-resolution units: 100 to the
		/// right and none vertically.
		/// </summary>
		private Vector2 offset = new Vector2(100.0f, 0.0f);

		#endregion

		#region Components

		[SerializeField]
		private RectTransform rectTransform;

		[SerializeField]
		private CanvasScaler scaler;

		[SerializeField]
		protected Transform blockContainer;

		[SerializeField]
		private CanvasGroup canvasGroup;

		#endregion

		#region Variables

		[NonSerialized]
		protected BaseUIElement targetElement;

		[NonSerialized]
		private EvaluatesToItemRenderers typeItemRenderers = new EvaluatesToItemRenderers();

		[NonSerialized]
		private EvaluateValue evaluateTooltip;
		[NonSerialized]
		private Context context;
		/// <summary>
		/// Last position applied. SetPosition returns early when the new position equals it, which
		/// skips the forced canvas update on frames where nothing moved.
		/// </summary>
		private Vector2? previousPosition;
		/// <summary>
		/// True until CreateFromEvaluateValue starts. After that the tooltip stays fixed beside its
		/// target instead of tracking the mouse.
		/// </summary>
		private bool followMouse = true;

		#endregion

		#region Setup

		protected void Setup(BaseUIElement targetElement)
		{
			TooltipManager.AddTooltip(this);

			this.targetElement = targetElement;
			targetElement.OnLeaveAlways += Hide;
		}

		#endregion

		#region Update

		private void Update()
		{
			if (followMouse)
			{
				Vector2 targetPosition = ScreenToActual(Input.mousePosition);
				SetPosition(targetPosition);
			}
		}

		protected async Task CreateFromEvaluateValue(EvaluateValue evaluateTooltip, Context context)
		{
			this.evaluateTooltip = evaluateTooltip;
			this.context = context;

			UITooltipData data = evaluateTooltip.Get<UITooltipData>(context);

			typeItemRenderers.Add<ValueFunctionUIBox>(ProcessUIBox);
			typeItemRenderers.Add<ValueFunctionUIText>(ProcessUIText);

			// Mouse following stops before the children are rendered, so Update cannot move the
			// tooltip while it is being filled.
			followMouse = false;
			blockContainer.DestroyAllChildren();
			await typeItemRenderers.Run(data.children, context);

			Vector2 targetPosition;
			// On a world-space canvas the target's world position is first projected to screen
			// pixels. On other canvases the transform position is used directly as screen pixels.
			if (targetElement.GetComponentInParent<Canvas>().renderMode == RenderMode.WorldSpace)
			{
				Vector3 pos = Camera.main.WorldToScreenPoint(targetElement.transform.position);
				targetPosition = ScreenToActual(pos.ToVector2());
			}
			else
			{
				targetPosition = ScreenToActual(targetElement.transform.position.ToVector2());
			}
			SetPosition(targetPosition);
		}

		private void ProcessUIBox(EvaluateValue evaluateValue, Context context)
		{
			LayoutGroupElement.Create(blockContainer,
				evaluateValue,
				context,
				"UI/SpellTooltip/BoxElement"
			);
		}

		private void ProcessUIText(EvaluateValue evaluateValue, Context context)
		{
			TextElement.Create(blockContainer,
				evaluateValue,
				context,
				"UI/Windows/WindowCastbox/CastboxText"
			);
		}

		private void SetPosition(Vector2 targetPosition)
		{
			if (previousPosition == targetPosition)
			{
				return;
			}
			previousPosition = targetPosition;
			// Forces a layout pass so that sizeDelta reflects the children just added before it is
			// used for clamping.
			Canvas.ForceUpdateCanvases();
			float width = rectTransform.sizeDelta.x;
			float height = rectTransform.sizeDelta.y;

			// Shifts the tooltip right by offset.x and down by its own height from the target
			// point.
			Vector2 anchoredPosition = targetPosition + new Vector2(offset.x, -height + offset.y);

			Vector2 referenceResolution = scaler != null ? scaler.referenceResolution : new Vector2(Screen.width, Screen.height);
			float maxWidth = referenceResolution.x - width;

			// Take a reference width of 1920 and a tooltip width of 400, so maxWidth is 1520. A
			// target at x 1500 gives 1600, which overflows and is clamped to 1520; the final check
			// sees 1500 < 1520 and leaves it there.
			if (anchoredPosition.x + width > referenceResolution.x)
				anchoredPosition.x = maxWidth;
			if (anchoredPosition.x < 0)
				anchoredPosition.x = 0;
			if (anchoredPosition.y < 0)
				anchoredPosition.y = 0;
			if (anchoredPosition.y + height > referenceResolution.y)
				anchoredPosition.y = referenceResolution.y - height;
			// When the target itself is at or past maxWidth, the tooltip moves to the target's
			// left. For example, target x 1600 with width 400 gives 1600 - 400 - 100 = 1100.
			if (targetPosition.x >= maxWidth) // Our target position overlaps with us, so force below
				anchoredPosition.x = targetPosition.x - width - offset.x;

			rectTransform.anchoredPosition = anchoredPosition;
		}

		/// <summary>
		/// Converts screen pixels to reference-resolution units, with a scale of 1 when there is no
		/// scaler. For example, a reference width of 1920 on a 960-pixel-wide screen gives xScale
		/// 2, so mouse x 480 maps to 960.
		/// </summary>
		private Vector2 ScreenToActual(Vector2 v) => new Vector2(v.x * xScale(), v.y * yScale());
		private float xScale()
		{
			if (scaler == null)
				return 1;
			return scaler.referenceResolution.x / Screen.width;
		}

		private float yScale()
		{
			if (scaler == null)
				return 1;
			return scaler.referenceResolution.y / Screen.height;
		}
		#endregion

		public void Hide()
		{
			// Unity defers Destroy to the end of the frame, so the unsubscribe and the event below
			// still run on a live object.
			Destroy(gameObject);

			// A null target means Setup never ran, so there is no subscription to remove and
			// OnDestroy is not raised.
			if (targetElement == null)
			{
				DLogger.Error("Forgot to run BaseInitialize on the child class.");
				return;
			}
			targetElement.OnLeaveAlways -= Hide;
			OnDestroy?.Invoke(this);
		}

		public void Refresh()
		{
			// Builds a new tooltip from the stored target, value and context. If this is the
			// current tooltip, registering the new one through Setup makes TooltipManager hide
			// this one.
			Create(targetElement, evaluateTooltip, context);
		}

		public static async Task<TooltipBase> Create(BaseUIElement baseUIElement, EvaluateValue evaluateTooltip, Context context)
		{
			TooltipBase instance = ResourceLoader.GetPrefabInstance<TooltipBase>(WindowContainer.Get(), "UI/TooltipBase");
			instance.Setup(baseUIElement);
			await instance.CreateFromEvaluateValue(evaluateTooltip, context);
			return instance;
		}
	}
}
