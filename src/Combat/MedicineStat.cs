/*
 * Defines the Medicine stat, bound to Stat.Medicine in the constructor, with its internal name and
 * display name.
 */
using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.Combat
{
    public class MedicineStat : StatData
    {
        public override string GetName()
        {
            return "MedicineStat";
        }

        public override string GetDisplayName()
        {
            return "Medicine";
        }

        public MedicineStat()
        {
            stat = Stat.Medicine;
        }
    }
}
