/*
 * Defines the Jump stat, bound to Stat.Jump in the constructor, with its internal name and display
 * name.
 */
using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.Combat
{
    public class JumpStat : StatData
    {
        public override string GetName()
        {
            return "JumpStat";
        }

        public override string GetDisplayName()
        {
            return "Jump";
        }

        public JumpStat()
        {
            stat = Stat.Jump;
        }
    }
}
