/*
 * The aesthetic side of the new round event. It shares the mechanic event's description but has
 * its own label, context name and type name. Dispatch uses the battle's context as the source,
 * sets only the battle, and awaits DispatchEvent on the static instance. That instance comes from
 * the most recent constructor, which must have run first.
 */
using Archmage;
using Archmage.DataStructure;
using System.Threading.Tasks;

namespace Archmage.Combat
{
    public class EventBattleNewRoundStartedUX : EventBase
    {
        static EventBattleNewRoundStartedUX instance;

        public EventBattleNewRoundStartedUX()
        {
            instance = this;
            contract.label = "On Battle Start Round (Aesthetic)";
            contract.description = "Occurs when a battle starts a new round. A round is a collection of everyone's turns happening in the order of initiative. Not be confused with a battle object's turn; a round contains the turns of every battle object.";
        }

        public static async Task Dispatch(Battle battle)
        {
            var sourceContext = battle.context;

            var eventContext = EventBase.CreateEventContext("EventBattleNewRoundStartedUX");
            await eventContext.Set<ValueFunctionTargetBattle>(battle);

            await instance.DispatchEvent(sourceContext, eventContext);
        }

        public override string GetTypeName()
        {
            return "OnBattleStartRoundUX";
        }
    }
}
