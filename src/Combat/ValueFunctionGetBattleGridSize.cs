/*
 * Returns the dimensions of a battle's grid as a Vector2Int, taking the battle from the single
 * script input and reading grid.gridDimensions.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;
using Defiance;
using QFSW.QC;
using UnityEngine;

namespace Archmage.Combat
{
	public class ValueFunctionGetBattleGridSize : ValueFunctionBase
	{
		public override string GetTypeName() => "GetBattleGridSize";

		public ValueFunctionGetBattleGridSize()
		{
			contract.label = "Get Battle Grid Size";

			contract.AddText("Get Battle Grid Size for ");
			contract.AddRequirement<Battle>("Battle");
			contract.AddText(".");

			contract.deliverType = typeof(Vector2Int);
		}

		public override async Task<object> GetValue(List<Evaluate> vars, Context context)
		{
			Battle battleObject = await this.Extract<Battle>(vars, 0, context);
			// The Vector2Int is returned boxed as object, matching the contract's deliverType.
			return battleObject.grid.gridDimensions;
		}
	}
}
