/*
 * Returns a character's legacy score. The first argument is extracted as a Character,
 * RivalLegacyManager looks up that character's legacy manager, and the score is read from that
 * manager's legacy payload.
 */
using Defiance;
using Archmage.DataStructure;
using Archmage.Legacy;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Archmage.GameEvaluates
{
    public class ValueFunctionGetCharacterLegacyScore : ValueFunctionBase
    {
        public ValueFunctionGetCharacterLegacyScore()
        {
            contract.label = "Get Character Legacy Score";
            contract.AddRequirement<Character>("Character");
            contract.AddText("Returns the character's legacy score.");
            contract.deliverType = typeof(int);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            var character = await this.Extract<Character>(vars, 0, context, null);
            // This and the legacy lookup below are the two steps that can come back null; each
            // logs an error and returns 0, so 0 is also the result on failure.
            if (character == null)
            {
                DLogger.Error("ValueFunctionGetCharacterLegacyScore failed to get a character");
                return 0;
            }

            var legacy = RivalLegacyManager.GetLegacyManagerForCharacter(character);
            
            // A character with no legacy manager gets 0 here; the log names it by FullName so the
            // failing character can be found.
            if (legacy == null)
            {
                DLogger.Error("ValueFunctionGetCharacterLegacyScore failed to get a legacy from character " + character.FullName);
                return 0;
            }

            return legacy.GetLegacyPayload().legacyScore;
        }

        public override string GetTypeName()
        {
            return "GetCharacterLegacyScore";
        }
    }
}
