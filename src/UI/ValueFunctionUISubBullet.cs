/*
 * Script value function that turns text in slot 0 and a tooltip in slot 1 into UITextData for an
 * indented bullet. The contract declares the two requirements in the order GetValue reads them.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.UI
{
    public class ValueFunctionUISubBullet : ValueFunctionBase
    {
        public ValueFunctionUISubBullet()
        {
            contract.label = "Create UI Sub Bullet";
            contract.description = "Creates a UI text element with a bullet, indented.";
            contract.AddText ("Create an indented UI bulleted text element with the text ");
            contract.AddRequirement<string> ("Text", -1, -1);
            contract.AddText (" and tooltip ");
            contract.AddRequirement<EvaluateValue> ("EvaluateValue", -1, -1, true);
            contract.AddText (".");
            
            contract.deliverType = typeof (UITextData);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            // Built the same way as the plain bullet; the indentation is described only by this
            // function's contract text and type name.
            string textString = await Extract<string> (vars, 0, context);
            EvaluateValue evaluateValue = await ExtractEvaluate<EvaluateValue> (vars, 1, context);
            
            return new UITextData(textString, evaluateValue);
        }

        public override string GetTypeName()
        {
            return "UISubBullet";
        }
    }
}
