/*
 * One entry in a paper doll slot's dropdown. Create loads the equipment dropdown prefab under the
 * given parent and binds it to an inventory slot. A left click raises OnConfirm with the
 * referenced item cast to Equipment, which is null if the item is not equipment. Dragging is off,
 * the button always counts as enabled, and hovering switches the description text between two
 * colors.
 */
using Archmage.GameSaveSystems;
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Archmage
{
    /// <summary>
    /// A button used for manually picking items to equip on the paper doll.
    /// </summary>
    public class PaperDollDropdownButton : ItemButton
    {
        public Color defaultTextColor;
        public Color highlightTextColor;

        public event Action<Equipment> OnConfirm;

        protected override bool IsDraggable()
        {
            return false;
        }

        protected override bool IsEnabledInternal()
        {
            return true;
        }

        public override bool OnClickedLeft()
        {
            var equipment = ReferenceItem as Equipment;
            OnConfirm?.Invoke(equipment);

            return true;
        }

        public static PaperDollDropdownButton Create(Transform parentTransform, InventorySlot payload)
        {
            var spawn = ResourceLoader.GetPrefabInstance<PaperDollDropdownButton>(parentTransform, "UI/Buttons/EquipmentDropdownButton");
            spawn.SetPayload(payload);
            return spawn;
        }

        public override void OnPointerEnter(PointerEventData eventData)
        {
            descriptionText.color = highlightTextColor;
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
            descriptionText.color = defaultTextColor;
        }
    }
}
