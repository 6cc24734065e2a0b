/*
 * Shows damage on a battle object's graphic. The battle object (index 0) and a Damage value (index
 * 1) are evaluated, the graphic is looked up in GraphicBattleObjectManager, and its TakeDamage is
 * awaited. In GraphicBattleObjectImage, TakeDamage only spawns floating numbers.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Archmage.DataStructure;
using Archmage.Combat;

namespace Archmage
{
    public class ActionPlayBattleObjectDamage : ActionBase
    {
        public ActionPlayBattleObjectDamage()
        {
            contract.label = "Play Battle Object Damage";
            contract.description = "Plays the damage animation on the Battle Object.";
            contract.AddText("Play damage animations on ");
            contract.AddRequirement<BattleObject>("Battle Object");
            contract.AddText(" with ");
            contract.AddRequirement<Combat.Damage>("Damage");
            contract.AddText(".");
        }


        public override async Task Execute(List<Evaluate> args, Context triggerContext)
        {
            BattleObject battleObject = await Extract<BattleObject>(args, 0, triggerContext);
            Combat.Damage damage = await Extract<Combat.Damage>(args, 1, triggerContext);

            GraphicBattleObject graphicBattleObject = GraphicBattleObjectManager.GetGraphicBattleObject(battleObject);
            await graphicBattleObject.TakeDamage(damage);
        }


        public override string GetTypeName() => "BattleObjectPlayDamage";
    }
}
