/*
 * A workshop building that takes wood and makes furniture, staffed by a carpenter job that is
 * added when the building is built. ProduceItems passes null to ProduceFromJob rather than picking
 * a job, and each player visit refills the building's positions. The player is refused trade here
 * and sent to the Market, and saving and loading follow the same CreateDataRow and BuildingDataRow
 * steps as the other buildings.
 */
using System.Collections.Generic;

namespace Archmage
{
    /*
     * http://localhost:5000/docs/building.html#Carpenter,_Mason 
     */
    public class Carpenter : Building
    {
        public Carpenter()
        {
            name = "Carpenter";
            menuPrompt = name;
            // The player cannot enter this workshop as a visitable location.
            canVisit = false;
            baseBackground = "Textures/scene/Carpenter";
            buildingCategory = BuildingCategory.Workshop;
            buildingType = BuildingType.Carpenter;
            minimumTownSize = TownSize.Village;
            minimumEconomy = EconomyState.Poor;
            onlyOnePerTown = true;
            buildingAudioData.audioID = "AMB_Town_Carpenter_Med";
            needs.Add(ItemTag.Wood);
            produces.Add(ItemTag.Furniture);
            OwnerJobType = JobType.Carpenter;
        }

        public override void OnBuilt()
        {
            base.OnBuilt();
            // The job is added after base.OnBuilt, so the base setup has already run when the
            // carpenter is hired.
            AddJob(new JobCarpenter());
        }
        
        public override List<Item> ProduceItems(System.Random random)
        {
            // No specific job is passed, unlike Docks, which passes its fisherman job to
            // ProduceFromJob.
            return ProduceFromJob(null);
        }

        public override bool CanPlayerTradeHere()
        {
            // Because trade is refused, GetTradeRejectionText supplies the line the player sees
            // instead.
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
            // Any trade menu that is shown lists only Furniture items, under the Goods filter.
            ShowTradeMenu(typeof(Furniture), NPCMenuFilter.Goods);
        }

        public override ulong CreateDataRow()
        {
            // A building already recorded in visitedObjects reuses its saved id.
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
                // "Archmage.Carpenter+BuildingDataRow".
                rowType = typeof(BuildingDataRow).ToString();
            }
            
            public override Defiance.SaveSystem.ISaveable Extract()
            {
                // The row is rebuilt from a new Carpenter, so the constructor defaults are applied
                // before the saved base fields.
                var building = new Carpenter();
                SetBaseLocation(building);
                return building;
            }
        }
    }
}
