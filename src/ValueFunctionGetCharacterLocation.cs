/*
 * Defines a value function that takes a Character from slot 0 and returns its currentLocation
 * field, declared as Archmage.Location.
 */
using System;
using Archmage.DataStructure;
using System.Threading.Tasks;

namespace Archmage
{

    public class ValueFunctionGetCharacterLocation : ValueFunctionBase
    {

        public ValueFunctionGetCharacterLocation()
        {
            contract.label = "Get Character Location";
            contract.description = "Returns the current location of the given Character.";
            contract.AddText("Get ");
            contract.AddRequirement<Character>("Character");
            contract.AddText("'s current location.");
            contract.deliverType = typeof(Archmage.Location);
        }

        public override async Task<object> GetValue(System.Collections.Generic.List<Evaluate> vars, Context context)
        {
            var character = await Extract<Character>(vars, 0, context, null);
            // The field is read when GetValue runs, so the result shows where the character is at
            // evaluation time, not when the function was built.
            return character.currentLocation;
        }

        public override string GetTypeName()
        {
            return "GetCharacterLocation";
        }
    }
}
