/*
 * Stat definition that binds the Athletics stat to its internal and display names.
 */
using UnityEngine;

namespace Archmage.Combat
{
    public class AthleticsStat : StatData
    {
        public override string GetName() => "AthleticsStat";
        public override string GetDisplayName() => "Athletics";

        public AthleticsStat()
        {
            stat = Stat.Athletics;
        }
    }
}
