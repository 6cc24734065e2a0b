/*
 * Defines the event raised once a player action's primary logic is done. The renderer dispatches
 * it after starting the unbucketed and Bucket 1 damage events, and before Bucket 2.
 */
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public class PlayerActionPrimaryCompletedUX : EventBase
    {
        public PlayerActionPrimaryCompletedUX()
        {
            instance = this;
            contract.label = "On Player Primary Completed (UX)";
            contract.description = "Occurs whenever a player action finishes its primary logic.";
        }

        /// <summary>
        /// Overwritten by every constructor call; Dispatch uses the latest instance and needs one
        /// to exist.
        /// </summary>
        private static PlayerActionPrimaryCompletedUX instance;

        public static async Task Dispatch(Context sourceContext, Context eventContext)
        {
            await instance.DispatchEvent(sourceContext, eventContext);
        }

        public override string GetTypeName()
        {
            return nameof(PlayerActionPrimaryCompletedUX);
        }
    }
}
