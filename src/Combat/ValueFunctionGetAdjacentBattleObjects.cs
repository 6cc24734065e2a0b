/*
 * Returns every battle object standing on the spots that cardinally neighbour a given grid spot.
 * It asks the spot's own grid for the neighbours of its position and flattens each neighbour's
 * battleObjectsHere into one new list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Archmage.DataStructure;
using Defiance;
using QFSW.QC;
using UnityEngine;

namespace Archmage.Combat
{
	public class ValueFunctionGetAdjacentBattleObjects : ValueFunctionBase
	{
		public override string GetTypeName() => "GetAdjacentBattleObjects";

		public ValueFunctionGetAdjacentBattleObjects()
		{
			contract.label = "Get Adjacent Battle Objects";

			contract.AddText("Get adjacent battle objects to ");
			contract.AddRequirement<GridSpot>(" Spot");
			contract.AddText(".");

			contract.deliverType = typeof(List<BattleObject>);
		}

		public override async Task<object> GetValue(List<Evaluate> vars, Context context)
		{
			GridSpot spot = await this.Extract<GridSpot>(vars, 0, context);

			// The result is an empty list when no neighbour holds an object.
			return spot.grid.GetCardinalNeighbors(spot.position).SelectMany(x => x.battleObjectsHere).ToList();
		}
	}
}
