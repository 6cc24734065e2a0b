/*
 * Hero job. It keeps its character in the game's hero list while employed, and lets the character
 * be hired into the player's party. GetHireObject wraps hiring as an ItemOrService whose execute
 * method, DoHireHero, hires without charging. TryToHireHero can check and spend the hire cost; it
 * then makes the hero follow the player and starts a follower commitment. Both the hire cost and
 * the monthly cost are ten times the character's age.
 */
using System.Collections.Generic;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage {
	public class JobHero : Job {
		/// <summary>
		/// These properties are computed on every read, so they follow the character's current age.
		/// </summary>
		public int hireCost => GetHireCost();
		public int monthlyCost => GetMonthlyCost();
		
		public JobHero() : base("Hero") { }
		
		public override string GetWorkActivity(bool firstPerson = true) {
			List<string> activities = new List<string>();
			activities.Add("hero things");
			
			string str = "";
			if (firstPerson) str += "is ";
			return str += utility.ChooseOne(activities);
		}
		
		protected override List<WeaponType> GetWeaponTypes() {
			return new List<WeaponType> {
				WeaponType.Sword1H, WeaponType.Sword2H, 
				WeaponType.Axe,
				WeaponType.Mace,
				WeaponType.Bow, WeaponType.Crossbow,
				WeaponType.Polearm,
				WeaponType.Dagger,
				WeaponType.Staff
			};
		}
		
		/// <summary>
		/// SetupNewJob adds the character to Game.Instance.heros and OnQuit removes it, so the list
		/// matches who currently holds this job.
		/// </summary>
		public override void SetupNewJob() {
			base.SetupNewJob();
			Character self = Character;
			Game.Instance.heros.Add(self);
		}

		public override void OnQuit() {
			base.OnQuit();
			Character self = Character;
			Game.Instance.heros.Remove(self);
		}
		
		public ItemOrService GetHireObject() {
			Character self = Character;
			// The price is GetHireCost, so a character aged 30 is listed at 300; executing the
			// entry calls DoHireHero.
			return new ItemOrService($"Hire {self.FullName} the hero", "HIRE_HERO", GetHireCost(), 0) {
				executeMethod = DoHireHero,
				payload = self,
				duration = 0
			};
		}
		
		private int GetHireCost() {
			return Character.GetAge() * 10;
		}

		private int GetMonthlyCost() {
			return GetHireCost();
		}
		
		/// <summary>
		/// The payload is not read. Passing false skips both the gold check and the spending.
		/// </summary>
		public void DoHireHero( object payload ) {
			TryToHireHero(false);
		}
		
		public bool TryToHireHero(bool pay) {
			Character self = Character;
			// Gold is checked only when pay is true; with too little, the hero is not hired.
			if (pay && Game.Instance.player.inventory.Gold < hireCost) {
				LoggerEx.Log($"you can't afford to hire {self.FullName} for {hireCost}{Tag.IconGold()}");
				return false;
			}

			// Gold is spent only after StartFollowing succeeds. If it fails, nothing is charged
			// and "Your party is already full" is logged.
			if (self.StartFollowing(Game.Instance.player)) {
				if (pay) {
					Game.Instance.SpendPockets(hireCost, new SpendDetails {
						reason = SpendReason.HireHero, item = new SpendItemHireHero {hero = self}
					}, false);
				}

				// The commitment uses the monthly cost and is started with the player, the hero
				// and the player's current location.
				CommitmentFollower commitment = new CommitmentFollower(GetMonthlyCost());
				commitment.Start(Game.Instance.player, self, Game.Instance.player.currentLocation, null);
				
				LoggerEx.Log($"Added {self.NameEx} to your party at monthly cost of {GetMonthlyCost()}");
				return true;
			}

			LoggerEx.Log("Your party is already full");
			return false;
		}
		
		public override ulong CreateDataRow() {
			if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];
			JobHero.DataRow row = new JobHero.DataRow();
			GameSaveSystem.SaveRow(row, this);
			row.SetBaseJobRow(this);
			return row.id;
		}
		
		/// <summary>
		/// Attaches the hired hero to the spend record; its tracking string is the hero's ToString.
		/// </summary>
		private class SpendItemHireHero : SpendDetails.ISpendItem {
			public Character hero;
			public string ToTrackingFriendlyString() => hero.ToString();
		}
		
		public class DataRow : Job.JobDataRow {
			public DataRow() {
				id = GameSaveSystem.GetNextId();
				rowType = typeof(JobHero.DataRow).ToString();
			}
			public override ISaveable Extract() {
				JobHero job = new JobHero();
				SetBaseJob(job);
				return job;
			}
		}
	}
}
