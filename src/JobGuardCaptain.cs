/*
 * Gives the guard captain the full soldier behaviour under its own identifier. It saves through
 * the soldier row, so the gate-duty flag is stored with it, and loading still rebuilds a captain
 * rather than a plain soldier.
 */
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    public class JobGuardCaptain : JobSoldier
    {
        public JobGuardCaptain() : base("SoldierCaptain")
        {
        }

        public override ulong CreateDataRow()
        {
            // If the object is already in visitedObjects, the id it got earlier is returned, so a
            // captain reached twice in one save gets only one row.
            if (GameSaveSystem.visitedObjects.ContainsKey(this)) 
                return GameSaveSystem.visitedObjects[this];

            var row = new DataRow();

            GameSaveSystem.SaveRow(row, this);

            row.SetBaseJobRow(this);

            return row.id;
        }
        
        public class DataRow : JobSoldierDataRow
        {
            public DataRow() {
                id = GameSaveSystem.GetNextId();
                
                rowType = typeof(DataRow).ToString();
            }
            
            /// <summary>
            /// SetBaseJob comes from JobSoldierDataRow, so it restores workingTheGate onto the
            /// captain as well as the base job fields.
            /// </summary>
            public override ISaveable Extract()
            {
                var jobSoldier = new JobGuardCaptain();

                SetBaseJob(jobSoldier);
                
                return jobSoldier;
            }
        }
            
    }
}
