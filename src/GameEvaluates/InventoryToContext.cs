/*
 * Maps an Inventory to its owner context; the direct cast throws InvalidCastException for any
 * other type, and a null input fails at the method call.
 */
using Archmage.DataStructure;
using Archmage.TypeConversion;
using System;

namespace Archmage.GameEvaluates
{
    public class InventoryToContext : TypeConverter
    {
        public InventoryToContext()
        {
            typeIn = typeof(Inventory);
            typeOut = typeof(Context);
        }

        public override object Convert(object input)
        {
            return ((Inventory)input).GetOwnerContext();
        }
    }
}
