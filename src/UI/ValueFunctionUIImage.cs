/*
 * Script value function that builds UIImageData, the type ImageElement evaluates to get its sprite
 * name and tooltip. The image name is read from slot 0 and the tooltip from slot 1, the same order
 * the contract declares them.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.UI
{
    public class ValueFunctionUIImage : ValueFunctionBase
    {
        public ValueFunctionUIImage()
        {
            contract.label = "Create UI Image";
            contract.description = "Creates a UI Image.";
            contract.AddText ("Create a UI Image displaying ");
            contract.AddRequirement<string> ("Image", -1, -1);
            contract.AddText (" and tooltip Evaluate ");
            contract.AddRequirement<EvaluateValue> ("EvaluateValue", -1, -1, true);
            contract.AddText (".");
            contract.deliverType = typeof (UIImageData);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            // The image stays a name string here; ImageElement resolves it to a sprite through
            // SpriteCache when it sets up.
            string image = await Extract<string> (vars, 0, context);
            EvaluateValue evaluateValue = await ExtractEvaluate<EvaluateValue> (vars, 1, context);
            
            return new UIImageData(image, evaluateValue);
        }

        public override string GetTypeName()
        {
            return "UIImage";
        }
    }
}
