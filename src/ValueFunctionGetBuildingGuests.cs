/*
 * Defines a value function that takes a Building from slot 0 and returns the result of GetGuests,
 * declared as a List of Character.
 */
using System;
using Archmage.DataStructure;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Archmage
{

    public class ValueFunctionGetBuildingGuests : ValueFunctionBase
    {

        public ValueFunctionGetBuildingGuests()
        {
            contract.label = "Get Building Guests";
            contract.description = "Returns the guests for the given building.";
            contract.AddText("Get ");
            contract.AddRequirement<Building>("Building");
            contract.AddText("'s guests.");
            contract.deliverType = typeof(List<Character>);
        }

        public override async Task<object> GetValue(System.Collections.Generic.List<Evaluate> vars, Context context)
        {
            var building = await Extract<Building>(vars, 0, context, null);
            // The building is used without a null check, so a null value throws
            // NullReferenceException here.
            return building.GetGuests();
        }

        public override string GetTypeName()
        {
            return "GetBuildingGuests";
        }
    }
}
