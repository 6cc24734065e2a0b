/*
 * Two plain data holders for ChooseRoomPopup entries. ChooseRoomActionData carries display text,
 * cost, sound, the target chunk and a click callback. BuildRoomData carries only text, icon and
 * requirement state.
 */
using System;

namespace Archmage.ChunkyMageTower
{
    public class ChooseRoomActionData : ChooseRoomPopup.ItemRendererData
    {
        public string Title;
        public string Description;
        public string RoomType;
        public string Icon;
        public string TimeText;
        public string Cost;
        public string SoundEffect;
        public ChunkHelperOwned Chunk;
        /// <summary>
        /// True by default, so an entry counts as available unless its creator clears this.
        /// </summary>
        public bool RequirementsMet = true;
        public string RequirementsNotMetReason = "Can't build this";
        public Action<ChooseRoomActionData> OnClick;
    }

    public class BuildRoomData : ChooseRoomPopup.ItemRendererData
    {
        public string Title;
        public string Description;
        public string RoomType;
        public string Icon;
        public bool RequirementsMet = true;
        public string RequirementsNotMetReason = "Can't build this";
    }
}
