/*
 * Defines a winery building that produces wine, with a JobVinter added in OnBuilt, and lists no
 * needed goods. It requires at least a small town with an average economy and allows one per town.
 * Direct trading is refused with a pointer to the market, while the trade menu shows BottleWine
 * items under the drink filter. Saving and loading use the same location-only row as Weaver and
 * Weaponsmith.
 */
using System;
using System.Collections.Generic;
using Archmage.Services;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
	public class Winery : Building
	{
		public Winery()
		{
			name = "Winery";
			menuPrompt = name;

			canVisit = false;
			baseBackground = "Textures/scene/Winery";
			buildingCategory = BuildingCategory.Raw;
			buildingType = BuildingType.Winery;
			minimumTownSize = TownSize.SmallTown;
			minimumEconomy = EconomyState.Average;
			onlyOnePerTown = true;
			buildingAudioData.audioID = "AMB_Town_Winery_Med";
			produces.Add(ItemTag.Wine);

			OwnerJobType = JobType.Vinter;
		}

		public override void OnBuilt()
		{
			base.OnBuilt();
			// base.OnBuilt runs before the building's only job is added.
			AddJob(new JobVinter());
		}

		public override List<Item> ProduceItems(Random random)
		{
			return ProduceFromJob();
		}

		public override bool CanPlayerTradeHere()
		{
			return false;
		}

		public override string GetTradeRejectionText()
		{
			return "You can find all of my products at the local Market.";
		}

		protected override void OnPlayerVisitInternal(Random random, WorldDateDifference time)
		{
			// Fill Positions.
			FillPositions();
		}

		protected override void RefreshTradeMenuInternal(object payload = null)
		{
			ShowTradeMenu(typeof(BottleWine), NPCMenuFilter.Drink);
		}

		public override ulong CreateDataRow()
		{
			// Returns the existing row id when this building was already saved in the current
			// pass.
			if (GameSaveSystem.visitedObjects.ContainsKey(this))
			{
				return GameSaveSystem.visitedObjects[this];
			}

			BuildingDataRow row = new BuildingDataRow();
			GameSaveSystem.SaveRow(row, this);

			// Add LocationRow values.
			row.SetBaseLocationRow(this);

			return row.id;
		}

		public class BuildingDataRow : AbstractBuildingDataRow
		{
			public BuildingDataRow()
			{
				this.id = GameSaveSystem.GetNextId();
				this.rowType = typeof(BuildingDataRow).ToString();
			}

			public override ISaveable Extract()
			{
				// The constructor restores every fixed setting; only location values come from the
				// saved row.
				Winery building = new Winery();

				// Set Location values.
				SetBaseLocation(building);

				return building;
			}
		}
	}
}
