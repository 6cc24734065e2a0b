/*
 * Tells whether an item is a weapon by testing its runtime type.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public class ValueFunctionIsWeapon : ValueFunctionBase
    {
        public ValueFunctionIsWeapon()
        {
            contract.label = "Is Weapon";
            contract.AddText("Is ");
            contract.AddRequirement<Item>("Item");
            contract.AddText(" a weapon?");
            contract.deliverType = typeof(bool);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            var item = await Extract<Item>(vars, 0, context);
            if (item == null) return false;
            // The is test also succeeds for any class deriving from Weapon, so subclasses count as
            // weapons. A null item returns false at the guard above.
            return item is Weapon;
        }

        public override string GetTypeName()
        {
            return "IsWeapon";
        }
    }
}
