/*
 * Plays a named animation on a battle object's graphic. The contract lists the animation name
 * first and the battle object second, and Execute extracts them at indices 0 and 1 in that same
 * order. The action's task completes only once the graphic's PlayAnimation task does.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Archmage.DataStructure;
using Archmage.Combat;

namespace Archmage
{
    public class ActionPlayBattleObjectAnimation : ActionBase
    {
        public ActionPlayBattleObjectAnimation()
        {
            contract.label = "Play Battle Object Animation";
            contract.description = "Plays the given animation on the Battle Object.";
            contract.AddText("Play ");
            contract.AddRequirement<string>("Animation Name");
            contract.AddText(" on ");
            contract.AddRequirement<BattleObject>("Battle Object");
            contract.AddText(".");
        }


        public override async Task Execute(List<Evaluate> args, Context triggerContext)
        {
            string animationName = await Extract<string>(args, 0, triggerContext);
            BattleObject battleObject = await Extract<BattleObject>(args, 1, triggerContext);

            GraphicBattleObject graphicBattleObject = GraphicBattleObjectManager.GetGraphicBattleObject(battleObject);
            await graphicBattleObject.PlayAnimation(animationName);
        }


        /// <summary>
        /// The reported type name puts "BattleObject" first, unlike the class name.
        /// </summary>
        public override string GetTypeName() => "BattleObjectPlayAnimation";
    }
}
