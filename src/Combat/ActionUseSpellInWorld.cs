/*
 * Scriptable action that casts a Spell outside battle, targeting a Character rather than a Battle
 * Object, through CastInWorld.
 */
using Archmage.DataStructure;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Archmage.Combat
{
    public class ActionUseSpellInWorld : ActionBase
    {
        public override async Task Execute(List<Evaluate> args, Context context)
        {
            var spell = await Extract<Spell>(args, 0, context);
            var target = await Extract<Character>(args, 1, context);
            await spell.CastInWorld(target);
        }

        /// <summary>
        /// The contract has a label only, yet Execute still reads the spell from argument 0 and the
        /// character from argument 1.
        /// </summary>
        public ActionUseSpellInWorld()
        {
            contract.label = "Uses a Spell in the World";
            contract.description = "";
        }

        public override string GetTypeName() => "UseSpellInWorld";
    }
}
