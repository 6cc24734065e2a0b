/*
 * Describes the Storage room: a blueprint-gated build option, a label that opens the inventory
 * window, and a storage bonus whose amount comes from a JSON data file. Of the rooms in this
 * document, it is the only one that hands ApplyBonus a bonus object.
 */
using System.Collections.Generic;
using Archmage;
using Archmage.GameSaveSystems;
using UnityEngine;

namespace Archmage.ChunkyMageTower
{
    public class ChunkHelperStorage : ChunkHelperOwned
    {
        private static TowerStorageRoomData data;

        public override List<BuildRoomData> GetBuildOptionsForChunk(MageTower tower, ChunkHelper helper)
        {
            var optionsList = new List<BuildRoomData>();
            optionsList.Add(new BuildRoomData()
                {
                    Title = "Storage",
                    RoomType = "RoomStorage",
                    Icon = "RoomIcons/storageRoomIcon",
                    Description = "Save that thing for later. You never know when it might come in handy.",
                    RequirementsMet = HasBlueprint("BlueprintStorageRoom"),
                    RequirementsNotMetReason = "Purchase from a Tower Center."
                });
            return optionsList;
        }

        protected override void ApplySpecificRoomBonuses(MageTower tower)
        {
            // Loads data first, because storageAmount is read here and this is the only method of
            // the class that uses it.
            LoadData();
            tower.ApplyBonus(new MageTowerStorageBonus(data.storageAmount));
        }

        private static void LoadData()
        {
            if (data != null)
            {
                return;
            }
            data =
                JsonUtility.FromJson<TowerStorageRoomData>(
                    ResourceLoader.GetFileContents("Data/Misc/TowerStorageRoom", false));
        }

        /// <summary>
        /// The label opens all inventories instead of entering the room.
        /// </summary>
        public override List<MageTowerIcon> GetIconsForRoom(MageTower tower, ChunkHelper helper)
        {
            return new List<MageTowerIcon>()
            {
                new MageTowerIcon()
                {
                    Icon = "ChunkyTower/Icons/RoomLabel",
                    Text = "Storage Room",
                    OnClick = x => ShowInventories(),
                }
            };
        }

        private void ShowInventories()
        {
            // With no HUD present, clicking the label does nothing.
            if (HUDController.Instance == null)
            {
                return;
            }

            InventorySystemWindow.ShowAllInventories();
        }
    }
}
