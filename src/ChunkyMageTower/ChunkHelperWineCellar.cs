/*
 * Wine cellar room: it offers its build option once the blueprint is owned and shows a label icon
 * in each mode. Through the inventory-display base, it adds bonus prestige and legacy for each
 * displayed item, as a percentage of that item's own values.
 */
using System.Collections.Generic;
using JetBrains.Annotations;

namespace Archmage.ChunkyMageTower
{
    public class ChunkHelperWineCellar : ChunkHelperOwnedWithInventory
    {
        const float BonusPrestigePercent = 0.0f;
        /// <summary>
        /// At 100 percent an item's legacy counts twice in the room total; for example, legacy 7
        /// adds 7 more, for 14. Prestige at 0 percent adds nothing.
        /// </summary>
        const float BonusLegacyPercent = 100f;
        
        public override List<BuildRoomData> GetBuildOptionsForChunk(MageTower tower, ChunkHelper helper)
        {
            return new List<BuildRoomData>()
            {
                new BuildRoomData()
                {
                    Title = "Wine Cellar",
                    RoomType = "RoomWineCellar",
                    Icon = $"RoomIcons/wineCellarIcon",
                    Description = "Store and showcase your impressive collection of fine wines.",
                    RequirementsMet = HasBlueprint("BlueprintWineCellar"),
                    RequirementsNotMetReason = "Purchase from a Tower Center.",
                },
            };
        }

        protected override void ApplySpecificRoomBonuses(MageTower tower)
        {
            tower.ApplyBonus(null);
        }
        
        /// <summary>
        /// Both labels carry the same title; one is for play mode and the other, with
        /// ViewInPlayMode false, is for the other mode.
        /// </summary>
        public override List<MageTowerIcon> GetIconsForRoom(MageTower tower, ChunkHelper helper)
        {
            return new List<MageTowerIcon>()
            {
                new MageTowerIcon()
                {
                    Icon = $"ChunkyTower/Icons/RoomLabelUnclickable",
                    Text = GetTitle(),
                    ViewInPlayMode = true,
                },
                new MageTowerIcon()
                {
                    Icon = $"ChunkyTower/Icons/RoomLabel",
                    Text = GetTitle(),
                    ViewInPlayMode = false,
                },
            };
        }
        
        public override string GetTitle()
        {
            return "Wine Cellar";
        }
        
        
        protected override int GetAdditionalPrestigeBonus(Item item)
        {
            return (int)(item.prestige * (BonusPrestigePercent / 100f));
        }

        protected override int GetAdditionalLegacyBonus(Item item)
        {
            // The cast truncates toward zero, so any fractional bonus is dropped. At 100 percent
            // the result is exact.
            return (int)(item.legacy * (BonusLegacyPercent / 100f));
        }
    }
}
