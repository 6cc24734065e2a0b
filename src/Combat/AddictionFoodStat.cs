/*
 * Stat definition that binds the AddictionFood stat to its internal name and its display name.
 */
using UnityEngine;

namespace Archmage.Combat
{
    public class AddictionFoodStat : StatData
    {
        public override string GetName() => "AddictionFoodStat";
        public override string GetDisplayName() => "Addiction Food";

        public AddictionFoodStat()
        {
            this.stat = Stat.AddictionFood;
        }
    }
}
