/*
 * Defines a value function with no requirements that returns the Game held by the evaluation
 * context, which suits inputs such as the Game slot of GetPlayer.
 */
using System;
using Archmage.DataStructure;
using System.Threading.Tasks;

namespace Archmage
{

    public class ValueFunctionMyGame : ValueFunctionBase
    {

        public ValueFunctionMyGame()
        {
            contract.label = "My Game";
            contract.AddText("Return the game instance, that is over the entire play session.");
            contract.deliverType = typeof(Game);
        }

        public override async Task<object> GetValue(System.Collections.Generic.List<Evaluate> vars, Context context)
        {
            // Passes its own class and Game as the type arguments of Context.Get; vars are
            // ignored.
            var game = await context.Get<ValueFunctionMyGame, Game>();

            return game;
        }

        public override string GetTypeName()
        {
            return "MyGame";
        }
    }
}
