/*
 * Stat definition that binds the Attire stat to its internal and display names.
 */
using UnityEngine;

namespace Archmage.Combat
{
    public class AttireStat : StatData
    {
        public override string GetName() => "AttireStat";
        public override string GetDisplayName() => "Attire";

        public AttireStat()
        {
            stat = Stat.Attire;
        }
    }
}
