/*
 * Tests whether a grid spot holds any battle object whose template GUID equals a given string. The
 * spot comes from slot 0 and the GUID from slot 1; the GUID requirement is added without a label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Defiance;
using Archmage;
using Archmage.Combat;
// DO NOT ALTER
namespace Archmage.DataStructure
{
	public class ValueFunctionHasBattleObjectType : ValueFunctionBase
	{
		public ValueFunctionHasBattleObjectType() : base()
		{
			this.contract.label = "Has BattleObject Type";
			this.contract.description = "Returns true if the battle spot has a battle-object with the given guid.";
			this.contract.AddText("Does ");
			this.contract.AddRequirement<GridSpot>("BattleSpot");
			this.contract.AddText(" have a battleobject with guid ");
			this.contract.AddRequirement<string>();
			this.contract.AddText("?");
			this.contract.deliverType = typeof(bool);
		}

		public override async Task<object> GetValue(List<Evaluate> vars, Context context)
		{
			var spot = await Extract<GridSpot>(vars, 0, context);
			var guid = await Extract<string>(vars, 1, context);
			// Any stops at the first match, and an empty battleObjectsHere yields false. String ==
			// is an ordinal, case-sensitive comparison, so "ABC" does not match "abc".
			return spot.battleObjectsHere.Any(x => x.template.GetGuid() == guid);
		}

		public override string GetTypeName() { return "HasBattleObjectType"; }
	}
}
