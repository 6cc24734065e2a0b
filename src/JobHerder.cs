/*
 * Herder job. It turns the Livestock tag into a Livestock item, always reports the same herding
 * phrase, weights the weapons it favours, and saves and restores itself through a nested data row.
 */
using System.Collections.Generic;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage {
	public class JobHerder : Job {
		public JobHerder() : base("Herder") { }
		
		protected override Item MakeItemFromTag(ItemTag tag) {
			// Only the Livestock tag is handled here. Other tags go to the base Job's
			// MakeItemFromTag.
			if (tag == ItemTag.Livestock) {
				return new Livestock();
			}
			return base.MakeItemFromTag(tag);
		}

		public override string GetWorkActivity(bool firstPerson = true) {
			List<string> activities = new List<string>();
			// With one entry the result is always "watching the herd", prefixed with "is " when
			// firstPerson is true.
			activities.Add("watching the herd");
			
			string str = "";
			if (firstPerson) str += "is ";
			return str += utility.ChooseOne(activities);
		}
		
		protected override List<WeaponType> GetWeaponTypes() {
			// Staff fills three of five entries, so under a uniform pick it is three times as
			// likely as Sword1H or Axe.
			return new List<WeaponType> {
				WeaponType.Staff, WeaponType.Staff, WeaponType.Staff, WeaponType.Sword1H, WeaponType.Axe
			};
		}
		
		public override ulong CreateDataRow() {
			// A job already in visitedObjects returns its recorded id.
			if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];
			JobHerder.DataRow row = new JobHerder.DataRow();
			GameSaveSystem.SaveRow(row, this);
			row.SetBaseJobRow(this);
			return row.id;
		}
		
		public class DataRow : Job.JobDataRow {
			public DataRow() {
				id = GameSaveSystem.GetNextId();
				rowType = typeof(JobHerder.DataRow).ToString();
			}

			public override ISaveable Extract() {
				JobHerder job = new JobHerder();
				SetBaseJob(job);
				return job;
			}
		}
	}
}
