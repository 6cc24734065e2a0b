/*
 * Quest condition whose IsMet throws NotSupportedException on every call.
 */
namespace Archmage
{
	public class Within4HexesTown1DQCondition : QuestCondition
	{
		public override bool IsMet(object self, Quest quest)
		{
			throw new System.NotSupportedException();
		}
	}
}
