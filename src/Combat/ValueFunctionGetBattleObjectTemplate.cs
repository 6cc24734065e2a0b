/*
 * Looks up a BattleObjectTemplate through the static BattleObjectManager.GetTemplate, using the
 * string id given as the single script input.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;
using Defiance;
using QFSW.QC;

namespace Archmage.Combat
{
	public class ValueFunctionGetBattleObjectTemplate : ValueFunctionBase
	{
		public override string GetTypeName() => "GetBattleObjectTemplate";

		public ValueFunctionGetBattleObjectTemplate()
		{
			contract.label = "Get Battle Object Template";

			contract.AddText("Get the battle object template ");
			contract.AddRequirement<string>("Battle Object Template Guid");
			contract.AddText(".");

			contract.deliverType = typeof(BattleObjectTemplate);
		}

		public override async Task<object> GetValue(List<Evaluate> vars, Context context)
		{
			string templateId = await this.Extract<string>(vars, 0, context);

			// The result of GetTemplate is passed through unchanged, so what an unknown id
			// produces depends entirely on that method.
			return BattleObjectManager.GetTemplate(templateId);
		}
	}
}
