/*
 * Chooses one of several EvaluateValue branches by comparing a tested value against case values,
 * then evaluates only the chosen branch. The arguments are the tested value, the case count, and
 * then pairs of case value and branch. GetValue and GetRealType both go through GetEvaluateValue,
 * so they resolve the same branch. A value that matches no case throws a
 * SwitchExpressionException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Defiance;
using Archmage;
// DO NOT ALTER
namespace Archmage.DataStructure
{
    public class ValueFunctionSwitch : ValueFunctionBase
    {
		public ValueFunctionSwitch() : base()
		{
			contract.label = "Switch";
			contract.description = "Choose a value based on a value test.";
			contract.AddText("Get ");
			contract.AddRequirement<object>("Value");
			contract.AddText(" based on ");
			contract.AddRequirement<int>("Number of Cases");
			contract.AddText(" cases: ");
			contract.AddRequirement<object>("Value");
			contract.AddRequirement<EvaluateValue>("ActionEvaluate");
			contract.AddText(".");
			contract.deliverType = typeof(object);
		}

		public async override Task<object> GetValue(List<Evaluate> vars, Context context)
		{
			// GetEvaluateValue already throws when no case matches, so the throw below is reached
			// only when the matched branch comes back null.
			var evalVal = await GetEvaluateValue(vars, context);
			if (evalVal != null)
			{
				return await evalVal.GetEvaluatedValue(context);
			}
			throw DLogger.DLog(new SwitchExpressionException("No value able to be retrieved from Switch Expression."));
		}

		public async override Task<Type> GetRealType(List<Evaluate> vars, Context context)
		{
			var evalVal = await GetEvaluateValue(vars, context);
			if (evalVal != null)
			{
				return await evalVal.GetRefType(context);
			}
			return null;
		}

		/// <summary>
		/// Each case starts at slot i, counting from 2: its value is at i and its branch at i+1.
		/// With caseCount 2 the loop visits i = 2 and i = 4. It compares slots 2 and 4 and returns
		/// the branch from slot 3 or slot 5.
		/// </summary>
		private async Task<EvaluateValue> GetEvaluateValue(List<Evaluate> vars, Context context)
		{
			var value = await Extract<object>(vars, 0, context);
			var caseCount = await Extract<int>(vars, 1, context);
			var startIndex = 2;
			var valueIndex = startIndex + 0;
			var evalIndex = startIndex + 1;
			var iters = caseCount * 2;
			var caseCountMax = startIndex + iters;
			for (int i = startIndex; i < caseCountMax; i = i + 2)
			{
				valueIndex = i + 0;
				evalIndex = i + 1;
				var caseValue = await Extract<object>(vars, valueIndex, context);
				// A null tested value matches only a null case. Otherwise the tested value's
				// Equals decides, so type matters: a boxed int 1 does not equal a boxed long 1.
				// The first match wins, so a repeated case value after it is never reached.
				if (value == null ? caseValue == null : value.Equals(caseValue))
				{
					// The branch is fetched as an EvaluateValue, so each caller decides whether to
					// evaluate it or only ask its type.
					return await ExtractEvaluate<EvaluateValue>(vars, evalIndex, context);
				}
			}
			throw DLogger.DLog(new SwitchExpressionException("No case found for \"" + (value != null ? value.ToString() : "NULL") + "\""));
		}

		public override string GetTypeName() { return "Switch"; }
    }
}
