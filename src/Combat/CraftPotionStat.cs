/*
 * Defines the stat entry tying Stat.CraftPotion to the internal name CraftPotionStat and the
 * display text Potion Crafting.
 */
using Archmage.DataStructure;
using Defiance;

namespace Archmage.Combat
{
    public class CraftPotionStat : StatData
    {
        public override string GetName()
        {
            return "CraftPotionStat";
        }

        public override string GetDisplayName()
        {
            return "Potion Crafting";
        }

        public CraftPotionStat()
        {
            stat = Stat.CraftPotion;
        }
    }
}
