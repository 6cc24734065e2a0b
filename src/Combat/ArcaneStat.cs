/*
 * Stat definition for the Arcane stat, with its names. It is kept out of the core tab.
 */
using UnityEngine;

namespace Archmage.Combat
{
    public class ArcaneStat : StatData
    {
        public override string GetName() => "ArcaneStat";
        public override string GetDisplayName() => "Arcane";

        public ArcaneStat()
        {
            this.stat = Stat.Arcane;
            this.showInCoreTab = false;
        }
    }
}
