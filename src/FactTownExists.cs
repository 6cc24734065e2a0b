/*
 * Fact recording whether a town still exists. It starts as true and, on each monthly update, may
 * switch to false: the roll is skipped for non-Town sources and for the town the player is
 * currently in, and a successful roll logs the event, adds a destruction milestone dated now to
 * the town, and stores false.
 */
using UnityEngine;
using Defiance;
using Defiance.SaveSystem;
using DG.Tweening;

namespace Archmage
{
    public class FactTownExists<T> : BaseFact<T>, IFactUpdatable
    {
        #region Updatable

        /// <summary>
        /// Chance passed to Roll once per monthly update, so 0.01 means one chance in a hundred per
        /// month.
        /// </summary>
        [Design]
        public float monthlyTownDestructionChance = 0.01f;

        /// <summary>
        /// With EveryMonth, the updatable-fact machinery calls Update once for every month boundary
        /// crossed since the source was last updated.
        /// </summary>
        public UpdateCycle Cycle => UpdateCycle.EveryMonth;

        #endregion
        #region Generation

        public override object Generate(System.Random random, IFactable source) => true;
        #endregion
        #region Updatable Interface

        public void Update(IFactable source)
        {
            Town town = source as Town;
            if (town == null) return;
            // The player's current town is exempt, so destruction only happens to towns the player
            // is not in.
            if (Game.Instance.player.currentLocation == town) return;
            if (monthlyTownDestructionChance.Roll())
            {
                DLogger.Log($"Town {town} is being destroyed by {"TownEventDestruction"}");
                town.AddMilestone(new MilestoneCustomEvent(
                    new TownEventDestruction()
                    .SetName("Town Destruction")
                    .SetDate(Game.Instance.Now)));
                // Writes into the townStillExists fact of the same source that this fact serves.
                source.Set(Facts.townStillExists, false);
            }
        }
        #endregion

        #region Save/Load System
        public class DataRow : BaseFact<T>.BaseFactDataRow
        {
            public DataRow() { id = GameSaveSystem.GetNextId(); rowType = typeof(DataRow).ToString(); }
            public override ISaveable Extract()
            {
                return new FactTownExists<T>();
            }
        }
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];
            DataRow row = new DataRow();
            GameSaveSystem.SaveRow(row, this);
            row.SetBaseFactRow(this);
            return row.id;
        }
        #endregion
    }
}
