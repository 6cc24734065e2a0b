/*
 * Maps an Item to its owner context through GetOwnerContext; a non-Item input throws
 * InvalidCastException at the cast, and a null one fails at the call.
 */
using Archmage.DataStructure;
using Archmage.TypeConversion;
using System;

namespace Archmage.GameEvaluates
{
    public class ItemToContext : TypeConverter
    {
        public ItemToContext()
        {
            typeIn = typeof(Item);
            typeOut = typeof(Context);
        }

        public override object Convert(object input)
        {
            return ((Item)input).GetOwnerContext();
        }
    }
}
