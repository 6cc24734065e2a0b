/*
 * Wraps a delegate as a quest effect; the quest argument is ignored and a null action does
 * nothing.
 */
using System;

namespace Archmage
{
	public class QuestEffectAction : QuestEffect
	{
		protected Action action;

		public QuestEffectAction(Action action)
		{
			this.action = action;
		}

		public override void Execute(Quest quest)
		{
			action?.Invoke();
		}
	}
}
