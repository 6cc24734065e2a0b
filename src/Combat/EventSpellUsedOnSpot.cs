/*
 * Raises the spell-cast-at-a-spot event. The constructor registers the shared instance and
 * contract text, and Dispatch sets the spell, caster and target grid spot in a fresh event context
 * before dispatching it from the spell's owner context.
 */
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public class EventSpellUsedOnSpot : EventBase
    {
        /// <summary>
        /// Holds the last constructed instance; a dispatch before any construction dereferences
        /// null.
        /// </summary>
        static EventSpellUsedOnSpot instance = null;
        public EventSpellUsedOnSpot()
        {
            instance = this;
            contract.label = "On Spell Used On Spot";
            contract.description = "Occurs when a spell is cast at a spot on the battlefield.";
        }

        public static async Task Dispatch(Spell spell, BattleObject caster, GridSpot battleSpot)
        {
            var sourceContext = spell.GetOwnerContext();
            var eventContext = CreateEventContext("EventSpellUsedOnSpot");
            await eventContext.Set<ValueFunctionTargetSpell>(spell);
            await eventContext.Set<ValueFunctionTargetCaster>(caster);
            await eventContext.Set<ValueFunctionTargetBattleSpot>(battleSpot);
            await instance.DispatchEvent(sourceContext, eventContext);
        }

        public override string GetTypeName()
        {
            return "SpellUsedOnSpot";
        }
    }
}
