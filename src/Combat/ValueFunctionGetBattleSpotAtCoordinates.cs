/*
 * Returns the grid spot at given X, Y coordinates in a given battle by delegating to
 * Battle.GetGridSpot.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;
using Defiance;
using QFSW.QC;

namespace Archmage.Combat
{
	public class ValueFunctionGetBattleSpotAtCoordinates : ValueFunctionBase
	{
		public override string GetTypeName() => "GetBattleSpotAtCoordinates";

		public ValueFunctionGetBattleSpotAtCoordinates()
		{
			contract.label = "Get Battle Spot at Coordinates";

			contract.AddText("Get Battle Spot at ");
			contract.AddRequirement<int>("X");
			contract.AddText(", ");
			contract.AddRequirement<int>("Y");
			contract.AddText(" in ");
			contract.AddRequirement<Battle>("Battle");
			contract.AddText(".");

			contract.deliverType = typeof(GridSpot);
		}

		public override async Task<object> GetValue(List<Evaluate> vars, Context context)
		{
			// The battle is extracted first even though it is the third input. Indices follow the
			// contract order X=0, Y=1, Battle=2, not the order of these calls. For X 3 and Y 1 the
			// result is battle.GetGridSpot(3, 1).
			Battle battle = await this.Extract<Battle>(vars, 2, context);
			
			int x = await this.Extract<int>(vars, 0, context);
			int y = await this.Extract<int>(vars, 1, context);
			
			return battle.GetGridSpot(x, y);
		}
	}
}
