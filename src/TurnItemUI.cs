/*
 * Sets up one turn-order entry on wake. It gathers its background image, tooltip, portrait, health
 * image, name text and the armour and magic-resist state objects by custom tag. The public setters
 * drive the portrait, either linked to a character or replaced by a fixed sprite. The enemy and
 * ally colours are inspector fields.
 */
using System;
using Archmage.DataStructure;
using Defiance;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Archmage.Combat;

namespace Archmage
{
    [Obsolete]
    public class TurnItemUI : MonoBehaviour
    {
        public Color enemyColor;
        public Color allyColor;

        Image background;
        CharacterPortraitImage icon;
        Image health;
        TMP_Text subjectName;
        GameObject armorFull;
        GameObject armorCracked;
        GameObject magicResistFull;
        GameObject magicResistCracked;
        public HoverToolTip hoverToolTip;        

        private void Awake()
        {
            background = GetComponent<Image>();
            // Passing true also searches inactive children, so a tooltip object that starts hidden
            // is still found.
            hoverToolTip = GetComponentInChildren<HoverToolTip>(true);

            icon = gameObject.GetChildByCustomTag<CharacterPortraitImage>("Icon");
            health = gameObject.GetChildByCustomTag<Image>("Health");
            subjectName = gameObject.GetChildByCustomTag<TMP_Text>("Name");

            armorFull = gameObject.GetChildByCustomTag("Armor Full");
            armorCracked = gameObject.GetChildByCustomTag("Armor Cracked");
            magicResistFull = gameObject.GetChildByCustomTag("MR Full");
            magicResistCracked = gameObject.GetChildByCustomTags("MR Cracked");
        }

        public void SetIconToCharacterPortrait(Character character)
        {
            // Ties the portrait to a character, as opposed to the fixed sprite set by
            // SetIconToImage.
            icon.ConnectToCharacter(character);
        }

        public void SetIconToImage(Sprite sprite)
        {
            // Shows the given sprite as a portrait override in place of a character link.
            icon.ShowPortraitOverride(sprite);
        }

        public void InitStats()
        {
        }

        void SetBackground()
        {
        }
    }
}
