/*
 * Refreshes the buff display of a battle object. It looks up the object's graphic in
 * GraphicBattleObjectManager and calls UpdateBuffs, which raises the graphic's EventUpdateBuffs
 * for its subscribers.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Archmage.DataStructure;
using Archmage.Combat;
using Defiance;

namespace Archmage
{
    public class ActionBattleObjectUpdateBuffs : ActionBase
    {
        public ActionBattleObjectUpdateBuffs()
        {
            contract.label = "Update Battle Object Buffs";
            contract.description = "Updates a Battle Object's Buff information.";
            contract.AddText("Update ");
            contract.AddRequirement<BattleObject>("Battle Object");
            contract.AddText("'s buff information.");
        }


        public override async Task Execute(List<Evaluate> args, Context triggerContext)
        {
            BattleObject battleObject = await Extract<BattleObject>(args, 0, triggerContext);

            GraphicBattleObject graphicBattleObject = GraphicBattleObjectManager.GetGraphicBattleObject(battleObject);
            // A battle object with no registered graphic yields null here. The action then logs an
            // error and ends without throwing, so the rest of the script keeps running.
            if (graphicBattleObject == null)
            {
                DLogger.Error($"Unable to update buffs for {battleObject}. It's visual counterpart hasn't been created yet.", (ErrorSeverity)5);
                return;
            }

            graphicBattleObject.UpdateBuffs();
        }


        public override string GetTypeName() => "BattleObjectUpdateBuffs";
    }
}
