/*
 * A value function with two battle object arguments that delivers a bool. The constructor builds
 * the contract's label and its sentence of text and requirement slots, and GetValue reads the
 * arguments by position in that same order.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    /// <summary>
    /// Tells whether two battle objects are the same instance.
    /// </summary>
    public class ValueFunctionAreBattleObjectInstancesEqual : ValueFunctionBase
    {
        public ValueFunctionAreBattleObjectInstancesEqual()
        {
            contract.label = "Are Battle Objects the Same?";
            contract.AddText("Is ");
            contract.AddRequirement<BattleObject>("Battle Object A");
            contract.AddText(" the same as ");
            contract.AddRequirement<BattleObject>("Battle Object B");
            contract.AddText("?");
            contract.deliverType = typeof(bool);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            var a = await Extract<BattleObject>(vars, 0, context);
            var b = await Extract<BattleObject>(vars, 1, context);
            // ReferenceEquals ignores any Equals override, so two distinct objects with equal
            // state give false, while two nulls give true.
            return ReferenceEquals(a, b);
        }

        public override string GetTypeName()
        {
            return "AreBattleObjectInstancesEqual";
        }
    }
}
