/*
 * Raises the click event for a battle spot through a static instance set by the constructor, so
 * one must be constructed before Dispatch. Unlike the cursor events, the source context is the
 * spot's own ownerContext. The type name returned also differs from the name passed to
 * CreateEventContext.
 */
using Archmage.DataStructure;
using System.Threading.Tasks;

namespace Archmage.Combat.UI
{
    public class EventClickBattleSpot : EventBase
    {
        public EventClickBattleSpot()
        {
            instance = this;
            contract.label = "On Click Battle Spot";
            contract.description = "Occurs when the player clicks a spot on the battlefield.";
        }

        static EventClickBattleSpot instance;

        public static async Task Dispatch(GridSpot gridSpot)
        {
            var eventContext = CreateEventContext("EventClickBattleSpot");
            await eventContext.Set<ValueFunctionTargetBattleSpot>(gridSpot);
            await instance.DispatchEvent(gridSpot.ownerContext, eventContext);
        }

        public override string GetTypeName()
        {
            return "ClickedBattleSpot";
        }
    }
}
