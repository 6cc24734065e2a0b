/*
 * Farming theme: requires a grain field, prefers a pasture and a weaver, and caps town size at
 * LargeTown.
 */
using Defiance;

namespace Archmage
{
    public class TownThemeFarming : TownTheme
    {
        public TownThemeFarming()
        {
            requiredBuildings.Add(BuildingType.GrainField);
            preferredBuildings.Add(BuildingType.Pasture);
            preferredBuildings.Add(BuildingType.Weaver);
            maximumTownSize = TownSize.LargeTown;
        }
    }
}
