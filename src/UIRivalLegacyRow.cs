/*
 * Shows one rival in a legacy ranking: standing, portrait, live name, a deceased marker and four
 * scores. Create and CreateNotificationRow differ only in the prefab they instantiate, and both
 * run Initialize once. The row keeps its character so that renames reach UpdateCharacterName until
 * the row is destroyed.
 */
using Archmage;
using Archmage.Legacy;
using Archmage.GameSaveSystems;
using Defiance;
using TMPro;
using UnityEngine;

namespace Archmage {
public class UIRivalLegacyRow : MonoBehaviour {
    [GetByTag("StandingValue")] [SerializeField] private TMP_Text textStandingValue = null;
    [GetByTag("PortraitImage")] [SerializeField] private CharacterPortraitImage characterPortraitImage = null;
    [GetByTag("Name")] [SerializeField] private TMP_Text textCharacterName = null;
    [GetByTag("LegacyValue")] [SerializeField] private TMP_Text textLegacyValue = null;
    [GetByTag("RenownValue")] [SerializeField] private TMP_Text textRenownValue = null;
    [GetByTag("PowerValue")] [SerializeField] private TMP_Text textPowerValue = null;
    [GetByTag("AffluenceValue")] [SerializeField] private TMP_Text textAffluenceValue = null;
    [GetByTag("DeceasedIndicator")] [SerializeField] private GameObject DeceasedIndicator = null;
	
    /// <summary>
    /// Set in Initialize; OnDestroy checks it for null because a row destroyed without Initialize
    /// never subscribed.
    /// </summary>
    private Character character = null;
	
    private void Initialize(LegacyPayload legacyPayload, int standing) {
        textStandingValue.text = standing.AddSuffixToNumber();
        this.character = legacyPayload.character;
        // The marker follows IsAlive only at the time of Initialize; a later death does not update
        // it.
        if (character.IsAlive) {
            DeceasedIndicator.SetActive(false);
        } 
        else {
            DeceasedIndicator.SetActive(true);
        }
        characterPortraitImage.ConnectToCharacter(character);
        // Subscribes to renames; OnDestroy unsubscribes, so the character does not keep a reference to
        // this row after it is destroyed.
        character.OnNameUpdated += UpdateCharacterName;
        // Called once directly because the subscription only fires on later renames.
        UpdateCharacterName();
        // Scores use "N0": whole numbers with group separators.
        textLegacyValue.text = legacyPayload.legacyScore.ToString("N0");
        textRenownValue.text = legacyPayload.renownScore.ToString("N0");
        textPowerValue.text = legacyPayload.powerScore.ToString("N0");
        textAffluenceValue.text = legacyPayload.affluenceScore.ToString("N0");
    }

    public void UpdateCharacterName() {
        textCharacterName.text = character.FullName;
    }

    private void OnDestroy() {
        if (character != null) {
            character.OnNameUpdated -= UpdateCharacterName;
        }
    }

    public static UIRivalLegacyRow Create(Transform transformParent, LegacyPayload legacyPayload, int standing) {
        UIRivalLegacyRow row = ResourceLoader.GetPrefabInstance<UIRivalLegacyRow>(transformParent, "UI/Windows/Legacy/RivalStatsLegacyVersion");
        row.Initialize(legacyPayload, standing);
        return row;
    }
    /// <summary>
    /// Same setup as Create, but under the notification prefab.
    /// </summary>
    public static UIRivalLegacyRow CreateNotificationRow(Transform transformParent, LegacyPayload legacyPayload, int standing) {
        UIRivalLegacyRow row = ResourceLoader.GetPrefabInstance<UIRivalLegacyRow>(transformParent, "Prefabs/Rivals/RivalsStats");
        row.Initialize(legacyPayload, standing);
        return row;
    }
}
}
