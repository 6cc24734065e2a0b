/*
 * Script value function that builds UIPipCollectionData from a total pip count, a filled pip count
 * and a tooltip. These are read from slots 0, 1 and 2, the order in which the contract declares
 * them.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.UI
{
    public class ValueFunctionUIPipCollection : ValueFunctionBase
    {
        public ValueFunctionUIPipCollection()
        {
            contract.label = "Create UI Pips";
            contract.description = "Creates a UI set of pips with a specified number filled.";
            contract.AddText ("Create a UI element showing ");
            contract.AddRequirement<int> ("Total Pips", -1, -1);
            contract.AddText (" pips with ");
            contract.AddRequirement<int> ("Filled Pips", -1, -1);
            contract.AddText (" filled, and a tooltip of ");
            contract.AddRequirement<EvaluateValue> ("EvaluateValue", -1, -1, true);
            contract.AddText (".");
            
            contract.deliverType = typeof (UIPipCollectionData);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            // Both counts are passed on unchanged. Nothing here checks that the filled count lies
            // between 0 and the total, so for example a total of 3 with 5 filled reaches the data
            // as given.
            int totalPips = await Extract<int> (vars, 0, context);
            int filledPips = await Extract<int> (vars, 1, context);
            EvaluateValue evaluateValue = await ExtractEvaluate<EvaluateValue> (vars, 2, context);
            
            return new UIPipCollectionData(totalPips, filledPips, evaluateValue);
        }

        public override string GetTypeName()
        {
            return "UIPipCollection";
        }
    }
}
