/*
 * Base job for people who craft items one at a time. A subclass overrides Craft to set
 * currentProductionItem, and OnStartNewTask stamps that item with the worker's full name and town
 * and records a "Started" memory. Produce repeats that step once per unit, collecting each item
 * and storing a Created memory with the item as payload, then clears currentProductionItem.
 * GetWorkActivity names the item in progress, and GetOpener mentions the item from the worker's
 * Created memory.
 */
using System;
using System.Collections.Generic;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage {
	/// <summary>
	/// Basic "crafting" person, just to be extended on
	/// </summary>
	public class JobCraftsman : Job {
		/// <summary>
		/// Parameterless constructor used by JobCraftsmanDataRow.Extract; it calls the base
		/// constructor with no identifier.
		/// </summary>
		public JobCraftsman() { }
		public JobCraftsman(string identifier) : base(identifier) {}
		
		protected virtual void Craft() {}
		/// <summary>
		/// Craft must leave currentProductionItem set, because the lines after it read that field's
		/// creator and origin. The Craft defined here does nothing.
		/// </summary>
		protected override void OnStartNewTask() {
			Craft();
			
			Character self = Character;
			currentProductionItem.creator = self.FullName;
			currentProductionItem.origin = workplace.town.name;
			self.brain.Remember(MemoryType.Personal, self, "Started " + currentProductionItem.ToString(), self);
		}

		/// <summary>
		/// The tag argument is not read; every unit comes from Craft. For example, quantity 3 runs
		/// OnStartNewTask three times and returns three items, while a quantity of 0 or less
		/// returns an empty list.
		/// </summary>
		public override List<Item> Produce(ItemTag tag, int quantity = 1) {
			List<Item> list = new List<Item>();
			for(int i = 0; i < quantity; i++) {
				OnStartNewTask();
				list.Add(currentProductionItem);
				Character.brain.Remember(MemoryType.Created, Character, "Created " + currentProductionItem.ToString(), payload:currentProductionItem);
			}
			// Clearing the field after the loop makes GetWorkActivity fall back to "verb
			// something" until another task starts.
			currentProductionItem = null;
			return list;
		}

		public override string GetWorkActivity(bool firstPerson = true) {
			// One of ten verbs is picked on each call, whether or not an item is in progress.
			string verb = utility.Choose(new [] {"testing", "eyeing", "measuring", "heating", "crafting", "working on", "checking the balance of", "repairing", "honing", "replacing the grip of"});
			string message = String.Empty;
			
			if(currentProductionItem != null) {
				// Joins the verb, the article from GetArticle and the lower-cased item name with
				// single spaces.
				message = string.Format("{0} {1} {2}", verb, currentProductionItem.GetName().GetArticle(), currentProductionItem.GetName().ToLower());
			}
			else {
				message = string.Format("{0} something", verb);
			}
			
			if (firstPerson) message = "is " + message;
			return message;
		}

		public override string GetOpener() {
			Character self = Character;
			// The greeting depends on the worker's education level and mood. The item sentence
			// below is appended only when a Created memory exists.
			string message = Brain.GetResponse(self.brain.educationLevel, self.brain.mood, Brain.Stimulus.GreetWorkplace);
			
			Memory mem = self.brain.RetrieveWhoTo(MemoryType.Created, self);
			if (mem != null) {
				Item made = mem.payload as Item;
				float days = (Game.Instance.Now - mem.date).InDays;
				if (days < 2) {
					message += string.Format(" I just finished {0} {1} {2}", made.GetName().GetArticle(), made.GetName().ToLower(), TimeUIText.GetInDays(days)) ;
				}
				else {
					message += string.Format(" There is {0} {1} I made {2} ago", made.GetName().GetArticle(), made.GetName().ToLower(), TimeUIText.GetInDays(days));
				}
				// One of five endings is appended, then a full stop closes the sentence.
				message += utility.Choose(new [] {". It came out rather well", " that I'm rather proud of", " which I'm quite proud of", " which came out lovely", " I'd like to show you"});
				message += ".";
			}

			return message;
		}
		
		protected override List<WeaponType> GetWeaponTypes() {
			return new List<WeaponType> {
				WeaponType.Axe, WeaponType.Sword1H
			};
		}
		
		/// <summary>
		/// A job already in visitedObjects returns its recorded id, so the job is saved once.
		/// </summary>
		public override ulong CreateDataRow() {
			if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];
			JobCraftsman.JobCraftsmanDataRow row = new JobCraftsman.JobCraftsmanDataRow();
			GameSaveSystem.SaveRow(row, this);
			row.SetBaseJobRow(this);
			return row.id;
		}
		
		/// <summary>
		/// This row defines no constructor, so unlike the other rows it does not set id or rowType
		/// itself.
		/// </summary>
		public class JobCraftsmanDataRow : JobDataRow {
			public override ISaveable Extract() {
				JobCraftsman job = new JobCraftsman();
				SetBaseJob(job);
				return job;
			}
		}
	}
}
