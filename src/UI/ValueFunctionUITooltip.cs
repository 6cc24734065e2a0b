/*
 * Script value function that builds UITooltipData from a count in slot 0 followed by that many
 * child values. GetValue uses the same loop as the box, row and column functions but wraps the
 * children in a tooltip payload instead of layout-group data.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.UI
{
    public class ValueFunctionUITooltip : ValueFunctionBase
    {
        public ValueFunctionUITooltip()
        {
            contract.label = "Create UI Tooltip";
            contract.description = "Creates a UI Tooltip.";
            contract.AddText ("Create a UI Tooltip with ");
            contract.AddRequirement<int> ("Count", -1, -1);
            contract.AddText ("elements: ");
            contract.AddText (". Show the tooltip ");
            contract.AddRequirement<EvaluateValue>("EvaluateValue", -1, -1, true);
            contract.AddText (" on hovering.");
            contract.deliverType = typeof (UITooltipData);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            int childrenCount = await Extract<int> (vars, 0, context);
                
            List<EvaluateValue> children = new List<EvaluateValue>();
            // Children come from slots 1 to count; a count of 2 reads slots 1 and 2, and zero or
            // less leaves the list empty.
            for (int i = 1; i < childrenCount + 1; i++)
            {
                EvaluateValue result = await ExtractEvaluate<EvaluateValue> (vars, i, context);
                children.Add(result);
            }
            
            return new UITooltipData(children);
        }

        public override string GetTypeName()
        {
            return "UITooltip";
        }
    }
}
