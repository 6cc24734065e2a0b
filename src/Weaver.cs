/*
 * Defines a raw-material weaver building that needs livestock and produces textiles, with a
 * JobWeaver added in OnBuilt. Players cannot trade here directly: CanPlayerTradeHere returns false
 * and the rejection text points to the market, while the trade menu shows only Textiles items
 * under the goods filter. Saving writes the base location row, and loading builds a new Weaver
 * from the constructor and restores only its location.
 */
using System;
using System.Collections.Generic;
using Archmage.Services;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
	public class Weaver : Building
	{
		public Weaver()
		{
			name = "Weaver";
			// menuPrompt copies name after it is set, so both read Weaver.
			menuPrompt = name;

			canVisit = false;
			baseBackground = "Textures/scene/Weaver";
			buildingCategory = BuildingCategory.Raw;
			buildingType = BuildingType.Weaver;
			minimumTownSize = TownSize.Village;
			minimumEconomy = EconomyState.Destitute;
			onlyOnePerTown = true;
			buildingAudioData.audioID = "AMB_Town_Weaver_Med";
			produces.Add(ItemTag.Textile);
			needs.Add(ItemTag.Livestock);

			OwnerJobType = JobType.Weaver;
		}

		public override void OnBuilt()
		{
			base.OnBuilt();
			// base.OnBuilt runs before the building's only job is added.
			AddJob(new JobWeaver());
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
			ShowTradeMenu(typeof(Textiles), NPCMenuFilter.Goods);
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
				Weaver building = new Weaver();

				// Set Location values.
				SetBaseLocation(building);

				return building;
			}
		}
	}
}
