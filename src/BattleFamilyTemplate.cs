/*
 * Serializable data for a battle family. It holds name prefixes, layout options keyed by
 * difficulty guid, and unit options keyed by archetype guid, some of which carry weights.
 */
using System.Collections.Generic;

namespace Archmage
{
	[System.Serializable]
	public class BattleFamilyTemplate
	{
		public string name;
		public string guid;

		/// <summary>
		/// Name prefixes for units of this race (BattleObject reads them by race).
		/// </summary>
		public List<string> prefixes;

		public List<LayoutDefinition> layouts;
		public List<UnitDefinition> units;

		[System.Serializable]
		public class LayoutDefinition
		{
			public string difficulty;
			public List<string> options;

			public string GetDifficultyGuid()
			{
				return difficulty;
			}
		}

		[System.Serializable]
		public class UnitDefinition
		{
			/// <summary>
			/// An archetype guid, handed back unchanged by GetArchetypeGuid.
			/// </summary>
			public string type;
			public List<string> options;
			public List<WeightedOption> weightedOptions;
			public int defaultWeight = 1;

			public string GetArchetypeGuid()
			{
				return type;
			}

			[System.Serializable]
			public class WeightedOption
			{
				public int weight;
				public string unit;

				/// <summary>
				/// Lets a weighted option be split with C# deconstruction, as in var (w, u) =
				/// option, into its weight and unit.
				/// </summary>
				public void Deconstruct(out int weight, out string unit)
				{
					weight = this.weight;
					unit = this.unit;
				}
			}
		}
	} // class
}
