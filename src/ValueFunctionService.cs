/*
 * Two value functions with no requirements that return objects held by the evaluation context: a
 * service and a character. Each asks the context with its own class as the first type argument and
 * the delivered type as the second. The value must therefore already be in the context when a
 * script evaluates them.
 */
using Archmage.DataStructure;
using Archmage.Services;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Archmage
{
    public class ValueFunctionTargetService : ValueFunctionBase
    {
        public ValueFunctionTargetService()
        {
            contract.label = "Target Service";
            contract.AddText("Returns the target service.");
            contract.deliverType = typeof(Service);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            // Only the context's lookup decides the result. vars is not read.
            return await context.Get<ValueFunctionTargetService, Service>();
        }

        public override string GetTypeName() => "TargetService";
    }

    public class ValueFunctionTargetServiceProvider : ValueFunctionBase
    {
        public ValueFunctionTargetServiceProvider()
        {
            contract.label = "Target Service Provider";
            contract.AddText("Returns the target service provider.");
            contract.deliverType = typeof(Character);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            return await context.Get<ValueFunctionTargetServiceProvider, Character>();
        }

        public override string GetTypeName() => "TargetServiceProvider";     
    }
}
