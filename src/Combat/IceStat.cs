/*
 * Defines the Ice stat, bound to Stat.Ice in the constructor and hidden from the core tab, with
 * its internal and display names.
 */
using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.Combat
{
    public class IceStat : StatData
    {
        public override string GetName()
        {
            return "IceStat";
        }

        public override string GetDisplayName()
        {
            return "Ice";
        }

        public IceStat()
        {
            stat = Stat.Ice;
            showInCoreTab = false;
        }
    }
}
