/*
 * Raises the mechanic event for a battle object that collides while trying to move. Dispatch uses
 * the mover's context as the source and stores the mover and the spot passed by the caller in a
 * new event context. It then awaits DispatchEvent on the static instance, which must already be
 * constructed; the latest one constructed is used.
 */
using Archmage;
using Archmage.DataStructure;
using System.Threading.Tasks;

namespace Archmage.Combat
{
    public class EventBattleObjectCauseCollision : EventBase
    {
        static EventBattleObjectCauseCollision instance;

        public EventBattleObjectCauseCollision()
        {
            instance = this;
            contract.label = "On Causing Collision (Mechanic)";
            contract.description = "Occurs whenever a battle object tries to move and collides with another.";
        }

        public static async Task Dispatch(BattleObject battleObject, GridSpot battleSpot)
        {
            var sourceContext = battleObject.context;

            var eventContext = EventBase.CreateEventContext("EventBattleObjectCauseCollision");
            await eventContext.Set<ValueFunctionTargetBattleObject>(battleObject);
            await eventContext.Set<ValueFunctionTargetBattleSpot>(battleSpot);

            await instance.DispatchEvent(sourceContext, eventContext);
        }

        public override string GetTypeName()
        {
            return "OnBattleObjectCauseCollision";
        }
    }
}
