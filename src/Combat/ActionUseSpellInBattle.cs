/*
 * Scriptable action that casts a Spell at a Battle Object by calling the spell's CastInBattle with
 * the target.
 */
using Archmage.DataStructure;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Archmage.Combat
{
    public class ActionUseSpellInBattle : ActionBase
    {
        public override async Task Execute(List<Evaluate> args, Context context)
        {
            var spell = await Extract<Spell>(args, 0, context);
            var target = await Extract<BattleObject>(args, 1, context);
            await spell.CastInBattle(target);
        }

        /// <summary>
        /// The contract has a label only, yet Execute still reads the spell from argument 0 and the
        /// target from argument 1.
        /// </summary>
        public ActionUseSpellInBattle()
        {
            contract.label = "Uses a Spell in Battle";
            contract.description = "";
        }

        public override string GetTypeName() => "UseSpellInBattle";
    }
}
