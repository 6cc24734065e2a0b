/*
 * Turns a ulong minute count taken from the first argument into descriptive text through
 * TimeUIText.GetDescriptiveTime.
 */
using Archmage.DataStructure;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Archmage.GameEvaluates
{
    public class ValueFunctionGetReadableTimeFromMinutes : ValueFunctionBase
    {
        public ValueFunctionGetReadableTimeFromMinutes()
        {
            contract.label = "Get Readable Time from Minutes";
            contract.description = "Returns the minutes elapsed as text describing the time.";

            contract.AddText("Get ");
            contract.AddRequirement<ulong>("Minutes");
            contract.AddText(" minutes as readable text.");
            contract.deliverType = typeof(string);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            // The count is unsigned, so a negative minute value can never reach
            // GetDescriptiveTime; 0 is passed as Extract's last argument.
            var minutes = await this.Extract<ulong>(vars, 0, context, 0);

            return TimeUIText.GetDescriptiveTime(minutes);
        }

        public override string GetTypeName()
        {
            return "GetReadableTimeFromMinutes";
        }
    }
}
