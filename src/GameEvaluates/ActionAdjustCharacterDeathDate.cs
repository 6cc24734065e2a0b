/*
 * Script action that shifts a character's death date by a signed number of minutes, reading the
 * character from slot 0 and the minute count from slot 1 as the contract lists them.
 */
using Archmage.DataStructure;
using System.Collections.Generic;
using System.Threading.Tasks;
namespace Archmage.GameEvaluates
{
    public class ActionAdjustCharacterDeathDate : ActionBase
    {
        public ActionAdjustCharacterDeathDate()
        {
            contract.label = "Adjust Character Death Date";
            contract.description = "If a given character is still alive, adjusts their death date by the given number of minutes.";

            contract.AddText("Adjust ");
            contract.AddRequirement<Character>("Character");
            contract.AddText("'s death date by ");
            contract.AddRequirement<int>("X");
            contract.AddText(" minutes.");
        }

        public override async Task Execute(List<Evaluate> args, Context triggerContext)
        {
            var curCharacter = await Extract<Character>(args, 0, triggerContext);
            // Passes 0 as Extract's default value for this slot. The sign of the result goes
            // straight to AdjustDeathDate.
            var minutes = await Extract<int>(args, 1, triggerContext, 0);

            curCharacter.AdjustDeathDate(minutes);
        }

        public override string GetTypeName()
        {
            return "AdjustCharacterDeathDate";
        }
    }
}
