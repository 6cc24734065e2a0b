/*
 * Script value function that builds UIButtonData from an image name, a variable-length list of
 * trigger guids and a tooltip. GetValue reads these from consecutive slots, and the guid count in
 * slot 1 decides where the tooltip sits.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.UI
{
    public class ValueFunctionUIButton : ValueFunctionBase
    {
        public ValueFunctionUIButton()
        {
            contract.label = "Create UI Button";
            contract.description = "Creates a UI Button.";
            contract.AddText ("Create a UI Button displaying ");
            contract.AddRequirement<string> ("Image", -1, -1);
            contract.AddText (". Hook up ");
            contract.AddRequirement<int> ("X", -1, -1);
            contract.AddText (" triggers with guids ");
            contract.AddText (". Show the tooltip ");
            contract.AddRequirement<EvaluateValue>("EvaluateValue", -1, -1, true);
            contract.AddText (" on hovering.");
            contract.deliverType = typeof (UIButtonData);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            string image = await Extract<string> (vars, 0, context);
            int triggerCount = await Extract<int> (vars, 1, context);
            
            List<string> triggerGuids = new List<string>();
            // i is declared outside the loop so that afterward it points to the slot just past the
            // last guid, which holds the tooltip. With a count of 2, the guids come from slots 2
            // and 3 and the tooltip from slot 4; a count of zero or less reads the tooltip from
            // slot 2.
            int i = 2;
            for (; i < 2 + triggerCount; i++)
            {
                string result = await Extract<string> (vars, i, context);
                triggerGuids.Add(result);
            }
            EvaluateValue tooltipEvaluate = await ExtractEvaluate<EvaluateValue> (vars, i, context);
            
            return new UIButtonData(image, triggerGuids, tooltipEvaluate);
        }

        public override string GetTypeName()
        {
            return "UIButton";
        }
    }
}
