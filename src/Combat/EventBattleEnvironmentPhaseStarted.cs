/*
 * Raises the mechanic event for the environment's turn. Dispatch takes the battle's context as the
 * source, puts the battle in a new event context, and awaits DispatchEvent on the static instance.
 * That instance is set by whichever constructor ran last, and it must exist before Dispatch is
 * called.
 */
using Archmage;
using Archmage.DataStructure;
using System.Threading.Tasks;

namespace Archmage.Combat
{
    public class EventBattleEnvironmentPhaseStarted : EventBase
    {
        static EventBattleEnvironmentPhaseStarted instance;

        public EventBattleEnvironmentPhaseStarted()
        {
            instance = this;
            contract.label = "On Environment Phase (mechanic)";
            contract.description = "Occurs when it becomes the environment's turn.";
        }

        public static async Task Dispatch(Battle battle)
        {
            var sourceContext = battle.context;

            var eventContext = EventBase.CreateEventContext("EventBattleEnvironmentPhaseStarted");
            await eventContext.Set<ValueFunctionTargetBattle>(battle);

            await instance.DispatchEvent(sourceContext, eventContext);
        }

        public override string GetTypeName()
        {
            return "OnEnvironmentPhase";
        }
    }
}
