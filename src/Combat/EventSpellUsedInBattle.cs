/*
 * Raises the spell-cast-in-battle event. The constructor registers the shared instance and
 * contract text, and Dispatch puts the spell and caster into a new event context and dispatches it
 * from the spell's owner context.
 */
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public class EventSpellUsedInBattle : EventBase
    {
        static EventSpellUsedInBattle instance = null;
        public EventSpellUsedInBattle()
        {
            instance = this;
            contract.label = "On Spell Used In Battle";
            contract.description = "Occurs when a spell is cast in a battle.";
        }

        public static async Task Dispatch(Spell spell, BattleObject caster)
        {
            // The source is the spell's owner context, not the caster's context.
            var sourceContext = spell.GetOwnerContext();
            var eventContext = CreateEventContext("EventSpellUsedInBattle");
            await eventContext.Set<ValueFunctionTargetSpell>(spell);
            await eventContext.Set<ValueFunctionTargetCaster>(caster);
            await instance.DispatchEvent(sourceContext, eventContext);
        }

        public override string GetTypeName()
        {
            return "SpellUsedInBattle";
        }
    }
}
