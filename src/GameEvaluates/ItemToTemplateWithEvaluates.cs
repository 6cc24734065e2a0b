/*
 * Maps an Item to the TemplateWithEvaluates held in its newItemTemplate field; a non-Item input
 * makes the as-cast null, and Convert throws NullReferenceException.
 */
using Archmage.DataStructure;
using Archmage.TypeConversion;
using System;

namespace Archmage.GameEvaluates
{
    public class ItemToTemplateWithEvaluates : TypeConverter
    {
        public ItemToTemplateWithEvaluates()
        {
            typeIn = typeof(Item);
            typeOut = typeof(TemplateWithEvaluates);
        }

        public override object Convert(object input)
        {
            return (input as Item).newItemTemplate;
        }
    }
}
