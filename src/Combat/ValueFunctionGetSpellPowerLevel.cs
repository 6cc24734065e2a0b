/*
 * Reports a spell's current power level as an integer by extracting the spell argument and calling
 * its GetPowerLevel.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public class ValueFunctionGetSpellPowerLevel : ValueFunctionBase
    {
        public ValueFunctionGetSpellPowerLevel()
        {
            contract.label = "Get Spell Power Level";
            contract.AddRequirement<Spell>("Spell");
            contract.AddText("Returns a spell's current power level.");
            contract.deliverType = typeof(int);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            // A null spell is not guarded here.
            Spell spell = await Extract<Spell>(vars, 0, context);

            // The level is read at evaluation time, so two evaluations can differ if the spell's
            // power level changes between them.
            return spell.GetPowerLevel();
        }

        public override string GetTypeName()
        {
            return "GetSpellPowerLevel";
        }
    }
}
