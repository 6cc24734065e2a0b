/*
 * Defines a workshop building that produces jewelry through its JobJeweler, one per town, needing
 * at least small-city size and a prosperous economy. The player cannot trade here and is pointed
 * to the market, though the trade menu built here lists Jewelry goods. Saving and loading use a
 * row that carries only base building data.
 */
using System;
using System.Collections.Generic;
using Defiance.SaveSystem;

namespace Archmage
{
    public class Jeweler : Building
    {
        public Jeweler()
        {
            name = "Jeweler";
            menuPrompt = name;
            canVisit = false;
            baseBackground = "Textures/scene/Jeweler";
            buildingCategory = BuildingCategory.Workshop;
            buildingType = BuildingType.Jeweler;
            minimumTownSize = TownSize.SmallCity;
            minimumEconomy = EconomyState.Prosperous;
            onlyOnePerTown = true;
            buildingAudioData.audioID = "AMB_Town_Jeweler_Med";

            produces.Add(ItemTag.Jewelry);
            OwnerJobType = JobType.Jeweler;
        }
        
        public override void OnBuilt()
        {
            base.OnBuilt();
            // Adds the job that ProduceItems relies on, because production is delegated to
            // ProduceFromJob.
            AddJob(new JobJeweler());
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
        /// <summary>
        /// Each player visit calls FillPositions.
        /// </summary>
        protected override void OnPlayerVisitInternal(Random random, WorldDateDifference time)
        {
            FillPositions();

        }
        protected override void RefreshTradeMenuInternal(object payload = null)
        {
            ShowTradeMenu(typeof(Jewelry), NPCMenuFilter.Goods);
        }
        public class BuildingDataRow : AbstractBuildingDataRow
        {

            public BuildingDataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(BuildingDataRow).ToString();
            }

            /// <summary>
            /// No jeweler-specific fields are saved, so restoring needs only a new Jeweler with
            /// base location data.
            /// </summary>
            public override ISaveable Extract()
            {
                Jeweler jeweler = new Jeweler();
                base.SetBaseLocation(jeweler);
                return jeweler;
            }
        }
        /// <summary>
        /// Returns the existing ID if this building was already saved. Otherwise it registers the
        /// new row first and then fills it with base location data.
        /// </summary>
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];

            BuildingDataRow row = new BuildingDataRow();
            GameSaveSystem.SaveRow(row, this);
            row.SetBaseLocationRow(this);
            
            return row.id;
        }

    }
}
