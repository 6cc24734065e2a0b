/*
 * Returns the Spell that the evaluation context holds for this function; the contract declares no
 * requirements.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public class ValueFunctionMySpell : ValueFunctionBase
    {
        public ValueFunctionMySpell()
        {
            contract.label = "My Spell";
            contract.AddText("Return subscribing spell.");
            contract.deliverType = typeof(Spell);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            // Like the other context accessors, this one passes its own class as the first type
            // argument to context.Get.
            return await context.Get<ValueFunctionMySpell, Spell>();
        }

        public override string GetTypeName()
        {
            return "MySpell";
        }
    }
}
