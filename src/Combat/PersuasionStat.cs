/*
 * Defines the Persuasion stat, bound to Stat.Persuasion in the constructor, with its internal name
 * and display name.
 */
using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.Combat
{
    public class PersuasionStat : StatData
    {
        public override string GetName()
        {
            return "PersuasionStat";
        }

        public override string GetDisplayName()
        {
            return "Persuasion";
        }

        public PersuasionStat()
        {
            stat = Stat.Persuasion;
        }
    }
}
