/*
 * Groups locations into a named region, keeping a position lookup and each location's list of
 * regions in step, and saves or restores itself through the game's save system. Saving reuses an
 * already-written row id or writes a new row with the name and the row ids of its locations.
 * Loading builds the region from its name in Extract, resolves location ids in FillReference, and
 * rebuilds the caches in an OnAfterLoading handler that unsubscribes itself after running.
 */
using Defiance.SaveSystem;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Archmage
{
    public class Region : ISaveable
    {
        public string name = string.Empty;
        public List<Location> locations = new List<Location>();
        /// <summary>
        /// The first location added at a position wins; a later one with the same position stays in
        /// locations but is never cached.
        /// </summary>
        public Dictionary<Vector2Int, Location> cacheLocationsByPosition = new Dictionary<Vector2Int, Location>();

        public Region()
        {
        }

        /// <summary>
        /// Registers itself in the world's region list as it is created.
        /// </summary>
        public Region(World world)
        {
            world.regions.Add(this);
        }

        public void AddLocation(Location location)
        {
            // The list is not checked for duplicates, so adding a location twice lists it twice
            // while the caches stay unchanged.
            this.locations.Add(location);
            this.AddLocationToCaches(location);
        }

        /// <summary>Adds to various structures for caching and quick access to common properties</summary>
        private void AddLocationToCaches(Location location)
        {
            if (!this.cacheLocationsByPosition.ContainsKey(location.Position))
            {
                this.cacheLocationsByPosition.Add(location.Position, location);
            }

            if (!location.cacheRegions.Contains(this))
            {
                location.cacheRegions.Add(this);
            }
        }

        private void RunAfterLoading()
        {
            foreach (var location in locations)
            {
                AddLocationToCaches(location);
            }

            // Removes itself so a later load event does not rebuild this region again.
            GameSaveSystem.OnAfterLoading -= RunAfterLoading;
        }

        /// <summary>Returns all towns in this region</summary>
        public List<Town> GetTowns()
        {
            List<Town> towns = new List<Town>();
            for (int i = 0; i < this.locations.Count; i++)
            {
                // Locations without a town give null and are skipped, so the result can be empty.
                Town town = this.locations[i].GetTownAtLocation();
                if (town != null) towns.Add(town);
            }
            return towns;
        }

        public bool Contains(Location location) => locations.Contains(location);

        #region Database

        public virtual ulong CreateDataRow()
        {
            // A region reached more than once in a save is written only once and every later visit
            // gets the same row id.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            else
            {
                var row = new DataRow();
                GameSaveSystem.SaveRow(row, this);
                foreach (ISaveable item in locations)
                {
                    // Each location yields its own row id, which is stored so the region can be
                    // reconnected to its locations on load.
                    row.locationsIDs.Add(item.CreateDataRow());
                }
                row.name = this.name;
                return row.id;
            }
        }

        public virtual void FillReference(BaseDataRow row)
        {
            foreach (var locationId in ((DataRow)row).locationsIDs)
            {
                // The as cast gives null rather than throwing when an id resolves to something
                // other than a Location.
                locations.Add(GameSaveSystem.GetById(locationId) as Location);
            }

            GameSaveSystem.OnAfterLoading += RunAfterLoading;
        }

        public class DataRow : BaseDataRow
        {
            public string name;
            public List<ulong> locationsIDs = new List<ulong>();

            public DataRow() : base()
            {
                // Each new row takes the save system's next id as soon as it is constructed.
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(DataRow).ToString();
            }

            /// <summary>
            /// Only the name is restored here; locations and caches are filled in later by
            /// FillReference and the after-loading handler.
            /// </summary>
            public override ISaveable Extract() => new Region() { name = name };
        }

        #endregion Database
    }
}
