/*
 * Raises the mechanic event for a battle object being placed on a spot. Dispatch uses the object's
 * context as the source and stores both the object and the spot it receives in a new event
 * context. It then awaits DispatchEvent on the static instance, which the most recent constructor
 * sets and which must exist before any call.
 */
using Archmage;
using Archmage.DataStructure;
using System.Threading.Tasks;

namespace Archmage.Combat
{
    public class EventBattleObjectAddedToBattlefield : EventBase
    {
        static EventBattleObjectAddedToBattlefield instance;

        public EventBattleObjectAddedToBattlefield()
        {
            instance = this;
            contract.label = "On Add Battle Object to Battlefield (Mechanic)";
            contract.description = "Occurs whenever a battle object is added to a spot on the battlefield.";
        }

        public static async Task Dispatch(BattleObject battleObject, GridSpot battleSpot)
        {
            var sourceContext = battleObject.context;

            var eventContext = EventBase.CreateEventContext("EventBattleObjectAddedToBattlefield");
            await eventContext.Set<ValueFunctionTargetBattleObject>(battleObject);
            await eventContext.Set<ValueFunctionTargetBattleSpot>(battleSpot);

            await instance.DispatchEvent(sourceContext, eventContext);
        }

        public override string GetTypeName()
        {
            return "OnAddBattleObjectToBattlefield";
        }
    }
}
