/*
 * Writes a fixed message with its process tags to DLogger when run; the quest is not used.
 */
using Defiance;

namespace Archmage
{
	public class QuestEffectDLogger : QuestEffect
	{
		public string message;
		public ProcessTag[] tags;

		public QuestEffectDLogger(string message, params ProcessTag[] tags) : base()
		{
			this.message = message;
			this.tags = tags;
		}

		public override void Execute(Quest quest)
		{
			DLogger.Log(message, tags);
		}
	}
}
