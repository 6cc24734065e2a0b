/*
 * Returns the characterId of the Character extracted from the first argument; the contract lists
 * that Character requirement and an int result.
 */
using Defiance;
using Archmage.DataStructure;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Archmage.GameEvaluates
{
    public class ValueFunctionGetCharacterId : ValueFunctionBase
    {
        public ValueFunctionGetCharacterId()
        {
            contract.label = "Get Character Id";
            contract.AddRequirement<Character>("Character");
            contract.AddText("Returns the character's id.");
            contract.deliverType = typeof(int);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            var characterId = await this.Extract<Character>(vars, 0, context, null);
            // The local holds the Character, not an id. When it is null, an error is logged and 0
            // is returned, the same value a character whose id is 0 gives.
            if (characterId == null)
            {
                DLogger.Error("ValueFunctionGetCharacterId failed to get a character");
                return 0;
            }

            return characterId.characterId;
        }

        public override string GetTypeName()
        {
            return "GetCharacterId";
        }
    }
}
