using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Archmage;
using UnityEngine.EventSystems;

using MagicUtility = Archmage.Utility;

namespace Archmage
{
    /// <summary>
    /// Row for one spell in a list. Only the selection marker can be changed from outside.
    /// </summary>
    public class SpellOption : MonoBehaviour, IPointerDownHandler
    {
        public Image image;
        public Image BgImage;
        public Image SelectionIndicatorImage;

        public TextMeshProUGUI spellName;

        private Spell spell;
        private CharacterSheet cs;

        public void OnPointerDown(PointerEventData eventData)
        {
            //Do nothing just yet, this is a map between index position and the spell
        }

        public void EnableSelectionIcon(bool doShow)
        {
            SelectionIndicatorImage.enabled = doShow;
        }
    }
}
