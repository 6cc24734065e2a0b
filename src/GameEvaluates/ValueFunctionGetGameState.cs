/*
 * Reports the game's state as text by calling ToString on the Game argument's sceneSetup.
 */
using Archmage.DataStructure;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Archmage.GameEvaluates
{
    public class ValueFunctionGetGameState : ValueFunctionBase
    {
        public ValueFunctionGetGameState()
        {
            contract.label = "Get Game State";
            contract.description = "Returns the current state of the game.";
            contract.AddRequirement<Game>("Game");
            contract.deliverType = typeof(string);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            // A null Game from Extract throws NullReferenceException at the sceneSetup access.
            return (await this.Extract<Game>(vars, 0, context, null)).sceneSetup.ToString();
        }

        public override string GetTypeName()
        {
            return "GetGameState";
        }
    }
}
