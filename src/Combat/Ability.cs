/*
 * Abstract base for battle abilities: subclasses must implement Execute, while MeetsPrerequisites
 * returns true unless overridden, so every spot is allowed by default.
 */
using System.Threading.Tasks;
using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.Combat {
    public abstract class Ability {
        public string name;
        public string abilityGuid;

        public abstract Task Execute(Context context, BattleObject? target);
        public virtual async Task<bool> MeetsPrerequisites(GridSpot spot, Context context, BattleObject? target) => true;
    }
}
