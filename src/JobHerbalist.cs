/*
 * Herbalist job. It turns the Herb tag into a Herbs item, picks a foraging phrase for what the
 * worker is doing, weights the weapons it favours, and saves and restores itself through a nested
 * data row.
 */
using System.Collections.Generic;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage {
	public class JobHerbalist : Job {
		public JobHerbalist() : base("Herbalist") { }
		
		/// <summary>
		/// Only the Herb tag is handled here. Other tags fall through to the base Job's
		/// MakeItemFromTag.
		/// </summary>
		protected override Item MakeItemFromTag(ItemTag tag) {
			if (tag == ItemTag.Herb) {
				return new Herbs();
			}
			return base.MakeItemFromTag(tag);
		}

		public override string GetWorkActivity(bool firstPerson = true) {
			// One of seven phrases; firstPerson true gives e.g. "is picking berries".
			List<string> activities = new List<string>();
			activities.Add("inspecting a root");
			activities.Add("examining a flower");
			activities.Add("harvesting pollen");
			activities.Add("harvesting leaves");
			activities.Add("picking berries");
			activities.Add("studying an insect");
			activities.Add("strolling along");

			string str = "";
			if (firstPerson) str += "is ";
			return str += utility.ChooseOne(activities);
		}
		
		protected override List<WeaponType> GetWeaponTypes() {
			// Staff is listed twice in four entries, so under a uniform pick it comes up half the
			// time.
			return new List<WeaponType> {
				WeaponType.Staff, WeaponType.Staff, WeaponType.Bow, WeaponType.Dagger
			};
		}
		
		public override ulong CreateDataRow() {
			// Returns the existing id when this job is already in visitedObjects.
			if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];
			JobHerbalist.DataRow row = new JobHerbalist.DataRow();
			GameSaveSystem.SaveRow(row, this);
			row.SetBaseJobRow(this);
			return row.id;
		}
		
		public class DataRow : Job.JobDataRow {
			public DataRow() {
				id = GameSaveSystem.GetNextId();
				rowType = typeof(JobHerbalist.DataRow).ToString();
			}

			/// <summary>
			/// Rebuilds a JobHerbalist and copies the saved base fields onto it.
			/// </summary>
			public override ISaveable Extract() {
				JobHerbalist job = new JobHerbalist();
				SetBaseJob(job);
				return job;
			}
		}
	}
}
