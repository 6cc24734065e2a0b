/*
 * Returns the BattleBuff list held by a battle object's BuffComponent. Scripts reach it under the
 * key GetBattleBuffs.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;
using Defiance;
using QFSW.QC;

namespace Archmage.Combat
{
	public class ValueFunctionGetBattleBuffsFromBattleObject : ValueFunctionBase
	{
		public override string GetTypeName() => "GetBattleBuffs";

		public ValueFunctionGetBattleBuffsFromBattleObject()
		{
			contract.label = "Get All Battle Buffs On BattleObject";

			contract.AddText("Return the battle buffs on ");
			contract.AddRequirement<BattleObject>("BattleObject");
			contract.AddText(".");

			contract.deliverType = typeof(IList<BattleBuff>);
		}

		public override async Task<object> GetValue(List<Evaluate> vars, Context context)
		{
			BattleObject battleObject = await this.Extract<BattleObject>(vars, 0, context);
			// The null-conditional chain covers a null object, a missing BuffComponent and a null
			// buffs field. Any of these ends in a new empty list, so scripts never receive null.
			var buffs = battleObject?.Get<BuffComponent>()?.buffs;
			return buffs ?? new List<BattleBuff>();
		}
	}
}
