/*
 * Scriptable action that takes a Battle Object from its first argument, records and dispatches a
 * removal record, then takes the object out of the current battle.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public class ActionRemoveBattleObject : ActionBase
    {
        public override async Task Execute(List<Evaluate> args, Context context)
        {
            var battleObject = await Extract<BattleObject>(args, 0, context);

            if (battleObject == null)
            {
                return;
            }
            
            // The record is dispatched before Battle.RemoveBattleObject runs, so anything reacting
            // to it still finds the object on its spot and in the battle's lists.
            var removeRecord = new BattleObjectRemoved(battleObject);
            await context.RecordAndDispatch(removeRecord);
            
            SceneCombat.battle.RemoveBattleObject(battleObject);
        }

        public ActionRemoveBattleObject()
        {
            contract.label = "Remove Battle Object";
            contract.description = "Remove the given Battle Object from battle.";
            contract.AddText("Remove ");
            contract.AddRequirement<BattleObject>("BattleObject");
            contract.AddText(" from battle.");
        }

        public override string GetTypeName() => "RemoveBattleObject";
    }
}
