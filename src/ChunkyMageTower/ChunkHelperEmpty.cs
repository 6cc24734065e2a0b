/*
 * Defines the empty room type, which can always be built without a blueprint and carries an
 * "Empty" label that is hidden in play mode and has no click action.
 */
using System.Collections.Generic;

namespace Archmage.ChunkyMageTower {
    public class ChunkHelperEmpty : ChunkHelperOwned {
        public override List<BuildRoomData> GetBuildOptionsForChunk(MageTower tower, ChunkHelper helper) {
            return new List<BuildRoomData> {
                new BuildRoomData {
                    Title = "Empty Room",
                    RoomType = "RoomEmpty",
                    Icon = "clearRoomIcon",
                    Description = "",
                    RequirementsMet = true,
                }
            };
        }

        /// <summary>
        /// With no OnClick, the label is display-only.
        /// </summary>
        public override List<MageTowerIcon> GetIconsForRoom(MageTower tower, ChunkHelper helper) {
            return new List<MageTowerIcon> {
                new MageTowerIcon {
                    Icon = "ChunkyTower/Icons/RoomLabel",
                    Text = "Empty",
                    ViewInPlayMode = false
                }
            };
        }
    }
}
