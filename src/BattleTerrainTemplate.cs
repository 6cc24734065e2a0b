/*
 * Holds the serializable data a BattleTerrain is built from: name, guid, climate defaults,
 * background image paths, and per-archetype obstacle options given as guid strings.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace Archmage
{
	[System.Serializable]
	public class BattleTerrainTemplate
	{
		public string name;
		public string guid;

		public int defaultMoisture;
		public int defaultTemperature;

		public string backgroundImage;
		public string farBackgroundImage;
		public string backgroundNightImage;
		public string farBackgroundNightImage;

		public List<ObstacleDefinition> obstacles;

		[System.Serializable]
		public class ObstacleDefinition
		{
			public string type;
			public List<string> options;
			public List<WeightedOption> weightedOptions;
			/// <summary>
			/// Weight given to every entry in options; entries in weightedOptions carry their own
			/// weight.
			/// </summary>
			public int defaultWeight = 1;

			public string GetArchetypeGuid()
			{
				return type;
			}

			[System.Serializable]
			public class WeightedOption
			{
				public int weight;
				public string obstacle;

				public string GetObstacleGuid()
				{
					return obstacle;
				}

				/// <summary>
				/// Lets a foreach loop unpack each entry as (weight, guid), as
				/// BattleTerrain.SetDataFromTemplate does.
				/// </summary>
				public void Deconstruct(out int weight, out string obstacle)
				{
					weight = this.weight;
					obstacle = this.obstacle;
				}
			}
		}
	} // class
}
