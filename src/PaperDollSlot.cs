using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Defiance;

namespace Archmage
{
    /// <summary>
    /// Container UI holding a single piece of equipment
    /// in a specific slot on the paper doll for a hero.
    /// 
    /// There are usually like 8 of these per player in
    /// a regular gameplay, but situationally you can have
    /// more.
    /// </summary>
    public class PaperDollSlot : MonoBehaviour, IPointerClickHandler, IDropHandler, IPointerEnterHandler, IPointerExitHandler
    {
        /// <summary>
        /// Null when the slot is empty.
        /// </summary>
        public Equipment equipment;
        public PaperDollManager paperDollManager;
        public Slot slot;
        public bool onRightSide;

        public GameObject itemDropdownGo;

        [GetByTag("EquipmentText"), SerializeField] private TextMeshProUGUI itemDescription;
        [GetByTag("Highlight"), SerializeField] private Image highlightImage;
        [GetByTag("HighlightHover"), SerializeField] private Image highlightHoverImage;
        [GetByTag("Icon"), SerializeField] private Image image;
        /// <summary>
        /// Checked for null in one place but used directly when the slot is empty.
        /// </summary>
        [GetByTag("HoverTooltip"), SerializeField] private HoverToolTip htt;


        public event Action OnCursorEnter;
        public event Action OnCursorLeave;

        public void OnPointerClick(PointerEventData eventData)
        {
            ShowSelectionDropdown();
        }

        /// <summary>
        /// Sets an equipment object into the <see cref="PaperDollSlot"/> object.
        /// Will either show the item or a blank slot if the item is null.
        /// </summary>
        /// <param name="equipment">The equipment to display, or null for an empty slot.</param>
        public void SetEquipmentDisplay(Equipment equipment)
        {
            this.equipment = equipment;
            UpdateSlot();
        }

        /// <summary>
        /// Updates the paper doll slot
        /// either with the equipment currently in it or if there is
        /// no equipment, will show nothing.
        /// </summary>
        private void UpdateSlot()
        {
            if (equipment == null)
            {
                itemDescription.text = "";

                // Cleared as well as disabled, so an old description cannot come back when the
                // tooltip is enabled again.
                htt.helpText = null;
                htt.enabled = false;

                SetIconImage();
                return;
            }

            if (htt != null)
            {
                htt.enabled = true;
                htt.helpText = equipment.GetDescription();
                // Falls back to the name when the item has no description.
                if (htt.helpText == null)
                {
                    htt.helpText = equipment.GetName();
                }
            }



            itemDescription.text = equipment.DisplayName;
            SetIconImage();
        }

        /// <summary>
        /// Sets the icon image from the equipment.
        /// </summary>
        private void SetIconImage()
        {
            if (equipment == null)
            {
                // A clear color hides the old sprite without removing it.
                image.color = Color.clear;
                return;
            }

            image.color = Color.white;
            image.sprite = SpriteCache.GetIcon(equipment.GetIcon());
        }

        /// <summary>
        /// Displays the dropdown menu of valid items from inventory.
        /// </summary>
        public void ShowSelectionDropdown()
        {
            // Closes every other slot's dropdown first, since only one may be open.
            paperDollManager.ShowDropDownParentContainer();

            itemDropdownGo.SetActive(true);

            var itemSlots = Game.Instance.player.inventory.GetItemSlotsByType(typeof(Equipment));
            var relevantItemSlots = new List<InventorySlot>();

            foreach (var itemSlot in itemSlots)
            {
                // Only slots whose first item is equipment are expected here.
                var e2 = itemSlot.ItemStack.FirstItem as Equipment;
                if (e2.CanEquip(slot, onRightSide))
                {
                    relevantItemSlots.Add(itemSlot);
                }
            }
            if (relevantItemSlots.Count > 0)
            {
                var itemDropDown = itemDropdownGo.GetComponent<PaperDollDropDown>();
                itemDropDown.AddContainerElements(relevantItemSlots);

                // Handlers are removed before being added, so repeated openings do not
                // stack subscriptions.
                itemDropDown.OnConfirm -= UpdateEquipment;
                itemDropDown.OnRemove -= RemoveEquipment;
                itemDropDown.OnConfirm += UpdateEquipment;
                itemDropDown.OnRemove += RemoveEquipment;
            }
            else
            {
                HideSelectionDropdown();
            }
        }

        /// <summary>
        /// Hides the dropdown menu for inventory.
        /// </summary>
        public void HideSelectionDropdown()
        {
            itemDropdownGo.SetActive(false);
        }



        public void Highlight()
        {
            highlightImage.enabled = true;
            highlightHoverImage.enabled = false;
        }

        public void StrongHighlight()
        {
            highlightImage.enabled = false;
            highlightHoverImage.enabled = true;
        }

        public void Unhighlight()
        {
            highlightImage.enabled = false;
            highlightHoverImage.enabled = false;
            // Also removes the hover handlers, so a slot can be reset without the manager.
            OnCursorEnter -= StrongHighlight;
            OnCursorLeave -= Highlight;
        }

        /// <summary>
        /// Using the item equips it, after which every slot is redrawn from the store.
        /// </summary>
        private void UpdateEquipment(Equipment newEquipment)
        {
            newEquipment.Use();
            paperDollManager.UpdateSlots();
        }

        private void RemoveEquipment()
        {
            if (equipment == null)
            {
                return;
            }

            Game.Instance.player.EquipmentManager.Unequip(equipment);
            paperDollManager.UpdateSlots();
        }

        /// <summary>
        /// Equipment that fits is equipped at once; any other item that can be applied to the worn
        /// piece asks for confirmation first.
        /// </summary>
        public void OnDrop(PointerEventData eventData)
        {
            if (UIButton.CurrentTarget != null)
            {
                var equipment = UIButton.CurrentTarget as ItemButton;
                if (equipment != null)
                {
                    var e = equipment.ReferenceItem as Equipment;
                    if (e != null)
                    {
                        if (e.CanEquip(slot, onRightSide))
                        {
                            UpdateEquipment(e);
                        }
                    }
                    else
                    {
                        if (equipment.ReferenceItem.IsApplicableTo(this.equipment))
                        {
                            var bodyText = $"Apply {equipment.ReferenceItem.buffManager.GetBriefDescription()} to {this.equipment.DisplayName}?";
                            var alertText = "This consumes the item.";

                            WindowConfirmDialog.Create(
                                    bodyText,
                                    alertText
                                ).OnConfirm += () =>
                                {
                                    // The apply happens only when the player confirms; cancelling
                                    // does nothing.
                                    equipment.ReferenceItem.ApplyTo(this.equipment);
                                };
                        }
                    }
                }

                // Destroy the corresponding item
                GameObject.Destroy(equipment.gameObject);
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            OnCursorEnter?.Invoke();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            OnCursorLeave?.Invoke();
        }
    }
}
