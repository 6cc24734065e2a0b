/*
 * Sells the player temporary use of a ship captain's vessel, priced per day at a haggle level the
 * interaction keeps between menu visits. SubMenu builds three rental offers of one, three and six
 * weeks, each an ItemOrService whose payload is a ShipRentalData and whose execute method is
 * CreateHiredShip. Buy checks gold, party room and a free adjacent water hex before spending,
 * resets the price level, takes back any glowstone from this captain and then runs the execute
 * method, which places the ship, hires it and makes the captain follow the player. Haggle spends a
 * persuade check and, through CompleteHaggle, can move the level toward cheaper prices.
 */
using Defiance;
using Defiance.SaveSystem;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Archmage
{
	public class InteractionHireShip : InteractionNPC
	{
		private int currentHirePriceLevel = 0; // Zero is the default price for hiring
		
		/// <summary>
		/// Daily prices indexed by currentHirePriceLevel, from dearest to cheapest; haggling only
		/// moves the index up, clamped to the last entry, so each added entry is one more haggle
		/// step.
		/// </summary>
		[DesignAttribute] private int[] shipHirePrices = new[] { 50, 35, 25 };
		[DesignAttribute] private int priceChangeOnSuccess = 1;
		[DesignAttribute] private int priceChangeOnCritSuccess = 2;
		[DesignAttribute] private int skillupOnSuccessChance = 66;
		[DesignAttribute] private float rentalOverChargeMultiplier = 4f;
		[DesignAttribute] private float restlessCrewMultiplier = 2f;
		[DesignAttribute] private int haggleDC = 15;

		public InteractionHireShip()
		{
			menuToAppearIn.Add("START");            //A list of scene names  where this interaction can occur.
			menuToAppearIn.Add("HEXSTART");       
			title = "Hire Ship";                     //External name/label of this interaction
			description = "Hire a ship for personal transport."; //Full description of the activity for interaction tool tip
			command = "TALK_HIRE_SHIP";            //Internal action name
			completionCommand = "START";        //scene to return back to after processing the interaction
			menuMethod = SubMenu;
			relationshipMin = -100000;
			relationshipMax = 100000;
			duration = 1;      //number of hours it takes to perform this interaction.
		}

		protected override bool SpecialRequirementsMet(Character npc)
		{
			if (npc == null) return false;

			bool isShipCaptain = npc.Has<Job>(Facts.job).AndNot(null).ThenGet(out Job j) && j.JobType == JobType.ShipCaptain;
			bool notHired = Game.Instance.player.followers.Contains(npc) == false;
			return isShipCaptain && notHired;
		}

		public override void SubMenu(object payload = null)
		{
			Menu.SetSubMenu(SubMenu);

			// Example: at level 0 the daily price is 50 and the one-week fee is 50 times
			// daysPerWeek; the three-week entry shows three such fees, matching the cost
			// GenerateRentalService sets.
			int hirePrice = shipHirePrices[currentHirePriceLevel];
			int weeklyPrice = hirePrice * WorldDate.daysPerWeek;

			ItemOrService[] rentalServices = new[]
			{
				GenerateRentalService("Hire ship for one week", "hireOneWeek", hirePrice, weeklyPrice, 1),	// menu item name, action, ship price, ship contract cost, duration in weeks
				GenerateRentalService("Hire ship for three weeks", "hireThreeWeeks", hirePrice, weeklyPrice, 3),
				GenerateRentalService("Hire ship for six weeks", "hireSixWeeks", hirePrice, weeklyPrice, 6)
			};
			
			CreateHireShipSubMenu($"Hire One Week", hirePrice, weeklyPrice, "one week", rentalServices[0]);
			CreateHireShipSubMenu($"Hire Three Weeks", hirePrice, weeklyPrice * 3, "three weeks", rentalServices[1]);
			CreateHireShipSubMenu($"Hire Six Weeks", hirePrice, weeklyPrice * 6, "six weeks", rentalServices[2]);

			// Haggle stays listed but is disabled with no persuade checks left or once the
			// cheapest price is reached.
			bool activateHaggle = Game.Instance.player.persuadeChecks > 0 && currentHirePriceLevel < shipHirePrices.Length - 1;
			Menu.SubMenuAdd("Haggle", "Attempt to haggle down the daily price of hiring a ship.", Haggle, activateHaggle, null);
		}

		private ItemOrService GenerateRentalService(string name, string id, int pricePerDay, int oneWeekFee, int weeks)
		{
			// Cost is the one-week fee times the weeks; the payload carries the rental length in
			// days with the same daily price.
			return new ItemOrService(name, id, oneWeekFee * weeks, 0, 0)
			{
				executeMethod = CreateHiredShip,
				payload = GenerateRentalData(weeks * WorldDate.daysPerWeek, pricePerDay)
			};
		}

		private ShipRentalData GenerateRentalData(int days, int pricePerDay)
		{
			// Example: at 50 a day the overtime charge is 200 a day; a three-week rental sets the
			// restless-crew date at twice its days from now.
			int overTimeCharge = (int)(pricePerDay * rentalOverChargeMultiplier);
			WorldDate restlessCrewThreshold = Game.Instance.Now.AddDays((int)(days * restlessCrewMultiplier));
			return new ShipRentalData
			{
				rentalEndDate = Game.Instance.Now.AddDays(days),
				rentalOverCharge = overTimeCharge,
				restlessCrewThreshold = restlessCrewThreshold
			};
		}

		private void CreateHireShipSubMenu(string title, int pricePerDay, int fee, string durationTooltip, ItemOrService service)
		{
			// The entry is enabled only when the player can pay its full fee; Buy checks the gold
			// again.
			Menu.SubMenuAdd(title,	$"For {Tag.Gold(fee)} hire a ship for {durationTooltip}" + $" ({Tag.Gold(pricePerDay)} per day).", service.actionId, Buy, Game.Instance.player.inventory.Gold >= fee, service);
		}

		private void Buy(object payload)
		{
			Player player = Game.Instance.player;
			Character captain = Game.Instance.CurrentNPC;

			if (!(payload is ItemOrService service)) return;

			// All three refusals return before any gold is spent or time passes, so a refused
			// purchase changes nothing.
			if (service.cost > player.inventory.Gold)
			{
				SystemConversation.SetPrimaryConversationText("You don't have enough gold.");
				return;
			}
			if (player.followers.Count >= Constants.maxCompanions)
			{
				SystemConversation.SetPrimaryConversationText("You don't have enough room in your party.");
				return;
			}
			if (!Game.Instance.world.locationDictionary[player.currentLocation.Position].GetAdjacentWaterHexes().Any(hex => hex.boat == null))
			{
				SystemConversation.SetPrimaryConversationText("There is no free water nearby to bring the ship in.");
				return;
			}

			Game.Instance.SpendPockets((int)service.cost, new SpendDetails { reason = SpendReason.HireShip });

			// A purchase drops the price back to the full rate, so a haggled discount covers one
			// hire only.
			currentHirePriceLevel = 0;
			Game.Instance.PassHours(service.duration);
			SystemConversation.SetPrimaryConversationText("We set sail when you're ready.");
			
			// Only a glowstone tied to this captain is taken back, and the captain's job flag is
			// cleared to match.
			Item glowstoneItem = player.inventory.GetItemAggregatesOfType(typeof(Glowstone), false).Where(ia => (ia.item as Glowstone).captain == captain).FirstOrDefault()?.item;

			// Remove Glowstone if player gives back.
			if (glowstoneItem != null)
			{
				player.inventory.Remove(glowstoneItem);
				(captain.Job as JobShipCaptain).gaveGlowstone = false;
				Game.Instance.Notice("You hand back the glowstone to " + captain.FirstName + ".");
			}
				
			// CreateHiredShip runs last, after payment and time passing.
			service.executeMethod?.Invoke(service.payload);
		}

		private void CreateHiredShip(object payload)
		{
			ShipRentalData rentalData = payload as ShipRentalData;
			BoatShip ship = (Game.Instance.CurrentNPC.Job as JobShipCaptain).ship;
			// Uses the same free-hex test as Buy, so the first free adjacent water hex becomes the
			// spawn point.
			Location spawn = Game.Instance.world.locationDictionary[Game.Instance.player.currentLocation.Position].GetAdjacentWaterHexes().Where(hex => hex.boat == null).FirstOrDefault();
			
			// When no adjacent water hex is free, the ship is not placed; Buy checks this before
			// any gold is spent.
			if (spawn == null) return;
			
			ship.UpdateLocation(spawn);
			
			ship.HireShip(rentalData);
			ship.captain = Game.Instance.CurrentNPC;
			
			// The captain joins the player's followers, which is why Buy checks party size and
			// SpecialRequirementsMet excludes captains already following.
			Game.Instance.CurrentNPC.StartFollowing(Game.Instance.player);
			Game.Instance.TravelTo(spawn);
		}

		private void Haggle(object payload)
		{
			// The persuade check is spent before the roll, so a failed haggle still uses it up.
			Game.Instance.player.persuadeChecks--;
			int difficulty = haggleDC + Game.Instance.CurrentNPC.WellBeingPersuadeModifier();
			EventCardManager.CardSkillCheck(Stat.Persuasion, difficulty, (roll) => CompleteHaggle(roll));
		}

		private void CompleteHaggle(int roll)
		{
			SkillTestResult result = Game.Instance.player.SkillCheck(Stat.Persuasion, haggleDC, Game.Instance.CurrentNPC.WellBeingPersuadeModifier(), roll);

			string title = string.Empty;
			string callback = string.Empty;
			string reaction = string.Empty;
			int oldPrice = shipHirePrices[currentHirePriceLevel];
			bool statUp = false; // applies stat up

			if (result.CritSuccess)
			{
				title = "Critical Success!";
				callback = "skillup";
				// Example: from level 0 a critical success moves two steps to 25; from level 1 it
				// is clamped to the last index, so 35 also becomes 25.
				currentHirePriceLevel = Math.Min(currentHirePriceLevel + priceChangeOnCritSuccess, shipHirePrices.Length - 1);
				reaction = $"You are able to talk the daily price down from {Tag.Gold(oldPrice)} to {Tag.Gold(shipHirePrices[currentHirePriceLevel])}";
				statUp = true;
			}
			else if (result.Success)
			{
				title = "Success!";
				callback = "skillup";
				// A plain success moves one step, 50 to 35, and grants the skill only when
				// skillupOnSuccessChance.Roll passes; a critical success always grants it.
				currentHirePriceLevel = Math.Min(currentHirePriceLevel + priceChangeOnSuccess, shipHirePrices.Length - 1);
				reaction = $"You are able to talk the daily price down from {Tag.Gold(oldPrice)} to {Tag.Gold(shipHirePrices[currentHirePriceLevel])}";
				if (skillupOnSuccessChance.Roll())
					statUp = true;
			}
			else if (result.Fail)
			{
				title = "Fail!";
				callback = "skilldown";
				reaction = "You fumble over your words.";
				// Failure leaves the price level as is and lowers the captain's relationship by 6
				// to 10; a critical fail costs 15 to 25.
				int value = -utility.RandomRange(6, 10);
				Game.Instance.CurrentNPC.Interact(MemoryType.Negotiate, "Negotiate Failure", Game.Instance.player, value);
			}
			else if (result.CritFail)
			{
				title = "Critical Fail!";
				callback = "skilldown";
				reaction = "In your eagerness you insult the merchant.";
				int value = -utility.RandomRange(15, 25);
				Game.Instance.CurrentNPC.Interact(MemoryType.Negotiate, "Negotiate Failure", Game.Instance.player, value);
			}

			if (statUp)
			{
				reaction += $"\n{Stat.Persuasion} Skill +1";
				Game.Instance.player.AdjustStat(Stat.Persuasion, 1);
			}
			EventCardManager.QueueEventCard(new EventCardData(title, callback, reaction, EventCardAction.None, null, "", true, result.resultString, result.total.ToString(), result.resultLabels, result.DisplayDifficulty));
			Menu.Refresh();
		}
	}
}
