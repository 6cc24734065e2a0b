/*
 * Script value function that turns a spell into UIVector3IntListData for a target-grid display.
 * The constructor declares the spell and tooltip requirements in slot order, and deliverType
 * records the returned type. GetValue evaluates both slots, then asks the spell for its battle
 * targets.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.UI
{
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
        /// Slot 0 is the spell, whose targets become the grid offsets, and slot 1 the tooltip. The
        /// grid display gets no label text.
        /// </summary>
        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            // The spell is read with Extract and the tooltip with ExtractEvaluate;
            // GetBattleTargets is called once on each GetValue call.
            Spell spell = await Extract<Spell> (vars, 0, context);
            EvaluateValue evaluateValue = await ExtractEvaluate<EvaluateValue> (vars, 1, context);
            
            return new UIVector3IntListData(spell.GetBattleTargets(), null, evaluateValue);
        }

        public override string GetTypeName()
        {
            return "UISpellTargets";
        }
    }
}
