/*
 * Script value function that builds UITextData for a header from text in slot 0 and a tooltip in
 * slot 1. GetValue builds the data exactly as the UI Text function does; only the contract text
 * and the type name differ.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.UI
{
    public class ValueFunctionUIHeader : ValueFunctionBase
    {
        public ValueFunctionUIHeader()
        {
            contract.label = "Create UI Header";
            contract.description = "Creates a UI Header.";
            contract.AddText ("Create a UI Header with the text ");
            contract.AddRequirement<string> ("Text", -1, -1);
            contract.AddText (" and tooltip Evaluate ");
            contract.AddRequirement<EvaluateValue> ("EvaluateValue", -1, -1, true);
            contract.AddText (".");

            contract.deliverType = typeof (UITextData);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            // The text is read with Extract and the tooltip with ExtractEvaluate, awaited in slot
            // order.
            string text = await Extract<string> (vars, 0, context);
            EvaluateValue evaluateValue = await ExtractEvaluate<EvaluateValue> (vars, 1, context);
            
            return new UITextData(text, evaluateValue);
        }

        public override string GetTypeName()
        {
            return "UIHeader";
        }
    }
}
