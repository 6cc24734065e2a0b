/*
 * Defines a one-per-town workshop whose papermaker job turns wood into paper. The player cannot
 * visit or trade here and is told to use the Market. Each visit refills job positions, and the
 * save row holds only base location data.
 */
using System;
using System.Collections.Generic;
using Defiance.SaveSystem;

namespace Archmage
{
	public class Papermaker : Building
	{
		public class BuildingDataRow : AbstractBuildingDataRow
		{
			public BuildingDataRow()
			{
				this.id = GameSaveSystem.GetNextId();
				this.rowType = typeof(Papermaker.BuildingDataRow).ToString();
			}

			public override ISaveable Extract()
			{
				Papermaker papermaker = new Papermaker();
				base.SetBaseLocation(papermaker);
				return papermaker;
			}
		}

		public Papermaker()
		{
			this.name = "Papermaker";
			this.menuPrompt = this.name;
			this.canVisit = false;
			this.baseBackground = "Textures/scene/Papermaker";
			this.buildingCategory = BuildingCategory.Workshop;
			this.buildingType = BuildingType.Papermaker;
			this.minimumTownSize = TownSize.Village;
			this.minimumEconomy = EconomyState.Poor;
			this.onlyOnePerTown = true;
			this.buildingAudioData.audioID = "AMB_Town_Papermaker_Med";
			this.needs.Add(ItemTag.Wood);
			this.produces.Add(ItemTag.Paper);
			this.OwnerJobType = JobType.Papermaker;
		}

		public override void OnBuilt()
		{
			base.OnBuilt();
			this.AddJob(new JobPapermaker());
		}

		/// <summary>
		/// The random source is unused; output comes from the papermaker job through
		/// ProduceFromJob.
		/// </summary>
		public override List<Item> ProduceItems(Random random)
		{
			return base.ProduceFromJob(null);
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
			this.FillPositions();
		}

		/// <summary>
		/// The trade menu is limited to Paper items under the Goods filter.
		/// </summary>
		protected override void RefreshTradeMenuInternal(object payload = null)
		{
			this.ShowTradeMenu(typeof(Paper), NPCMenuFilter.Goods);
		}

		/// <summary>
		/// Returns the existing id for an object already visited instead of writing a second row.
		/// </summary>
		public override ulong CreateDataRow()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey(this))
			{
				return GameSaveSystem.visitedObjects[this];
			}
			Papermaker.BuildingDataRow buildingDataRow = new Papermaker.BuildingDataRow();
			GameSaveSystem.SaveRow(buildingDataRow, this);
			buildingDataRow.SetBaseLocationRow(this);
			return buildingDataRow.id;
		}
	}
}
