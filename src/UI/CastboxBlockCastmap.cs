/*
 * Provides a castbox element that shows a castmap with a label. During setup it reads
 * UIVector3IntListData from its evaluator. It passes the vectors to the InputCastmap, sets the
 * label text and stores the tooltip evaluator for hover. It is created by CastboxBlockInfo for
 * spell-target items.
 */
using Archmage.DataStructure;
using UnityEngine;
using TMPro;
using Archmage.GameSaveSystems;
using Defiance;

namespace Archmage.UI
{
	public class CastboxBlockCastmap : BaseUIElement
	{
		[GetByTag("Castmap")][SerializeField]InputCastmap castmap = null;
		[GetByTag("Label")][SerializeField]TMP_Text tmpText = null;

		protected override void SetupInternal()
		{
			// The evaluator is resolved in the element's own context, which Setup has just
			// created.
			UIVector3IntListData data = evaluateValue.Get<UIVector3IntListData>(context);

			// The vector list is passed to the castmap as given, with no filtering or copying
			// here.
			castmap.Initialize(data.vectors);
			tmpText.text = data.text;
			evaluateValueTooltip = data.tooltipEvaluate;
		}

		public static CastboxBlockCastmap Create(Transform parentTransform, EvaluateValue evaluateValue, Context context)
		{
			CastboxBlockCastmap instance = ResourceLoader.GetPrefabInstance<CastboxBlockCastmap>(parentTransform, "UI/Windows/WindowCastbox/CastboxCastmapBlock");
			instance.Setup(evaluateValue, context);
			return instance;
		}
	}
}
