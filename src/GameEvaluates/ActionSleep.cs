/*
 * Script action that puts a player to sleep, passing stamina, HP and MP adjustment values to
 * Player.Sleep.
 */
using Archmage.DataStructure;
using System.Collections.Generic;
using System.Threading.Tasks;
namespace Archmage.GameEvaluates
{
    public class ActionSleep : ActionBase
    {
        public ActionSleep()
        {
            contract.label = "Make the Player Sleep";
            contract.description = "Makes the player sleep.";

            contract.AddText("Make ");
            contract.AddRequirement<Player>("Character");
            contract.AddText(" sleep.");
        }

        public override async Task Execute(List<Evaluate> args, Context triggerContext)
        {
            var player = await Extract<Player>(args, 0, triggerContext);
            // Slots 1 to 3 hold the stamina, HP and MP adjustments in that order. Each is read as
            // a float, with 0 given to Extract as the default.
            var staminaAdjustment = await Extract<float>(args, 1, triggerContext, 0);
            var hpAdjustment = await Extract<float>(args, 2, triggerContext, 0);
            var mpAdjustment = await Extract<float>(args, 3, triggerContext, 0);
            
            player.Sleep(staminaAdjustment, hpAdjustment, mpAdjustment);
        }

        public override string GetTypeName()
        {
            return "Sleep";
        }
    }
}
