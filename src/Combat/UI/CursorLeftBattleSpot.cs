/*
 * Raises the cursor-left event for a battle spot through the static instance the constructor sets,
 * so one must exist before Dispatch is called. The spot becomes the target battle spot of a fresh
 * event context, which is dispatched from the caller's source context.
 */
using Archmage.DataStructure;
using System.Threading.Tasks;

namespace Archmage.Combat.UI
{
    public class CursorLeftBattleSpot : EventBase
    {
        public CursorLeftBattleSpot()
        {
            // Each construction overwrites the static field, so Dispatch uses the most recently
            // constructed instance.
            instance = this;
            contract.label = "On Cursor Left Battle Spot";
            contract.description = "Occurs when the player's cursor leaves a battle spot.";
        }

        static CursorLeftBattleSpot instance;

        public static async Task Dispatch(Context sourceContext, GridSpot gridSpot)
        {
            var eventContext = CreateEventContext("CursorLeftBattleSpot");
            await eventContext.Set<ValueFunctionTargetBattleSpot>(gridSpot);
            await instance.DispatchEvent(sourceContext, eventContext);
        }

        public override string GetTypeName()
        {
            return "CursorLeftBattleSpot";
        }
    }
}
