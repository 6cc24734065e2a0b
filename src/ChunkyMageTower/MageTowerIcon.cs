using System;
using Archmage.ChunkyMageTower.ChooseRoomPopup;

namespace Archmage.ChunkyMageTower
{
    public class MageTowerIcon : ItemRendererData
    {
        public int SortPriority;
        public string Icon;
        public string Text;
        public Action<ChunkHelper> OnClick;
        
        /// <summary>
        /// Filters which icons appear in each tower mode.
        /// </summary>
        public bool ViewInPlayMode = true; // If Room is within Player Mode view
        public bool ViewInEditMode = true; // If Room is within Edit Mode view 
    }
}
