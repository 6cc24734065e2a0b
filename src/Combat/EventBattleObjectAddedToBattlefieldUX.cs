/*
 * The aesthetic side of the event for a battle object being added to the battlefield. Dispatch
 * takes the object's context as the source and fills a new event context, named after this class,
 * with the object and the given spot. It then awaits DispatchEvent on the static instance, which
 * the latest constructor sets and which must exist first.
 */
using Archmage;
using Archmage.DataStructure;
using System.Threading.Tasks;

namespace Archmage.Combat
{
    public class EventBattleObjectAddedToBattlefieldUX : EventBase
    {
        static EventBattleObjectAddedToBattlefieldUX instance;

        public EventBattleObjectAddedToBattlefieldUX()
        {
            instance = this;
            contract.label = "On Add Battle Object to Battlefield (Aesthetic)";
            contract.description = "Occurs whenever a battle object is added to a spot on the battlefield.";
        }

        public static async Task Dispatch(BattleObject battleObject, GridSpot battleSpot)
        {
            var sourceContext = battleObject.context;

            var eventContext = EventBase.CreateEventContext("EventBattleObjectAddedToBattlefieldUX");
            await eventContext.Set<ValueFunctionTargetBattleObject>(battleObject);
            await eventContext.Set<ValueFunctionTargetBattleSpot>(battleSpot);

            await instance.DispatchEvent(sourceContext, eventContext);
        }

        public override string GetTypeName()
        {
            return "OnAddBattleObjectToBattlefieldUX";
        }
    }
}
