/*
 * Maps each element of a list to a GridSpot by running an EvaluateValue once per element, and
 * collects the results in input order. Each element is published in a child context where
 * ValueFunctionTargetLoopItem can read it.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Defiance;
using Archmage;
using Archmage.Combat;
// DO NOT ALTER
namespace Archmage.DataStructure
{
	public class ValueFunctionSelectSpots : ValueFunctionBase
	{
		public ValueFunctionSelectSpots() : base()
		{
			this.contract.label = "Select Spots";
			this.contract.description = "Remaps one list to another list based off of the queries. Similar to Select() in linq.";
			this.contract.AddText("Return a new list from ");
			this.contract.AddRequirement<IList>("items");
			this.contract.AddText(" by performing this ");
			this.contract.AddRequirement<EvaluateValue>("operation");
			this.contract.AddText(".");
			this.contract.deliverType = typeof(IList);
		}

		public override async Task<object> GetValue(List<Evaluate> vars, Context context)
		{
			var items = await Extract<IList>(vars, 0, context);
			// The operation is taken straight from vars[1] instead of being extracted, so it stays
			// unevaluated and can run once per item. A slot holding a different kind of Evaluate
			// gives null through the as cast.
			EvaluateValue func = vars[1] as EvaluateValue;
			var list = new List<GridSpot>();
			// One child context serves every iteration, and each Set overwrites the previous item
			// before the operation runs. Only the item is set here, not a loop index.
			var loopContext = context.CreateChildContext("loop");
			for (int i = 0; i < items.Count; i++)
			{
				var item = items[i];
				await loopContext.Set<ValueFunctionTargetLoopItem>(item);
				list.Add(func.Get<GridSpot>(loopContext));
			}
			return list;
		}

		public override string GetTypeName() { return "SelectSpots"; }
	}
}
