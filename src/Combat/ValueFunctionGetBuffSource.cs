/*
 * Returns the damage source recorded on a battle buff, typed as IDamageSource. GetValue extracts
 * the buff from the first argument and reads its source field.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public class ValueFunctionGetBuffSource : ValueFunctionBase
    {
        public ValueFunctionGetBuffSource()
        {
            contract.label = "Get Buff Source";
            contract.AddRequirement<BattleBuff>("Buff");
            contract.AddText("Returns the source of the buff.");
            contract.deliverType = typeof(IDamageSource);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            BattleBuff buff = await Extract<BattleBuff>(vars, 0, context);
            // A missing buff yields null instead of failing on the field access, so callers must
            // accept a null source.
            if (buff == null)
            {
                return null;
            }

            return buff.source;
        }

        public override string GetTypeName()
        {
            return "GetBuffSource";
        }
    }
}
