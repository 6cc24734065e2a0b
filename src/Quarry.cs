/*
 * Defines a building that uses tools to produce stone. The player cannot visit it or trade at it
 * directly. Once built, the base setup runs and then a stonecutter job is attached, and all
 * production is drawn from that job through ProduceFromJob. To save it, CreateDataRow reuses an id
 * already recorded in GameSaveSystem.visitedObjects or writes a new row with the location. To load
 * it, the nested row's Extract builds a new Quarry and applies the stored location.
 */
namespace Archmage
{
    using System;
    using System.Collections.Generic;
    using Defiance.SaveSystem;

    public class Quarry : Building
    {
        public Quarry() : base()
        {
            name = "Quarry";
            menuPrompt = name;
            canVisit = false;
            baseBackground = "Textures/scene/Quarry";
            buildingCategory = BuildingCategory.Raw;
            buildingType = BuildingType.Quarry;
            minimumTownSize = TownSize.Village;
            minimumEconomy = EconomyState.Destitute;
            buildingAudioData.audioID = "AMB_Town_Quarry_Med";
            needs.Add(ItemTag.Tool);
            produces.Add(ItemTag.Stone);
            OwnerJobType = JobType.Stonecutter;
        }

        public override void OnBuilt()
        {
            // The base setup runs first, and then the stonecutter job that ProduceItems draws from
            // is added.
            base.OnBuilt();
            AddJob(new JobStonecutter());
        }

        #region Production

        /// <summary>
        /// The random source is not used here, because the output comes only from the building's
        /// job.
        /// </summary>
        public override List<Item> ProduceItems(Random random) { return ProduceFromJob(null); }

        #endregion

        #region Visit

        public override bool CanPlayerTradeHere()
        {
            return false; // You want the market.
        }

        public override string GetTradeRejectionText()
        {
            return "You can find all of my products at the local Market.";
        }

        protected override void OnPlayerVisitInternal(Random random, WorldDateDifference time)
        {
            // A visit only refills job positions, and no trading happens because
            // CanPlayerTradeHere returns false.
            FillPositions();
        }
        #endregion

        public override List<EnvironmentFeatures> RequiredFeatures()
        {
            return new List<EnvironmentFeatures>
            {
                EnvironmentFeatures.Mountain,
                EnvironmentFeatures.Hill,
            };
        }

        #region Trade

        protected override void RefreshTradeMenuInternal(object payload = null)
        {
            ShowTradeMenu(typeof(Stone), NPCMenuFilter.Materials);
        }
        #endregion

        public class BuildingDataRow : AbstractBuildingDataRow
        {
            public BuildingDataRow() : base()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(Quarry.BuildingDataRow).ToString();
            }
            public override Defiance.SaveSystem.ISaveable Extract()
            {
                Quarry building = new Quarry();
                this.SetBaseLocation(building);
                return building;
            }
        }
        public override ulong CreateDataRow()
        {
            // If this object is already recorded, its existing id is returned, so a building
            // reached through several references is written only once.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            BuildingDataRow r = new Quarry.BuildingDataRow();
            GameSaveSystem.SaveRow(r, this);
            r.SetBaseLocationRow(this);
            return r.id;
        }
    }
}
