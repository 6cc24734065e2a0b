/*
 * Text element that instantiates a named text prefab and copies UITextData.text into its TMP text.
 * It also stores the data's tooltip evaluate value in the inherited evaluateValueTooltip, so each
 * text line can carry its own tooltip.
 */
using Archmage.DataStructure;
using Archmage.GameSaveSystems;
using Defiance;
using TMPro;
using UnityEngine;

namespace Archmage.UI
{
	public class TextElement : BaseUIElement
	{
		#region Components

		[GetByTag("Text")]
		[SerializeField]
		private TMP_Text text;

		#endregion

		protected override void SetupInternal()
		{
			UITextData data = evaluateValue.Get<UITextData>(context);
			text.text = data.text;
			evaluateValueTooltip = data.tooltipEvaluate;
		}

		public static TextElement Create(Transform parentTransform, EvaluateValue evaluateValue, Context context, string prefabName)
		{
			TextElement instance = ResourceLoader.GetPrefabInstance<TextElement>(parentTransform, prefabName);
			instance.Setup(evaluateValue, context);
			return instance;
		}
	}
}
