/*
 * Data holder that pairs a battle object with the evaluate value for its tooltip. Both are set
 * once through the constructor.
 */
using Archmage.Combat;
using Archmage.DataStructure;

namespace Archmage.UI
{
	public class UIBattleObjectData
	{
		public BattleObject battleObject;
		public EvaluateValue tooltipEvaluate;
		public UIBattleObjectData(BattleObject battleObject, EvaluateValue tooltipEvaluate)
		{
			this.battleObject = battleObject;
			this.tooltipEvaluate = tooltipEvaluate;
		}
	}
}
