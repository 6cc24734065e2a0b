/*
 * A clickable display slot in a room whose behaviour depends on slotType: Art, Wine, Book or
 * Mount. Its button raises OnClick with the slot's index, and the room then either asks it to open
 * a filtered item picker or clears it. The picker's prompt, sound, item type and filter are chosen
 * by slot type, and a pick raises OnItemSelected with the index and the item. Unknown slot types
 * show the frame icon and open no picker.
 */
using System;
using System.Linq;
using Archmage;
using Code.UI.MageTowerUI;
using Defiance;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage.ChunkyMageTower
{
    public class TowerDisplaySlot : MonoBehaviour
    {
        public int index;
        public string slotType;

        private const string basePath = "UI/ChunkyMageTower/";
        private const string ArtType = "Art";
        private const string WineType = "Wine";
        private const string BookType = "Book";
        private const string MountType = "Mount";

        [GetByTag("Icon")] public Image icon;

        [GetByTag("Button")] public Button button;

        public event Action<int> OnClick;
        public event Action<int, Item> OnItemSelected;
        
        [SerializeField] private HoverToolTip toolTip;

        private void Awake()
        {
            // The lambda reads index at click time, so a change to index after Awake still changes
            // what is reported.
            button.onClick.AddListener(() => OnClick?.Invoke(index));
        }

        public Sprite GetDefaultIcon()
        {
            var iconName = "frameIcon";

            // An unknown or null type falls back to frameIcon, the same icon as Art.
            iconName = slotType switch
            {
                ArtType => "frameIcon",
                WineType => "wineIcon",
                BookType => "bookIcon",
                MountType => "mountIcon",
                _ => iconName
            };

            // Loaded from Resources on every call; for example, a Wine slot loads
            // UI/ChunkyMageTower/wineIcon.
            return Resources.Load<Sprite>(basePath + iconName);
        }

        public void PickItemToDisplay()
        {
            var data = new FilteredItemPickerData();

            switch (slotType)
            {
                case BookType:
                    data.promptText = "Select a Book to Display";
                    data.acceptClickedSFX = "UI_Tower_PlaceBook";
                    data.type = typeof(Book);
                    break;

                // Art and Wine accept any Item type and are narrowed by the tag checks in
                // FilterPredicate. Book and Mount are narrowed by type alone.
                case ArtType:
                    data.promptText = "Select Art to Display";
                    data.acceptClickedSFX = "UI_Tower_PlaceArt";
                    data.type = typeof(Item);
                    break;

                case WineType:
                    data.promptText = "Select Wine to Display";
                    data.acceptClickedSFX = "UI_Tower_PlaceWine";
                    data.type = typeof(Item);
                    break;
                
                case MountType:
                    data.promptText = "Select Mount to Display";
                    data.acceptClickedSFX = "UI_Tower_PlaceMount";
                    data.type = typeof(ItemCreature);
                    break;
                
                default:
                    return;
            }

            data.callback = ItemSelectedCallback;
            data.filterPredicate = FilterPredicate;
            // The picker also lists the ground inventory, and mount items are included only for
            // Mount slots.
            data.useGroundInventory = true;
            data.cancelClickedSFX = "UI_Tower_Build_Room_Menu_Button_03";
            data.includeMountItems = slotType == MountType;

            Messenger<FilteredItemPickerData>.Broadcast(Events.ShowFilteredItemPicker, data);
            Messenger<string>.Broadcast(Events.PlaySound, "UI_Tower_OpenDecorations");
        }

        public void UpdateTooltip(string text)
        {
            toolTip.helpText = text;
        }
        
        private void ItemSelectedCallback(Item itemSelected)
        {
           OnItemSelected?.Invoke(index, itemSelected);
        }
        
        /// <summary>
        /// Book and any other type that reaches the default branch accept every item the picker
        /// offers; Art and Wine require the matching tag.
        /// </summary>
        private bool FilterPredicate(Item item)
        {
            bool matchingItem;

            switch (slotType)
            {
                case BookType:
                    matchingItem = true;
                    break;

                case ArtType:
                    matchingItem = item.GetItemTags().Contains(ItemTag.Art);
                    break;

                case WineType:
                    matchingItem = item.GetItemTags().Contains(ItemTag.Wine);
                    break;

                default: 
                    matchingItem = true;
                    break;
            }

            return matchingItem;
        }
    }
}
