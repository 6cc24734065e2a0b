/*
 * Picks who controls a building. Generate reads the source as a Building: a Campsite belongs to
 * the player, any other building to the character of its first job, and a building without jobs
 * gets null. Saving returns the recorded row id for an instance already saved in this pass, and
 * loading builds an empty fact through the nested DataRow.
 */
using Defiance;
using Defiance.SaveSystem;
using System;
using System.Linq;

namespace Archmage
{
    /// <summary>
    /// The person who controls the building.
    /// </summary>
    public class FactOwner<T> : BaseFact<T>
    {
        public override object Generate(Random random, IFactable source)
        {
            var building = source as Building;
            if (building is Campsite)
            {
                return Game.Instance.player;
            }
            // Jobs are taken in list order, so the first job's character becomes the owner.
            if (building.jobs.Any())
            {
                return building.jobs.FirstOrDefault().Character;
            }
            return null;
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
        public class DataRow : BaseFactDataRow
        {
            public DataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(DataRow).ToString();
            }
            public override ISaveable Extract()
            {
                return new FactOwner<T>();
            }
        }
        #endregion
    }
}
