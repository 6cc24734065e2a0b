/*
 * Base type for quest actions; each subclass does its work in Execute.
 */
using Defiance;

namespace Archmage
{
	public abstract class QuestEffect
	{
		public abstract void Execute(Quest quest);
	}
}
