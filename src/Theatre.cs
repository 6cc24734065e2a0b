/*
 * Defines a civic building that cannot be visited, allowed once per town in large towns with at
 * least an average economy, and staffed by an actor. It adds its needs for furniture and clothing
 * in OnBuilt instead of in the constructor. Saving and loading use the same row pattern, keyed on
 * visitedObjects.
 */
namespace Archmage
{
    using Defiance.SaveSystem;

    public class Theatre : Building
    {
        public Theatre() : base()
        {
            name = "Theatre";
            canVisit = false;
            buildingCategory = BuildingCategory.Civic;
            buildingType = BuildingType.Theatre;
            minimumTownSize = TownSize.LargeTown;
            minimumEconomy = EconomyState.Average;
            onlyOnePerTown = true;
            buildingAudioData.audioID = "AMB_Town_Theatre_Med";
            OwnerJobType = JobType.Actor;
        }

        public override void OnBuilt()
        {
            base.OnBuilt();
            // The needs are added after the base setup, so a Theatre created by Extract gets them
            // only if OnBuilt runs for it.
            needs.Add(ItemTag.Furniture);
            needs.Add(ItemTag.Clothing);
        }

        public class BuildingDataRow : AbstractBuildingDataRow
        {
            public BuildingDataRow() : base()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(Theatre.BuildingDataRow).ToString();
            }
            public override Defiance.SaveSystem.ISaveable Extract()
            {
                Theatre building = new Theatre();
                this.SetBaseLocation(building);
                return building;
            }
        }
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            BuildingDataRow r = new Theatre.BuildingDataRow();
            GameSaveSystem.SaveRow(r, this);
            r.SetBaseLocationRow(this);
            return r.id;
        }
    }
}
