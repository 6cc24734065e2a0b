/*
 * Converts a number of minutes to days as a float by dividing by WorldDate.minutesPerDay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Defiance;
using Archmage;
// DO NOT ALTER
namespace Archmage.DataStructure
{
	public class ValueFunctionMinutesToDays : ValueFunctionBase
	{
		public ValueFunctionMinutesToDays() : base()
		{
			this.contract.label = "Convert Minutes to Days";
			this.contract.description = "Convert a duration value from minutes to days.";
			this.contract.AddText("Convert ");
			this.contract.AddRequirement<float>("Minutes");
			this.contract.AddText(" to days.");
			this.contract.deliverType = typeof(float);
		}

		public override async Task<object> GetValue(List<Evaluate> vars, Context context)
		{
			// Because the dividend is a float, the division keeps fractions: a value equal to half
			// of minutesPerDay yields 0.5, and twice it yields 2.
			return (await Extract<float>(vars, 0, context)) / WorldDate.minutesPerDay;
		}

		public override string GetTypeName() { return "MinutesToDays"; }
	}
}
