using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Defiance;

namespace Archmage
{
    /// <summary>
    /// A dropdown listing the items that can be equipped in a paper doll slot.
    /// </summary>
    public class PaperDollDropDown : MonoBehaviour
    {
        public GameObject buttonParentGo;
        public event Action<Equipment> OnConfirm;
        public event Action OnRemove;
        public RectTransform layoutRect;
        bool initialized = false;

        /// <summary>
        /// A vertical layout group to keep track of the buttons spawned.
        /// </summary>
        VerticalLayoutGroup parentLayoutGroup;

        /// <summary>
        /// Rebuilds the list from scratch each time, so old buttons are destroyed first.
        /// </summary>
        public void AddContainerElements(List<InventorySlot> elementsList)
        {
            layoutRect = buttonParentGo.GetComponent<RectTransform>();

            buttonParentGo.transform.DestroyAllChildren();

            // The layout is switched off while buttons are spawned and switched back on at the
            // end, so it is laid out once with all of them.
            layoutRect.gameObject.SetActive(false);
            parentLayoutGroup = layoutRect.GetComponent<VerticalLayoutGroup>();
            parentLayoutGroup.enabled = false;

            foreach (var element in elementsList)
            {
                var dialog = PaperDollDropdownButton.Create(parentLayoutGroup.transform, element);
                dialog.OnConfirm += OnConfirmButton;
            }

            // The remove button appears only when there are items; with none, the dropdown closes
            // itself.
            if (elementsList.Count > 0)
            {
                var removeButton = UnEquipItemButton.Create(parentLayoutGroup.transform);
                removeButton.OnConfirm += OnRemoveButton;
            }
            else
            {
                gameObject.SetActive(false);
            }

            layoutRect.gameObject.SetActive(true);
            parentLayoutGroup.enabled = true;

            InventorySystemWindow.RefreshShowingInventories();

            // Done only the first time for each instance; later rebuilds rely on the normal layout
            // pass.
            if (!initialized)
            {
                // This is annoying, but since elements don't get added to the layout until LATER, 
                // we have to manually disable/enable on the first instantiation of any given paper doll dropdown so the layout actually works.
                Canvas.ForceUpdateCanvases();
                gameObject.SetActive(false);
                gameObject.SetActive(true);

                initialized = true;
            }
        }

        private void Close()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Closes after notifying, so listeners still see the dropdown as open while they run.
        /// </summary>
        private void OnConfirmButton(Equipment equipment)
        {
            OnConfirm?.Invoke(equipment);

            Close();
        }

        private void OnRemoveButton()
        {
            OnRemove?.Invoke();

            Close();
        }
    }
}
