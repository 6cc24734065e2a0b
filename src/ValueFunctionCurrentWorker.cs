/*
 * A value function that takes a Building and returns its current worker. The constructor builds
 * the contract shown to editors: label, description, a sentence around one Building slot, and
 * Character as the output type.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage 
{
    public class ValueFunctionCurrentWorker : ValueFunctionBase
    {
        public ValueFunctionCurrentWorker()
        {
            contract.label = "Building Current Worker";
            contract.description = "Gets the character that is currently working in this building, if any.";
            contract.AddText("Returns the ");
            // The Building slot is the only requirement and is read as index 0 in GetValue.
            contract.AddRequirement<Building>("Building");
            contract.AddText("'s currently working character, if there is one.");
            contract.deliverType = typeof(Character);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            Building building = await Extract<Building>(vars, 0, context);
            // A null building gives null instead of a worker.
            return building?.GetCurrentWorker();
        }
        
        public override string GetTypeName()
        {
            return "CurrentWorker";
        }
    }
}
