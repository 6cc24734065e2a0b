/*
 * Shows a character's name and portrait in a UI panel, either bound to a live Character or filled
 * from raw strings. SetCharacter moves the rename subscription from the old character to the new
 * one, writes the name and hands the character to the portrait. After that, each OnNameUpdated
 * event rewrites the name label. OnDestroy drops the subscription so the character no longer calls
 * back into a destroyed panel.
 */
using System;
using Archmage;
using Archmage.GameSaveSystems;
using Defiance;
using TMPro;
using UnityEngine;

namespace Archmage {
public class UICharacterDisplay : MonoBehaviour {
    [TooltipAttribute("Displays the full name of this NPC rather than a shortening.")]
    [SerializeField] private bool displayFullName = true;
    [GetByTag("PortraitImage")] [SerializeField] public CharacterPortraitImage portraitImage = null;
    [NonSerialized] public Character character = null;

    public void SetCharacter(Character characterNew) {
        // Unsubscribing the previous character first keeps one panel from reacting to renames of
        // two characters.
        if (character != null) {
            character.OnNameUpdated -= OnCharacterNameUpdated;
        }

        character = characterNew;
        character.OnNameUpdated += OnCharacterNameUpdated;

        UpdateName();
        portraitImage.ConnectToCharacter(character);
    }

    /// <summary>
    /// Writes the given values without binding; character and its subscription stay as they were,
    /// so a character bound earlier still overwrites this name on its next rename.
    /// </summary>
    public void SetRawValues(string image, string name) {
        gameObject.GetChildByCustomTag<TMP_Text>("Name").text = name;
        portraitImage.ShowPortraitOverride(image);
    }

    private void OnCharacterNameUpdated() {
        UpdateName();
    }

    public void UpdateName() {
        TMP_Text name = gameObject.GetChildByCustomTag<TMP_Text>("Name");
        if (displayFullName) {
            name.text = character.FullName;
        } else {
            // Short form is the first name plus the last name's initial, e.g. "Ada" and "Lovelace"
            // give "Ada L.".
            name.text = $"{character.FirstName} {character.LastName[0]}.";
        }
    }

    private void OnDestroy() {
        if (character != null) {
            character.OnNameUpdated -= OnCharacterNameUpdated;
        }
    }

    public static UICharacterDisplay CreateVisitorItem(Transform parentTransform, Character character) {
        // Loads the partial portrait prefab under the parent and binds the character before
        // handing it back.
        var characterUI = ResourceLoader.GetPrefabInstance<UICharacterDisplay>(parentTransform, "UI/NPCPortraitPanelPartial");
        characterUI.SetCharacter(character);
        return characterUI;
    }
}
}
