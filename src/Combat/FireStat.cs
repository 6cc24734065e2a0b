/*
 * Defines the Fire stat, bound to Stat.Fire in the constructor and kept out of the core tab, with
 * its internal and display names.
 */
using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.Combat
{
    public class FireStat : StatData
    {
        public override string GetName()
        {
            return "FireStat";
        }

        public override string GetDisplayName()
        {
            return "Fire";
        }

        public FireStat()
        {
            stat = Stat.Fire;
            showInCoreTab = false;
        }
    }
}
