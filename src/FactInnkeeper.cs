/*
 * Town job fact for the innkeeper, with a nested row type that saves the fact and restores a new
 * instance on load. Generate treats the source as a Town and hands it to CreateJob with the
 * innkeeper job and Inn building types. When the town has no inn, OnBuildingNotExisting builds one
 * and records it in the building field.
 */
using Defiance.SaveSystem;
using System;
using System.Linq;

namespace Archmage
{
    public class FactInnkeeper<T> : FactTownJob<T>
    {
        protected override void OnBuildingNotExisting(Town town)
        {
            town.ForceBuildBuilding(new Inn(), town);
            // The inn is read back from the town's building list after being built, so building
            // holds the inn the town lists, or null if none is listed.
            building = town.Buildings.OfType<Inn>().FirstOrDefault();
        }

        public override object Generate(Random random, IFactable source)
        {
            Town town = source as Town;
            // The source is cast with as, so a non-Town source passes null to CreateJob.
            return CreateJob<JobInnkeeper, Inn>(town, JobType.Innkeeper);
        }

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            else
            {
                var row = new DataRow();
                GameSaveSystem.SaveRow(row, this);
                row.SetBaseFactRow(this);
                return row.id;
            }
        }

        public class DataRow : FactTownJobDataRow
        {
            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                return new FactInnkeeper<T>();
            }
        }
    }
}
