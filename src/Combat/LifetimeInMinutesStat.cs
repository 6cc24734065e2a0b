/*
 * Defines the stat bound to Stat.LifetimeInMinutes; its display name is shortened to Lifetime,
 * while the internal name keeps the full form.
 */
using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.Combat
{
    public class LifetimeInMinutesStat : StatData
    {
        public override string GetName()
        {
            return "LifetimeInMinutesStat";
        }

        public override string GetDisplayName()
        {
            return "Lifetime";
        }

        public LifetimeInMinutesStat()
        {
            stat = Stat.LifetimeInMinutes;
        }
    }
}
