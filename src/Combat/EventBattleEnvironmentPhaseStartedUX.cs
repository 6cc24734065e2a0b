/*
 * The aesthetic side of the environment phase event. Dispatch uses the battle's context as the
 * source, stores only the battle in a new event context named after this class, and awaits
 * DispatchEvent on the static instance. The most recent constructor sets that instance, and one
 * must have run before dispatching.
 */
using Archmage;
using Archmage.DataStructure;
using System.Threading.Tasks;

namespace Archmage.Combat
{
    public class EventBattleEnvironmentPhaseStartedUX : EventBase
    {
        static EventBattleEnvironmentPhaseStartedUX instance;

        public EventBattleEnvironmentPhaseStartedUX()
        {
            instance = this;
            contract.label = "On Environment Phase (aesthetic)";
            contract.description = "Occurs when it becomes the environment's turn.";
        }

        public static async Task Dispatch(Battle battle)
        {
            var sourceContext = battle.context;

            var eventContext = EventBase.CreateEventContext("EventBattleEnvironmentPhaseStartedUX");
            await eventContext.Set<ValueFunctionTargetBattle>(battle);

            await instance.DispatchEvent(sourceContext, eventContext);
        }

        public override string GetTypeName()
        {
            return "OnEnvironmentPhaseUX";
        }
    }
}
