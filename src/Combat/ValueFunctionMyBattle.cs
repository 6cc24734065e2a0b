/*
 * Returns the Battle that the evaluation context holds for this function; no arguments are
 * declared or extracted.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public class ValueFunctionMyBattle : ValueFunctionBase
    {
        public ValueFunctionMyBattle()
        {
            contract.label = "My Battle";
            contract.AddText("Return subscribing Battle.");
            contract.deliverType = typeof(Battle);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            // The lookup is parameterised by this class and Battle, so the result depends on what
            // the context was given.
            return await context.Get<ValueFunctionMyBattle, Battle>();
        }

        public override string GetTypeName()
        {
            return "MyBattle";
        }
    }
}
