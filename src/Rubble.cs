/*
 * Defines a placeholder building that is hidden, cannot be visited, always reports itself
 * unavailable and is skipped by world generation. It also defines the save row that restores it.
 * CreateDataRow reuses an id already in visitedObjects or writes a new row with the location, and
 * Extract rebuilds a Rubble at the stored location.
 */
namespace Archmage
{
    public class Rubble : Building
    {
        public Rubble() : base()
        {
            name = "Rubble";
            doNotDisplay = true;
            canVisit = false;
            buildingCategory = BuildingCategory.Default;
            buildingType = BuildingType.Rubble;
            excludeFromWorldGen = true;
            buildingAudioData.audioID = "AMB_Town_Rubble_Med";
        }

        public override bool IsAvailable()
        {
            return false;
        }

        /// <summary>
        /// The body is empty, so destroying rubble does nothing and the base behaviour is not run.
        /// </summary>
        public override void Destroy()
        {
        }

        public class BuildingDataRow : AbstractBuildingDataRow
        {
            public BuildingDataRow() : base()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(Rubble.BuildingDataRow).ToString();
            }
            public override Defiance.SaveSystem.ISaveable Extract()
            {
                Rubble building = new Rubble();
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
            BuildingDataRow r = new Rubble.BuildingDataRow();
            GameSaveSystem.SaveRow(r, this);
            r.SetBaseLocationRow(this);
            return r.id;
        }
    }
}
