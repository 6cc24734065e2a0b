/*
 * Script action that adds a signed amount to a character's Hunger property, which the contract
 * shows to scripts as Nourishment.
 */
using Archmage.DataStructure;
using System.Collections.Generic;
using System.Threading.Tasks;
namespace Archmage.GameEvaluates
{
    public class ActionAdjustCharacterNourishment : ActionBase
    {
        public ActionAdjustCharacterNourishment()
        {
            contract.label = "Adjust Character Nourishment";
            contract.description = "Adjust the given character's Nourishment value.";

            contract.AddText("Adjust ");
            contract.AddRequirement<Character>("Character");
            contract.AddText("'s Nourishment by ");
            contract.AddRequirement<int>("Value");
            contract.AddText(".");
        }
        public override async Task Execute(List<Evaluate> args, Context triggerContext)
        {
            var curCharacter = await Extract<Character>(args, 0, triggerContext);
            // Slot 1 is the Value requirement, with 0 given to Extract as this slot's default.
            var x = await Extract<int>(args, 1, triggerContext, 0);
            // Adds rather than sets: a Value of -5 lowers Hunger by 5, and 0 leaves it as it is.
            curCharacter.Hunger += x;
        }
        public override string GetTypeName()
        {
            return "AdjustCharacterNourishment";
        }
    }
}
