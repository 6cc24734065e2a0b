/*
 * Keeps eight paper doll slots in step with the player's equipment store and coordinates their
 * dropdowns and their highlighting. UpdateSlots reads each slot's item under a fixed key when the
 * object is enabled or asked to refresh, and does nothing while it is inactive. Before a dropdown
 * opens, ShowDropDownParentContainer hides the dropdown of every slot. HighlightValidSlots and
 * UnhighlightValidSlots share validSlots, which records the slots that got hover handlers, so the
 * handlers can be detached again, including when the object is disabled.
 */
using Defiance;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Archmage
{
    public class PaperDollManager : MonoBehaviour
    {
        [SerializeField, GetByTag("LeftHandSlot")] private PaperDollSlot leftWeaponSlot;
        [SerializeField, GetByTag("RightHandSlot")] private PaperDollSlot rightWeaponSlot;
        [SerializeField, GetByTag("LeftRingSlot")] private PaperDollSlot leftRingSlot;
        [SerializeField, GetByTag("RightRingSlot")] private PaperDollSlot rightRingSlot;
        [SerializeField, GetByTag("HeadSlot")] private PaperDollSlot headSlot;
        [SerializeField, GetByTag("BodySlot")] private PaperDollSlot bodySlot;
        [SerializeField, GetByTag("NeckSlot")] private PaperDollSlot neckSlot;
        [SerializeField, GetByTag("FeetSlot")] private PaperDollSlot feetSlot;

        [SerializeField, GetByTag("Dropdowns")] private GameObject DropDownParentContainerGo;

        [NonSerialized] private List<PaperDollSlot> slots;
        /// <summary>
        /// Built on first access from the serialized references and reused afterwards, in the order
        /// weapons, rings, head, body, neck, feet.
        /// </summary>
        public List<PaperDollSlot> Slots
        {
            get
            {
                if (slots == null)
                {
                    slots = new List<PaperDollSlot>();
                    slots.Add(leftWeaponSlot);
                    slots.Add(rightWeaponSlot);
                    slots.Add(leftRingSlot);
                    slots.Add(rightRingSlot);
                    slots.Add(headSlot);
                    slots.Add(bodySlot);
                    slots.Add(neckSlot);
                    slots.Add(feetSlot);

                }
                return slots;
            }
        }

        /// <summary>
        /// Holds the slots that currently have highlight handlers attached; OnDisable empties it so
        /// highlights do not outlive the panel.
        /// </summary>
        [NonSerialized] List<PaperDollSlot> validSlots = new List<PaperDollSlot>();

        private void OnEnable()
        {
            UpdateSlots();
        }
        private void OnDisable()
        {
            UnhighlightValidSlots();
        }

        /// <summary>
        /// Update the paper doll, defaulting to the player's info.
        /// </summary>
        public void UpdateSlots()
        {
            // Returning while inactive is fine because OnEnable calls this again, so a refresh
            // skipped while hidden happens on the next show.
            if (!gameObject.activeInHierarchy)
            {
                return;
            }

            // Each store value is passed straight to its slot, and a null value shows the slot as
            // empty.
            var equipmentStore = Game.Instance.player.EquipmentManager.equipmentStore;

            leftWeaponSlot.SetEquipmentDisplay(equipmentStore["LeftHand"]);
            rightWeaponSlot.SetEquipmentDisplay(equipmentStore["RightHand"]);
            leftRingSlot.SetEquipmentDisplay(equipmentStore["LeftRing"]);
            rightRingSlot.SetEquipmentDisplay(equipmentStore["RightRing"]);
            headSlot.SetEquipmentDisplay(equipmentStore["Head"]);
            bodySlot.SetEquipmentDisplay(equipmentStore["Body"]);
            neckSlot.SetEquipmentDisplay(equipmentStore["Neck"]);
            feetSlot.SetEquipmentDisplay(equipmentStore["Feet"]);
        }

        /// <summary>
        /// Shows the whole parent container that has
        /// all the dropdowns for all the item slots.
        /// </summary>
        public void ShowDropDownParentContainer()
        {
            DropDownParentContainerGo.SetActive(true);

            //Hide other dropdowns since we can only have one open at a time.
            foreach (var slot in Slots)
            {
                slot.HideSelectionDropdown();
            }
        }

        public void HighlightValidSlots(Item item)
        {
            // Clearing first detaches the handlers from any earlier call, so handlers do not stack
            // when this runs twice.
            UnhighlightValidSlots();

            validSlots = new List<PaperDollSlot>();

            foreach (var slot in Slots)
            {
                // Each valid slot gets the plain highlight and switches to the strong one while
                // hovered, going back to the plain one on leave.
                if (item.IsApplicableTo(slot.equipment))
                {
                    slot.Highlight();
                    slot.OnCursorEnter += slot.StrongHighlight;
                    slot.OnCursorLeave += slot.Highlight;

                    validSlots.Add(slot);
                }
            }
        }

        public void UnhighlightValidSlots()
        {
            // Slot.Unhighlight already removes the same two handlers, and removing a handler that
            // is no longer attached has no effect.
            foreach (var slot in validSlots)
            {
                slot.Unhighlight();
                slot.OnCursorEnter -= slot.StrongHighlight;
                slot.OnCursorLeave -= slot.Highlight;
            }

            validSlots.Clear();
        }
    }
}
