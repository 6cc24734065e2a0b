/*
 * Script value function that builds layout-group data for a column from a count in slot 0 and that
 * many children after it. Its contract gives the editor sentence, and GetValue gathers the
 * children in slot order into UILayoutGroupData.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.UI
{
    public class ValueFunctionUIColumn : ValueFunctionBase
    {
        public ValueFunctionUIColumn()
        {
            contract.label = "Create UI Column";
            contract.description = "Creates a UI Column.";
            contract.AddText ("Create a UI Column with ");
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
            // Slots 1 to count hold the children; a count of 2 reads slots 1 and 2, and zero or
            // less gives an empty list.
            for (int i = 1; i < childrenCount + 1; i++)
            {
                EvaluateValue result = await ExtractEvaluate<EvaluateValue> (vars, i, context);
                children.Add(result);
            }
            
            return new UILayoutGroupData(children);
        }

        /// <summary>
        /// GetValue matches the UI Box and UI Row functions; this name and the contract text
        /// distinguish the column.
        /// </summary>
        public override string GetTypeName()
        {
            return "UIColumn";
        }
    }
}
