/*
 * Defines a grain field, a raw-production building in grassland that employs four fieldworkers and
 * yields grain through job production. Players cannot trade here; the rejection text points them
 * to the market instead. Each player visit refills job positions. The field reports itself
 * unavailable when damaged, under construction or in winter. The nested BuildingDataRow saves and
 * rebuilds it with base location state only.
 */
using System;
using System.Collections.Generic;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    public class GrainField : Building
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public GrainField()
        {
            name = "Grain Field";
            menuPrompt = name;
            canVisit = false;
            baseBackground = "Textures/Scene/GrainField";
            buildingCategory = BuildingCategory.Raw;
            buildingType = BuildingType.GrainField;
            buildingCost = 500;
            openTime = 8;
            closeTime = 14;
            minimumTownSize = TownSize.Village;
            minimumEconomy = EconomyState.Destitute;
            buildingAudioData.audioID = "AMB_Town_GrainField_Med";
            produces.Add(ItemTag.Grain);
            OwnerJobType = JobType.Fieldworker;
        }

        public override void OnBuilt()
        {
            base.OnBuilt();

            // Four identical fieldworker jobs, one per call, give the field four positions to
            // staff.
            AddJob(new JobFieldworker());
            AddJob(new JobFieldworker());
            AddJob(new JobFieldworker());
            AddJob(new JobFieldworker());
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
            // Positions are refilled on every visit, so vacated fieldworker jobs can be staffed
            // again.
            FillPositions();
        }
        public override List<BaseEnvironments> RequiredLandType()
        {
            // Placement is limited to grassland.
            return new List<BaseEnvironments> { BaseEnvironments.Grasslands };
        }
        public override void OnPlayerFirstVisitBuildingInternal()
        {
            return;
        }
        /// <summary>
        /// Checks run in order: damaged, then construction, then season. Any one of them makes the
        /// field unavailable, so even an intact, finished field is unavailable in winter.
        /// </summary>
        public override bool IsAvailable()
        {
            if (damaged)
            {
                return false;
            }
            if (construction)
            {
                return false;
            }
            if(Game.Instance.Now.Season == Season.Winter)
            {
                return false;
            }
            return true;
        }
        protected override void RefreshTradeMenuInternal(object payload = null)
        {
            // Lists Grains-type items under the Goods filter.
            ShowTradeMenu(typeof(Grains), NPCMenuFilter.Goods);
        }
        
        /// <summary>
        /// Reuses an existing row id if this field was already saved during the current pass.
        /// Otherwise it creates, registers and fills a new row.
        /// </summary>
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];
            BuildingDataRow dataRow = new BuildingDataRow();
            GameSaveSystem.SaveRow(dataRow, this);
            dataRow.SetBaseLocationRow(this);
            return dataRow.id;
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
                // Rebuilds a field from constructor defaults, then applies the saved base state.
                GrainField newObject = new GrainField();
                SetBaseLocation(newObject);
                return newObject;
            }
        }
    }
}
