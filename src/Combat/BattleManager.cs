/*
 * Holds one shared registry of battle templates keyed by guid. AddBattleTemplate fills it and
 * GetBattleTemplateById reads it, throwing for an unknown id rather than returning null.
 * DisposeTemplates empties it.
 */
using System;
using System.Collections.Generic;
using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.Combat {
	public class BattleManager {


		[NonSerialized]
		public static BattleManager instance = new BattleManager();

		[NonSerialized]
		Dictionary<string, NewBattleTemplate> battleTemplatesById = new Dictionary<string, NewBattleTemplate>();

		public static void AddBattleTemplate(NewBattleTemplate template) {
			// Dictionary.Add throws on a duplicate guid, so a template can be registered only once
			// until the registry is cleared.
			instance.battleTemplatesById.Add(template.guid, template);
		}

		public static NewBattleTemplate GetBattleTemplateById(string targetId) {
			if(instance.battleTemplatesById.TryGetValue(targetId, out NewBattleTemplate template))
				return template;
			throw new Exception("Could not find CombatTemplate with id:" + targetId);
		}

		public static void DisposeTemplates() {
			instance.battleTemplatesById.Clear();
		}

	}
}
