/*
 * Script action that changes how one character regards another by a signed amount. Arguments
 * follow the contract order: Character A in slot 0, Character B in slot 1 and the amount in slot
 * 2.
 */
using Archmage.DataStructure;
using Defiance;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Archmage.GameEvaluates
{
    public class ActionAdjustRelationshipWith : ActionBase
    {
        public ActionAdjustRelationshipWith()
        {
            contract.label = "Adjust Character's Relationship";
            contract.description = "Adjusts the given character's relationship with another.";

            contract.AddText("Adjust ");
            contract.AddRequirement<Character>("Character A");
            contract.AddText("'s relationship with ");
            contract.AddRequirement<Character>("Character B");
            contract.AddText(" by ");
            contract.AddRequirement<int>("Amount");
            contract.AddText(".");
        }

        public override async Task Execute(List<Evaluate> args, Context triggerContext)
        {
            var characterA = await Extract<Character>(args, 0, triggerContext);
            var characterB = await Extract<Character>(args, 1, triggerContext);
            var amount = await Extract<int>(args, 2, triggerContext, 0);

            // The call is made on A with B as its argument, matching the contract's wording of A's
            // relationship with B. Neither character is checked for null first.
            characterA.UpdateRelationship(characterB, amount);
        }

        public override string GetTypeName()
        {
            return "AdjustRelationshipWith";
        }
    }
}
