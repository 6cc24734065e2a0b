/*
 * The aesthetic side of the enemy phase event, with the same flow as the mechanic one. The
 * battle's context is the source and the battle is the only value set. Dispatch goes through the
 * static instance that the most recent constructor assigned, and that constructor must run before
 * any dispatch.
 */
using Archmage;
using Archmage.DataStructure;
using System.Threading.Tasks;

namespace Archmage.Combat
{
    public class EventBattleEnemyPhaseStartedUX : EventBase
    {
        static EventBattleEnemyPhaseStartedUX instance;

        public EventBattleEnemyPhaseStartedUX()
        {
            instance = this;
            contract.label = "On Enemy Phase (aesthetic)";
            contract.description = "Occurs when it becomes the enemies' turn.";
        }

        public static async Task Dispatch(Battle battle)
        {
            var sourceContext = battle.context;

            var eventContext = EventBase.CreateEventContext("EventBattleEnemyPhaseStartedUX");
            await eventContext.Set<ValueFunctionTargetBattle>(battle);

            await instance.DispatchEvent(sourceContext, eventContext);
        }

        public override string GetTypeName()
        {
            return "OnEnemyPhaseUX";
        }
    }
}
