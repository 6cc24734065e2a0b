/*
 * Fact that may hold a TradeSourceBlock for a source. Generate rolls blockChance with the supplied
 * random and returns a new block on success or null otherwise. The stored value expires once a
 * month of world hours has passed since the source was last simulated, except that a stored block
 * whose allowExpiration is false never expires, and Expire removes the stored value.
 */
using UnityEngine;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    public class FactTradeSourceBlock<T> : BaseFact<T>, IFactExpirable
    {
        #region Expirable

        public float ExpirationInterval => WorldDate.hoursPerMonth;

        #endregion
        
        /// <summary>
        /// Declared const, so it is fixed at compile time and cannot be tuned per instance.
        /// </summary>
        public const float blockChance = 0f;
        public override object Generate(System.Random random, IFactable source)
        {
            if (blockChance.Roll(random))
            {
                return new TradeSourceBlock();
            }
            else
            {
                return null;
            }
        }

        #region Save/Load System
        public class DataRow : BaseFact<T>.BaseFactDataRow
        {
            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }
            public override ISaveable Extract()
            {
                return new FactTradeSourceBlock<T>();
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
        #region Expirable Interface

        public void Expire(IFactable source)
        {
            Remove(source);
        }

        public bool HasExpired(IFactable source)
        {
            // A null entry means no block and falls through to the time check, so an empty result
            // is also regenerated after the interval.
            if (data[source.id] != null && !(data[source.id] as TradeSourceBlock).allowExpiration)
                return false;

            SimulatableObject simObject = source.Get(Facts.simulatable);
            return simObject.TimeSinceProcessed.InPartialHours >= ExpirationInterval;
        }
        #endregion
    }
}
