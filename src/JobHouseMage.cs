/*
 * House mage job. It picks a study-themed phrase from a fixed list of twenty for what the worker
 * is doing, and lists Staff and Sword1H as its weapons. It saves and restores itself through a
 * nested row type named JobHouseMageDataRow.
 */
using System.Collections.Generic;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage {
	public class JobHouseMage : Job {
		public JobHouseMage() : base("HouseMage") { }
		
		/// <summary>
		/// ChooseOne picks one of twenty phrases; with firstPerson true the result reads like "is
		/// refilling an inkwell", and with false it is the bare phrase.
		/// </summary>
		public override string GetWorkActivity(bool firstPerson = true) {
			List<string> activities = new List<string>();
			activities.Add("reading a book");
			activities.Add("scratching something quickly into a log");
			activities.Add("writing");
			activities.Add("staring across the room");
			activities.Add("staring out the window");
			activities.Add("double checking sums");
			activities.Add("reaching for another book");
			activities.Add("comparing notes");
			activities.Add("reading a parchment");
			activities.Add("reading a letter");
			activities.Add("reading a paper");
			activities.Add("speaking to an aide");
			activities.Add("refilling an inkwell");
			activities.Add("fidgeting with a quill");
			activities.Add("staring at a page");
			activities.Add("staring at a blank page");
			activities.Add("chewing on a quill");
			activities.Add("focused intently on a letter");
			activities.Add("sealing a missive");
			activities.Add("looking for something on the table");

			string str = "";
			if (firstPerson) str += "is ";
			return str += utility.ChooseOne(activities);
		}

		protected override List<WeaponType> GetWeaponTypes() {
			// With one entry each, Staff and Sword1H are equally weighted.
			return new List<WeaponType> {
				WeaponType.Staff, WeaponType.Sword1H
			};
		}
		
		public override ulong CreateDataRow() {
			// A job already in visitedObjects returns the id stored there, so the same job is not
			// written twice.
			if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];
			JobHouseMageDataRow row = new JobHouseMageDataRow();
			GameSaveSystem.SaveRow(row, this);
			row.SetBaseJobRow(this);
			return row.id;
		}
		
		/// <summary>
		/// The nested row here is named JobHouseMageDataRow rather than DataRow, and its rowType
		/// string is built from that name.
		/// </summary>
		public class JobHouseMageDataRow : Job.JobDataRow {
			public JobHouseMageDataRow() {
				id = GameSaveSystem.GetNextId();
				rowType = typeof(JobHouseMageDataRow).ToString();
			}
			/// <summary>
			/// Builds a fresh JobHouseMage and restores the saved base Job fields through
			/// SetBaseJob.
			/// </summary>
			public override ISaveable Extract() {
				JobHouseMage job = new JobHouseMage();
				SetBaseJob(job);
				return job;
			}
		}
	}
}
