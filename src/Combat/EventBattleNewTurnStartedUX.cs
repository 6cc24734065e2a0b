/*
 * The aesthetic side of the turn start event. Its label is the same as the mechanic event's, so
 * only the description and type name tell them apart. Dispatch uses the battle object's context as
 * the source, sets just that object, and awaits DispatchEvent on the static instance from the
 * latest constructor.
 */
using Archmage;
using Archmage.DataStructure;
using System.Threading.Tasks;

namespace Archmage.Combat
{
    public class EventBattleNewTurnStartedUX : EventBase
    {
        static EventBattleNewTurnStartedUX instance;

        public EventBattleNewTurnStartedUX()
        {
            instance = this;
            contract.label = "On Battle Start Turn";
            contract.description = "Occurs when a battle object's turn begins. (aesthetics)";
        }

        public static async Task Dispatch(BattleObject battleObject)
        {
            var sourceContext = battleObject.context;

            var eventContext = EventBase.CreateEventContext("EventBattleNewTurnStartedUX");
            await eventContext.Set<ValueFunctionTargetBattleObject>(battleObject);

            await instance.DispatchEvent(sourceContext, eventContext);
        }


        public override string GetTypeName()
        {
            return "OnStartTurnUX";
        }
    }
}
