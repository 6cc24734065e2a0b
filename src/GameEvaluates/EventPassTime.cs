/*
 * Raises the pass-time event with the game and the elapsed WorldDateDifference in its context. It
 * is dispatched from the game's ownerContext through the static instance that the constructor
 * assigns.
 */
using System;
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.GameEvaluates
{
    public class EventPassTime : EventBase
    {
        static EventPassTime instance;

        public EventPassTime()
        {
            instance = this; // needed for static fxns

            contract.label = "On Pass Time";
            contract.description = "Occurs when time passes.";
        }

        /// <summary>
        /// Make sure all weather systems are done loading before invoking this event
        /// </summary>
        public static async Task Dispatch(Game game, WorldDateDifference timePassed)
        {
            // Each value is keyed by a value-function type, and ValueFunctionTargetTimePassed
            // reads the elapsed time back using its own type as the key.
            var eventContext = CreateEventContext(nameof(EventPassTime));
            await eventContext.Set<ValueFunctionMyGame>(game);
            await eventContext.Set<ValueFunctionTargetTimePassed>(timePassed);
            await instance.DispatchEvent(game.ownerContext, eventContext);
        }

        public override string GetTypeName()
        {
            // This differs from the nameof string passed to CreateEventContext, so renaming the
            // class changes only that one.
            return "OnPassTime";
        }
    }
}
