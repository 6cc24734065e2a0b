/*
 * Defines a value function with no requirements that returns the Service held by the evaluation
 * context, declared as the Service type.
 */
using System;
using Archmage.DataStructure;
using Archmage.Services;
using System.Threading.Tasks;

namespace Archmage
{

    public class ValueFunctionMyService : ValueFunctionBase
    {

        public ValueFunctionMyService()
        {
            contract.label = "My Service";
            contract.AddText("Returns this service.");
            contract.deliverType = typeof(Service);
        }

        public override async Task<object> GetValue(System.Collections.Generic.List<Evaluate> vars, Context context)
        {
            // Passes its own class and Service as the type arguments of Context.Get; vars are
            // ignored.
            var service = await context.Get<ValueFunctionMyService, Service>();

            return service;
        }

        public override string GetTypeName()
        {
            return "MyService";
        }
    }
}
