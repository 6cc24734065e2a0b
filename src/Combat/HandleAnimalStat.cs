/*
 * Defines the stat bound to Stat.HandleAnimal, whose display name is Animal Handling while its
 * internal name stays HandleAnimalStat.
 */
using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.Combat
{
    public class HandleAnimalStat : StatData
    {
        public override string GetName()
        {
            return "HandleAnimalStat";
        }

        public override string GetDisplayName()
        {
            return "Animal Handling";
        }

        public HandleAnimalStat()
        {
            stat = Stat.HandleAnimal;
        }
    }
}
