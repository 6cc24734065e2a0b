/*
 * Rejects a character that the rival legacy manager reports as a rival by character id; any other
 * self passes, and Apply does nothing.
 */
using System.Collections.Generic;
using Archmage.Legacy;
using Defiance;
using UnityEngine;

namespace Archmage
{
	public class ConstraintNotRival : ConstraintCustom
	{
		public override void Apply(QuestContext context, List<Constraint> modifications)
		{
		}

		public override bool IsAcceptable(QuestContext context)
		{
			var character = context.self as Character;
			if (character == null)
				return true;

			if (RivalLegacyManager.IsCharacterRival(character.characterId))
				return false;

			return true;
		}
	}
}
