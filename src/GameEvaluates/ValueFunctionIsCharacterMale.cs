/*
 * Reports, as a bool, the IsMale property of the Character extracted from the first argument.
 */
using Archmage.DataStructure;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Archmage.GameEvaluates
{
    public class ValueFunctionIsCharacterMale : ValueFunctionBase
    {
        public ValueFunctionIsCharacterMale()
        {
            contract.label = "Is Character Male";
            contract.AddRequirement<Character>("Character");
            contract.AddText("Returns true if the character is male");
            contract.deliverType = typeof(bool);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            var character = await this.Extract<Character>(vars, 0, context, null);
            // With no null check, a missing character throws NullReferenceException rather than
            // returning false.
            return character.IsMale;
        }

        public override string GetTypeName()
        {
            return "IsCharacterMale";
        }
    }
}
