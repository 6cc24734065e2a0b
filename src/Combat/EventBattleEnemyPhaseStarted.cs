/*
 * Raises the mechanic event for the start of the enemies' turn. Dispatch uses the battle's context
 * as the source and stores the battle in a new event context. It then awaits DispatchEvent on the
 * static instance, so an instance must have been constructed; the latest one wins.
 */
using Archmage;
using Archmage.DataStructure;
using System.Threading.Tasks;

namespace Archmage.Combat
{
    public class EventBattleEnemyPhaseStarted : EventBase
    {
        static EventBattleEnemyPhaseStarted instance;

        public EventBattleEnemyPhaseStarted()
        {
            instance = this;
            contract.label = "On Enemy Phase";
            contract.description = "Occurs when it becomes the enemies' turn.";
        }

        public static async Task Dispatch(Battle battle)
        {
            var sourceContext = battle.context;

            var eventContext = EventBase.CreateEventContext("EnemyPhaseStarted");
            await eventContext.Set<ValueFunctionTargetBattle>(battle);

            await instance.DispatchEvent(sourceContext, eventContext);
        }

        public override string GetTypeName()
        {
            return "OnEnemyPhase";
        }
    }
}
