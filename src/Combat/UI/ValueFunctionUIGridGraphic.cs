/*
 * Declares a value function whose contract reads as the sentence "Create a UI Grid Graphic at
 * Position displaying Image." and delivers a UIGridGraphicData. GetValue evaluates the two
 * requirements and wraps them in that data object.
 */
using Archmage.DataStructure;
using Archmage.UI;
using System.Threading.Tasks;
using System.Collections.Generic;
using UnityEngine;

namespace Archmage.Combat.UI
{
    public class ValueFunctionUIGridGraphic : ValueFunctionBase
    {
        public ValueFunctionUIGridGraphic()
        {
            contract.label = "Create UI Grid Graphic";
            contract.description = "Creates a UI Grid Graphic.";

            contract.AddText("Create a UI Grid Graphic at ");
            contract.AddRequirement<Vector2Int>("Position");
            contract.AddText(" displaying ");
            contract.AddRequirement<string>("Image");
            contract.AddText(".");
            contract.deliverType = typeof(UIGridGraphicData);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            // Indexes count only the requirements, in the order they were added, so Position is 0
            // and Image is 1; the text pieces take no index.
            var position = await Extract<Vector2Int>(vars, 0, context);
            var image = await Extract<string>(vars, 1, context);

            return new UIGridGraphicData(position, image);
        }

        public override string GetTypeName()
        {
            return "UIGridGraphic";
        }
    }
}
