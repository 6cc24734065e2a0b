/*
 * Returns all grid spots of a battle, passed in as the single script input, by delegating to
 * Battle.GetAllGridSpots.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;
using Defiance;
using QFSW.QC;

namespace Archmage.Combat
{
	public class ValueFunctionGetAllBattleSpots : ValueFunctionBase
	{
		public override string GetTypeName() => "GetAllBattleSpots";

		public ValueFunctionGetAllBattleSpots()
		{
			contract.label = "Get All Battle Spots from Battle";

			contract.AddText("Get all Battle Spots from ");
			contract.AddRequirement<Battle>("Battle");
			contract.AddText(".");

			contract.deliverType = typeof(List<GridSpot>);
		}

		public override async Task<object> GetValue(List<Evaluate> vars, Context context)
		{
			// The battle comes from the script input rather than the context, so any battle
			// expression can be queried.
			Battle battle = await this.Extract<Battle>(vars, 0, context);

			return battle.GetAllGridSpots();
		}
	}
}
