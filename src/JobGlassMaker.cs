/*
 * Glass maker job. It turns the Glass tag into a Glass item, picks a glassworking phrase for what
 * the worker is doing, lists the weapons it favours, and saves and restores itself through a
 * nested data row.
 */
using System.Collections.Generic;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage {
	public class JobGlassMaker : Job {
		public JobGlassMaker() : base("GlassMaker") { }
		
		/// <summary>
		/// Only the Glass tag is handled here. Any other tag is passed to the base Job's
		/// MakeItemFromTag.
		/// </summary>
		protected override Item MakeItemFromTag(ItemTag tag) {
			if (tag == ItemTag.Glass) {
				return new Glass();
			}
			return base.MakeItemFromTag(tag);
		}

		public override string GetWorkActivity(bool firstPerson = true) {
			// Seven phrases, one picked by ChooseOne; with firstPerson true the result reads like
			// "is scoring glass panes".
			List<string> activities = new List<string>();
			activities.Add("muttering to themself");
			activities.Add("sketching");
			activities.Add("mixing dye");
			activities.Add("fitting stained glass pieces together");
			activities.Add("scoring glass panes");
			activities.Add("looking through a piece of glass");
			activities.Add("colouring the glass");
			
			
			string str = "";
			if (firstPerson) str += "is ";
			return str += utility.ChooseOne(activities);
		}

		protected override List<WeaponType> GetWeaponTypes() {
			// Dagger and Staff are equally weighted.
			return new List<WeaponType> {
				WeaponType.Dagger, WeaponType.Staff
			};
		}
		
		public override ulong CreateDataRow() {
			// A job already in visitedObjects returns its recorded id, so it is written once.
			if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];
			JobGlassMaker.DataRow row = new JobGlassMaker.DataRow();
			GameSaveSystem.SaveRow(row, this);
			row.SetBaseJobRow(this);
			return row.id;
		}
		
		public class DataRow : Job.JobDataRow {
			public DataRow() {
				id = GameSaveSystem.GetNextId();
				rowType = typeof(JobGlassMaker.DataRow).ToString();
			}

			/// <summary>
			/// Builds a new JobGlassMaker and lets SetBaseJob fill in the saved base fields.
			/// </summary>
			public override ISaveable Extract() {
				JobGlassMaker job = new JobGlassMaker();
				SetBaseJob(job);
				return job;
			}
		}
	}
}
