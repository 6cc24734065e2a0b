/*
 * Reads the icon path from the template of an extracted battle buff and delivers it as a string.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public class ValueFunctionGetCombatBuffIcon : ValueFunctionBase
    {
        public ValueFunctionGetCombatBuffIcon()
        {
            contract.label = "Get Combat Buff Icon";
            contract.AddText("Return the icon path for ");
            contract.AddRequirement<BattleBuff>("Buff");
            contract.AddText(".");
            contract.deliverType = typeof(string);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            var battleBuff = await Extract<BattleBuff>(vars, 0, context);

            // The path comes from the buff's template, so every buff that shares one template
            // reports the same icon, whatever its stack count.
            return battleBuff.myTemplate.icon;
        }

        public override string GetTypeName()
        {
            return "GetCombatBuffIcon";
        }
    }
}
