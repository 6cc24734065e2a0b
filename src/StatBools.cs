/*
 * Declares string constants for a None marker, an Any marker and fourteen room blueprint keys,
 * each value spelled exactly like its field name. Because they are const, their values are copied
 * into calling code at compile time, so changing one requires those callers to be rebuilt.
 */
namespace Archmage
{
    public class StatBools
    {
        public const string None = "None";
        public const string Any = "Any";

        public const string BlueprintBedroom = "BlueprintBedroom";
        public const string BlueprintStudyRoom = "BlueprintStudyRoom";
        public const string BlueprintLibrary = "BlueprintLibrary";
        public const string BlueprintBlastChamber = "BlueprintBlastChamber";
        public const string BlueprintDiningRoom = "BlueprintDiningRoom";
        public const string BlueprintStorageRoom = "BlueprintStorageRoom";
        public const string BlueprintGallery = "BlueprintGallery";
        public const string BlueprintWineCellar = "BlueprintWineCellar";
        public const string BlueprintObservatory = "BlueprintObservatory";
        public const string BlueprintPortalRoom = "BlueprintPortalRoom";
        public const string BlueprintStables = "BlueprintStables";
        public const string BlueprintGameRoom = "BlueprintGameRoom";
        public const string BlueprintMusicRoom = "BlueprintMusicRoom";
        public const string BlueprintTrainingRoom = "BlueprintTrainingRoom";
    }
}
