/*
 * Reads one variable from an InstanceVariables object: the contract asks for the instance and a
 * string key, and GetValue awaits both arguments, then awaits the instance's own
 * GetInstanceVariable lookup and passes its result straight back.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Archmage.DataStructure
{
    /// <summary>
    /// Reads a key from an instance; the counterpart of SetInstanceVariable.
    /// </summary>
    public class ValueFunctionGetInstanceVariable : ValueFunctionBase
    {
        public ValueFunctionGetInstanceVariable() : base()
        {
            contract.label = "Get an Instance Variable";
            contract.description = "Gets a variable value from an instance.";
            contract.AddText("From ");
            contract.AddRequirement<InstanceVariables>("Instance");
            contract.AddText(", get ");
            contract.AddRequirement<string>("Key");
            contract.AddText(".");

            // The result is declared as plain object, so whatever the lookup returns goes out
            // without a type check here.
            contract.deliverType = typeof(object);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            var instance = await Extract<InstanceVariables>(vars, 0, context);
            var key = await Extract<string>(vars, 1, context);

            // A key the instance does not handle throws KeyNotFoundException.
            return await instance.GetInstanceVariable(key);
        }

        public override string GetTypeName()
        {
            return "GetInstanceVariable";
        }
    }
}
