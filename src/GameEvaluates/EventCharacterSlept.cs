/*
 * Raises the character-slept event: Dispatch stores the character under
 * ValueFunctionTargetCharacter in a new event context. It then hands that context, with the
 * character's owner context as source, to the static instance for dispatch. The constructor fills
 * in the label and description and records itself as that instance.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;
using Archmage.DataStructure;
using Archmage.Combat;

namespace Archmage.GameEvaluates
{
    public class EventCharacterSlept : EventBase
    {
        /// <summary>
        /// Set by the most recent constructor call and read by Dispatch, so calling Dispatch before
        /// any instance exists throws NullReferenceException.
        /// </summary>
        static EventCharacterSlept instance;

        public EventCharacterSlept()
        {
            instance = this; // needed for static fxns

            contract.label = "On Character Slept";
            contract.description = "Occurs when a character has finished sleeping.";
        }

        public static async Task Dispatch(Character character)
        {
            var sourceContext = character.GetOwnerContext();
            var eventContext = CreateEventContext(nameof(EventCharacterSlept));

            await eventContext.Set<ValueFunctionTargetCharacter>(character);

            await instance.DispatchEvent(sourceContext, eventContext);
        }

        public override string GetTypeName()
        {
            return "CharacterSlept";
        }
    }
}
