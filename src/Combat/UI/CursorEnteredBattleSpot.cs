/*
 * Raises the cursor-entered event for a battle spot. The constructor stores itself in a static
 * field so that the static Dispatch can reach it. Dispatch puts the spot into a new event context
 * as the target battle spot and sends it from the caller's source context. It throws if no
 * instance has been constructed yet.
 */
using Archmage.DataStructure;
using System.Threading.Tasks;

namespace Archmage.Combat.UI
{
    public class CursorEnteredBattleSpot : EventBase
    {
        public CursorEnteredBattleSpot()
        {
            // Each construction overwrites the static field, so Dispatch uses the most recently
            // constructed instance.
            instance = this;
            contract.label = "On Cursor Entered Battle Spot";
            contract.description = "Occurs when the player's cursor enters a battle spot.";
        }

        static CursorEnteredBattleSpot instance;

        public static async Task Dispatch(Context sourceContext, GridSpot gridSpot)
        {
            var eventContext = CreateEventContext("CursorEnteredBattleSpot");
            await eventContext.Set<ValueFunctionTargetBattleSpot>(gridSpot);
            await instance.DispatchEvent(sourceContext, eventContext);
        }

        public override string GetTypeName()
        {
            return "CursorEnteredBattleSpot";
        }
    }
}
