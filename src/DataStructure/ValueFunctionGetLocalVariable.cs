using System.Collections.Generic;
using System.Threading.Tasks;

namespace Archmage.DataStructure
{
    /// <summary>
    /// Reads a local variable from a context and its parents. The optional second slot picks the
    /// context to read from.
    /// </summary>
    public class ValueFunctionGetLocalVariable : ValueFunctionBase
    {
        public ValueFunctionGetLocalVariable() : base()
        {
            contract.label = "Get Local Variable";
            contract.AddText("Get local variable ");
            contract.AddRequirement<string>("Variable");
            contract.AddText(" from ");
            contract.AddRequirement<Context>("Context", 0, optional: true);
            contract.AddText(".");

            contract.deliverType = typeof(object);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            var key = await Extract<string>(vars, 0, context);
            // When the context slot is empty, the calling context is used.
            var targetContext = await Extract<Context>(vars, 1, context, context);

            return await targetContext.GetLocalVariable(key);
        }

        public override string GetTypeName()
        {
            return "GetLocalVariable";
        }
    }
}
