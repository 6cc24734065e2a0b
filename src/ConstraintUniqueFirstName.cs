/*
 * Makes a character's first name differ from the first names of all Character values among the
 * quest's variables; Apply rerolls the name, IsAcceptable checks it, and non-character selves are
 * left alone.
 */
using System.Collections.Generic;
using System.Linq;
using Defiance;

namespace Archmage
{
	public class ConstraintUniqueFirstName : ConstraintCustom
	{
		public override void Apply(QuestContext context, List<Constraint> modifications)
		{
			var character = context.self as Character;
			if (character == null)
				return;

			int MaxAttempts = 10;
			List<string> alreadyClaimedFirstNames = GetOtherFirstNames(context.quest);

			bool IsUnique(string firstName) => firstName.IsNotOneOf(alreadyClaimedFirstNames);

			// An already distinct name is kept; otherwise up to ten generated names are tried, the
			// first distinct one is stored, and if all collide a warning is logged and the name
			// stays.
			if (IsUnique(character.FirstName))
				return;

			for (int i = 0; i < MaxAttempts; i++)
			{
				var firstName = Facts.firstName.GenerateSampleValue(Facts.random, character);
				if (IsUnique(firstName))
				{
					Facts.firstName.Set(character, firstName);
					return;
				}
			}

			DLogger.Error($"Unable to apply constraint {nameof(ConstraintUniqueFirstName)} to {context.self} for {context.quest}. Couldn't generate a unique first-name in {MaxAttempts} attempts.", ErrorSeverity.Warning, ProcessTag.Quests);
		}

		public override bool IsAcceptable(QuestContext context)
		{
			var character = context.self as Character;
			if (character == null)
				return true;

			var alreadyClaimedFirstNames = GetOtherFirstNames(context.quest);

			return character.FirstName.IsNotOneOf(alreadyClaimedFirstNames);
		}

		private static List<string> GetOtherFirstNames(Quest quest)
		{
			return quest.variables.Values.OfType<Character>().Select(x => x.FirstName).ToList();
		}
	}
}
