using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.UI
{
    /// <summary>
    /// Script function that describes a spell target grid with a tooltip.
    /// </summary>
    public class ValueFunctionUISpellTargets : ValueFunctionBase
    {
        public ValueFunctionUISpellTargets()
        {
            contract.label = "Create UI Spell Targets";
            contract.description = "Creates a UI element showing spell targets.";
            contract.AddText ("Create a UI element showing the targets of ");
            contract.AddRequirement<Spell> ("Spell", -1, -1);
            contract.AddText (" with tooltip ");
            contract.AddRequirement<EvaluateValue> ("EvaluateValue", -1, -1, true);
            contract.AddText (".");
            
            contract.deliverType = typeof (UIVector3IntListData);
        }

        /// <summary>
        /// Slot 0 is extracted as a list of grid offsets, slot 1 as text and slot 2 as the tooltip.
        /// These become the input for the grid display.
        /// </summary>
        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            List<Vector3Int> vectors = await Extract<List<Vector3Int>> (vars, 0, context);
            string textString = await Extract<string> (vars, 1, context);
            EvaluateValue evaluateValue = await ExtractEvaluate<EvaluateValue> (vars, 2, context);
            
            return new UIVector3IntListData(vectors, textString, evaluateValue);
        }

        public override string GetTypeName()
        {
            return "UISpellTargets";
        }
    }
}
