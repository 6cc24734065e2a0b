/*
 * Makes the merchant job for a town, bound to its Marketplace. Generate reads the source as a Town
 * and hands it to CreateJob with the Merchant type, the Marketplace building and JobType.Merchant.
 * When OnBuildingNotExisting runs, it force-builds a Marketplace, points building at the first
 * Marketplace the town now lists and logs a minor settlements error. Saving uses a town-job data
 * row.
 */
using Defiance;
using Defiance.SaveSystem;
using System;
using System.Linq;

namespace Archmage
{
    /// <summary>
    /// The person who owns the shop at the marketplace in the Settlement.
    /// </summary>
    public class FactMerchant<T> : FactTownJob<T>
    {
        protected override void OnBuildingNotExisting(Town town)
        {
            town.ForceBuildBuilding(new Marketplace(), town);
            // FirstOrDefault yields null if the forced build added no Marketplace to the list.
            building = town.Buildings.OfType<Marketplace>().FirstOrDefault();
            DLogger.Error("There was no Marketplace to get a Merchant, so a new Marketplace was made.", ErrorSeverity.Minor, ProcessTag.Settlements);
        }
        public override object Generate(Random random, IFactable source)
        {
            var building = source as Town;
            return CreateJob<Merchant, Marketplace>(building, JobType.Merchant);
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
                return new FactMerchant<T>();
            }
        }
        #endregion
    }
}
