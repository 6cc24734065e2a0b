/*
 * Removes only the visual side of a battle object. Its graphic is looked up and Remove is called,
 * which unregisters it from GraphicBattleObjectManager and has Unity destroy its GameObject at the
 * end of the frame.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Archmage.DataStructure;
using Archmage.Combat;

namespace Archmage
{
    public class ActionRemoveBattleObjectUX : ActionBase
    {
        public ActionRemoveBattleObjectUX()
        {
            contract.label = "Remove Battle Object";
            contract.description = "Removes the visual representation of the battle-object.";
            contract.AddText("Remove ");
            contract.AddRequirement<BattleObject>("Battle Object");
            contract.AddText(".");
        }


        public override async Task Execute(List<Evaluate> args, Context triggerContext)
        {
            BattleObject battleObject = await Extract<BattleObject>(args, 0, triggerContext);

            GraphicBattleObject graphicBattleObject = GraphicBattleObjectManager.GetGraphicBattleObject(battleObject);
            // Remove returns synchronously, so nothing is awaited, and the battle object itself is
            // left as it is.
            graphicBattleObject.Remove();
        }


        public override string GetTypeName() => "RemoveBattleObjectUX";
    }
}
