/*
 * Writes the stored message through LoggerEx when run; the quest is unused.
 */
using Defiance;

namespace Archmage
{
	public class QuestEffectLog : QuestEffect
	{
		public string message = "";

		public QuestEffectLog(string message) : base()
		{
			this.message = message;
		}

		public override void Execute(Quest quest)
		{
			LoggerEx.Log(message);
		}
	}

}
