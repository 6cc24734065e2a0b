/*
 * Builds the player's row of the all-time legacy table. Create instantiates the player variant
 * prefab and runs Initialize once. The portrait binds to the payload's character, while the name
 * comes from the game's player and is read once, with no rename subscription. Age and description
 * are fixed strings here rather than taken from the payload.
 */
using Archmage;
using Archmage.Legacy;
using Archmage.GameSaveSystems;
using Defiance;
using TMPro;
using UnityEngine;

namespace Archmage {
public class UIPlayerAllTimeLegacyRow : MonoBehaviour {
    [GetByTag("StandingValue")] [SerializeField] private TMP_Text textStandingValue = null;
    [GetByTag("PortraitImage")] [SerializeField] private CharacterPortraitImage characterPortraitImage = null;
    [GetByTag("Name")] [SerializeField] private TMP_Text textCharacterName = null;
    [GetByTag("LegacyValue")] [SerializeField] private TMP_Text textLegacyValue = null;
    [GetByTag("LifetimeAge")] [SerializeField] private TMP_Text lifetimeAge = null;
    [GetByTag("Lifetime Description")] [SerializeField] private TMP_Text lifetimeDescription = null;

    private void Initialize(LegacyPayload legacyPayload, int standing) {
        textStandingValue.text = standing.AddSuffixToNumber();
        characterPortraitImage.ConnectToCharacter(legacyPayload.character);
        textCharacterName.text = Game.Instance.player.FullName;
        textLegacyValue.text = legacyPayload.legacyScore.ToString("N0");

        lifetimeAge.text = "339 EM - ?";
        
        lifetimeDescription.text = "Nothing of consequence.";
    }

    public static UIPlayerAllTimeLegacyRow Create(Transform transformParent, LegacyPayload legacyPayload, int standing) {
        UIPlayerAllTimeLegacyRow row = ResourceLoader.GetPrefabInstance<UIPlayerAllTimeLegacyRow>(transformParent, "UI/Windows/Legacy/AllTimeStatsLegacyVersionPlayer");
        row.Initialize(legacyPayload, standing);
        return row;
    }
}
}
