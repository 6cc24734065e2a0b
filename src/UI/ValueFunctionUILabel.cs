/*
 * Script value function that builds UILabelData, the type LabelElement reads, from text in slot 0,
 * an image name in slot 1 and a tooltip in slot 2. The constructor adds its requirements in the
 * same order.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.UI
{
    public class ValueFunctionUILabel : ValueFunctionBase
    {
        public ValueFunctionUILabel()
        {
            contract.label = "Create UI Header";
            contract.description = "Creates a UI Header.";
            contract.AddText ("Create a UI Label with the text ");
            contract.AddRequirement<string> ("Text", -1, -1);
            contract.AddText (", image ");
            contract.AddRequirement<string> ("Image", -1, -1);
            contract.AddText (", and tooltip Evaluate ");
            contract.AddRequirement<EvaluateValue> ("EvaluateValue", -1, -1, true);
            contract.AddText (".");

            contract.deliverType = typeof (UILabelData);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            // Each slot is awaited in turn; only the tooltip is read with ExtractEvaluate.
            string text = await Extract<string> (vars, 0, context);
            string image = await Extract<string> (vars, 1, context);
            EvaluateValue evaluateValue = await ExtractEvaluate<EvaluateValue> (vars, 2, context);
            
            // The arguments are passed in slot order: text, image, tooltip.
            return new UILabelData(text, image, evaluateValue);
        }

        public override string GetTypeName()
        {
            return "UILabel";
        }
    }
}
