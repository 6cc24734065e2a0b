/*
 * Defines the stat entry tying Stat.CraftAlcohol to the internal name CraftAlcoholStat and the
 * display text Alcohol Crafting.
 */
using Archmage.DataStructure;
using Defiance;

namespace Archmage.Combat
{
    public class CraftAlcoholStat : StatData
    {
        public override string GetName()
        {
            return "CraftAlcoholStat";
        }

        public override string GetDisplayName()
        {
            return "Alcohol Crafting";
        }

        public CraftAlcoholStat()
        {
            stat = Stat.CraftAlcohol;
        }
    }
}
