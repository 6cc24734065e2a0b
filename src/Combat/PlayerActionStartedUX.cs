/*
 * Defines the event raised when a player action starts. Its static Dispatch forwards both contexts
 * to whichever instance was constructed last.
 */
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public class PlayerActionStartedUX : EventBase
    {
        public PlayerActionStartedUX()
        {
            instance = this;
            contract.label = "On Player Action Started (UX)";
            contract.description = "Occurs whenever a player action starts.";
        }

        /// <summary>
        /// Overwritten by each constructor call, so an instance must exist before Dispatch.
        /// </summary>
        private static PlayerActionStartedUX instance;

        public static async Task Dispatch(Context sourceContext, Context eventContext)
        {
            await instance.DispatchEvent(sourceContext, eventContext);
        }

        public override string GetTypeName()
        {
            return nameof(PlayerActionStartedUX);
        }
    }
}
