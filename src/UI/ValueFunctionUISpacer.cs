/*
 * Script value function that builds UISpacerData from two sizes, X from slot 0 and Y from slot 1.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.UI
{
    public class ValueFunctionUISpacer : ValueFunctionBase
    {
        public ValueFunctionUISpacer()
        {
            contract.label = "Create UI Spacer";
            contract.description = "Creates a UI Spacer.";
            contract.AddText ("Create a UI Spacer with the size ");
            contract.AddRequirement<float> ("X Space", -1, -1);
            contract.AddText (", ");
            contract.AddRequirement<float> ("Y Space", -1, -1);
            contract.AddText (".");
            
            contract.deliverType = typeof (UISpacerData);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            // Both slots are read with Extract<int>, and the two values are passed to UISpacerData
            // in x, y order.
            int x = await Extract<int> (vars, 0, context);
            int y = await Extract<int> (vars, 1, context);
            
            return new UISpacerData(x, y);
        }

        public override string GetTypeName()
        {
            return "UISpacer";
        }
    }
}
