/*
 * Returns the primary battle object on a given grid spot, or null when the spot has none.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;
using Defiance;
using QFSW.QC;

namespace Archmage.Combat
{
	public class ValueFunctionGetBattleObjectAtSpot : ValueFunctionBase
	{
		public override string GetTypeName() => "GetBattleObjectAtSpot";

		public ValueFunctionGetBattleObjectAtSpot()
		{
			contract.label = "Get Battle Object at Spot";

			contract.AddText("Get Battle Object at ");
			contract.AddRequirement<GridSpot>("Spot");
			contract.AddText(".");

			contract.deliverType = typeof(BattleObject);
		}

		public override async Task<object> GetValue(List<Evaluate> vars, Context context)
		{
			GridSpot spot = await this.Extract<GridSpot>(vars, 0, context);
			// A null spot and a spot with no objects both return null first, so GetPrimary is only
			// called on a spot holding at least one object.
			if (spot == null)
				return null;
			
			if (spot.battleObjectsHere.IsEmpty())
				return null;

			return spot.GetPrimary();
		}
	}
}
