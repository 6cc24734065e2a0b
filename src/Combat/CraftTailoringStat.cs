/*
 * Defines the stat entry tying Stat.CraftTailoring to the internal name CraftTailoringStat and the
 * display text Tailoring Crafting.
 */
using Archmage.DataStructure;
using Defiance;

namespace Archmage.Combat
{
    public class CraftTailoringStat : StatData
    {
        public override string GetName()
        {
            return "CraftTailoringStat";
        }

        public override string GetDisplayName()
        {
            return "Tailoring Crafting";
        }

        public CraftTailoringStat()
        {
            stat = Stat.CraftTailoring;
        }
    }
}
