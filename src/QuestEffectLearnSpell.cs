/*
 * Checks a spell name against the bard's spell list, logging a critical error for unlisted names.
 * Listed names throw NotImplementedException, so no spell is learned.
 */
using System;
using Archmage.Bard.Shared;
using Defiance;

namespace Archmage
{
	public class QuestEffectLearnSpell : QuestEffect
	{
		public string spellName;

		public QuestEffectLearnSpell(string spellName)
		{
			this.spellName = spellName;
		}

		public override void Execute(Quest quest)
		{
			if (spellName.IsNotOneOf(EncounterConstants.availableSpellsInBard))
			{
				DLogger.Error(776, $"Unable to learn spell '{spellName}'. Not apart of the list made available to bard.", ErrorSeverity.Critical, ProcessTag.EncounterBard);
				return;
			}

			throw new NotImplementedException("Need to add quest support for learning spells.");
		}
	}
}
