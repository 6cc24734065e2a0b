/*
 * Holds one race's monster population setting, which is either a named preset mapped to a
 * multiplier or a custom value. The object is saved through the save system as a DataRow.
 * CreateDataRow writes the race, multiplier and preset, and Extract rebuilds an object from them
 * through the serialization-only constructor.
 */
using System;
using System.Collections.Generic;
using Archmage;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
	[Serializable]
	public class MonsterRaceSettings : ISaveable
	{
		/// <summary>
		/// Maps each preset to a multiplier, where None gives 0. This table is not saved, so every
		/// instance gets these values from the initializer.
		/// </summary>
		[DesignAttribute]
		Dictionary <MonsterRacePopulationPreset, float> presetMonsterRacePopulations = new Dictionary<MonsterRacePopulationPreset, float>() {
			{ MonsterRacePopulationPreset.None, 0 },
			{ MonsterRacePopulationPreset.Some, 0.5f },
			{ MonsterRacePopulationPreset.Many, 1f },
			{ MonsterRacePopulationPreset.Lots, 2f }
		};

		public RaceType race;
		public float PopulationMultiplier { get; private set; }
		public MonsterRacePopulationPreset CurrentPreset { get; private set; }

		[ForSerializationOnly]
		MonsterRaceSettings ()
		{
		}

		public MonsterRaceSettings (RaceType race, MonsterRacePopulationPreset preset)
		{
			this.race = race;
			SetPopulationMultiplierFromPreset (preset);
		}

		/// <summary>
		/// Presets missing from the table, such as Custom, are ignored and leave both CurrentPreset
		/// and PopulationMultiplier unchanged.
		/// </summary>
		public void SetPopulationMultiplierFromPreset (MonsterRacePopulationPreset monsterRacePopulationPreset)
		{
			if (!presetMonsterRacePopulations.ContainsKey (monsterRacePopulationPreset)) {
				return;
			}

			CurrentPreset = monsterRacePopulationPreset;
			PopulationMultiplier = presetMonsterRacePopulations [monsterRacePopulationPreset];
		}

		/// <summary>
		/// Accepts any value without checking it and marks the preset as Custom.
		/// </summary>
		public void SetPopulationMultiplierDirectly (float multiplier)
		{
			CurrentPreset = MonsterRacePopulationPreset.Custom;
			PopulationMultiplier = multiplier;
		}

		public virtual ulong CreateDataRow ()
		{
			// If this object was already saved in this pass, the existing row id is returned and
			// no second row is written.
			if (GameSaveSystem.visitedObjects.ContainsKey (this)) {
				return GameSaveSystem.visitedObjects [this];
			}

			var row = new DataRow ();
			GameSaveSystem.SaveRow (row, this);

			row.race = race;
			row.PopulationMultiplier = PopulationMultiplier;
			row.CurrentPreset = CurrentPreset;

			return row.id;
		}

		public class DataRow : BaseDataRow
		{
			public RaceType race;
			public float PopulationMultiplier;
			public MonsterRacePopulationPreset CurrentPreset;

			public DataRow ()
			{
				id = GameSaveSystem.GetNextId ();
				rowType = typeof (DataRow).ToString ();
			}

			public override ISaveable Extract ()
			{
				var monsterRaceSettings = new MonsterRaceSettings ();
				monsterRaceSettings.race = race;
				// The nested class can use the private setters, so the loaded values are restored
				// as saved without going back through the preset table.
				monsterRaceSettings.PopulationMultiplier = PopulationMultiplier;
				monsterRaceSettings.CurrentPreset = CurrentPreset;

				return monsterRaceSettings;
			}
		}
	}
}
