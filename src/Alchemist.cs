/*
 * Sets up a workshop that turns herbs into potions through an alchemist job. It refuses direct
 * trade and points the player to the market instead. OnBuilt attaches the job, ProduceItems
 * delegates to that job, and a player visit only fills open positions. The save row rebuilds a new
 * Alchemist and restores its stored location.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    public class Alchemist : Building
    {
        public Alchemist()
        {
            name = "Alchemist";
            menuPrompt = name;
            canVisit = false;
            baseBackground = "Textures/scene/Alchemist";
            buildingCategory = BuildingCategory.Workshop;
            buildingType = BuildingType.Alchemist;

            minimumTownSize = TownSize.Village;
            minimumEconomy = EconomyState.Average;

            onlyOnePerTown = true;

            // sound
            buildingAudioData.audioID = "AMB_Town_Alchemist_Med";

            // Herb is the input tag this building needs and Potion the output tag it produces.
            needs.Add(ItemTag.Herb);
            produces.Add(ItemTag.Potion);
            OwnerJobType = JobType.Alchemist;
        }

        public override void OnBuilt()
        {
            base.OnBuilt();
            AddJob(new JobAlchemist());
        }

        public override List<Item> ProduceItems(System.Random random)
        {
            // The random generator passed in is not used, because production goes through the job
            // with a null argument.
            return ProduceFromJob(null);
        }

        public override bool CanPlayerTradeHere()
        {
            // Trade is always refused here, so GetTradeRejectionText supplies the reply for that
            // refusal.
            return false;
        }

        public override string GetTradeRejectionText()
        {
            return "You can find all of my products at the local Market.";
        }

        protected override void OnPlayerVisitInternal(System.Random random, WorldDateDifference time)
        {
            // A visit only fills job positions; it does not generate stock.
            FillPositions();
        }

        protected override void RefreshTradeMenuInternal(object payload = null)
        {
			// The menu is limited to Potion goods.
			ShowTradeMenu(typeof(Potion), NPCMenuFilter.Goods);
        }

        #region database
        public class BuildingDataRow : AbstractBuildingDataRow
        {
            public BuildingDataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(BuildingDataRow).ToString();
            }

            public override ISaveable Extract()
            {
                Alchemist building = new Alchemist();
                SetBaseLocation(building);
                return building;
            }
        }

        public override ulong CreateDataRow()
        {
            // A repeat visit during the same save returns the existing row id instead of writing a
            // second row.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            var row = new Alchemist.BuildingDataRow();

            GameSaveSystem.SaveRow(row, this);

            row.SetBaseLocationRow(this);

            return row.id;
        }
        #endregion
    }
}
