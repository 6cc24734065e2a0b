/*
 * String keys for the mage tower's backgrounds and room types, plus a switch between play and edit
 * mode.
 */
namespace Archmage.ChunkyMageTower
{
    public static class LocationBackgroundTypes
    {
        public const string Default = "GreenHills";
        public const string TempDark = "GreenHillsDark";
        public const string DesertMountains = "DesertMountains";
        public const string DesertPlains = "DesertPlains";
    }

    public enum MageTowerMode
    {
        /// <summary>
        /// PlayMode is 0, so a mode field left at its default value is PlayMode.
        /// </summary>
        PlayMode,
        EditMode
    }

    public static class RoomType
    {
        public const string Space = "";
        /// <summary>
        /// Empty and BaseRoom hold the same string, so a room stored under either key compares
        /// equal to both constants.
        /// </summary>
        public const string Empty = "RoomEmpty";
        /// <summary>
        /// Buyable's key is RoomGrower, so stored data must be matched against this value rather
        /// than the constant's name.
        /// </summary>
        public const string Buyable = "RoomGrower";
        public const string Entrance = "RoomEntrance";
        public const string BaseRoom = "RoomEmpty";
        public const string Study = "RoomStudy";
        public const string Library = "RoomLibrary";
        public const string BlastChamber = "RoomBlastChamber";
        public const string GamesRoom = "RoomGames";
        public const string Bedroom = "RoomBed";
        public const string Gallery = "RoomGallery";
        public const string WineCellar = "RoomWineCellar";
        public const string Stable = "RoomStable";
        public const string Storage = "RoomStorage";
        public const string Dining = "RoomDining";
        public const string Observatory = "RoomObservatory";
        public const string PortalChamber = "RoomPortalChamber";
        public const string MusicRoom = "RoomMusic";
    }
}
