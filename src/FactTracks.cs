/*
 * List fact holding the tracks near a location. GenerateAll ensures the source has a list, then,
 * if Tracks.ValidLocation accepts the location, adds one Tracks entry per lair from
 * GetLairsInRange. Generating a single entry is refused with a logged error, GenerateCount reports
 * the lair count, and entries expire after three days of world hours through the default
 * HasExpired and Expire of IFactExpirable.
 */
using System.Collections.Generic;
using UnityEngine;
using Defiance;
using Defiance.SaveSystem;
using System;

namespace Archmage
{
    public class FactTracks<T> : BaseFactList<T>, IFactExpirable
    {
        #region Generation

        public override List<T> GenerateAll(System.Random random, IFactable source)
        {
            if (!listData.ContainsKey(source.id))
                listData.Add(source.id, new List<T>());

            Location location = source as Location;
            // An invalid location, including a null one from a non-Location source, returns the
            // list unchanged, which is empty if it was just created.
            if (!Tracks.ValidLocation(location)) return listData[source.id];

            foreach (Lair lair in location.GetLairsInRange())
                Add(source, (T)(object)new Tracks(lair), true);

            return listData[source.id];
        }
        public override object Generate(System.Random random, IFactable source)
        {
            DLogger.Error(122, "Attempted to generate an individual fact tracks instead of all of them at once. This functionality is not currently supported for FactTracks. Use GetAll() instead.", ProcessTag.Data);
            return null;
        }
        public override int GenerateCount(System.Random random, IFactable source)
        {
            Location location = source as Location;
            return location.GetLairsInRange().Count;
        }
        #endregion

        #region Expiration
        /// <summary>
        /// Three in-game days expressed in hours.
        /// </summary>
        public float ExpirationInterval => 3 * WorldDate.hoursPerDay;
        #endregion

        #region Data Row

        public class DataRow : BaseFactList<T>.BaseFactListDataRow
        {
            public DataRow() { id = GameSaveSystem.GetNextId(); rowType = typeof(DataRow).ToString(); }
            public override ISaveable Extract()
            {
                FactTracks<T> factTracks = new FactTracks<T>();
                // Unlike the plain fact rows, the list contents are copied from the row into the
                // new fact here.
                SetBaseFactList(factTracks);
                return factTracks;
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
