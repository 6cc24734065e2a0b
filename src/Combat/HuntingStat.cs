/*
 * Defines the Hunting stat, bound to Stat.Hunting in the constructor, with its internal name and
 * display name.
 */
using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.Combat
{
    public class HuntingStat : StatData
    {
        public override string GetName()
        {
            return "HuntingStat";
        }

        public override string GetDisplayName()
        {
            return "Hunting";
        }

        public HuntingStat()
        {
            stat = Stat.Hunting;
        }
    }
}
