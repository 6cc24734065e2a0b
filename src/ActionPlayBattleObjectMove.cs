/*
 * Animates a battle object's graphic to a grid spot. Execute reads the battle object, the target
 * spot and an optional force flag, maps the flag to a movement type, and awaits the graphic's
 * Move, which updates the graphic's stored spot only after the movement finishes.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Archmage.DataStructure;
using Archmage.Combat;

namespace Archmage
{
    public class ActionPlayBattleObjectMove : ActionBase
    {
        public ActionPlayBattleObjectMove()
        {
            contract.label = "Play Battle Object Move";
            contract.description = "Moves the Battle Object's visuals to the provided Battle Spot.";
            contract.AddText("Move ");
            contract.AddRequirement<BattleObject>("Battle Object");
            contract.AddText(" to ");
            contract.AddRequirement<GridSpot>("Battle Spot");
            contract.AddText(".");
            contract.AddText(". Is it considered force?: ");
            // supportsDefault lets scripts omit this third requirement; Execute then falls back to
            // false.
            contract.AddRequirement<bool>("Is Considered Force", supportsDefault: true);
        }

        public override async Task Execute(List<Evaluate> args, Context triggerContext)
        {
            BattleObject battleObject = await Extract<BattleObject>(args, 0, triggerContext);
            GridSpot battleSpot = await Extract<GridSpot>(args, 1, triggerContext);
            // Third argument is whether the move is forced: a forced move plays as "Pushed", any
            // other (or an absent argument) as "Decision".
            bool isConsideredForce = await Extract<bool>(args, 2, triggerContext, defaultValue: false);
            string movementType = isConsideredForce ? MovementType.Pushed : MovementType.Decision;

            GraphicBattleObject graphicBattleObject = GraphicBattleObjectManager.GetGraphicBattleObject(battleObject);
            // Until this await completes, GetGraphicBattleObjectAtSpot still finds the graphic at
            // its old spot.
            await graphicBattleObject.Move(battleSpot, movementType);
        }


        public override string GetTypeName() => "BattleObjectPlayMove";
    }
}
