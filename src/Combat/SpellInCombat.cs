/*
 * Adapts a Spell to InstanceUsableInCombat by forwarding every call to it. The instance is the
 * spell itself, the owner context comes from the spell, and both use methods cast it.
 */
using System.Threading.Tasks;
using Archmage.Combat;
using Archmage.DataStructure;

namespace Archmage.CodeInjections.Combat
{
    /// <summary>
    /// Wraps a Spell so combat code can cast it through InstanceUsableInCombat.
    /// </summary>
    public class SpellInCombat : InstanceUsableInCombat
    {
        private Spell spell;

        public SpellInCombat(Spell spell)
        {
            this.spell = spell;
        }

        /// <summary>
        /// The method has no await, so the spell comes back in an already completed task.
        /// </summary>
        public override async Task<object> GetInstance()
        {
            return spell;
        }

        public override async Task<Context> GetOwnerContext()
        {
            return spell.GetOwnerContext();
        }

        /// <summary>
        /// Using on a spot maps to CastOnBattleSpot, and using in battle maps to CastInBattle.
        /// </summary>
        public override async Task UseOnBattleSpot(BattleObject caster, GridSpot battleSpot)
        {
            await spell.CastOnBattleSpot(caster, battleSpot);
        }

        public override async Task UseInBattle(BattleObject caster)
        {
            await spell.CastInBattle(caster);
        }
    }
}
