/*
 * Describes the Music Room: a blueprint-gated build option, a shortcut once the tower has one, and
 * a room label. Entering the room lists seven playlist choices. Clicking one hands that playlist
 * name and the current tower to TowerPlaylistController.ChangeTowerPlaylist and closes the popup.
 */
using System.Collections.Generic;
using Archmage.ChunkyMageTower;

namespace Archmage.ChunkyMageTower
{
    public class ChunkHelperMusicRoom : ChunkHelperOwnedWithInventory
    {
        public override List<BuildRoomData> GetBuildOptionsForChunk(MageTower tower, ChunkHelper helper)
        {
            var list = new List<BuildRoomData>();
            list.Add(new BuildRoomData()
                {
                    Title = "Music Room",
                    RoomType = "RoomMusic",
                    Icon = "musicRoomIcon",

                    Description = "Change the music to fit your mood.",
                    RequirementsMet = HasBlueprint("BlueprintMusicRoom"),
                    RequirementsNotMetReason = "Purchase from a Tower Center."
                });
            return list;
        }

        public override List<MageTowerIcon> GetOptionsForHaving(MageTower tower)
        {
            // Towers without a music room get an empty shortcut list, so no icon is offered.
            if (!tower.HasRoomType("RoomMusic"))
                return new List<MageTowerIcon>();
            return new List<MageTowerIcon>()
            {
                new MageTowerIcon()
                {
                    Text = "Music Room",
                    SortPriority = 9,
                    OnClick = (_) => { SceneChunkyMageTower.EnterRoomType(this); }
                }
            };
        }

        public override List<MageTowerIcon> GetIconsForRoom(MageTower tower, ChunkHelper helper)
        {
            return new List<MageTowerIcon>()
            {
                new MageTowerIcon()
                {
                    // The label repeats the literal room name instead of calling GetTitle, so the
                    // two have to be changed together.
                    Icon = "ChunkyTower/Icons/RoomLabel",
                    Text = "Music Room",
                    OnClick = SceneChunkyMageTower.EnterRoom
                }
            };
        }

        public override List<ChooseRoomPopup.ItemRendererData> AddOptionsOnEntering(MageTower tower)
        {
            // Each option passes the same string as both title and playlist, so renaming a menu
            // entry also changes the playlist name that is sent. List order is the order the
            // options are given to the popup.
            var optionsList = new List<ChooseRoomPopup.ItemRendererData>
            {
                GenerateMusicOption("Studious Tower Music", "Studious Tower Music", tower),
                GenerateMusicOption("Daring Tower Music", "Daring Tower Music", tower),
                GenerateMusicOption("Festive Tower Music", "Festive Tower Music", tower),
                GenerateMusicOption("Soothing Tower Music", "Soothing Tower Music", tower),
                GenerateMusicOption("Intense Tower Music", "Intense Tower Music", tower),
                GenerateMusicOption("Inspiring Tower Music", "Inspiring Tower Music", tower),
                GenerateMusicOption("Mage Tower Music", "Mage Tower Music", tower),
            };

            return optionsList;
        }
        
        /// <summary>
        /// Builds one action with FullSize false and no time text or description. The click lambda
        /// captures playlist and tower, so each option keeps its own values after this method
        /// returns.
        /// </summary>
        private ChooseRoomActionData GenerateMusicOption(string title, string playlist, MageTower tower)
        {
            return new ChooseRoomActionData()
            {
                Chunk = this,
                Title = title,
                Icon = "musicIconA",
                AutoCloseOnClick = true,
                FullSize = false,
                OnClick = (_) => { StartPlaylist(playlist, tower); },
            };
        }

        /// <summary>
        /// A single call site through which every music option changes the playlist.
        /// </summary>
        private void StartPlaylist(string playlist, MageTower tower)
        {
            TowerPlaylistController.ChangeTowerPlaylist(playlist, tower);
        }

        public override string GetTitle()
        {
            return "Music Room";
        }

        public override string GetDescription()
        {
            return "Change the music for your tower";
        }

        protected override void ApplySpecificRoomBonuses(MageTower tower)
        {
            tower.ApplyBonus(null);
        }
    }
}
