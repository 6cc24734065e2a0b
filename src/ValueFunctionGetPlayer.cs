/*
 * Defines a value function that takes a Game from slot 0 and returns its player field, declared as
 * Player.
 */
using System;
using Archmage.DataStructure;
using System.Threading.Tasks;

namespace Archmage
{

    public class ValueFunctionGetPlayer : ValueFunctionBase
    {

        public ValueFunctionGetPlayer()
        {
            contract.label = "Get Player";
            contract.description = "Returns the player from the given game instance.";
            contract.AddText("Get the Player from ");
            contract.AddRequirement<Game>("Game");
            contract.AddText(".");
            contract.deliverType = typeof(Player);
        }

        public override async Task<object> GetValue(System.Collections.Generic.List<Evaluate> vars, Context context)
        {
            var game = await Extract<Game>(vars, 0, context, null);
            // A null game throws NullReferenceException; for a non-null game the player field is
            // returned as it is, even when it is null.
            return game.player;
        }

        public override string GetTypeName()
        {
            return "GetPlayer";
        }
    }
}
