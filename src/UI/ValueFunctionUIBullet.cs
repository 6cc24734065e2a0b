/*
 * Script value function that turns a text and a tooltip value into UITextData for a bulleted line.
 * The constructor's contract lists the text and tooltip requirements in the order GetValue reads
 * them: slot 0, then slot 1.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.UI
{
    public class ValueFunctionUIBullet : ValueFunctionBase
    {
        public ValueFunctionUIBullet()
        {
            contract.label = "Create UI Bullet";
            contract.description = "Creates a UI text element with a bullet.";
            contract.AddText ("Create a UI bulleted text element with the text ");
            contract.AddRequirement<string> ("Text", -1, -1);
            contract.AddText (" and tooltip ");
            contract.AddRequirement<EvaluateValue> ("EvaluateValue", -1, -1, true);
            contract.AddText (".");
            
            contract.deliverType = typeof (UITextData);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            // The text is read with Extract and the tooltip with ExtractEvaluate, each awaited
            // before the next slot is read.
            string textString = await Extract<string> (vars, 0, context);
            EvaluateValue evaluateValue = await ExtractEvaluate<EvaluateValue> (vars, 1, context);
            
            return new UITextData(textString, evaluateValue);
        }

        public override string GetTypeName()
        {
            return "UIBullet";
        }
    }
}
