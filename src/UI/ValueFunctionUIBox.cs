/*
 * Script value function that builds layout-group data from a count followed by that many child
 * values. The constructor describes the inputs through contract, and GetValue reads the count from
 * slot 0, then each child from the slots after it, and wraps the children in UILayoutGroupData.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.UI
{
    public class ValueFunctionUIBox : ValueFunctionBase
    {
        public ValueFunctionUIBox()
        {
            contract.label = "Create UI Box";
            contract.description = "Creates a UI Box.";
            contract.AddText ("Create a UI Box with ");
            contract.AddRequirement<int> ("Count", -1, -1);
            contract.AddText ("elements: ");
            contract.AddText (". Show the tooltip ");
            contract.AddRequirement<EvaluateValue>("EvaluateValue", -1, -1, true);
            contract.AddText (" on hovering.");
            contract.deliverType = typeof (UILayoutGroupData);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            int childrenCount = await Extract<int> (vars, 0, context);
                
            List<EvaluateValue> children = new List<EvaluateValue>();
            // Children sit in slots 1 through count; a count of 3 reads slots 1, 2 and 3, and a
            // count of zero or less leaves the list empty.
            for (int i = 1; i < childrenCount + 1; i++)
            {
                EvaluateValue result = await ExtractEvaluate<EvaluateValue> (vars, i, context);
                children.Add(result);
            }
            
            return new UILayoutGroupData(children);
        }

        /// <summary>
        /// GetValue is the same as in the UI Column and UI Row functions; this name and the
        /// contract text are what set them apart.
        /// </summary>
        public override string GetTypeName()
        {
            return "UIBox";
        }
    }
}
