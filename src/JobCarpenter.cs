/*
 * Carpenter job. It turns the Furniture tag into a Furniture item, picks a flavour phrase for what
 * the worker is doing, weights the weapons it favours, and saves and restores itself through a
 * nested data row.
 */
using System.Collections.Generic;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage {
	public class JobCarpenter : Job {
		public JobCarpenter() : base("Carpenter") { }
		
		/// <summary>
		/// Only the Furniture tag is handled here. Every other tag falls back to the base Job's
		/// MakeItemFromTag.
		/// </summary>
		protected override Item MakeItemFromTag(ItemTag tag) {
			if (tag == ItemTag.Furniture) {
				return new Furniture();
			}
			return base.MakeItemFromTag(tag);
		}

		/// <summary>
		/// With firstPerson true the result starts with "is ", e.g. "is stirring several pots".
		/// With false it is the bare phrase picked by ChooseOne.
		/// </summary>
		public override string GetWorkActivity(bool firstPerson = true) {
			List<string> activities = new List<string>();
			activities.Add("measuring a vial");
			activities.Add("stirring several pots");
			
			string str = "";
			if (firstPerson) str += "is ";
			return str += utility.ChooseOne(activities);
		}

		protected override List<WeaponType> GetWeaponTypes() {
			// Axe is listed three times and Bow twice, so under a uniform pick an axe is three
			// times as likely as a one-handed sword.
			return new List<WeaponType> {
				WeaponType.Axe, WeaponType.Axe, WeaponType.Axe,
				WeaponType.Bow, WeaponType.Bow,
				WeaponType.Sword1H
			};
		}

		public override ulong CreateDataRow() {
			// If this job is already in visitedObjects, the id recorded there is returned and no
			// second row is written.
			if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];
			JobCarpenter.DataRow row = new JobCarpenter.DataRow();
			GameSaveSystem.SaveRow(row, this);
			row.SetBaseJobRow(this);
			return row.id;
		}
		
		public class DataRow : Job.JobDataRow {
			public DataRow() {
				id = GameSaveSystem.GetNextId();
				rowType = typeof(JobCarpenter.DataRow).ToString();
			}

			/// <summary>
			/// Builds a fresh JobCarpenter and lets SetBaseJob copy the saved base Job fields onto
			/// it.
			/// </summary>
			public override ISaveable Extract() {
				JobCarpenter job = new JobCarpenter();
				SetBaseJob(job);
				return job;
			}
		}
	}
}
