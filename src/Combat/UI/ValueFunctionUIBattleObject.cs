/*
 * Value function that turns a battle object and an optional EvaluateValue tooltip into
 * UIBattleObjectData. The constructor describes the inputs as a readable sentence with two
 * requirement slots and declares the type it delivers.
 */
using Archmage.DataStructure;
using Archmage.GameSaveSystems;
using Archmage.UI;
using Defiance;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Defiance.ProcessTag;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Archmage.Combat.UI
{
    public class ValueFunctionUIBattleObject : ValueFunctionBase
    {
        public ValueFunctionUIBattleObject()
        {
            contract.label = "Create UI Battle Object";
            contract.description = "Creates a UI element for a Battle Object.";

            contract.AddText("Create a UI element for Battle Object ");
            contract.AddRequirement<BattleObject>("Battle Object");
            contract.AddText(" with the additional tooltip ");
            contract.AddRequirement<EvaluateValue>("EvaluateValue", optional: true);
            contract.AddText(".");

            contract.deliverType = typeof(Archmage.UI.UIBattleObjectData);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            // Argument indexes follow the order of the AddRequirement calls: 0 is the battle
            // object and 1 is the optional tooltip.
            var battleObject = await Extract<BattleObject>(vars, 0, context);
            var tooltip = await ExtractEvaluate<EvaluateValue>(vars, 1, context);

            return new Archmage.UI.UIBattleObjectData(battleObject, tooltip);
        }

        public override string GetTypeName()
        {
            // Type identifier for this function, separate from the display label set in the
            // constructor.
            return "UIBattleObject";
        }
    }
}
