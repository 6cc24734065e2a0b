/*
 * Defines the stat entry tying Stat.Craft to the internal name CraftStat and the display text
 * Crafting.
 */
using Archmage.DataStructure;
using Defiance;

namespace Archmage.Combat
{
    public class CraftStat : StatData
    {
        public override string GetName()
        {
            return "CraftStat";
        }

        public override string GetDisplayName()
        {
            return "Crafting";
        }

        public CraftStat()
        {
            stat = Stat.Craft;
        }
    }
}
