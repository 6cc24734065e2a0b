/*
 * Returns the Enemies of the current battle. It takes no script inputs and instead resolves the
 * battle from the Context through ValueFunctionMyBattle.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;
using Defiance;
using QFSW.QC;

namespace Archmage.Combat
{
	public class ValueFunctionGetAllEnemies : ValueFunctionBase
	{
		public override string GetTypeName() => "GetAllEnemies";

		public ValueFunctionGetAllEnemies()
		{
			contract.label = "Get All Battle Enemies from Battle";

			contract.AddText("Get all Battle Enemies.");

			contract.deliverType = typeof(List<BattleObject>);
		}

		public override async Task<object> GetValue(List<Evaluate> vars, Context context)
		{
			// vars goes unused here because the contract declares no requirements.
			Battle battle = await context.Get<ValueFunctionMyBattle, Battle>();
			return battle.Enemies;
		}
	}
}
