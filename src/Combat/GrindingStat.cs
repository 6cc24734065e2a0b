/*
 * Defines the Grinding stat: it is bound to Stat.Grinding in the constructor, and the overrides
 * give its internal and display names.
 */
using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.Combat
{
    public class GrindingStat : StatData
    {
        public override string GetName()
        {
            return "GrindingStat";
        }

        public override string GetDisplayName()
        {
            return "Grinding";
        }

        public GrindingStat()
        {
            stat = Stat.Grinding;
        }
    }
}
