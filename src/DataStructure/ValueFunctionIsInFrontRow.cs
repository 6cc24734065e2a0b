/*
 * Answers whether a grid spot argument is in the front row by delegating to GridSpot.IsInFrontRow.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Defiance;
using Archmage;
// DO NOT ALTER
namespace Archmage.DataStructure
{
	public class ValueFunctionIsInFrontRow : ValueFunctionBase
	{
		public ValueFunctionIsInFrontRow() : base()
		{
			this.contract.label = "Is In Front Row";
			this.contract.description = "Returns true if the given spot is in the front row.";
			this.contract.AddText("Is ");
			this.contract.AddRequirement<Combat.GridSpot>("BattleSpot");
			this.contract.AddText(" in the the front row?");
			this.contract.deliverType = typeof(bool);
		}

		public override async Task<object> GetValue(List<Evaluate> vars, Context context)
		{
			// The spot comes from slot 0, the only requirement declared. What counts as the front
			// row is decided entirely by GridSpot.
			var spot = await Extract<Combat.GridSpot>(vars, 0, context);
			return spot.IsInFrontRow();
		}

		public override string GetTypeName() { return "IsInFrontRow"; }
	}
}
