/*
 * A workshop building that takes grain and makes spirits, staffed by a distiller job that is added
 * when the building is built. ProduceItems passes null to ProduceFromJob, each player visit
 * refills the building's positions, and the player is refused trade here and sent to the Market.
 * The save row rebuilds the building from a fresh Distiller and then restores its saved base
 * fields.
 */
using System.Collections.Generic;

namespace Archmage
{
    /*
     * http://localhost:5000/docs/building.html#Distiller
     */
    public class Distiller : Building
    {
        public Distiller()
        {
            name = "Distiller";
            menuPrompt = name;
            // The player cannot enter this workshop as a visitable location.
            canVisit = false;
            baseBackground = "Textures/scene/Distiller";
            buildingCategory = BuildingCategory.Workshop;
            buildingType = BuildingType.Distiller;
            // The building is not placed in towns smaller than SmallTown.
            minimumTownSize = TownSize.SmallTown;
            minimumEconomy = EconomyState.Poor;
            onlyOnePerTown = true;
            buildingAudioData.audioID = "AMB_Town_Distiller_Med";
            needs.Add(ItemTag.Grain);
            produces.Add(ItemTag.Spirit);
            OwnerJobType = JobType.Distiller;
        }

        public override void OnBuilt()
        {
            base.OnBuilt();
            // The job is added after base.OnBuilt, so the base setup has already run.
            AddJob(new JobDistiller());
        }
        
        public override List<Item> ProduceItems(System.Random random)
        {
            // No specific job is passed, unlike Docks, which chooses its fisherman job.
            return ProduceFromJob(null);
        }

        public override bool CanPlayerTradeHere()
        {
            // Trade is refused here; GetTradeRejectionText supplies the player-facing reason.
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
            // Any trade menu that is shown lists BottleSpirit items under the Drink filter.
            ShowTradeMenu(typeof(BottleSpirit), NPCMenuFilter.Drink);
        }
        
        public override ulong CreateDataRow()
        {
            // A building already in visitedObjects reuses its saved id, so it is written only
            // once.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            var buildingDataRow = new BuildingDataRow();
            GameSaveSystem.SaveRow(buildingDataRow, this);
            buildingDataRow.SetBaseLocationRow(this);
            return buildingDataRow.id;
        }

        public class BuildingDataRow : AbstractBuildingDataRow
        {
            public BuildingDataRow()
            {
                id = GameSaveSystem.GetNextId();
                // rowType is the full nested type name, for example
                // "Archmage.Distiller+BuildingDataRow".
                rowType = typeof(BuildingDataRow).ToString();
            }
            
            public override Defiance.SaveSystem.ISaveable Extract()
            {
                // Constructor defaults come first, and SetBaseLocation then restores the saved
                // base fields.
                var building = new Distiller();
                SetBaseLocation(building);
                return building;
            }
        }
    }
}
