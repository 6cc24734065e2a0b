/*
 * Defines the stat entry tying Stat.CraftJewelry to the internal name CraftJewelryStat and the
 * display text Jewelry Crafting.
 */
using Archmage.DataStructure;
using Defiance;

namespace Archmage.Combat
{
    public class CraftJewelryStat : StatData
    {
        public override string GetName()
        {
            return "CraftJewelryStat";
        }

        public override string GetDisplayName()
        {
            return "Jewelry Crafting";
        }

        public CraftJewelryStat()
        {
            stat = Stat.CraftJewelry;
        }
    }
}
