/*
 * Adapts a Weapon for use in combat. The instance is the weapon itself, and the owner context and
 * both use calls are forwarded to the weapon.
 */
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public class WeaponInCombat : InstanceUsableInCombat
    {
        private Weapon weapon;
		
        public WeaponInCombat(Weapon weapon)
        {
            this.weapon = weapon;
        }

        /// <summary>
        /// Nothing is awaited inside, so this runs synchronously and returns an already completed
        /// task.
        /// </summary>
        public override async Task<object> GetInstance()
        {
            return weapon;
        }

        public override async Task<Context> GetOwnerContext()
        {
            return weapon.GetOwnerContext();
        }

        /// <summary>
        /// Use on a grid spot goes through the weapon's equipped-use path.
        /// </summary>
        public override async Task UseOnBattleSpot(BattleObject caster, GridSpot battleSpot)
        {
            await weapon.UseEquippedOnBattleSpot(caster, battleSpot);
        }

        public override async Task UseInBattle(BattleObject caster)
        {
            await weapon.UseInBattle(caster);
        }
    }
}
