/*
 * Abstract contract for things usable in combat: it exposes the wrapped object and its owner
 * context, and lets it be used on a grid spot or generally in battle.
 */
using Archmage.DataStructure;
using System.Threading.Tasks;

namespace Archmage.Combat
{
    public abstract class InstanceUsableInCombat
    {
        public abstract Task<object> GetInstance();
        public abstract Task<Context> GetOwnerContext();
        public abstract Task UseOnBattleSpot(BattleObject caster, GridSpot battleSpot);
        public abstract Task UseInBattle(BattleObject caster);
    }
}
