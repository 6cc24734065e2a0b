/*
 * Builds one row of the all-time legacy table from a LegacyPayload and a standing. Create
 * instantiates the row prefab under the given parent and then fills it, so Initialize is private
 * and runs once per row. The portrait sprite comes from the payload's image path through
 * SpriteCache rather than from a live character. The row therefore does not follow later renames
 * or portrait changes.
 */
using Archmage;
using Archmage.Legacy;
using Archmage.GameSaveSystems;
using Defiance;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage {
public class UIGreatPersonLegacyRow : MonoBehaviour {
    [GetByTag("StandingValue")] [SerializeField] private TMP_Text textStandingValue = null;
    [GetByTag("PortraitImage")] [SerializeField] private Image characterPortraitImage = null;
    [GetByTag("Name")] [SerializeField] private TMP_Text textCharacterName = null;
    [GetByTag("LegacyValue")] [SerializeField] private TMP_Text textLegacyValue = null;
    
    [GetByTag("Lifetime Age")]         [SerializeField] private TMP_Text lifetimeAge = null;
    
    [GetByTag("Lifetime Description")] [SerializeField] private TMP_Text lifetimeDescription = null;

    private void Initialize(LegacyPayload legacyPayload, int standing) {
        textStandingValue.text = standing.AddSuffixToNumber();
        characterPortraitImage.sprite = SpriteCache.GetImage(legacyPayload.imagePath);
        textCharacterName.text = legacyPayload.name;
        // "N0" gives a whole number with group separators, e.g. 12345 becomes "12,345" under an
        // English culture.
        textLegacyValue.text = legacyPayload.legacyScore.ToString("N0");
        lifetimeAge.text = legacyPayload.lifespanText;

        // A missing description empties the label instead of leaving whatever text the prefab
        // held.
        if (legacyPayload.description != null) {
            lifetimeDescription.text = legacyPayload.description;
        } else {
            lifetimeDescription.text = "";
        }
    }

    public static UIGreatPersonLegacyRow Create(Transform transformParent, LegacyPayload legacyPayload, int standing) {
        UIGreatPersonLegacyRow row = ResourceLoader.GetPrefabInstance<UIGreatPersonLegacyRow>(transformParent, "UI/Windows/Legacy/AllTimeStatsLegacyVersion");
        row.Initialize(legacyPayload, standing);
        return row;
    }
}
}
