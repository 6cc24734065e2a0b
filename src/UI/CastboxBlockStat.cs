/*
 * Provides a castbox stat row that displays one line of text from the SpellStatText prefab. Create
 * instantiates the row under the given parent and sets its text.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;
using Archmage.GameSaveSystems;
using Defiance;

namespace Archmage.UI
{
	public class CastboxBlockStat : MonoBehaviour
	{
		[GetByTag("Text")][SerializeField]TMP_Text textInstance = null;

		void Initialize(string text) {
			textInstance.text = text;
		}

		public static CastboxBlockStat Create(Transform parentTransform, string text) {
			CastboxBlockStat instance = ResourceLoader.GetPrefabInstance<CastboxBlockStat>(parentTransform, "UI/Windows/WindowCastbox/SpellStatText");
			// The text is set once here. The row has no way to update it later.
			instance.Initialize(text);
			return instance;
		}
	}
}
