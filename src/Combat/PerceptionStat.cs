/*
 * Defines the Perception stat, bound to Stat.Perception in the constructor, with its internal name
 * and display name.
 */
using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.Combat
{
    public class PerceptionStat : StatData
    {
        public override string GetName()
        {
            return "PerceptionStat";
        }

        public override string GetDisplayName()
        {
            return "Perception";
        }

        public PerceptionStat()
        {
            stat = Stat.Perception;
        }
    }
}
