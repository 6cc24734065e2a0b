/*
 * Pastoral theme: requires a pasture, prefers a weaver, and caps town size at LargeTown.
 */
using Defiance;

namespace Archmage
{
    public class TownThemePastoral : TownTheme
    {
        public TownThemePastoral()
        {
            requiredBuildings.Add(BuildingType.Pasture);
            preferredBuildings.Add(BuildingType.Weaver);
            maximumTownSize = TownSize.LargeTown;
        }
    }
}
