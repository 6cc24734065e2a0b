/*
 * Value function that ignores both its variables and its context. It returns whatever the combat
 * scene's current selection resolves to through GetInstance.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public class ValueFunctionTempGetBattleSelectedSpell : ValueFunctionBase
    {
        /// <summary>
        /// Sets no contract label, text or delivered type.
        /// </summary>
        public ValueFunctionTempGetBattleSelectedSpell()
        {
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            return await SceneCombat.instance.selectedInstance.GetInstance();
        }

        public override string GetTypeName()
        {
            return "TempGetBattleSelectedSpell";
        }
    }
}
