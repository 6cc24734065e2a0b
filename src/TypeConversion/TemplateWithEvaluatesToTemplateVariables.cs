/*
 * Converts a TemplateWithEvaluates into CustomTemplateVariables by returning the input's
 * templateVariables member.
 */
using Archmage.DataStructure;

namespace Archmage.TypeConversion
{
    public class TemplateWithEvaluatesToTemplateVariables : TypeConverter
    {
        public TemplateWithEvaluatesToTemplateVariables()
        {
            typeIn = typeof(TemplateWithEvaluates);
            typeOut = typeof(CustomTemplateVariables);
        }

        public override object Convert(object input)
        {
            return ((TemplateWithEvaluates)input).templateVariables;
        }
    }
}
