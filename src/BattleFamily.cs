/*
 * Builds a runtime battle family from its template and answers random picks from it, turning guid
 * strings into difficulty, layout, archetype and unit objects. Create takes a template directly or
 * looks one up by guid, fills the instance through SetDataFromTemplate and then registers it with
 * BattleFamilies, so the dictionaries are filled before anything can look the family up. GetLayout
 * and GetEnemy log an error and return null when nothing is defined for the requested key;
 * otherwise they pick at random.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Defiance;

using Archmage.Combat;
using Defiance.SaveSystem;
using Archmage.Services;

namespace Archmage
{
	public class BattleFamily
	{
		public string name;
		public string guid;
		/// <summary>
		/// Keyed by the difficulty object resolved from each layout definition; each list holds
		/// every layout option for that difficulty.
		/// </summary>
		public Dictionary<BattleDifficulty, List<BattleLayout>> layouts;
		/// <summary>
		/// Each archetype maps to one weighted table that mixes default-weight options with
		/// explicitly weighted ones.
		/// </summary>
		public Dictionary<BattleUnitArchetype, Table<BattleObjectTemplate>> units;

		public static BattleFamily Create(BattleFamilyTemplate template)
		{
			BattleFamily instance = new();
			instance.SetDataFromTemplate(template);
			BattleFamilies.RegisterInstance(instance);
			return instance;
		}

		public static BattleFamily Create(string guid)
		{
			// Resolves the template by guid; a missing template is reported through DLogger.Assert
			// before it is passed on to Create.
			BattleFamilyTemplate template = BattleFamilies.GetTemplate(guid);
			DLogger.Assert(template != null,
				() => $"No BattleFamilyTemplate was found for guid {guid}",
				ProcessTag.Battle, ProcessTag.Data
			);
			return Create(template);
		}

		public void SetDataFromTemplate(BattleFamilyTemplate template)
		{
			name = template.name;
			guid = template.guid;

			layouts = new();
			foreach(BattleFamilyTemplate.LayoutDefinition pair in template.layouts)
			{
				BattleDifficulty difficulty = BattleDifficulties.GetTemplate(pair.GetDifficultyGuid());
				var templates = new List<BattleLayout>();
				foreach(string templateString in pair.options)
				{
					BattleLayout layout = BattleLayout.Create(templateString);
					templates.Add(layout);
				}
				// Dictionary.Add throws if two layout definitions resolve to the same difficulty.
				layouts.Add(difficulty, templates);
			}

			units = new();
			foreach(BattleFamilyTemplate.UnitDefinition pair in template.units)
			{
				BattleUnitArchetype archetype = BattleArchetypes.GetTemplate(pair.GetArchetypeGuid());
				var weightedLootTable = new Table<BattleObjectTemplate>();

				// Create a loot table with all the default weights; this is a convenient
				// way to weight common options heavily, and to not have listed units until
				// people have gotten far enough to unlock them.
				foreach(string guid in pair.options)
				{
					BattleObjectTemplate unitTemplate = BattleObjectManager.GetTemplate(guid);
					// Every plain option shares pair.defaultWeight, so listing a guid here acts
					// like a weighted option with that weight.
					weightedLootTable.Add(pair.defaultWeight, unitTemplate);
				}

				// Now add all the weighted options to the same loot table.
				foreach((int weight, string guid) in pair.weightedOptions)
				{
					BattleObjectTemplate unitTemplate = BattleObjectManager.GetTemplate(guid);
					weightedLootTable.Add(weight, unitTemplate);
				}

				// Dictionary.Add throws if two unit definitions resolve to the same archetype.
				units.Add(archetype, weightedLootTable);
			}
		}

		public BattleLayout GetLayout(BattleDifficulty difficulty)
		{
			if(!layouts.ContainsKey(difficulty))
			{
				DLogger.Error($"No {difficulty.name} battle-layouts were defined for the {name} family ({guid}).", ProcessTag.Battle);
				return null;
			}
			// Covers a key mapped to a null list as well as an empty one; both report the same
			// error and return null.
			if(layouts[difficulty]?.None() ?? true)
			{
				DLogger.Error($"No {difficulty.name} battle-layouts were defined for the {name} family ({guid}).", ProcessTag.Battle);
				return null;
			}

			// If possible, try to pick a different layout from the last one you played.
			var options = layouts[difficulty].Where(x => x.guid != BattleMaster.lastLayoutGuid).ToList();
			if(options.None())
			{
				DLogger.Error($"Only one {difficulty.name} battle-layouts was defined for the {name} family ({guid}) which was the last template used. Re-using it again, but we really shouldn't have to...", ProcessTag.Battle);
				// Every defined layout matched the last guid, so the first one is reused rather
				// than returning null.
				return layouts[difficulty].FirstOrDefault();
			}
			return options.ChooseOne();
		}

		public BattleObjectTemplate GetEnemy(BattleUnitArchetype archetype)
		{
			if(!units.ContainsKey(archetype))
			{
				DLogger.Error($"No {archetype.name} units were defined for the {name} family ({guid}).", ProcessTag.Battle);
				return null;
			}
			if(units[archetype]?.None() ?? true)
			{
				DLogger.Error($"No {archetype.name} units were defined for the {name} family ({guid}).", ProcessTag.Battle);
				return null;
			}
			// Rolls the weighted table with the shared utility.random source.
			return units[archetype].Roll(utility.random);
		}
	} // class
}
