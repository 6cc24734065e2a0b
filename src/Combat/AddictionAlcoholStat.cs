/*
 * Stat definition that binds the AddictionAlcohol stat to its internal name and its display name.
 */
using UnityEngine;

namespace Archmage.Combat
{
    public class AddictionAlcoholStat : StatData
    {
        public override string GetName() => "AddictionAlcoholStat";
        public override string GetDisplayName() => "Addiction Alcohol";

        public AddictionAlcoholStat()
        {
            this.stat = Stat.AddictionAlcohol;
        }
    }
}
