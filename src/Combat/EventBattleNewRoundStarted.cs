/*
 * Raises the mechanic event for the start of a battle round, which, per its description, holds
 * every battle object's turn. Dispatch takes the battle's context as the source, stores the battle
 * in a new event context, and awaits DispatchEvent on the static instance. The latest constructor
 * sets that instance, and it has to run before Dispatch.
 */
using Archmage;
using Archmage.DataStructure;
using System.Threading.Tasks;

namespace Archmage.Combat
{
    public class EventBattleNewRoundStarted : EventBase
    {
        static EventBattleNewRoundStarted instance;

        public EventBattleNewRoundStarted()
        {
            instance = this;
            contract.label = "On Battle Start Round";
            contract.description = "Occurs when a battle starts a new round. A round is a collection of everyone's turns happening in the order of initiative. Not be confused with a battle object's turn; a round contains the turns of every battle object.";
        }

        public static async Task Dispatch(Battle battle)
        {
            var sourceContext = battle.context;

            var eventContext = EventBase.CreateEventContext("EventBattleNewRoundStarted");
            await eventContext.Set<ValueFunctionTargetBattle>(battle);

            await instance.DispatchEvent(sourceContext, eventContext);
        }

        public override string GetTypeName()
        {
            return "OnBattleStartRound";
        }
    }
}
