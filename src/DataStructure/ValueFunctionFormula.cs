/*
 * A value function that evaluates a formula string with a power P and a tier T and delivers a
 * float. The formula is required, while P and T are optional slots read with a default. GetValue
 * passes the text to FormulaParser.Parse and evaluates the result with P and T.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Defiance;

namespace Archmage.DataStructure
{
    /// <summary>
    /// Works out a FormulaParser formula, such as "3p + [t]d6", for the given P and T.
    /// </summary>
    public class ValueFunctionFormula : ValueFunctionBase
    {
        public ValueFunctionFormula() : base()
        {
            contract.label = "Formula";
            contract.description = "Returns the result of a formula, where P is the power and T the tier.";
            contract.AddText("Work out ");
            contract.AddRequirement<string>("Formula");
            contract.AddText(" with P of ");
            contract.AddRequirement<float>("P", 0, -1, true);
            contract.AddText(" and T of ");
            contract.AddRequirement<float>("T", 0, -1, true);
            contract.AddText(".");

            contract.deliverType = typeof(float);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            string formula = await Extract<string>(vars, 0, context);
            // A missing P or T counts as 0.
            float p = await Extract<float>(vars, 1, context, 0f);
            float t = await Extract<float>(vars, 2, context, 0f);

            // The formula text is parsed on every call, and P and T go to Evaluate in that order.
            return FormulaParser.Parse(formula).Evaluate(p, t);
        }

        public override string GetTypeName()
        {
            return "Formula";
        }
    }
}
