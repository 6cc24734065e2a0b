/*
 * Defines the Movement Speed stat: the constructor binds it to Stat.MovementSpeed, and the
 * overrides give its internal and display names.
 */
using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.Combat
{
    public class MovementSpeedStat : StatData
    {
        public override string GetName()
        {
            return "MovementSpeedStat";
        }

        public override string GetDisplayName()
        {
            return "Movement Speed";
        }

        public MovementSpeedStat()
        {
            stat = Stat.MovementSpeed;
        }
    }
}
