/*
 * Returns the target positions a spell currently holds, as Unity grid coordinates in a
 * List<Vector3Int>.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.Combat
{
    public class ValueFunctionGetSpellTargets : ValueFunctionBase
    {
        public ValueFunctionGetSpellTargets()
        {
            contract.label = "Get Spell Targets";
            contract.AddRequirement<Spell>("Spell");
            contract.AddText("Returns a spell's targets.");
            contract.deliverType = typeof(List<Vector3Int>);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            Spell spell = await Extract<Spell>(vars, 0, context);
            // The list is whatever GetBattleTargets returns; no copying, filtering or sorting
            // happens here.
            return spell.GetBattleTargets();
        }

        public override string GetTypeName()
        {
            return "GetSpellTargets";
        }
    }
}
