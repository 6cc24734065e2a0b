/*
 * Script value function that builds UIDescriptiveHeaderData from an icon name, header text, flavor
 * text and a tooltip. The constructor's contract names these four inputs in the order GetValue
 * reads them from slots 0 to 3, and deliverType records the type that GetValue returns.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.UI
{
    public class ValueFunctionUIDescriptiveHeader : ValueFunctionBase
    {
        public ValueFunctionUIDescriptiveHeader()
        {
            contract.label = "Create UI Descriptive Header";
            contract.description = "Creates a UI Descriptive Header element with an icon, header text, and flavor text.";
            contract.AddText ("Create a UI Descriptive Header element with the icon ");
            contract.AddRequirement<string> ("Icon", -1, -1);
            contract.AddText (", header text of ");
            contract.AddRequirement<string> ("Header Text", -1, -1);
            contract.AddText (", flavor text of ");
            contract.AddRequirement<string> ("Flavor Text", -1, -1);
            contract.AddText (" and a tooltip of ");
            contract.AddRequirement<EvaluateValue> ("EvaluateValue", -1, -1, true);
            contract.AddText (".");

            contract.deliverType = typeof (UIDescriptiveHeaderData);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            // The three strings are read with Extract and the tooltip with ExtractEvaluate; each
            // await finishes before the next slot is read, so the slots are processed in the order
            // 0, 1, 2, 3.
            string icon = await Extract<string> (vars, 0, context);
            string header = await Extract<string> (vars, 1, context);
            string flavorText = await Extract<string> (vars, 2, context);
            EvaluateValue evaluateValue = await ExtractEvaluate<EvaluateValue> (vars, 3, context);
            
            // The arguments are passed in slot order: icon, header, flavor text, tooltip.
            return new UIDescriptiveHeaderData(icon, header, flavorText, evaluateValue);
        }

        public override string GetTypeName()
        {
            return "UIDescriptiveHeader";
        }
    }
}
