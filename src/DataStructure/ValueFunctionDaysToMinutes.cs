/*
 * A value function that takes a float count of days and delivers the matching duration in minutes
 * as a float, using the world calendar's minutes-per-day constant.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Archmage.DataStructure
{
    /// <summary>
    /// Converts a count of days to a duration in minutes; the inverse of MinutesToDays.
    /// </summary>
    public class ValueFunctionDaysToMinutes : ValueFunctionBase
    {
        public ValueFunctionDaysToMinutes() : base()
        {
            contract.label = "Convert Days to Minutes";
            contract.description = "Convert a duration value from days to minutes.";
            contract.AddText("Convert ");
            contract.AddRequirement<float>("Days");
            contract.AddText(" to minutes.");

            contract.deliverType = typeof(float);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            // The days are multiplied by WorldDate.minutesPerDay, so half a day gives half that
            // constant; fractions and negatives pass straight through.
            return (await Extract<float>(vars, 0, context)) * WorldDate.minutesPerDay;
        }

        public override string GetTypeName()
        {
            return "DaysToMinutes";
        }
    }
}
