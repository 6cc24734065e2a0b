/*
 * Fieldworker job. It turns the Grain tag into a Grains item, picks a farming phrase for what the
 * worker is doing, lists the weapons it favours, and saves and restores itself through a nested
 * data row.
 */
using System.Collections.Generic;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage {
	public class JobFieldworker : Job {
		public JobFieldworker() : base("Fieldworker") { }

		/// <summary>
		/// Only the Grain tag is handled here. Other tags go to the base Job's MakeItemFromTag.
		/// </summary>
		protected override Item MakeItemFromTag(ItemTag tag) {
			if (tag == ItemTag.Grain) {
				return new Grains();
			}
			return base.MakeItemFromTag(tag);
		}

		public override string GetWorkActivity(bool firstPerson = true) {
			// "bundling sheaves" and "checking the plants" are each added twice, so under a
			// uniform pick they are twice as likely as the other phrases in this list of twelve.
			List<string> activities = new List<string>();
			activities.Add("hoeing");
			activities.Add("threshing");
			activities.Add("bundling sheaves");
			activities.Add("checking the plants");
			activities.Add("digging");
			activities.Add("hoeing a trough");
			activities.Add("threshing grain");
			activities.Add("bundling sheaves");
			activities.Add("checking the plants");
			activities.Add("digging up a plant");
			activities.Add("weeding");
			activities.Add("planting");

			string str = "";
			// A firstPerson of true puts "is " before the phrase, e.g. "is weeding".
			if (firstPerson) str += "is ";
			return str += utility.ChooseOne(activities);
		}

		protected override List<WeaponType> GetWeaponTypes() {
			// Axe and Staff are equally weighted.
			return new List<WeaponType> {
				WeaponType.Axe, WeaponType.Staff
			};
		}
		
		public override ulong CreateDataRow() {
			// A job already in visitedObjects returns the id stored there.
			if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];
			JobFieldworker.DataRow row = new JobFieldworker.DataRow();
			GameSaveSystem.SaveRow(row, this);
			row.SetBaseJobRow(this);
			return row.id;
		}
		
		public class DataRow : Job.JobDataRow {
			public DataRow() {
				id = GameSaveSystem.GetNextId();
				rowType = typeof(JobFieldworker.DataRow).ToString();
			}

			/// <summary>
			/// Rebuilds a JobFieldworker and copies the saved base fields onto it with SetBaseJob.
			/// </summary>
			public override ISaveable Extract() {
				JobFieldworker job = new JobFieldworker();
				SetBaseJob(job);
				return job;
			}
		}
	}
}
