/*
 * Defines the event raised when a player action ends. Its static Dispatch forwards both contexts
 * to whichever instance was constructed last.
 */
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public class PlayerActionCompletedUX : EventBase
    {
        public PlayerActionCompletedUX()
        {
            instance = this;
            contract.label = "On Player Action Ended (UX)";
            contract.description = "Occurs whenever a player action ends.";
        }

        /// <summary>
        /// Each constructor call overwrites this, so an instance must exist before Dispatch is
        /// called.
        /// </summary>
        private static PlayerActionCompletedUX instance;

        public static async Task Dispatch(Context sourceContext, Context eventContext)
        {
            await instance.DispatchEvent(sourceContext, eventContext);
        }

        public override string GetTypeName()
        {
            return nameof(PlayerActionCompletedUX);
        }
    }
}
