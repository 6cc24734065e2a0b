/*
 * Builds a WeightedStatModifier. It reads a weight first, then the same stat, query and
 * prerequisite inputs as CreateStatModifier at one index later, and wraps the resulting
 * StatModifier together with the weight.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using QFSW.QC;
using Archmage.DataStructure;

namespace Archmage.Combat
{
	public class ValueFunctionCreateWeightedStatModifier : ValueFunctionBase
	{
		public override string GetTypeName() => "CreateWeightedStatModifier";

		public ValueFunctionCreateWeightedStatModifier()
		{
			contract.label = "Create a StatModifier";
			contract.description = "Returns a StatModifier.";
			contract.AddText("Create a StatModifier with a Weight ");
			contract.AddRequirement<int>("amount");
			contract.AddText(", for stat ");
			contract.AddRequirement<string>("stat");
			contract.AddText(" with query ");
			contract.AddRequirement<EvaluateValue>("query");
			contract.AddText(", and ");
			contract.AddRequirement<int>("PrerequisiteCount");
			contract.AddText(" prerequisites: ");

			contract.deliverType = typeof(WeightedStatModifier);
		}

		public override async Task<object> GetValue(List<Evaluate> vars, Context context)
		{
			// The weight is the first input, so every later index is one higher than in
			// CreateStatModifier.
			int weight = await Extract<int>(vars, 0, context);
			string stat = await Extract<string>(vars, 1, context);
			EvaluateValue query = await ExtractEvaluate<EvaluateValue>(vars, 2, context);
			int prerequisiteCount = await Extract<int>(vars, 3, context);
			List<EvaluateValue> prerequisites = new List<EvaluateValue>();
			// With PrerequisiteCount 2 the loop reads vars[4] and vars[5]. A count of 0 or less
			// adds nothing.
			for (var i = 4; i < prerequisiteCount + 4; i++)
			{
				prerequisites.Add(await ExtractEvaluate<EvaluateValue>(vars, i, context));
			}

			// The inner StatModifier is built inline and passed with the weight to the
			// WeightedStatModifier constructor.
			return new WeightedStatModifier(new StatModifier()
			{
				stat = stat,
				query = query,
				prerequisites = prerequisites
			}, weight);
		}
	}
}
