/*
 * Makes the mayor job for a town, tied to its TownCenter. Generate reads the source as a Town and
 * passes it to CreateJob with the JobMayor type, the TownCenter building and JobType.Mayor.
 * OnBuildingNotExisting force-builds a TownCenter in the town and then points building at the
 * first TownCenter the town now lists. Saving uses a town-job data row, returning the recorded id
 * for an instance already saved.
 */
using System;
using System.Linq;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    /// <summary>
    /// The mayor of the settlement.
    /// </summary>
    public class FactMayor<T> : FactTownJob<T>
    {
        protected override void OnBuildingNotExisting(Town town)
        {
            town.ForceBuildBuilding(new TownCenter(), town);
            // FirstOrDefault yields null if the forced build added no TownCenter to the list.
            building = town.Buildings.OfType<TownCenter>().FirstOrDefault();
        }
        public override object Generate(Random random, IFactable source)
        {
            var building = source as Town;
            return CreateJob<JobMayor, TownCenter>(building, JobType.Mayor);
        }
        #region Saving and Loading

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            DataRow row = new DataRow();
            GameSaveSystem.SaveRow(row, this);
            row.SetBaseFactRow(this);
            return row.id;
        }
        public class DataRow : FactTownJobDataRow
        {
            public DataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(DataRow).ToString();
            }
            public override ISaveable Extract()
            {
                return new FactMayor<T>();
            }
        }
        #endregion
    }
}
