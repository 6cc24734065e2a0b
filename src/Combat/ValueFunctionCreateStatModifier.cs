/*
 * Builds a StatModifier from a stat name, a query expression and a counted list of prerequisite
 * expressions. GetValue reads the inputs in contract order and uses the count at index 2 to know
 * how many prerequisites follow.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using QFSW.QC;
using Archmage.DataStructure;

namespace Archmage.Combat
{
	public class ValueFunctionCreateStatModifier : ValueFunctionBase
	{
		public override string GetTypeName() => "CreateStatModifier";

		public ValueFunctionCreateStatModifier()
		{
			contract.label = "Create a StatModifier";
			contract.description = "Returns a StatModifier.";
			contract.AddText("Create a StatModifier for stat ");
			contract.AddRequirement<string>("stat");
			contract.AddText(" with query ");
			contract.AddRequirement<EvaluateValue>("query");
			contract.AddText(", and ");
			contract.AddRequirement<int>("PrerequisiteCount");
			contract.AddText(" prerequisites: ");

			contract.deliverType = typeof(StatModifier);
		}

		public override async Task<object> GetValue(List<Evaluate> vars, Context context)
		{
			string stat = await Extract<string>(vars, 0, context);
			// The query and the prerequisites go through ExtractEvaluate instead of Extract, so
			// they are held as EvaluateValue objects.
			EvaluateValue query = await ExtractEvaluate<EvaluateValue>(vars, 1, context);
			int prerequisiteCount = await Extract<int>(vars, 2, context);
			List<EvaluateValue> prerequisites = new List<EvaluateValue>();
			// Prerequisites follow the three fixed inputs, so a count of 3 reads vars[3], vars[4]
			// and vars[5], and a count of 0 leaves the list empty.
			for (var i = 3; i < prerequisiteCount + 3; i++)
			{
				prerequisites.Add(await ExtractEvaluate<EvaluateValue>(vars, i, context));
			}

			return new StatModifier
			{
				stat = stat,
				query = query,
				prerequisites = prerequisites
			};
		}
	}
}
