/*
 * Raises the spell-used-in-world event: Dispatch records the spell and its caster in a new event
 * context. It dispatches that context from the spell's owner context through the static instance
 * the constructor sets.
 */
using System;
using System.Threading.Tasks;
using Archmage.Combat;
using Archmage.DataStructure;

namespace Archmage.GameEvaluates
{
    public class EventSpellUsedInWorld : EventBase
    {
        static EventSpellUsedInWorld instance;

        public EventSpellUsedInWorld()
        {
            instance = this; // needed for static fxns

            contract.label = "On Spell Used In World";
            contract.description = "Occurs when a spell is cast in the world outside of battle.";
        }

        public static async Task Dispatch(Spell spell, Character caster)
        {
            var sourceContext = spell.GetOwnerContext();
            var eventContext = CreateEventContext(nameof(EventSpellUsedInWorld));

            await eventContext.Set<ValueFunctionTargetSpell>(spell);
            // The caster is stored under ValueFunctionMyCharacter rather than under a target key;
            // only the spell uses a target key.
            await eventContext.Set<ValueFunctionMyCharacter>(caster);

            await instance.DispatchEvent(sourceContext, eventContext);
        }

        public override string GetTypeName()
        {
            return "SpellUsedInWorld";
        }
    }
}
