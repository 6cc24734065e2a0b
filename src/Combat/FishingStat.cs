/*
 * Defines the Fishing stat, bound to Stat.Fishing in the constructor, with its internal name and
 * display name.
 */
using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.Combat
{
    public class FishingStat : StatData
    {
        public override string GetName()
        {
            return "FishingStat";
        }

        public override string GetDisplayName()
        {
            return "Fishing";
        }

        public FishingStat()
        {
            stat = Stat.Fishing;
        }
    }
}
