/*
 * Returns the Character attached to a battle object through its CharacterComponent, taking the
 * object from the single script input.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;
using Defiance;
using QFSW.QC;

namespace Archmage.Combat
{
	public class ValueFunctionGetBattleObjectCharacter : ValueFunctionBase
	{
		public override string GetTypeName() => "GetBattleObjectCharacter";

		public ValueFunctionGetBattleObjectCharacter()
		{
			contract.label = "Get the Character from a Battle Object";
			contract.description = "This returns the Character associated with a Battle Object.";

			contract.AddText("Get Character from ");
			contract.AddRequirement<BattleObject>("Battle Object");
			contract.AddText(".");

			contract.deliverType = typeof(Character);
		}

		public override async Task<object> GetValue(List<Evaluate> vars, Context context)
		{
			BattleObject battleObject = await this.Extract<BattleObject>(vars, 0, context);

			// An object without a CharacterComponent yields null through the null-conditional
			// access rather than an exception, so scripts must handle a null Character.
			CharacterComponent characterComponent = battleObject.Get<CharacterComponent>();
			return characterComponent?.character;
		}
	}
}
