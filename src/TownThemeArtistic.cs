/*
 * Artistic theme: requires an artist workshop and a glass maker's workshop, with LargeTown as its
 * minimum size.
 */
using Defiance;

namespace Archmage
{
    public class TownThemeArtistic : TownTheme
    {
        public TownThemeArtistic()
        {
            requiredBuildings.Add(BuildingType.ArtistWorkshop);
            requiredBuildings.Add(BuildingType.GlassMakersWorkshop);
            
            minimumTownSize = TownSize.LargeTown;
        }
    }
}
