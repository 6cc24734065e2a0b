/*
 * Defines the ship captain job, which owns a BoatShip, remembers a home port and a gaveGlowstone
 * flag, and saves all three.
 */
using Defiance;
using Defiance.SaveSystem;
using System.Collections.Generic;

namespace Archmage
{
    public class JobShipCaptain : Job
    {
        public BoatShip ship;
        public Location homePort;

        public bool gaveGlowstone = false;

        public JobShipCaptain() : base("ShipCaptain")
        {
            // Every new captain, including one made by Extract during loading, starts with its own
            // new BoatShip; on load FillReference then replaces it with the saved ship.
            this.ship = new BoatShip();
        }

        public override string GetWorkActivity(bool firstPerson = true)
        {
            List<string> options = new List<string>();
            options.Add("yelling at the ship crew");
            options.Add("yelling at dockworkers");

            string ret = string.Empty;
            // When firstPerson is true the phrase gets "is " in front, e.g. "is yelling at
            // dockworkers".
            if (firstPerson)
                ret = "is ";

            return ret + options.ChooseOne();
        }


        protected override List<WeaponType> GetWeaponTypes() { return new List<WeaponType>() { WeaponType.Sword1H, WeaponType.Polearm }; }

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            var row = new DataRow();
            GameSaveSystem.SaveRow(row, this);
            row.SetBaseJobRow(this);
            // gaveGlowstone is stored by value and copied back in Extract. ship and homePort are
            // stored as row ids, 0 when null, and resolved in FillReference.
            row.gaveGlowstone = gaveGlowstone;
            row.ship = this.ship?.CreateDataRow() ?? 0;
            row.homePort = this.homePort?.CreateDataRow() ?? 0;

            return row.id;
        }

        public override void FillReference(BaseDataRow row)
        {
            base.FillReference(row);
            var dataRow = row as DataRow;
            this.ship = GameSaveSystem.GetById(dataRow.ship) as BoatShip;
            this.homePort = GameSaveSystem.GetById(dataRow.homePort) as Location;
        }

        public class DataRow : JobDataRow
        {
            public bool gaveGlowstone;
            public ulong ship;
            public ulong homePort;
            public DataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(DataRow).ToString();
            }

            public override Defiance.SaveSystem.ISaveable Extract()
            {
                JobShipCaptain job = new JobShipCaptain();
                SetBaseJob(job);
                job.gaveGlowstone = gaveGlowstone;
                return job;
            }
        }

    }


}
