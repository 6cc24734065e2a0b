/*
 * Create instantiates the highlights container prefab under a parent and calls Initialize.
 * Initialize writes the given string into the value label, so each container shows one value and
 * has no other state.
 */
using Archmage;
using Archmage.GameSaveSystems;
using Defiance;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage {
public class UILegacyHighlightsContainer : MonoBehaviour {
    [GetByTag("Value")] [SerializeField] private TMP_Text tmpTextValue = null;
    
    public void Initialize(string value) {
        tmpTextValue.text = value;
    }

    public static UILegacyHighlightsContainer Create(Transform parentTransform, string value) {
        UILegacyHighlightsContainer row = ResourceLoader.GetPrefabInstance<UILegacyHighlightsContainer>(parentTransform, "UI/Windows/Legacy/LegacyHighlightsContainer");
        row.Initialize(value);
        return row;
    }
}
}
