/*
 * Defines a workshop that turns metal into tools through a JobBlacksmith added when it is built.
 * The player cannot trade here: CanPlayerTradeHere always returns false, and the rejection text
 * points to the town Market. The nested BuildingDataRow rebuilds a default Blacksmith on load and
 * applies the saved location data to it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Archmage
{
	public class Blacksmith : Building
	{

		public Blacksmith()
		{
            name = "Blacksmith";
            menuPrompt = name;
            canVisit = false;
			baseBackground = "Textures/scene/Blacksmith";
            buildingCategory = BuildingCategory.Workshop;
            buildingType = BuildingType.Blacksmith;
            minimumTownSize = TownSize.SmallTown;
            minimumEconomy = EconomyState.Average;
            onlyOnePerTown = true;

			buildingAudioData.audioID = "AMB_Town_Blacksmith_Med";

            needs.Add(ItemTag.Metal);
            produces.Add(ItemTag.Tool);
			OwnerJobType = JobType.Blacksmith;
		}

		public override void OnBuilt()
		{
			base.OnBuilt();
			AddJob(new JobBlacksmith());
		}

		/// <summary>
		/// Production comes from the job alone; the random source is not used.
		/// </summary>
		public override List<Item> ProduceItems(System.Random random)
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

		protected override void OnPlayerVisitInternal(System.Random random, WorldDateDifference time)
		{
			FillPositions();
		}

		protected override void RefreshTradeMenuInternal(object payload = null)
		{
			ShowTradeMenu(typeof(Tools), NPCMenuFilter.Goods);

		}

		/// <summary>
		/// An object already saved in this pass returns its stored id, so each building is written
		/// once.
		/// </summary>
		public override ulong CreateDataRow()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey(this))
			{
				return GameSaveSystem.visitedObjects[this];
			}
			BuildingDataRow row = new BuildingDataRow();
			GameSaveSystem.SaveRow(row, this);
			row.SetBaseLocationRow(this);
			return row.id;
		}

		public class BuildingDataRow : Building.AbstractBuildingDataRow
		{
			public BuildingDataRow()
			{
				id = GameSaveSystem.GetNextId();
				rowType = typeof(BuildingDataRow).ToString();
			}

			/// <summary>
			/// The constructor restores the fixed settings, and SetBaseLocation then applies the
			/// saved state.
			/// </summary>
			public override Defiance.SaveSystem.ISaveable Extract()
			{
				var building = new Blacksmith();
				SetBaseLocation(building);
				return building;
			}
		}
	}
}
