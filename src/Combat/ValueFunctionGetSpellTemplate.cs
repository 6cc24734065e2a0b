/*
 * Resolves a spell template from its guid string by passing the extracted string to
 * Spells.GetSpellTemplate.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public class ValueFunctionGetSpellTemplate : ValueFunctionBase
    {
        public ValueFunctionGetSpellTemplate()
        {
            contract.label = "Get Spell Template";
            contract.AddText("Get the spell template ");
            contract.AddRequirement<string>("Spell Template Guid");
            contract.AddText(".");
            contract.deliverType = typeof(SpellTemplate);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            // Index 0 is the single "Spell Template Guid" requirement. The string reaches the
            // lookup unchanged, so the caller receives whatever Spells returns for an unknown
            // guid.
            string castingSpellGuid = await Extract<string>(vars, 0, context);
            return Spells.GetSpellTemplate(castingSpellGuid);
        }

        public override string GetTypeName()
        {
            return "GetSpellTemplate";
        }
    }
}
