/*
 * Describes the Observatory's build option and its room labels. The option is offered only on rows
 * high enough for a height requirement loaded from a JSON data file. This class overrides no
 * shortcut or entry actions.
 */
using System.Collections.Generic;
using Archmage;
using Archmage.ChunkyMageTower;
using Archmage.GameSaveSystems;
using UnityEngine;

namespace Archmage.ChunkyMageTower
{
    public class ChunkHelperObservatory : ChunkHelperOwned
    {
        /// <summary>
        /// Loaded from Data/Misc/TowerObservatory and then shared by all instances.
        /// </summary>
        private static ObservatoryData data;
        
        public override List<BuildRoomData> GetBuildOptionsForChunk(MageTower tower, ChunkHelper helper)
        {
            LoadData();
            var optionsList = new List<BuildRoomData>();

            // With towerHeightRequirement 5, the option appears for Y of 4 or more. Lower rows get
            // an empty list rather than an entry with a reason.
            if (helper.Y >= data.towerHeightRequirement - 1)
            {
                optionsList.Add(new BuildRoomData()
                    {
                        Title = "Build Observatory",
                        RoomType = "RoomObservatory",
                        Icon = "RoomIcons/wineCellarIcon",

                        RequirementsMet = HasBlueprint("BlueprintObservatory"),
                        RequirementsNotMetReason = "Purchase from a Tower Center."
                    });
            }

            return optionsList;
        }

        protected override void ApplySpecificRoomBonuses(MageTower tower)
        {
            tower.ApplyBonus(null);
        }

        private static void LoadData()
        {
            // Returns early once data is set, so the file is not read again.
            if (data != null)
            {
                return;
            }
            data =
                JsonUtility.FromJson<ObservatoryData>(
                    ResourceLoader.GetFileContents("Data/Misc/TowerObservatory", false));
        }

        public override List<MageTowerIcon> GetIconsForRoom(MageTower tower, ChunkHelper helper)
        {
            return new List<MageTowerIcon>()
            {
                new MageTowerIcon()
                {
                    // Two labels carry the same text: the unclickable one is hidden in edit mode
                    // and the other is hidden in play mode, so each mode shows one.
                    Icon = "ChunkyTower/Icons/RoomLabelUnclickable",
                    Text = "Observatory",
                    ViewInEditMode = false,
                },
                new MageTowerIcon()
                {
                    Icon = "ChunkyTower/Icons/RoomLabel",
                    Text = "Observatory",
                    ViewInPlayMode = false
                }
            };
        }
    }
}
