using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    /// <summary>
    /// Tells whether a damage source, a battle object or a buff, is the given battle object.
    /// </summary>
    public class ValueFunctionDamageSourceIsBattleObject : ValueFunctionBase
    {
        public ValueFunctionDamageSourceIsBattleObject()
        {
            contract.label = "Damage Source is Battle Object?";
            contract.AddText("Is ");
            contract.AddRequirement<IDamageSource>("Damage Source");
            contract.AddText(" ");
            contract.AddRequirement<BattleObject>("Battle Object");
            contract.AddText("?");
            contract.deliverType = typeof(bool);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            var source = await Extract<IDamageSource>(vars, 0, context);
            var battleObject = await Extract<BattleObject>(vars, 1, context);

            // A buff as the source is never the battle object, even when the object owns the buff.
            return source is BattleObject sourceObject && ReferenceEquals(sourceObject, battleObject);
        }

        public override string GetTypeName()
        {
            return "DamageSourceIsBattleObject";
        }
    }
}
