/*
 * Script action that adds a signed amount to a character's Wellbeing, with the amount in slot 0
 * and the character in slot 1. When the character is null it logs an error instead.
 */
using Archmage.DataStructure;
using Defiance;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Archmage.GameEvaluates
{
    public class ActionAdjustWellbeing : ActionBase
    {
        public ActionAdjustWellbeing()
        {
            contract.label = "Adjust Character's Wellbeing";
            contract.description = "Adjusts the given character's wellbeing.";

            contract.AddText("Adjust wellbeing by ");
            contract.AddRequirement<int>("Amount");
            contract.AddText(" for ");
            contract.AddRequirement<Character>("Character");
            contract.AddText(".");
        }

        public override async Task Execute(List<Evaluate> args, Context triggerContext)
        {
            int amount = await Extract<int>(args, 0, triggerContext);
            var character = await Extract<Character>(args, 1, triggerContext);

            if (character == null)
            {
                DLogger.Error("Tried to adjust wellbeing for a null character.");
                return;
            }

            // Adds to the current value: an Amount of 5 on a Wellbeing of 20 assigns 25 through
            // the property.
            character.Wellbeing += amount;
        }

        public override string GetTypeName()
        {
            return "AdjustWellbeing";
        }
    }
}
