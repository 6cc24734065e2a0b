/*
 * Filter button for the spell list on the character sheet. Pressing it turns on its own highlight
 * and broadcasts itself, so every other enabled filter button turns its highlight off. It then
 * asks the sheet to refresh the magic selection.
 */
using Archmage;
using Defiance;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Archmage
{
    public class SpellFilterButton : MonoBehaviour, IPointerDownHandler
    {
        public CharacterSheet.SchoolFilter school;

        public CharacterSheet charactersheet;

        public _2dxFX_EdgeColor edgeColor;

        public Image selectionImage;

        public void OnEnable()
        {
            
            // Only enabled buttons listen, so a disabled button keeps whatever highlight it had.
            Messenger<SpellFilterButton>.AddListener(Events.DisableOtherSpellFilterSelections, DisableOtherSelections);
        }

        public void OnDisable()
        {

            Messenger<SpellFilterButton>.RemoveListener(Events.DisableOtherSpellFilterSelections, DisableOtherSelections);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // The highlight is turned on first, then the broadcast clears the others and skips
            // this one, and only then does the sheet refresh.
            this.EnableSelectionGFX();

            Messenger<SpellFilterButton>.Broadcast(Events.DisableOtherSpellFilterSelections, this);
            charactersheet.UpdateMagicSelection();
        }

        public void DisableOtherSelections(SpellFilterButton sfb)
        {
            // The sender receives its own broadcast, and this check keeps it highlighted.
            if (sfb != this)
            {
                DisableSelectionGFX();
            }
        }

        public void DisableSelectionGFX()
        {
            edgeColor.enabled = false;
            selectionImage.enabled = false;
        }

        public void EnableSelectionGFX()
        {
            edgeColor.enabled = true;
            selectionImage.enabled = true;
        }
    }
}
