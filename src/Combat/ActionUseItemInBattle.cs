/*
 * Scriptable action that uses an Item on a Battle Object by calling the item's UseInBattle with
 * the target.
 */
using Archmage.DataStructure;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Archmage.Combat
{
    public class ActionUseItemInBattle : ActionBase
    {
        public override async Task Execute(List<Evaluate> args, Context context)
        {
            var item = await Extract<Item>(args, 0, context);
            var target = await Extract<BattleObject>(args, 1, context);
            await item.UseInBattle(target);
        }

        /// <summary>
        /// The contract has a label only, yet Execute still reads the item from argument 0 and the
        /// target from argument 1.
        /// </summary>
        public ActionUseItemInBattle()
        {
            contract.label = "Uses an Item in Battle";
            contract.description = "";
        }

        public override string GetTypeName() => "UseItemInBattle";
    }
}
