/*
 * Scriptable action that builds a Battle Object from a template and places it on a grid spot given
 * as the second argument.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public class ActionSpawnBattleObject : ActionBase
    {
        public override async Task Execute(List<Evaluate> args, Context context)
        {
            var template = await Extract<BattleObjectTemplate>(args, 0, context);
            var spot = await Extract<GridSpot>(args, 1, context);

            // The object is created with the spot's ownerContext, not with the action's own
            // context.
            var battleObject = await BattleObject.CreateBattleObject(template, spot.ownerContext);

            // The same spot call places enemies and props in Battle.StartBattle.
            await spot.AddBattleObject(battleObject);
        }

        public ActionSpawnBattleObject()
        {
            contract.label = "Spawn Battle Object";
            contract.description = "Spawn a Battle Object at the given grid spot.";
            contract.AddText("Spawn ");
            contract.AddRequirement<BattleObjectTemplate>("BattleObjectType");
            contract.AddText(" at ");
            contract.AddRequirement<GridSpot>("Battle Spot");
            contract.AddText(".");
        }

        public override string GetTypeName() => "SpawnBattleObject";
    }
}
