/*
 * Defines a herbalist, a raw-production building that employs one herbalist and yields herbs
 * through job production. Players cannot trade here, and each visit refills job positions.
 * Placement needs a town next to at least one bog hex or forest-featured hex, on top of the base
 * requirements. BuildingDataRow saves and restores base state only.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    public class Herbalist : Building
    {
        public Herbalist()
        {
            name = "Herbalist";
            menuPrompt = name;
            canVisit = false;
            baseBackground = "Textures/scene/Herbalist";
            buildingCategory = BuildingCategory.Raw;
            buildingType = BuildingType.Herbalist;
            // Costs ten times the grain field's building cost and is limited to one per town.
            buildingCost = 5000;
            minimumTownSize = TownSize.Village;
            minimumEconomy = EconomyState.Poor;
            onlyOnePerTown = true;
            buildingAudioData.audioID = "AMB_Town_Herbalist_Med";
            produces.Add(ItemTag.Herb);
            OwnerJobType = JobType.Herbalist;
        }

        public override void OnBuilt()
        {
            base.OnBuilt();
            AddJob(new JobHerbalist());
        }

        public override List<Item> ProduceItems(Random random)
        {
            return ProduceFromJob(); // Produce from job is very simple, everything we do is contained in Job Herbalist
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
            // Refills job positions on each visit, so a vacated herbalist job can be staffed
            // again.
            FillPositions();
        }

        /// <summary>
        /// Base requirements are checked first. A proposed location that is not a Town then fails.
        /// A town passes when any adjacent hex is bog or has the Forest feature; each Any stops at
        /// its first match, and the forest scan runs only if no bog was found.
        /// </summary>
        public override bool RequirementsMet(Location proposedLocation)
        {
            if (!base.RequirementsMet(proposedLocation))
                return false;
            if (proposedLocation is not Town town)
                return false;

            var adjacentHexes = town.GetAdjacentHexes();
            
            // This is wheel-spinning inefficient code, but it will work as long as there are not a lot of adjacent hexes
            return adjacentHexes.Any(x => x.Environment.environment == BaseEnvironments.Bog) || adjacentHexes.Any(x => x.features.Contains(EnvironmentFeatures.Forest));
        }

        protected override void RefreshTradeMenuInternal(object payload = null)
        {
            // Each stock stack becomes a generic sale entry under the Materials filter.
            foreach (ItemAggregate aggregate in inventory.GetAllItemsAsAggregates(false))
            {
                GenerateGenericSaleItem(aggregate, NPCMenuFilter.Materials);
            }
        }
        /// <summary>
        /// Returns the existing row id if this herbalist was already saved in this pass. Otherwise
        /// it creates and fills a new row.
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
                // Rebuilds from constructor defaults, then restores saved base state.
                Herbalist newObject = new Herbalist();
                SetBaseLocation(newObject);
                return newObject;
            }
        }
    }
}
