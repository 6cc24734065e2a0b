/*
 * Script action that changes a character's gold by a signed amount, with the amount in slot 0 and
 * the character in slot 1. Positive amounts go through AddGold, and every other amount goes
 * through RemoveGold with the sign flipped.
 */
using Archmage.DataStructure;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Archmage.GameEvaluates
{
    public class ActionAdjustGold : ActionBase
    {
        public ActionAdjustGold()
        {
            contract.label = "Adjust Character's Gold";
            contract.description = "Adjusts the given character's gold.";

            contract.AddText("Adjust gold by ");
            contract.AddRequirement<int>("Amount");
            contract.AddText(" for ");
            contract.AddRequirement<Character>("Character");
            contract.AddText(".");
        }

        public override async Task Execute(List<Evaluate> args, Context triggerContext)
        {
            int amount = await Extract<int>(args, 0, triggerContext);
            var character = await Extract<Character>(args, 1, triggerContext);
            
            // Worked cases: 30 calls AddGold(30), -50 calls RemoveGold(50), and 0 reaches
            // RemoveGold(0).
            if (amount > 0)
            {
                character.inventory.AddGold(amount);
                return;
            }

            character.inventory.RemoveGold(-amount);
        }

        public override string GetTypeName()
        {
            return "AdjustGold";
        }
    }
}
