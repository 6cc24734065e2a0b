/*
 * Raises the mechanic event for the start of a battle object's turn. Dispatch takes the object's
 * own context as the source, stores the object in a new event context, and awaits DispatchEvent on
 * the static instance. The latest constructor sets that instance, and one must exist before
 * Dispatch.
 */
using Archmage;
using Archmage.DataStructure;
using System.Threading.Tasks;

namespace Archmage.Combat
{
    public class EventBattleNewTurnStarted : EventBase
    {
        static EventBattleNewTurnStarted instance;

        public EventBattleNewTurnStarted()
        {
            instance = this;
            contract.label = "On Battle Start Turn";
            contract.description = "Occurs when a battle object's turn begins. (mechanics)";
        }

        public static async Task Dispatch(BattleObject battleObject)
        {
            var sourceContext = battleObject.context;

            var eventContext = EventBase.CreateEventContext("EventBattleNewTurnStarted");
            await eventContext.Set<ValueFunctionTargetBattleObject>(battleObject);

            await instance.DispatchEvent(sourceContext, eventContext);
        }

        public override string GetTypeName()
        {
            return "OnTurnStart";
        }
    }
}
