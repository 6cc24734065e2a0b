/*
 * Runs the death presentation for a battle object by awaiting Die on its graphic. The base Die
 * just calls Remove, which unregisters the graphic from GraphicBattleObjectManager and destroys
 * its GameObject, so later lookups for that battle object return null.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Archmage.DataStructure;
using Archmage.Combat;

namespace Archmage
{
    public class ActionPlayBattleObjectDeath : ActionBase
    {
        public ActionPlayBattleObjectDeath()
        {
            contract.label = "Play Battle Object Death";
            contract.description = "Plays the death animation and outro on the Battle Object.";
            contract.AddText("Play death animations on ");
            contract.AddRequirement<BattleObject>("Battle Object");
            contract.AddText(".");
        }

        public override async Task Execute(List<Evaluate> args, Context triggerContext)
        {
            BattleObject battleObject = await Extract<BattleObject>(args, 0, triggerContext);

            GraphicBattleObject graphicBattleObject = GraphicBattleObjectManager.GetGraphicBattleObject(battleObject);
            await graphicBattleObject.Die();
        }


        public override string GetTypeName() => "BattleObjectPlayDeath";
    }
}
