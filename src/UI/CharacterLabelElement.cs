/*
 * Provides a UI element that shows a character portrait next to a text label. During setup it
 * reads UICharacterLabelData from its evaluator. It sets the label, connects the portrait to the
 * data's character, and stores the tooltip evaluator for hover handling in BaseUIElement.
 */
using UnityEngine;
using UnityEngine.Events;
using TMPro;
using UnityEngine.UI;

using Archmage.DataStructure;
using Archmage.Combat;
using Archmage.GameSaveSystems;
using Defiance;

namespace Archmage.UI
{
	public class CharacterLabelElement : BaseUIElement
	{
		[GetByTag("CharacterPortrait")][SerializeField] CharacterPortraitImage characterPortrait = null;
		[GetByTag("Label")][SerializeField] TMP_Text label = null;

		protected override void SetupInternal() {
			// The data is resolved in the element's own child context, which Setup creates just
			// before SetupInternal runs.
			UICharacterLabelData data = evaluateValue.Get<UICharacterLabelData>(context);
			label.text = data.text;
			// The portrait component receives the character as given and handles the link itself.
			characterPortrait.ConnectToCharacter(data.character);
			evaluateValueTooltip = data.tooltipEvaluate;
		}

		public static CharacterLabelElement Create(Transform parentTransform, EvaluateValue evaluateValue, Context context, string prefabName) {
			// The caller supplies the prefab path, so one class can back different label layouts.
			CharacterLabelElement instance = ResourceLoader.GetPrefabInstance<CharacterLabelElement>(parentTransform, prefabName);
			instance.Setup(evaluateValue, context);
			return instance;
		}
	}
}
