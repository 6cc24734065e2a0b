/*
 * Returns a battle object's maximum hit points from its HealthComponent as an int.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;
using Defiance;
using QFSW.QC;

namespace Archmage.Combat
{
	public class ValueFunctionGetBattleObjectMaxHealth : ValueFunctionBase
	{
		public override string GetTypeName() => "GetBattleObjectMaxHealth";

		public ValueFunctionGetBattleObjectMaxHealth()
		{
			contract.label = "Get Battle Object Max Health";

			contract.AddText("Get Max Health for ");
			contract.AddRequirement<BattleObject>("Battle Object");
			contract.AddText(".");

			contract.deliverType = typeof(int);
		}

		public override async Task<object> GetValue(List<Evaluate> vars, Context context)
		{
			BattleObject battleObject = await this.Extract<BattleObject>(vars, 0, context);
			// When the object has no HealthComponent, the null-conditional and ?? fall back to 0.
			// Objects without health therefore report a maximum of 0 instead of failing.
			return battleObject.Get<HealthComponent>()?.GetMaxHP() ?? 0;
		}
	}
}
