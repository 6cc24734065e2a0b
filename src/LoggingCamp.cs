/*
 * Defines a raw-material building that produces wood through its JobLogger, needs tools, and
 * requires a forest feature. The player cannot trade here and is sent to the market, though the
 * trade menu lists Wood under materials. OnBuilt adds the logger job that ProduceItems draws on,
 * and the nested row saves only base building data.
 */
using System;
using System.Collections.Generic;
using Defiance.SaveSystem;

namespace Archmage
{
    public class LoggingCamp : Building
    {
        public LoggingCamp()
        {
            name = "Logging Camp";
            menuPrompt = name;
            canVisit = false;
            baseBackground = "Textures/scene/LoggingCamp";
            buildingCategory = BuildingCategory.Raw;
            buildingType = BuildingType.LoggingCamp;
            minimumTownSize = TownSize.Village;
            minimumEconomy = EconomyState.Destitute;
            buildingAudioData.audioID = "AMB_Town_LoggingCamp_Med";

            produces.Add(ItemTag.Wood);
            needs.Add(ItemTag.Tool);
            OwnerJobType = JobType.Logger;
        }

        public override void OnBuilt()
        {
            base.OnBuilt();
            // Adds the logger job that ProduceFromJob uses when this building produces items.
            AddJob(new JobLogger());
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
            // Each player visit calls FillPositions.
            FillPositions();
        }

        /// <summary>
        /// Forest is the one environment feature this building requires.
        /// </summary>
        public override List<EnvironmentFeatures> RequiredFeatures()
        {
            return new List<EnvironmentFeatures>() {EnvironmentFeatures.Forest};
        }

        protected override void RefreshTradeMenuInternal(object payload = null)
        {
            ShowTradeMenu(typeof(Wood), NPCMenuFilter.Materials);
        }
        public class BuildingDataRow : AbstractBuildingDataRow
        {

            public BuildingDataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(BuildingDataRow).ToString();
            }

            public override ISaveable Extract()
            {
                // No camp-specific fields are saved, so restoring needs only a new LoggingCamp
                // with base location data.
                LoggingCamp lc = new LoggingCamp();
                base.SetBaseLocation(lc);
                return lc;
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
