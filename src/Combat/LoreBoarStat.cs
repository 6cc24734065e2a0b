/*
 * Defines the Lore Boar stat, bound to Stat.LoreBoar in the constructor, with its internal name
 * and display name.
 */
using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.Combat
{
    public class LoreBoarStat : StatData
    {
        public override string GetName()
        {
            return "LoreBoarStat";
        }

        public override string GetDisplayName()
        {
            return "Lore Boar";
        }

        public LoreBoarStat()
        {
            stat = Stat.LoreBoar;
        }
    }
}
