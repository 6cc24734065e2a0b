/*
 * Distiller job built on JobCraftsman. Its Craft sets a random bottled spirit as the item in
 * progress, so the inherited Produce returns spirits stamped with the worker and town. It also
 * supplies its own activity phrases and save row.
 */
using System.Collections.Generic;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage {
	public class JobDistiller : JobCraftsman {
		public JobDistiller() : base("Distiller") {}
		protected override void Craft() {
			Character.GetTotalStatValue(KeySkill);
			// OnStartNewTask reads this field right after Craft returns, to set the creator and
			// origin.
			currentProductionItem = BottleSpirit.CreateRandomSpirit();
		}

		/// <summary>
		/// One of four phrases, with "is " in front when firstPerson is true.
		/// </summary>
		public override string GetWorkActivity(bool firstPerson = true) {
			List<string> activities = new List<string>();
			activities.Add("measuring a bottle");
			activities.Add("stirring several pots");
			activities.Add("picking up broken glass");
			activities.Add("moving a crate of bottles");
			string str = "";
			if (firstPerson) str += "is ";
			return str += utility.ChooseOne(activities);
		}
		public override ulong CreateDataRow() {
			// Returns the existing id when this job is already in visitedObjects.
			if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];
			JobDistiller.DataRow row = new JobDistiller.DataRow();
			GameSaveSystem.SaveRow(row, this);
			row.SetBaseJobRow(this);
			return row.id;
		}
		
		/// <summary>
		/// Deriving from JobCraftsmanDataRow while overriding Extract means loading yields a
		/// JobDistiller, not a plain JobCraftsman.
		/// </summary>
		public class DataRow : JobCraftsman.JobCraftsmanDataRow {
			public DataRow() {
				id = GameSaveSystem.GetNextId();
				rowType = typeof(JobDistiller.DataRow).ToString();
			}

			public override ISaveable Extract() {
				JobDistiller job = new JobDistiller();
				SetBaseJob(job);
				return job;
			}
		}
	}
}
