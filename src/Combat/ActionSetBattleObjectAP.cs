/*
 * Scriptable action that sets a Battle Object's AP to an exact value by calling SetAP with the
 * trigger context.
 */
using Archmage.DataStructure;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Archmage.Combat
{
    public class ActionSetBattleObjectAP : ActionBase
    {
        public override async Task Execute(List<Evaluate> args, Context triggerContext)
        {
            var battleObject = await Extract<BattleObject>(args, 0, triggerContext);
            var value = await Extract<int>(args, 1, triggerContext);

            // SetAP receives the target value itself, whereas Battle.HandleAP works out a delta
            // and passes that to AdjustAP. The object comes from argument 0 and the value from
            // argument 1.
            await battleObject.SetAP(value, triggerContext);
        }

        public ActionSetBattleObjectAP()
        {
            contract.label = "Set Battle Object AP";
            contract.description = "Sets the AP of a Battle Object to a given amount. Can even go over the maximum.";
            contract.AddText("Set ");
            contract.AddRequirement<BattleObject>("BattleObject");
            contract.AddText("'s AP to ");
            contract.AddRequirement<int>("Value");
            contract.AddText(".");
        }

        public override string GetTypeName() => "SetBattleObjectAP";
    }
}
