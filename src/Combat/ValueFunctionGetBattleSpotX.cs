/*
 * Returns the x component of a grid spot's position as an int, with the spot taken from the single
 * script input.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;
using Defiance;
using QFSW.QC;

namespace Archmage.Combat
{
	public class ValueFunctionGetBattleSpotX : ValueFunctionBase
	{
		public override string GetTypeName() => "GetBattleSpotX";

		public ValueFunctionGetBattleSpotX()
		{
			contract.label = "Get a Battle Spot's X Position";

			contract.AddText("Get ");
			contract.AddRequirement<GridSpot>("Battle Spot");
			contract.AddText("'s X position.");

			contract.deliverType = typeof(int);
		}

		public override async Task<object> GetValue(List<Evaluate> vars, Context context)
		{
			GridSpot battleSpot = await this.Extract<GridSpot>(vars, 0, context);

			// Only x is read, and the position's other components are ignored.
			return battleSpot.position.x;
		}
	}
}
