/*
 * Raises the scene-setup-changed event carrying the game and the new scene setup string. It is
 * dispatched from the game's ownerContext through the static instance the constructor assigns.
 */
using System;
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.GameEvaluates
{
    public class EventSceneSetupChanged : EventBase
    {
        static EventSceneSetupChanged instance;

        public EventSceneSetupChanged()
        {
            instance = this; // needed for static fxns

            contract.label = "On Scene Setup Changed";
            contract.description = "Occurs when game's scene setup changed.";
        }

        public static async Task Dispatch(Game game, string sceneSetup)
        {
            var sourceContext = game.ownerContext;

            var eventContext = CreateEventContext(nameof(EventSceneSetupChanged));
            await eventContext.Set<ValueFunctionMyGame>(game);
            // Stored under the ValueFunctionTargetSceneSetup key, which that value function's
            // GetValue reads back as a string.
            await eventContext.Set<ValueFunctionTargetSceneSetup>(sceneSetup);

            await instance.DispatchEvent(sourceContext, eventContext);
        }

        public override string GetTypeName()
        {
            return "OnSceneSetupChanged";
        }
    }
}
