/*
 * Provides the castbox information box. It turns a list of evaluators into child rows under a
 * container. SetupInternal registers one renderer per value-function type, for bullet, sub-bullet
 * and sub-sub-bullet text and for spell targets. RefreshData then clears the container and lets
 * EvaluatesToItemRenderers dispatch each evaluator to the matching renderer. Text rows become
 * TextElement instances, and spell targets become CastboxBlockCastmap instances.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;
using Archmage.DataStructure;
using QFSW.QC;
using Archmage.GameSaveSystems;
using Defiance;

namespace Archmage.UI
{
	public class CastboxBlockInfo : BaseUIElement
	{
		[GetByTag("BlockContainer")][SerializeField]Transform blockContainer = null;

		/// <summary>
		/// Assigned by Create before Setup runs. SetupInternal and RefreshData read it, but it is
		/// never passed through the base evaluateValue.
		/// </summary>
		List<EvaluateValue> evaluates;
		EvaluatesToItemRenderers itemRenderer = new EvaluatesToItemRenderers();

		protected override void SetupInternal()
        {
			// The mapping is keyed by value-function type. Bullet depth only selects which text
			// prefab the row uses.
			itemRenderer.Add<ValueFunctionUIBullet>(ProcessUIBullet);
			itemRenderer.Add<ValueFunctionUISubBullet>(ProcessUISubBullet);
			itemRenderer.Add<ValueFunctionUISubSubBullet>(ProcessUISubSubBullet);
			itemRenderer.Add<ValueFunctionUISpellTargets>(ProcessUISpellTargets);

			RefreshData();
		}

		void ProcessUIBullet(EvaluateValue evaluateValue, Context context)
		{
			TextElement.Create(blockContainer, evaluateValue, context, "UI/Windows/WindowCastbox/SpellStatText");
		}
		void ProcessUISubBullet(EvaluateValue evaluateValue, Context context)
		{
			TextElement.Create(blockContainer, evaluateValue, context, "UI/Windows/WindowCastbox/SpellStatSubText");
		}
		void ProcessUISubSubBullet(EvaluateValue evaluateValue, Context context)
		{
			TextElement.Create(blockContainer, evaluateValue, context, "UI/Windows/WindowCastbox/SpellStatSubSubText");
		}
		void ProcessUISpellTargets(EvaluateValue evaluateValue, Context context)
		{
			CastboxBlockCastmap.Create(blockContainer, evaluateValue, context);
		}

		void RefreshData()
		{
			// Existing children are destroyed first, so running this again rebuilds the rows
			// instead of appending to them.
			blockContainer.DestroyAllChildren();
			itemRenderer.Run(evaluates, context);
		}

		void OnDestroy()
		{

		}

		public static CastboxBlockInfo Create(Transform parentTransform, List<EvaluateValue> evaluateValue, Context context)
		{
			CastboxBlockInfo instance = ResourceLoader.GetPrefabInstance<CastboxBlockInfo>(parentTransform, "UI/Windows/WindowCastbox/SpellInfoBox");
			// This must come before Setup, because Setup calls SetupInternal, which renders the
			// list straight away. Setup gets a null evaluator because this element has no single
			// value of its own.
			instance.evaluates = evaluateValue;
			instance.Setup(null, context);
			return instance;
		}
	}
}
