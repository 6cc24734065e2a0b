/*
 * Harbormaster job. It picks one of two dockside phrases for what the worker is doing, lists
 * Sword1H and Polearm as its weapons, and saves and restores itself through a nested data row.
 */
using System.Collections.Generic;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage {
	public class JobHarbormaster : Job {
		public JobHarbormaster() : base("Harbormaster") { }

		public override string GetWorkActivity(bool firstPerson = true) {
			// Either phrase can be picked; firstPerson true yields e.g. "is yelling at boats".
			List<string> activities = new List<string>();
			activities.Add("yelling at boats");
			activities.Add("yelling at dockworkers");
			
			string str = "";
			if (firstPerson) str += "is ";
			return str += utility.ChooseOne(activities);
		}
		protected override List<WeaponType> GetWeaponTypes() {
			return new List<WeaponType> {
				WeaponType.Sword1H, WeaponType.Polearm
			};
		}
		
		public override ulong CreateDataRow() {
			// Returns the id already in visitedObjects for this job, so no second row is written.
			if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];
			JobHarbormaster.DataRow row = new JobHarbormaster.DataRow();
			GameSaveSystem.SaveRow(row, this);
			row.SetBaseJobRow(this);
			return row.id;
		}
		
		public class DataRow : Job.JobDataRow {
			public DataRow() {
				id = GameSaveSystem.GetNextId();
				rowType = typeof(JobHarbormaster.DataRow).ToString();
			}

			/// <summary>
			/// Creates a JobHarbormaster and restores the saved base Job fields onto it.
			/// </summary>
			public override ISaveable Extract() {
				JobHarbormaster job = new JobHarbormaster();
				SetBaseJob(job);
				return job;
			}
		}
	}
}
