/*
 * Returns the grid spot reached by adding an X and Y offset to a given spot's position, and looks
 * that position up on the spot's own grid.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;
using Defiance;
using QFSW.QC;
using UnityEngine;

namespace Archmage.Combat
{
	public class ValueFunctionGetBattleSpotOffsetFromBattleSpot : ValueFunctionBase
	{
		public override string GetTypeName() => "GetBattleSpotOffsetFromBattleSpot";

		public ValueFunctionGetBattleSpotOffsetFromBattleSpot()
		{
			contract.label = "Get Battle Spot Offset from Battle Spot";

			contract.AddText("Get Battle Spot offset from ");
			contract.AddRequirement<GridSpot>("Battle Spot");
			contract.AddText(" by ");
			contract.AddRequirement<int>("X");
			contract.AddText(", ");
			contract.AddRequirement<int>("Y");
			contract.AddText(".");

			contract.deliverType = typeof(GridSpot);
		}

		public override async Task<object> GetValue(List<Evaluate> vars, Context context)
		{
			GridSpot originGridSpot = await this.Extract<GridSpot>(vars, 0, context);
			
			int xOffset = await this.Extract<int>(vars, 1, context);
			int yOffset = await this.Extract<int>(vars, 2, context);

			// The offsets are added component by component, so a spot at (2, 5) with offsets 1 and
			// -1 gives (3, 4).
			int x = originGridSpot.position.x + xOffset;
			int y = originGridSpot.position.y + yOffset;

			// The two-argument Vector3Int constructor sets z to 0.
			Vector3Int finalCoordinates = new Vector3Int(x, y);
			
			// What an off-grid position returns is decided by GetSpotAtPosition.
			return originGridSpot.grid.GetSpotAtPosition(finalCoordinates);
		}
	}
}
