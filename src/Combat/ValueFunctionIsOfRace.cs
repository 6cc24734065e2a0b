/*
 * Checks whether the race on a battle object's template matches a given race string.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public class ValueFunctionIsOfRace : ValueFunctionBase
    {
        public ValueFunctionIsOfRace()
        {
            contract.label = "Is Race Equal To";
            contract.AddText("Is ");
            contract.AddRequirement<BattleObject>("BattleObject");
            contract.AddText(" a ");
            contract.AddRequirement<string>("Race");
            contract.AddText(".");
            contract.deliverType = typeof(bool);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            var target = await Extract<BattleObject>(vars, 0, context);
            string race = await Extract<string>(vars, 1, context);

            // OrdinalIgnoreCase compares characters without culture rules and ignores case, so
            // "Goblin" matches "goblin". Through string.Equals, a null on one side compares
            // unequal instead of throwing, and two nulls compare equal.
            return string.Equals(target.template.GetRace(), race, StringComparison.OrdinalIgnoreCase);
        }

        public override string GetTypeName()
        {
            return "IsOfRace";
        }
    }
}
