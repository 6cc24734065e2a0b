/*
 * Defines the Leadership stat, bound to Stat.Leadership in the constructor, with its internal name
 * and display name.
 */
using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.Combat
{
    public class LeadershipStat : StatData
    {
        public override string GetName()
        {
            return "LeadershipStat";
        }

        public override string GetDisplayName()
        {
            return "Leadership";
        }

        public LeadershipStat()
        {
            stat = Stat.Leadership;
        }
    }
}
