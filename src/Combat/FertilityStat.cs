/*
 * Defines the Fertility stat: the constructor binds it to Stat.Fertility, and the overrides give
 * its internal name and display name.
 */
using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.Combat
{
    public class FertilityStat : StatData
    {
        public override string GetName()
        {
            return "FertilityStat";
        }

        public override string GetDisplayName()
        {
            return "Fertility";
        }

        public FertilityStat()
        {
            stat = Stat.Fertility;
        }
    }
}
