/*
 * Builds a battle layout from a template found by guid. Create looks the template up, fills a new
 * instance through SetDataFromTemplate and registers it with BattleLayouts. Each template spot
 * definition becomes a Spot whose archetype is looked up from its guid: enemies through
 * BattleArchetypes and obstacles through BattleObstacleArchetypes.
 */
using System.Collections.Generic;

using UnityEngine;

using Defiance;

namespace Archmage
{
	/// <summary>
	/// The run-time form of a layout template: the grid spots of its enemies and obstacles, each
	/// with the archetype that fills it.
	/// </summary>
	public class BattleLayout
	{
		public string guid;

		public List<Spot> enemies;
		public List<Spot> obstacles;

		/// <summary>
		/// A spot in enemies sets only unit, and a spot in obstacles sets only obstacle; the other
		/// field stays null.
		/// </summary>
		public class Spot
		{
			public Vector3Int coordinate;
			public BattleUnitArchetype unit;
			public BattleObstacleArchetype obstacle;
		}

		public static BattleLayout Create(string guid)
		{
			BattleLayoutTemplate template = BattleLayouts.GetTemplate(guid);
			DLogger.Assert(template != null,
				() => $"No BattleLayoutTemplate was found for guid {guid}",
				ProcessTag.Battle, ProcessTag.Data
			);
			BattleLayout instance = new();
			instance.SetDataFromTemplate(template);
			BattleLayouts.RegisterInstance(instance);
			return instance;
		}

		public void SetDataFromTemplate(BattleLayoutTemplate template)
		{
			guid = template.guid;

			// The lists are replaced, not appended to, so a second call with another template
			// fully resets the layout.
			enemies = new();
			foreach(BattleLayoutTemplate.SpotDefinition definition in template.enemies)
			{
				enemies.Add(new Spot
				{
					coordinate = definition.coordinate,
					unit = BattleArchetypes.GetTemplate(definition.GetArchetypeGuid())
				});
			}

			obstacles = new();
			foreach(BattleLayoutTemplate.SpotDefinition definition in template.obstacles)
			{
				obstacles.Add(new Spot
				{
					coordinate = definition.coordinate,
					obstacle = BattleObstacleArchetypes.GetTemplate(definition.GetArchetypeGuid())
				});
			}
		}
	} // class
}
