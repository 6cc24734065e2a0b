/*
 * Defines the gallery room, which needs a blueprint to build. It shows an unclickable label in
 * play mode and a regular label otherwise. It overrides the legacy-bonus hook so that an item adds
 * extra legacy based on its prestige.
 */
using System.Collections.Generic;

namespace Archmage.ChunkyMageTower {
    public class ChunkHelperGallery : ChunkHelperOwnedWithInventory {
        /// <summary>
        /// 100 percent makes the extra legacy equal to the item's prestige.
        /// </summary>
        private const float BonusLegacyPercent = 100;

        public override List<BuildRoomData> GetBuildOptionsForChunk(MageTower tower, ChunkHelper helper) {
            return new List<BuildRoomData> {
                new BuildRoomData {
                    Title = "Gallery",
                    RoomType = "RoomGallery",
                    Icon = "RoomIcons/galleryIcon",
                    Description = "Display your carefully curated art collection.",
                    RequirementsMet = HasBlueprint("BlueprintGallery"),
                    RequirementsNotMetReason = "Purchase from a Tower Center.",
                }
            };
        }

        protected override void ApplySpecificRoomBonuses(MageTower tower) {
            tower.ApplyBonus(null);
        }

        public override List<MageTowerIcon> GetIconsForRoom(MageTower tower, ChunkHelper helper) {
            // Exactly one of the two labels is shown at a time: the unclickable one in play mode,
            // the regular one outside it.
            return new List<MageTowerIcon> {
                new MageTowerIcon {
                    Icon = "ChunkyTower/Icons/RoomLabelUnclickable",
                    Text = GetTitle(),
                    ViewInPlayMode = true
                },
                new MageTowerIcon {
                    Icon = "ChunkyTower/Icons/RoomLabel",
                    Text = GetTitle(),
                    ViewInPlayMode = false
                }
            };
        }

        public override string GetTitle() {
            return "Gallery";
        }

        protected override int GetAdditionalLegacyBonus(Item item) {
            // Example: prestige 37 gives 37 * 100 / 100 = 37. Any fractional result is truncated
            // by the int cast.
            return (int)(item.prestige * BonusLegacyPercent / 100f);
        }
    }
}
