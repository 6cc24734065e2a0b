/*
 * Builds a runtime terrain from its template by copying its climate defaults and four background
 * image paths, checking that each path has content, and turning obstacle definitions into weighted
 * tables keyed by obstacle archetype. Create follows the same path as for battle families: resolve
 * the template, fill the instance, then register it with BattleTerrains. GetProp later rolls one
 * obstacle template for a requested archetype, or logs an error and returns null when that
 * archetype has no entries.
 */
using System.Collections.Generic;

using UnityEngine;

using Defiance;

using Archmage.Combat;
using Defiance.SaveSystem;
using Archmage.Services;

namespace Archmage
{
	public class BattleTerrain
	{
		public string name;
		public string guid;

		public int defaultMoisture;
		public int defaultTemperature;

		public string backgroundImage;
		public string farBackgroundImage;
		public string backgroundNightImage;
		public string farBackgroundNightImage;

		/// <summary>
		/// Each archetype maps to one table that mixes default-weight options with explicitly
		/// weighted ones.
		/// </summary>
		public Dictionary<BattleObstacleArchetype, Table<BattleObjectTemplate>> obstacles;

		public static BattleTerrain Create(BattleTerrainTemplate template)
		{
			BattleTerrain instance = new();
			instance.SetDataFromTemplate(template);
			BattleTerrains.RegisterInstance(instance);
			return instance;
		}

		public static BattleTerrain Create(string guid)
		{
			BattleTerrainTemplate template = BattleTerrains.GetTemplate(guid);
			DLogger.Assert(template != null,
				() => $"No BattleTerrainTemplate was found for guid {guid}",
				ProcessTag.Battle, ProcessTag.Data
			);
			return Create(template);
		}

		public void SetDataFromTemplate(BattleTerrainTemplate template)
		{
			name = template.name;
			guid = template.guid;
			defaultMoisture = template.defaultMoisture;
			defaultTemperature = template.defaultTemperature;

			backgroundImage = template.backgroundImage;
			farBackgroundImage = template.farBackgroundImage;
			// Each image path is checked right after it is copied, so an empty one is reported
			// together with the template guid.
			DLogger.Assert(backgroundImage.IsContent(),
				() => $"Background image was not specified for BattleTerrainTemplate {template.guid}",
				ProcessTag.Battle, ProcessTag.Data
			);
			DLogger.Assert(farBackgroundImage.IsContent(),
				() => $"Far background image was not specified for BattleTerrainTemplate {template.guid}",
				ProcessTag.Battle, ProcessTag.Data
			);
			backgroundNightImage = template.backgroundNightImage;
			farBackgroundNightImage = template.farBackgroundNightImage;
			DLogger.Assert(backgroundNightImage.IsContent(),
				() => $"Night background image was not specified for BattleTerrainTemplate {template.guid}",
				ProcessTag.Battle, ProcessTag.Data
			);
			DLogger.Assert(farBackgroundNightImage.IsContent(),
				() => $"Night far background image was not specified for BattleTerrainTemplate {template.guid}",
				ProcessTag.Battle, ProcessTag.Data
			);

			obstacles = new();
			foreach(BattleTerrainTemplate.ObstacleDefinition pair in template.obstacles)
			{
				BattleObstacleArchetype archetype = BattleObstacleArchetypes.GetTemplate(pair.GetArchetypeGuid());
				var weightedLootTable = new Table<BattleObjectTemplate>();

				// Create a loot table with all the default weights; this is a convenient
				// way to weight common options heavily, and to not have listed obstacles until
				// people have gotten far enough to unlock them.
				foreach(string guid in pair.options)
				{
					BattleObjectTemplate obstacleTemplate = BattleObjectManager.GetTemplate(guid);
					// Every plain option shares pair.defaultWeight, so listing a guid here acts
					// like a weighted option with that weight.
					weightedLootTable.Add(pair.defaultWeight, obstacleTemplate);
				}

				// Now add all the weighted options to the same loot table.
				foreach((int weight, string guid) in pair.weightedOptions)
				{
					BattleObjectTemplate obstacleTemplate = BattleObjectManager.GetTemplate(guid);
					weightedLootTable.Add(weight, obstacleTemplate);
				}

				// Dictionary.Add throws if two obstacle definitions resolve to the same archetype.
				obstacles.Add(archetype, weightedLootTable);
			}
		}

		public BattleObjectTemplate GetProp(BattleObstacleArchetype archetype)
		{
			if(!obstacles.ContainsKey(archetype))
			{
				DLogger.Error($"No {archetype.name} obstacles were defined for the terrain: {name} ({guid}).", ProcessTag.Battle);
				return null;
			}
			// A null table and an empty table both end in the same error and a null result.
			if(obstacles[archetype]?.None() ?? true)
			{
				DLogger.Error($"No {archetype.name} obstacles were defined for the terrain: {name} ({guid}).", ProcessTag.Battle);
				return null;
			}
			// Uses the shared utility.random source, so the pick follows the weights stored in the
			// table.
			return obstacles[archetype].Roll(utility.random);
		}
	} // class
}
