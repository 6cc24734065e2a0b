/*
 * Defines a workshop that uses textiles and jewelry to produce clothing. The player cannot visit
 * it or trade at it directly, and only one is allowed per town. Once built it gains a tailor job,
 * and all production comes from that job. A visit only fills job positions, and the trade menu,
 * when refreshed, shows clothing under the armor filter. Saving reuses an id already in
 * visitedObjects or writes a new row with the location, and loading rebuilds a Tailor at the
 * stored location.
 */
namespace Archmage
{
    using System;
    using System.Collections.Generic;
    using Defiance.SaveSystem;

    public class Tailor : Building
    {
        public Tailor() : base()
        {
            name = "Tailor";
            menuPrompt = name;
            canVisit = false;
            baseBackground = "Textures/scene/Tailor";
            buildingCategory = BuildingCategory.Workshop;
            buildingType = BuildingType.Tailor;
            minimumTownSize = TownSize.Village;
            minimumEconomy = EconomyState.Poor;
            onlyOnePerTown = true;
            buildingAudioData.audioID = "AMB_Town_Tailor_Med";
            needs.Add(ItemTag.Textile);
            needs.Add(ItemTag.Jewelry);
            produces.Add(ItemTag.Clothing);
            OwnerJobType = JobType.Tailor;
        }

        public override void OnBuilt()
        {
            base.OnBuilt();
            // ProduceItems draws its output from this job through ProduceFromJob.
            AddJob(new JobTailor());
        }

        #region Production

        /// <summary>
        /// The random source is ignored, and the output depends only on the tailor job added in
        /// OnBuilt.
        /// </summary>
        public override List<Item> ProduceItems(Random random) { return ProduceFromJob(null); }

        #endregion

        #region Visit

        public override bool CanPlayerTradeHere()
        {
            // Returning false here works together with GetTradeRejectionText, whose message sends
            // the player to the local market.
            return false; // You want the market.
        }

        public override string GetTradeRejectionText()
        {
            return "You can find all of my products at the local Market.";
        }

        protected override void OnPlayerVisitInternal(Random random, WorldDateDifference time)
        {
            // Visiting only refills the job positions.
            FillPositions();
        }

        #endregion

        #region Trade

        protected override void RefreshTradeMenuInternal(object payload = null)
        {
            // Only Clothing items are listed, and they appear under the armor filter.
            ShowTradeMenu(typeof(Clothing), NPCMenuFilter.Armor);
        }

        #endregion

        public class BuildingDataRow : AbstractBuildingDataRow
        {
            public BuildingDataRow() : base()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(Tailor.BuildingDataRow).ToString();
            }
            public override Defiance.SaveSystem.ISaveable Extract()
            {
                Tailor building = new Tailor();
                this.SetBaseLocation(building);
                return building;
            }
        }
        public override ulong CreateDataRow()
        {
            // An already recorded object returns its existing id instead of writing a second row.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            BuildingDataRow r = new Tailor.BuildingDataRow();
            GameSaveSystem.SaveRow(r, this);
            r.SetBaseLocationRow(this);
            return r.id;
        }
    }
}
