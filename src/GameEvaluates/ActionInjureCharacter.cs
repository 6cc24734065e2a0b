/*
 * Script action that gives a character a generated injury, taking the character from its single
 * requirement slot.
 */
using Archmage.DataStructure;
using System.Collections.Generic;
using System.Threading.Tasks;
namespace Archmage.GameEvaluates
{
    public class ActionInjureCharacter : ActionBase
    {
        public ActionInjureCharacter()
        {
            contract.label = "Injure Character";
            contract.description = "Gives the given character a random injury.";

            contract.AddText("Injure ");
            contract.AddRequirement<Character>("Character");
            contract.AddText(".");
        }

        public override async Task Execute(List<Evaluate> args, Context triggerContext)
        {
            var characterToInjure = await Extract<Character>(args, 0, triggerContext);
            // An empty string is passed to GenerateInjury, and the contract gives scripts no way
            // to supply a different value.
            characterToInjure.GenerateInjury("");
        }

        public override string GetTypeName()
        {
            return "InjureCharacter";
        }
    }
}
