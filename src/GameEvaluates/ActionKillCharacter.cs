/*
 * Script action that kills a character and dates the death at the game's current time.
 */
using Archmage.DataStructure;
using System.Collections.Generic;
using System.Threading.Tasks;
namespace Archmage.GameEvaluates
{
    public class ActionKillCharacter : ActionBase
    {
        public ActionKillCharacter()
        {
            contract.label = "Kill Character";
            contract.description = "Kills the given character.";

            contract.AddText("Kill ");
            contract.AddRequirement<Character>("Character");
            contract.AddText(".");
        }

        public override async Task Execute(List<Evaluate> args, Context triggerContext)
        {
            var characterToKill = await Extract<Character>(args, 0, triggerContext);
            // The game comes from the trigger context through ValueFunctionMyGame, not from an
            // argument. Its Now value becomes the death date passed to Die, along with a fixed
            // reason string.
            var game = await triggerContext.Get<ValueFunctionMyGame, Game>();
            WorldDate worldDate = game.Now;
            characterToKill.Die(worldDate, "Died.");
        }

        public override string GetTypeName()
        {
            return "KillCharacter";
        }
    }
}
