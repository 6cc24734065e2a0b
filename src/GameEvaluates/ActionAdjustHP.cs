/*
 * Script action that adds a signed amount to a character's HP, reading the amount from slot 0 and
 * the character from slot 1.
 */
using Archmage.DataStructure;
using Defiance;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Archmage.GameEvaluates
{
    public class ActionAdjustHP : ActionBase
    {
        public ActionAdjustHP()
        {
            contract.label = "Adjust Character's HP";
            contract.description = "Adjusts the given character's HP.";

            contract.AddText("Adjust HP by ");
            contract.AddRequirement<int>("Amount");
            contract.AddText(" for ");
            contract.AddRequirement<Character>("Character");
            contract.AddText(".");
        }

        public override async Task Execute(List<Evaluate> args, Context triggerContext)
        {
            int amount = await Extract<int>(args, 0, triggerContext);
            var character = await Extract<Character>(args, 1, triggerContext);

            // A null character is logged as an error, and the action ends without touching HP.
            if (character == null)
            {
                DLogger.Error("Tried to adjust hp for a null character.");
                return;
            }
            // Relative change: an Amount of -10 on a character at 40 HP assigns 30 through the HP
            // setter.
            character.HP += amount;
        }

        public override string GetTypeName()
        {
            return "AdjustHP";
        }
    }
}
