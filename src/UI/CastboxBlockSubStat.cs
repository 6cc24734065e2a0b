/*
 * Provides a castbox sub-stat row that displays one line of text from the SpellStatSubText prefab.
 * Create instantiates the row and sets the text once.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;
using Archmage.GameSaveSystems;
using Defiance;

namespace Archmage.UI
{
	public class CastboxBlockSubStat : MonoBehaviour
	{
		[GetByTag("Text")][SerializeField]TMP_Text textInstance = null;

		void Initialize(string text) {
			textInstance.text = text;
		}

		public static CastboxBlockSubStat Create(Transform parentTransform, string text) {
			// The instance is parented to parentTransform.
			CastboxBlockSubStat instance = ResourceLoader.GetPrefabInstance<CastboxBlockSubStat>(parentTransform, "UI/Windows/WindowCastbox/SpellStatSubText");
			// The text is set once after instantiation. The row keeps no other state.
			instance.Initialize(text);
			return instance;
		}
	}
}
