/*
 * Runs an art workshop where the player commissions paintings and sculptures instead of buying
 * stock. Six static design entries give each size its cost, days of work and difficulty.
 * InitializeAvailableCommissions turns them into recipes that need dye or marble. Choosing a
 * recipe runs CommissionArt, which checks ingredients and gold; ApplyCommission then takes them
 * and queues a CommissionJob. Visits advance the first queued job, OnCommissionCompletion either
 * delays it or moves its items into completedCommissions, and PickupCommission hands them over.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Defiance;
using UnityEngine;

namespace Archmage
{
	public class ArtistWorkshop : Building
	{
		public ArtistWorkshop()
		{
            name = "Artist Workshop";
            menuPrompt = "Artist Workshop";
            canVisit = true;
            baseBackground = "Textures/scene/ArtistWorkshop";
            buildingCategory = BuildingCategory.Workshop;
            buildingType = BuildingType.ArtistWorkshop;
            minimumTownSize = TownSize.Village;
            minimumEconomy = EconomyState.Poor;
            onlyOnePerTown = true;

			buildingAudioData.audioID = "AMB_Town_ArtistWorkshop_Med";

            needs.Add(ItemTag.Stone);
            needs.Add(ItemTag.Jewelry);
            produces.Add(ItemTag.Art);
			OwnerJobType = JobType.Artist;
		}

		/// <summary>
		/// Design values for each commission size. cost is the base gold, daysToMake is turned into
		/// hours when recipes are built, and DC is the difficulty of the artist's Creativity check.
		/// </summary>
		[Defiance.SaveSystem.DesignAttribute]
		private static ArtCommissionData SmallPainting = new ArtCommissionData
		{
			cost = 250,
			daysToMake = 20,
			DC = 5
		};
		[Defiance.SaveSystem.DesignAttribute]
		private static ArtCommissionData MediumPainting = new ArtCommissionData
		{
			cost = 500,
			daysToMake = 40,
			DC = 8
		};
		[Defiance.SaveSystem.DesignAttribute]
		private static ArtCommissionData LargePainting = new ArtCommissionData
		{
			cost = 1000,
			daysToMake = 60,
			DC = 12
		};
		[Defiance.SaveSystem.DesignAttribute]
		private static ArtCommissionData SmallSculpture = new ArtCommissionData
		{
			cost = 500,
			daysToMake = 40,
			DC = 5
		};
		[Defiance.SaveSystem.DesignAttribute]
		private static ArtCommissionData MediumSculpture = new ArtCommissionData
		{
			cost = 1000,
			daysToMake = 80,
			DC = 10
		};
		[Defiance.SaveSystem.DesignAttribute]
		private static ArtCommissionData LargeSculpture = new ArtCommissionData
		{
			cost = 2000,
			daysToMake = 160,
			DC = 15
		};

		public class ArtCommissionData
		{
			[Defiance.SaveSystem.DesignAttribute]
			public int cost;
			[Defiance.SaveSystem.DesignAttribute]
			public int daysToMake;
			[Defiance.SaveSystem.DesignAttribute]
			public int DC;
		}

		public override void OnBuilt()
		{
			base.OnBuilt();
			AddJob(new JobArtist());

			InitializeAvailableCommissions();
		}

		/// <summary>
		/// Each recipe needs 1, 2 or 4 units of its material for the small, medium and large sizes.
		/// Work time is days times WorldDate.hoursPerDay, so a large sculpture takes 160 days of
		/// hours. Every call appends all six recipes, and the refresh path calls it only when the
		/// list is empty.
		/// </summary>
		private void InitializeAvailableCommissions()
		{
			KeyValuePair<Item, int> art;
			Dictionary<ItemTag, int> needs;

			art = new KeyValuePair<Item, int>(new PaintingSmall(), 1);
			needs = new Dictionary<ItemTag, int>();
			needs.Add(ItemTag.Dye, 1);
			commissionsAvailable.Add(new CommissionRecipe(needs, art, SmallPainting.cost, WorldDate.hoursPerDay * SmallPainting.daysToMake, SmallPainting.DC));

			art = new KeyValuePair<Item, int>(new PaintingMedium(), 1);
			needs = new Dictionary<ItemTag, int>();
			needs.Add(ItemTag.Dye, 2);
			commissionsAvailable.Add(new CommissionRecipe(needs, art, MediumPainting.cost, WorldDate.hoursPerDay * MediumPainting.daysToMake, MediumPainting.DC));

			art = new KeyValuePair<Item, int>(new PaintingLarge(), 1);
			needs = new Dictionary<ItemTag, int>();
			needs.Add(ItemTag.Dye, 4);
			commissionsAvailable.Add(new CommissionRecipe(needs, art, LargePainting.cost, WorldDate.hoursPerDay * LargePainting.daysToMake, LargePainting.DC));

			art = new KeyValuePair<Item, int>(new SculptureSmall(), 1);
			needs = new Dictionary<ItemTag, int>();
			needs.Add(ItemTag.Marble, 1);
			commissionsAvailable.Add(new CommissionRecipe(needs, art, SmallSculpture.cost, WorldDate.hoursPerDay * SmallSculpture.daysToMake, SmallSculpture.DC));

			art = new KeyValuePair<Item, int>(new SculptureMedium(), 1);
			needs = new Dictionary<ItemTag, int>();
			needs.Add(ItemTag.Marble, 2);
			commissionsAvailable.Add(new CommissionRecipe(needs, art, MediumSculpture.cost, WorldDate.hoursPerDay * MediumSculpture.daysToMake, MediumSculpture.DC));

			art = new KeyValuePair<Item, int>(new SculptureLarge(), 1);
			needs = new Dictionary<ItemTag, int>();
			needs.Add(ItemTag.Marble, 4);
			commissionsAvailable.Add(new CommissionRecipe(needs, art, LargeSculpture.cost, WorldDate.hoursPerDay * LargeSculpture.daysToMake, LargeSculpture.DC));
		}

		public override List<Item> ProduceItems(System.Random random)
		{
			return base.ProduceItems(random);
		}

		/// <summary>
		/// commissionJobs works as a queue in which only the first entry makes progress.
		/// completedCommissions holds finished art waiting for pickup.
		/// </summary>
		List<CommissionJob> commissionJobs = new List<CommissionJob>();
		List<ItemAggregate> completedCommissions = new List<ItemAggregate>();

		/// <summary>
		/// SetBaseLocationRow and SetBaseLocation assign both lists by reference, so the row and
		/// the workshop share the same list objects rather than copies.
		/// </summary>
		public class BuildingDataRow : Building.AbstractBuildingDataRow
		{
			List<CommissionJob> commissionJobs = new List<CommissionJob>();
			public List<ItemAggregate> completedCommissions = new List<ItemAggregate>();
			public BuildingDataRow()
			{
				id = GameSaveSystem.GetNextId();
				rowType = typeof(BuildingDataRow).ToString();
			}

			public override Defiance.SaveSystem.ISaveable Extract()
			{
				var building = new ArtistWorkshop();
				SetBaseLocation(building);
				return building;
			}

			public override void SetBaseLocationRow(Location location)
			{
				base.SetBaseLocationRow(location);
				ArtistWorkshop workshop = location as ArtistWorkshop;
				commissionJobs = workshop.commissionJobs;
				completedCommissions = workshop.completedCommissions;
			}

			public override void SetBaseLocation(Location location)
			{
				base.SetBaseLocation(location);
				(location as ArtistWorkshop).commissionJobs = commissionJobs;
				(location as ArtistWorkshop).completedCommissions = completedCommissions;
			}
		}

		/// <summary>
		/// Commission offers are shown only while no job is queued. The ready and delay messages
		/// read the first entry of each list, and the offer list is rebuilt if it is empty.
		/// </summary>
		protected override void RefreshTradeMenuInternal(object payload = null)
		{
			if (completedCommissions.Count > 0)
			{
				SystemConversation.SetPrimaryConversationText("Your " + completedCommissions[0].item.GetName() + " is ready to be picked up.");
			}
			if (commissionJobs.Count > 0 && commissionJobs[0].isDelayed)
			{
				// Hours become whole days by integer truncation. Math.Abs keeps the shown count
				// positive even if the remaining time has fallen below zero.
				int delayDays = (int)(commissionJobs[0].timeToCompletion / WorldDate.hoursPerDay);
				SystemConversation.SetPrimaryConversationText(string.Format("Sorry, your current commission for {0} is delayed by {1} days", commissionJobs[0].outputItem.GetName(), Math.Abs(delayDays)));
			}

			if(commissionJobs.Count == 0)
			{
				var headerData = new NPCMenuHeaderData();
				headerData.headerText = "Art Commissions";
				headerData.filter = NPCMenuFilter.Treasure;
				HUDController.Instance.AddTradeHeaderToMenu(headerData);

				if (commissionsAvailable.None())
				{
					InitializeAvailableCommissions();
				}
				foreach (var commissionRecipe in commissionsAvailable)
				{
					GenerateCommissionMenuItem(commissionRecipe);
				}
			}

			if(completedCommissions.Count > 0)
			{
				var headerData = new NPCMenuHeaderData();
				headerData.headerText = "Completed Commissions";
				headerData.filter = NPCMenuFilter.Treasure;
				HUDController.Instance.AddTradeHeaderToMenu(headerData);

				foreach (var aggregate in completedCommissions)
				{
					GeneratePickupMenuItem(aggregate);
				}
			}
			
		}

		private void GenerateCommissionMenuItem(CommissionRecipe recipe)
		{
			Item item = recipe.produces.Key;
			var data = new NPCMenuOptionData();
			data.icon = item.GetIcon();
			data.name = item.GetName();
			data.description = recipe.GetMenuDescription();
			data.basePrice = item.GetGoldValue();
			data.filter = NPCMenuFilter.Treasure;
			// PriceAdjuster runs after the action is assigned but before any click, so
			// data.adjustedPrice is set by the time CommissionArt reads it.
			data.action = (serviceTemplate) =>
			{
				CommissionArt(recipe, data);
			};
			PriceAdjuster.CalculateBuyPrice(data, item, this);

			HUDController.Instance.AddTradeItemToMenu(data);
		}

		private void GeneratePickupMenuItem(ItemAggregate aggregate)
		{
			var data = new NPCMenuOptionData();
			data.icon = aggregate.item.GetIcon();
			data.name = "Pick up completed " + aggregate.item.GetName();
			data.description = "Pick up your completed commission!";
			data.filter = NPCMenuFilter.Treasure;
			data.action = (serviceTemplate) =>
			{
				PickupCommission();
			};

			HUDController.Instance.AddTradeItemToMenu(data);
		}

		/// <summary>
		/// Checks each ingredient tag before gold and stops at the first shortfall with the
		/// matching reply. Nothing is removed from the player here.
		/// </summary>
		private bool CheckIfCommissionCanBePaid(CommissionRecipe recipe, NPCMenuOptionData data)
		{
			var playerInventory = Game.Instance.player.inventory;
			foreach (var need in recipe.needs)
			{
				// check that the player has the necessary items
				if (playerInventory.GetQuantity(need.Key) < need.Value)
				{
					SystemConversation.SetPrimaryConversationText("You don't have the necessary ingredients for that.");
					return false;
				}
			}
			if (playerInventory.Gold < data.adjustedPrice)
			{
				SystemConversation.SetPrimaryConversationText("It looks like you don't have enough money to commission that right now.");
				return false;
			}
			return true;
		}

		/// <summary>
		/// With no active worker it returns before taking anything. Otherwise the first worker's
		/// Creativity check sets prestige: 0 on failure, or else a random value from the check
		/// total up to twice it, so a total of 9 gives 9 to 18. Ingredients are removed and the
		/// adjusted price is paid into this building's inventory before the job is queued.
		/// </summary>
		private void ApplyCommission(CommissionRecipe recipe, NPCMenuOptionData data)
		{
			var artists = GetWorkersActive();
			if(artists.Count <= 0)
			{
				return;
			}
			SkillTestResult result = artists[0].SkillCheck(Stat.Creativity, recipe.difficulty, 0);
			// remove needed items
			foreach (var need in recipe.needs)
			{
				Game.Instance.player.inventory.RemoveByTag(need.Key, need.Value);
			}
			Game.Instance.player.inventory.PayGold(data.adjustedPrice, inventory);
			CommissionJob job = new CommissionJob(1, recipe.produces.Key, recipe.hoursOfWork, this);
			if(result.Success == false)
			{
				job.prestige = 0;
			}
			else
			{
				job.prestige = utility.RandomRange(result.total, result.total * 2);
			}
			commissionJobs.Add(job);
			SystemConversation.SetPrimaryConversationText("Great, I'll get to work on that! Check back here in about " + TimeUIText.GetInDays(recipe.hoursOfWork) + ".");
			HUDController.Instance.HideWindowTrade();
			Player.Log($"Player has made a commission for {job.outputItem} from ArtistWorkshop");
			ShowStartMenu();
		}

		private void CommissionArt(CommissionRecipe recipe, NPCMenuOptionData data)
		{
			Player.Log($"Player is attempting to commission {recipe} from ArtistWorkshop");
			bool canPay = CheckIfCommissionCanBePaid(recipe, data);
			if(canPay)
			{
				ApplyCommission(recipe, data);
			}
		}

		/// <summary>
		/// Moves as much of each finished commission as the player's inventory can hold and leaves
		/// the rest; a quantity of 1 with no free space stays waiting. Emptied entries are removed
		/// afterwards from a ToList copy, because removing from a List inside its own foreach
		/// throws.
		/// </summary>
		public void PickupCommission()
		{
			foreach (var commission in completedCommissions)
			{
				var spaceInPlayerInventory = Game.Instance.player.inventory.GetMaxItemsCouldBeAdded(commission.item);
				int numTransferred = Math.Min(spaceInPlayerInventory, commission.quantity);
				Game.Instance.player.inventory.Add(commission.item, numTransferred);
				commission.quantity -= numTransferred;
				Player.Log($"Player has picked up commission {commission.item} from ArtistWorkshop");
			}
			foreach (var aggregate in completedCommissions.Where(x => x.quantity <= 0).ToList())
			{
				completedCommissions.Remove(aggregate);
			}
			SystemConversation.SetPrimaryConversationText("Thank you, and come again!");
			ShowGenericSellableMenu().Wait();
		}

		/// <summary>
		/// In the branch where d100 rolls 33 or less, the front job gains 80 to 160 more hours and
		/// 1 to 3 prestige and is flagged as delayed, so it stays first in the queue. Otherwise it
		/// is dequeued and its items join completedCommissions.
		/// </summary>
		public override void OnCommissionCompletion(ItemAggregate newItems)
		{
			if(utility.d100() <= 33)
			{
				// delay the commission and raise its prestige
				commissionJobs[0].timeToCompletion += utility.RandomRange(80, 160);
				commissionJobs[0].prestige += utility.RandomRange(1, 3);
				commissionJobs[0].isDelayed = true;
			}
			else
			{
				if (commissionJobs.Count > 0)
				{
					commissionJobs.RemoveAt(0);
				}
				completedCommissions.Add(newItems);
			}
		}

		/// <summary>
		/// Elapsed time advances only the first job, and only while the workshop has an active
		/// worker.
		/// </summary>
		protected override void OnPlayerVisitInternal(System.Random random, WorldDateDifference time)
		{
			if (commissionJobs.Count > 0 && GetWorkersActive().Count > 0)
			{
				commissionJobs[0].UpdateCommissionCompletion(time);
			}
		}

		/// <summary>
		/// Trading is blocked while any commission is queued, which GetTradeRejectionText depends
		/// on.
		/// </summary>
		public override bool CanPlayerTradeHere()
		{
			if(commissionJobs.Count > 0)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Expects at least one queued job, which holds whenever CanPlayerTradeHere has returned
		/// false. Days are truncated hours, and Pluralize picks the word form for that count.
		/// </summary>
		public override string GetTradeRejectionText()
		{
			int days = (int)(commissionJobs[0].timeToCompletion / WorldDate.hoursPerDay);
			string msg = string.Empty;
			if(commissionJobs[0].isDelayed)
			{
				msg += "Sorry, the commission you placed for " + commissionJobs[0].outputItem.GetName() + " was delayed. ";
			}
			else
			{
				msg += "The commission you placed for " + commissionJobs[0].outputItem.GetName() + " isn't completed yet. ";
			}
			msg += "It should be ready in " + days.ToString() +" " + utility.Pluralize("day", days) + ".";
			return msg;
		}

		/// <summary>
		/// An already saved object returns its stored id. A new row takes in the commission lists
		/// through SetBaseLocationRow.
		/// </summary>
		public override ulong CreateDataRow()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey(this))
			{
				return GameSaveSystem.visitedObjects[this];
			}
			BuildingDataRow row = new BuildingDataRow();
			GameSaveSystem.SaveRow(row, this);
			row.SetBaseLocationRow(this);
			return row.id;
		}
	}
}
