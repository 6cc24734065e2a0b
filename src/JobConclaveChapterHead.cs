/*
 * Conclave chapter head job. It picks a study-themed phrase from a fixed list of twenty for what
 * the worker is doing, and formats the tooltip for its friendship perk. It also lists the weapons
 * it favours and saves and restores itself through a nested data row.
 */
using System.Collections.Generic;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage {
	public class JobConclaveChapterHead : Job {
		public JobConclaveChapterHead() : base("ConclaveChapterHead") { }
		
		/// <summary>
		/// ChooseOne picks one of the twenty phrases. When firstPerson is true, "is " is put in
		/// front, e.g. "is sealing a missive".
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
		
		/// <summary>
		/// The value is printed as a percentage, so 15 becomes "15% bonus spell school exp from
		/// studying here."
		/// </summary>
		public override string GetJobPerkTooltip(int value) {
			return value + "% bonus spell school exp from studying here.";
		}
		
		protected override List<WeaponType> GetWeaponTypes() {
			// With one entry each, Staff and Sword1H are equally weighted.
			return new List<WeaponType> {
				WeaponType.Staff, WeaponType.Sword1H
			};
		}
		
		public override ulong CreateDataRow() {
			// Returns the id already recorded in visitedObjects for this job, so the job is
			// written as a single row.
			if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];
			JobConclaveChapterHead.DataRow row = new JobConclaveChapterHead.DataRow();
			GameSaveSystem.SaveRow(row, this);
			row.SetBaseJobRow(this);
			return row.id;
		}
		
		public class DataRow : Job.JobDataRow {
			public DataRow() {
				// Each new row takes the next id from GetNextId, and rowType stores this nested
				// type's name as a string.
				id = GameSaveSystem.GetNextId();
				rowType = typeof(JobConclaveChapterHead.DataRow).ToString();
			}
			/// <summary>
			/// Builds a fresh JobConclaveChapterHead and restores the base Job fields with
			/// SetBaseJob.
			/// </summary>
			public override ISaveable Extract() {
				JobConclaveChapterHead job = new JobConclaveChapterHead();
				SetBaseJob(job);
				return job;
			}
		}
	}
}
