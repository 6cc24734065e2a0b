/*
 * Defines a raw-resource building whose herder job turns grain into livestock, limited to
 * grassland or plains. The first player visit adds a HerdLivestock resource to the pasture's
 * parent location and records that location in hex. alreadySetup keeps the resource from being
 * added twice, and it is saved so that a reloaded pasture does not add a second one. The player
 * cannot trade here and is sent to the Market.
 */
using System;
using System.Collections.Generic;
using Defiance.SaveSystem;

namespace Archmage
{
	public class Pasture : Building
	{
		public class BuildingDataRow : AbstractBuildingDataRow
		{
			public ulong hexID;

			public bool alreadySetup;

			public BuildingDataRow()
			{
				this.id = GameSaveSystem.GetNextId();
				this.rowType = typeof(Pasture.BuildingDataRow).ToString();
			}

			public override ISaveable Extract()
			{
				Pasture pasture = new Pasture();
				base.SetBaseLocation(pasture);
				pasture.alreadySetup = this.alreadySetup;
				return pasture;
			}
		}

		public Location hex;

		/// <summary>
		/// Set once the herd resource exists; Extract restores it, while FillReference restores
		/// hex.
		/// </summary>
		private bool alreadySetup;

		public Pasture()
		{
			this.name = "Pasture";
			this.menuPrompt = this.name;
			this.canVisit = false;
			this.baseBackground = "Textures/scene/Pasture";
			this.buildingCost = 1000;
			this.alreadySetup = false;
			this.buildingCategory = BuildingCategory.Raw;
			this.buildingType = BuildingType.Pasture;
			this.minimumTownSize = TownSize.Village;
			this.minimumEconomy = EconomyState.Poor;
			this.buildingAudioData.audioID = "AMB_Town_Pasture_Med";
			this.needs.Add(ItemTag.Grain);
			this.produces.Add(ItemTag.Livestock);
			this.OwnerJobType = JobType.Herder;
		}

		public override void OnBuilt()
		{
			base.OnBuilt();
			this.AddJob(new JobHerder());
		}

		public override List<BaseEnvironments> RequiredLandType()
		{
			return new List<BaseEnvironments>
			{
				BaseEnvironments.Grasslands,
				BaseEnvironments.Plains
			};
		}

		public override void OnPlayerFirstVisitBuildingInternal()
		{
			if (this.alreadySetup)
			{
				return;
			}
			// hex is taken from ParentLocation at this moment, so the building must already sit in
			// a location when first visited.
			this.hex = base.ParentLocation;
			this.hex.AddResource(new HerdLivestock());
			this.alreadySetup = true;
		}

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

		protected override void RefreshTradeMenuInternal(object payload = null)
		{
			this.ShowTradeMenu(typeof(Livestock), NPCMenuFilter.Goods);
		}

		public override ulong CreateDataRow()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey(this))
			{
				return GameSaveSystem.visitedObjects[this];
			}
			Pasture.BuildingDataRow buildingDataRow = new Pasture.BuildingDataRow();
			GameSaveSystem.SaveRow(buildingDataRow, this);
			buildingDataRow.SetBaseLocationRow(this);
			// A pasture that was never set up has no hex and is written with id 0.
			buildingDataRow.hexID = (this.hex != null) ? this.hex.CreateDataRow() : 0uL;
			buildingDataRow.alreadySetup = this.alreadySetup;
			return buildingDataRow.id;
		}

		public override void FillReference(BaseDataRow row)
		{
			base.FillReference(row);
			Pasture.BuildingDataRow buildingDataRow = row as Pasture.BuildingDataRow;
			// Resolved by id with an as cast, so an id that does not resolve to a Location leaves
			// hex null.
			this.hex = (GameSaveSystem.GetById(buildingDataRow.hexID) as Location);
		}
	}
}
