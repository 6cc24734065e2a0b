/*
 * Script action that advances a game's clock, reading an unsigned minute count from slot 0 and the
 * Game from slot 1.
 */
using Archmage.DataStructure;
using System.Collections.Generic;
using System.Threading.Tasks;
namespace Archmage.GameEvaluates
{
    public class ActionPassTime : ActionBase
    {
        public ActionPassTime()
        {
            contract.label = "Pass Time";
            contract.description = "Passes a given number of minutes in the game.";

            contract.AddText("Pass ");
            contract.AddRequirement<ulong>("X");
            contract.AddText(" minutes in ");
            contract.AddRequirement<Game>("Game");
            contract.AddText(".");
        }
        public override async Task Execute(List<Evaluate> args, Context triggerContext)
        {
            // Minutes is read as a ulong, so scripts cannot pass a negative count here. No default
            // is given to Extract for this slot.
            var minutes = await Extract<ulong>(args, 0, triggerContext);
            var game = await Extract<Game>(args, 1, triggerContext);
            game.PassMinutes(minutes);
        }
        public override string GetTypeName()
        {
            return "PassTime";
        }
    }
}
