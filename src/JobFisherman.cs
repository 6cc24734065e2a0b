/*
 * Fisherman job. Its Produce takes existing fish out of the workplace's top-level location instead
 * of making new items. It first requires that location to have a resource whose acquire action is
 * Fish. It then draws distinct fish at random from the location's inventory, stamps each with the
 * worker's name and town, and records a catch memory. It also supplies activity phrases, weapons
 * and a save row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage {
	public class JobFisherman : Job {
		public JobFisherman() : base("Fisherman") { }
		
		/// <summary>
		/// The tag is not read, and quantity is capped by the fish available. For example, asking
		/// for 5 with 2 fish present returns 2 items.
		/// </summary>
		public override List<Item> Produce(ItemTag tag, int quantity = 1) {
			List<Item> items = new List<Item>();
			Location location = workplace.GetTopLevelLocation();
			// Without a Fish-acquire resource, the method returns an empty list and records no
			// memory.
			if (location.resources.Where(r => r.creates.acquireAction == AcquireAction.Fish).ToList().Count == 0) {
				return new List<Item>();
			}
			
			List<Item> availableFish = location.inventory.GetItemsWithTag(ItemTag.Fish);
			// With no fish in the inventory, the method records a Job memory and returns an empty
			// list.
			if (availableFish.Count == 0) {
				Character.brain.Remember(MemoryType.Job, Character, "Nothing to catch" + location.NameAndPosition);
				return new List<Item>();
			}
			
			quantity = Math.Min(quantity, availableFish.Count);
			for (int i = 0; i < quantity; i++) {
				Character self = Character;
				// Picks from the list gathered before the loop; each chosen fish is dropped from
				// that list so the same id is not chosen twice.
				string acquireId = utility.ChooseOne(availableFish).id;
				availableFish.Remove(availableFish.First(f => f.id == acquireId));
				// The item handed out is whatever TakeItem returns for the chosen id, not the
				// element that was in availableFish.
				Item item = location.inventory.TakeItem(acquireId);
				item.creator = self.FullName;
				item.origin = workplace.town.name;
				self.brain.Remember(MemoryType.Job, self, "Caught " + item.GetName());
				items.Add(item);
			}
			
			return items;
		}

		public override string GetWorkActivity(bool firstPerson = true) {
			List<string> activities = new List<string>();
			// One of three phrases is picked; when firstPerson is true, "is " goes in front.
			activities.Add("casting a line.");
			activities.Add("fiddling with a net");
			activities.Add("chopping off heads");
			
			string str = "";
			if (firstPerson) str += "is ";
			return str += utility.ChooseOne(activities);
		}
		
		protected override List<WeaponType> GetWeaponTypes() {
			return new List<WeaponType> {
				WeaponType.Dagger, WeaponType.Mace
			};
		}
		
		public override ulong CreateDataRow() {
			// Returns the id recorded in visitedObjects if this job was already saved.
			if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];
			JobFisherman.DataRow row = new JobFisherman.DataRow();
			GameSaveSystem.SaveRow(row, this);
			row.SetBaseJobRow(this);
			return row.id;
		}
		
		public class DataRow : Job.JobDataRow {
			public DataRow() {
				id = GameSaveSystem.GetNextId();
				rowType = typeof(JobFisherman.DataRow).ToString();
			}

			/// <summary>
			/// Recreates a JobFisherman and restores its base fields through SetBaseJob.
			/// </summary>
			public override ISaveable Extract() {
				JobFisherman job = new JobFisherman();
				SetBaseJob(job);
				return job;
			}
		}
	}
}
