/*
 * Base window that shows one item or spell, typed by T, with its icon, name, description, costs
 * and detail blocks. Initialize closes any open castbox of either kind, records this one,
 * registers the renderers that turn evaluated values into detail elements, and calls the subclass
 * to fill in the fixed data and then the stat-based data. In combat it also follows combat events:
 * it fades while an action is processed and rebuilds its details when the target or the player's
 * buffs change. Close undoes those subscriptions, fades out and destroys the object. Hover blocks
 * are created on pointer enter, destroyed on exit, and rebuilt along with the stats.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Archmage;
using Archmage.Combat;
using Archmage.Combat.UI;
using Archmage.DataStructure;
using Archmage.GameSaveSystems;
using Defiance;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Archmage.UI
{
	public abstract class WindowCastboxBase<T> : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
	{
		[GetByTag("Icon")]
		[SerializeField]
		protected Image icon;
		[GetByTag("Name")]
		[SerializeField]
		protected TMP_Text spellName;
		[GetByTag("FlavorText")]
		[SerializeField]
		protected TMP_Text flavorText;
		[GetByTag("UniqueDetailsContainer")]
		[SerializeField]
		protected Transform uniqueDetailsContainer;
		[GetByTag("AraCost")]
		[SerializeField]
		protected TMP_Text araCost;
		[GetByTag("APCost")]
		[SerializeField]
		protected TMP_Text actionPointsCost;
		[GetByTag("Close Button")]
		[SerializeField]
		protected Button buttonClose;
		[GetByTag("BlockContainer")]
		[SerializeField]
		protected Transform blockContainer;
		[GetByTag("CanvasGroup")]
		[SerializeField]
		protected CanvasGroup canvasGroup;

		/// <summary>
		/// A static field in a generic class exists once per T, so Item windows and Spell windows
		/// each track their own open instance.
		/// </summary>
		static WindowCastboxBase<T> instance;

		public event Action OnClose;

		[NonSerialized]
		protected List<GameObject> extraBlocks;
		[NonSerialized]
		protected List<GameObject> showBlocksOnHover = new List<GameObject>();

		[NonSerialized]
		protected T displayInstance;

		/// <summary>
		/// Gives the combat-side object that becomes SceneCombat's selectedInstance while the
		/// window is open.
		/// </summary>
		protected abstract InstanceUsableInCombat GetDisplayInstance(T instance);
		protected abstract void InitializeInternal(T setInstance);
		protected abstract void SetDataBasedOnStatsInternal();
		protected abstract void ShowHoverData();

		void Awake()
		{
			// Each window starts invisible and fades in over 0.2s.
			buttonClose.onClick.AddListener(Close);
			canvasGroup.alpha = 0;
			canvasGroup.DOFade(1, 0.2f);
		}

		protected void Initialize(T setInstance)
		{
			// Closing first means at most one castbox, item or spell, is open at a time.
			CloseAny();
			instance = this;

			#region AddItemRenderers
			typeItemRenderers.Add<ValueFunctionUIText>(ProcessUIText);
			typeItemRenderers.Add<ValueFunctionUILabel>(ProcessUILabel);
			typeItemRenderers.Add<ValueFunctionUIImage>(ProcessUIImage);
			#endregion

			// Set before InitializeInternal, because subclasses read displayInstance rather than
			// the parameter.
			displayInstance = setInstance;
			InitializeInternal(setInstance);

			SetDataBasedOnStats();

			// Combat hooks are skipped outside a combat scene; Close makes the same null check, so
			// both sides stay balanced.
			if (SceneCombat.instance != null)
			{
				SceneCombat.instance.StartedProcessingAction += Hide;
				SceneCombat.instance.FinishedProcessingAction += Unhide;
				SceneCombat.instance.TargetedSpotChanged += SetDataBasedOnStats;
				GraphicBattleObjectManager.GetGraphicBattleObject(SceneCombat.battle.Player).EventUpdateBuffs +=
					SetDataBasedOnStats;

				SceneCombat.instance.selectedInstance = GetDisplayInstance(setInstance);
			}
		}

		protected void SetDataBasedOnStats()
		{			
			// Old detail elements are destroyed before the subclass rebuilds them, so repeated
			// stat updates do not stack duplicates.
			ExtensionMethodsUnity.DestroyAllChildren(uniqueDetailsContainer.transform);
			SetDataBasedOnStatsInternal();
			
			// Hover blocks are rebuilt only if they are currently shown, so a stat change while
			// hovering refreshes them without showing them otherwise.
			if (showBlocksOnHover.Count > 0)
			{
				HideHoverData();
				ShowHoverData();
			}
		}

		protected void HideHoverData()
		{
			foreach (GameObject showBlock in showBlocksOnHover)
			{
				Destroy(showBlock);
			}
			showBlocksOnHover.Clear();
		}

		public void OnPointerEnter(PointerEventData eventData)
		{
			ShowHoverData();
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			HideHoverData();
		}

		void Hide()
		{
			canvasGroup.DOFade(0, 0.5f);
		}

		void Unhide()
		{
			canvasGroup.DOFade(1, 0.5f);
		}

		public void Close()
		{
			// The instance is cleared and OnClose fires at once, while the object is destroyed
			// only after the 0.2s fade completes.
			instance = null;
			OnClose?.Invoke();
			canvasGroup.DOFade(0, 0.2f).OnComplete(FinishClose);
			if (SceneCombat.instance != null)
			{
				SceneCombat.instance.StartedProcessingAction -= Hide;
				SceneCombat.instance.FinishedProcessingAction -= Unhide;
				SceneCombat.instance.TargetedSpotChanged -= SetDataBasedOnStats;
				GraphicBattleObjectManager.GetGraphicBattleObject(SceneCombat.battle.Player).EventUpdateBuffs -=
					SetDataBasedOnStats;
				SceneCombat.instance.selectedInstance = null;
			}
			// Dropping every subscriber keeps listeners from being called again if Close runs a
			// second time.
			OnClose = null;
			OnCloseInternal();
		}

		/// <summary>
		/// Hook for subclasses to undo their own subscriptions when the window closes.
		/// </summary>
		protected virtual void OnCloseInternal()
		{
			//Do nothing by default.
		}

		void FinishClose()
		{
			Destroy(gameObject);
		}

		void ProcessUIHeader(EvaluateValue evaluateValue, Context context)
		{

		}

		void ProcessUIText(EvaluateValue evaluateValue, Context context)
		{
			// Each renderer creates its element from a fixed prefab path under the details
			// container, which SetDataBasedOnStats clears.
			TextElement.Create(uniqueDetailsContainer, evaluateValue, context, "UI/Windows/WindowCastbox/CastboxText");
		}

		void ProcessUILabel(EvaluateValue evaluateValue, Context context)
		{
			LabelElement.Create(uniqueDetailsContainer, evaluateValue,context,
				"UI/Windows/WindowCastbox/SpellDamageDetails");
		}

		void ProcessUIImage(EvaluateValue evaluateValue, Context context)
		{	
			ImageElement.Create(uniqueDetailsContainer, evaluateValue, context,
				"UI/Windows/WindowCastbox/SpellBuffIcon");
		}

		void ProcessUISubBullet(EvaluateValue evaluateValue, Context context)
		{

		}

		void ProcessGraphic(EvaluateValue evaluateValue)
		{

		}

		/// <summary>
		/// Closes open windows of both the Item and the Spell kind, whichever window type calls it.
		/// </summary>
		public static void CloseAny()
		{
			if (WindowCastboxBase<Item>.instance != null)
			{
				WindowCastboxBase<Item>.instance.Close();
			}

			if (WindowCastboxBase<Spell>.instance != null)
			{
				WindowCastboxBase<Spell>.instance.Close();
			}
		}

		/// <summary>
		/// Maps value-function types to the Process methods above; filled in Initialize, used by
		/// subclasses through Run.
		/// </summary>
		protected EvaluatesToItemRenderers typeItemRenderers = new EvaluatesToItemRenderers();
	}
}
