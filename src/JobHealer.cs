/*
 * Healer job. HealPatrons charges each person at the workplace who needs medical care and restores
 * their health, and feeds the hungry ones. The job also builds partly randomised potion-making
 * phrases, formats its healing-discount perk tooltip, lists its weapons, and saves and restores
 * itself through a nested data row.
 */
using System.Collections.Generic;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage {
	public class JobHealer : Job {
		public JobHealer() : base("Healer") { }
		
		/// <summary>
		/// Each patron who needs care is charged 1 gold into the workplace, and HP rises by 1 only
		/// when PayGold returns true. The hunger step runs whether or not payment succeeded: a
		/// patron below HungryThreshold gains 2 Hunger.
		/// </summary>
		private void HealPatrons() {
			List<Character> patrons = workplace.GetAllPeopleHere();
			foreach (Character patron in patrons) {
				if (patron.NeedsMedicalCare()) {
					int payment = 1;
					if (patron.inventory.PayGold(payment, workplace)) {
						patron.HP += 1;
					}
					if(patron.Hunger < Constants.HungryThreshold)
						patron.Hunger += 2;
				}
			}
		}

		public override string GetWorkActivity(bool firstPerson = true) {
			List<string> activities = new List<string>();
			activities.Add("inspecting a bandage");
			activities.Add("stirring several pots");
			// This entry is assembled from four random picks on every call, e.g. "stirring a
			// boiling green mixture". It still counts as only one of the six entries.
			activities.Add($"{utility.Choose(new [] {"pouring", "stirring", "measuring", "tasting"})} a {utility.Choose(new [] {"frothing", "boiling", "stinking", "thick", "oozing", "rubbery", "watery"})} {utility.Choose(new [] {"red", "green", "azure", "violet", "orange", "black"})} {utility.Choose(new [] {"liquid", "mixture", "fluid", "solution"})}");
			// One of four verbs goes in front of "herbs", e.g. "drying herbs".
			activities.Add($"{utility.Choose(new [] {"trimming", "drying", "hanging", "grinding"})} herbs");
			activities.Add("picking up broken glass");
			activities.Add("moving a crate of vials");

			string str = "";
			if (firstPerson) str += "is ";
			return str += utility.ChooseOne(activities);
		}
		
		protected override List<WeaponType> GetWeaponTypes() {
			return new List<WeaponType> {
				WeaponType.Dagger, WeaponType.Staff
			};
		}
		
		public override string GetJobPerkTooltip(int value) {
			// The value is printed as a percentage, so 10 becomes "10% discount on healing
			// services."
			return value + "% discount on healing services.";
		}
		
		public override ulong CreateDataRow() {
			// A job already in visitedObjects returns the id recorded there.
			if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];
			JobHealer.DataRow row = new JobHealer.DataRow();
			GameSaveSystem.SaveRow(row, this);
			row.SetBaseJobRow(this);
			return row.id;
		}
		
		public class DataRow : Job.JobDataRow {
			public DataRow() {
				id = GameSaveSystem.GetNextId();
				rowType = typeof(JobHealer.DataRow).ToString();
			}

			public override ISaveable Extract() {
				JobHealer job = new JobHealer();
				SetBaseJob(job);
				return job;
			}
		}
	}
}
