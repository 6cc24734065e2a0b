/*
 * Defines the stat entry tying Stat.Cooking to the internal name CookingStat and the display text
 * Cooking.
 */
using Archmage.DataStructure;
using Defiance;

namespace Archmage.Combat
{
    public class CookingStat : StatData
    {
        public override string GetName()
        {
            return "CookingStat";
        }

        public override string GetDisplayName()
        {
            return "Cooking";
        }

        public CookingStat()
        {
            stat = Stat.Cooking;
        }
    }
}
