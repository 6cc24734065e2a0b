/*
 * Resolves a combat buff template from its guid string by handing the extracted string to
 * BattleBuffManager.GetBattleBuffTemplate.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public class ValueFunctionGetCombatBuffTemplate : ValueFunctionBase
    {
        public ValueFunctionGetCombatBuffTemplate()
        {
            contract.label = "Get Combat Buff Template";
            contract.AddText("Get the combat buff template ");
            contract.AddRequirement<string>("Combat Buff Guid");
            contract.AddText(".");
            contract.deliverType = typeof(BuffTemplate);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            // The string is passed to the lookup as is; BattleBuffManager decides how an unknown
            // or null guid is handled.
            string castingSpellGuid = await Extract<string>(vars, 0, context);
            return BattleBuffManager.GetBattleBuffTemplate(castingSpellGuid);
        }

        public override string GetTypeName()
        {
            return "GetCombatBuffTemplate";
        }
    }
}
