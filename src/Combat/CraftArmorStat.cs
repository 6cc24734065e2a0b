/*
 * Defines the stat entry tying Stat.CraftArmor to the internal name CraftArmorStat and the display
 * text Armor Crafting.
 */
using Archmage.DataStructure;
using Defiance;

namespace Archmage.Combat
{
    public class CraftArmorStat : StatData
    {
        public override string GetName()
        {
            return "CraftArmorStat";
        }

        public override string GetDisplayName()
        {
            return "Armor Crafting";
        }

        public CraftArmorStat()
        {
            stat = Stat.CraftArmor;
        }
    }
}
