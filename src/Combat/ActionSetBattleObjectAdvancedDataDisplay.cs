/*
 * Scriptable action that switches whether a Battle Object shows its advanced data, passing a
 * boolean straight to SetAdvancedDataDisplay.
 */
using Archmage.DataStructure;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Archmage.Combat
{
    public class ActionSetBattleObjectAdvancedDataDisplay : ActionBase
    {
        public override async Task Execute(List<Evaluate> args, Context triggerContext)
        {
            var battleObject = await Extract<BattleObject>(args, 0, triggerContext);
            // No type argument is written here; C# infers bool from the trailing false. The
            // setting is read from argument 1, after the object at argument 0, matching the
            // contract order.
            var showing = await Extract(args, 1, triggerContext, false);
            battleObject.SetAdvancedDataDisplay(showing);
        }

        public ActionSetBattleObjectAdvancedDataDisplay()
        {
            contract.label = "Set Battle Object Advanced Data Display";
            contract.description = "Sets whether or not to show a Battle Object's advanced data.";
            contract.AddText("Set showing of advanced data on ");
            contract.AddRequirement<BattleObject>("Battle Object");
            contract.AddText(" to ");
            contract.AddRequirement<bool>("Setting");
            contract.AddText(".");
        }

        public override string GetTypeName() => "SetAdvancedBattleObjectDataDisplay";
    }
}
