/*
 * Defines a value function that takes a Building from slot 0 and returns its Owner property,
 * declared as a Character.
 */
using System;
using Archmage.DataStructure;
using System.Threading.Tasks;

namespace Archmage
{

    public class ValueFunctionGetBuildingOwner : ValueFunctionBase
    {

        public ValueFunctionGetBuildingOwner()
        {
            contract.label = "Get Building Owner";
            contract.description = "Returns the owner for the given building.";
            contract.AddText("Get ");
            contract.AddRequirement<Building>("Building");
            contract.AddText("'s owner.");
            contract.deliverType = typeof(Character);
        }

        public override async Task<object> GetValue(System.Collections.Generic.List<Evaluate> vars, Context context)
        {
            var building = await Extract<Building>(vars, 0, context, null);
            // A null Owner comes back as null, while a null building throws
            // NullReferenceException.
            return building.Owner;
        }

        public override string GetTypeName()
        {
            return "GetBuildingOwner";
        }
    }
}
