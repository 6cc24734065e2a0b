/*
 * Returns, as a string, the name field of the Character extracted from the first argument.
 */
using Archmage.DataStructure;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Archmage.GameEvaluates
{
    public class ValueFunctionGetCharacterName : ValueFunctionBase
    {
        public ValueFunctionGetCharacterName()
        {
            contract.label = "Get Character Name";
            contract.AddRequirement<Character>("Character");
            contract.AddText("Returns the characters name.");
            contract.deliverType = typeof(string);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            Character character = await this.Extract<Character>(vars, 0, context, null);
            // There is no null check here, unlike the id and legacy-score functions, so a missing
            // character throws NullReferenceException.
            return character.name;
        }

        public override string GetTypeName()
        {
            return "GetCharacterName";
        }
    }
}
