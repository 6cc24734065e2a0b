/*
 * Defines a raw-resource building whose miner job turns tools into metal. The player cannot visit
 * it or trade there and is pointed to the Market instead. RequiredFeatures names Mountain and
 * Hill, and the save row holds nothing beyond the base location.
 */
using System;
using System.Collections.Generic;
using Defiance.SaveSystem;

namespace Archmage
{
	public class Mine : Building
	{
		public class BuildingDataRow : AbstractBuildingDataRow
		{
			public BuildingDataRow()
			{
				this.id = GameSaveSystem.GetNextId();
				this.rowType = typeof(Mine.BuildingDataRow).ToString();
			}

			public override ISaveable Extract()
			{
				Mine mine = new Mine();
				base.SetBaseLocation(mine);
				return mine;
			}
		}

		public Mine()
		{
			this.name = "Mine";
			this.menuPrompt = this.name;
			this.canVisit = false;
			this.baseBackground = "Textures/scene/Mine";
			this.buildingCategory = BuildingCategory.Raw;
			this.buildingType = BuildingType.Mine;
			this.minimumTownSize = TownSize.Village;
			this.minimumEconomy = EconomyState.Destitute;
			this.buildingAudioData.audioID = "AMB_Town_Mine_Med";
			this.needs.Add(ItemTag.Tool);
			this.produces.Add(ItemTag.Metal);
			this.OwnerJobType = JobType.Miner;
		}

		public override void OnBuilt()
		{
			base.OnBuilt();
			this.AddJob(new JobMiner());
		}

		/// <summary>
		/// The random source is ignored; all output comes from the miner job through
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

		/// <summary>
		/// Each player visit refills the building's job positions.
		/// </summary>
		protected override void OnPlayerVisitInternal(Random random, WorldDateDifference time)
		{
			this.FillPositions();
		}

		public override List<EnvironmentFeatures> RequiredFeatures()
		{
			return new List<EnvironmentFeatures>
			{
				EnvironmentFeatures.Mountain,
				EnvironmentFeatures.Hill
			};
		}

		protected override void RefreshTradeMenuInternal(object payload = null)
		{
			this.ShowTradeMenu(typeof(Metal), NPCMenuFilter.Goods);
		}

		/// <summary>
		/// Reuses the row id of an object already in visitedObjects; otherwise it writes a row with
		/// only base location data.
		/// </summary>
		public override ulong CreateDataRow()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey(this))
			{
				return GameSaveSystem.visitedObjects[this];
			}
			Mine.BuildingDataRow buildingDataRow = new Mine.BuildingDataRow();
			GameSaveSystem.SaveRow(buildingDataRow, this);
			buildingDataRow.SetBaseLocationRow(this);
			return buildingDataRow.id;
		}
	}
}
