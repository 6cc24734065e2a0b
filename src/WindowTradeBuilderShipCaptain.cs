/*
 * Builds the captain's ship-hiring menu and runs haggling over the daily rate. The rate comes from
 * a price table indexed by a haggle level that successful persuasion moves toward the cheaper end
 * and each completed purchase resets to zero. Buying a rental checks gold and party room, pays,
 * returns any glowstone tied to this captain, then puts the captain's ship on a free adjacent
 * water hex and moves the player there. Haggling spends one persuade check, resolves through an
 * event card skill check, and rebuilds the menu so the new prices and haggle availability show.
 */
using Defiance;
using Defiance.SaveSystem;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage
{
    public class WindowTradeBuilderShipCaptain : WindowTradeBuilder
    {
        /// <summary>
        /// Daily rates as initialized run from dearest to cheapest; currentHirePriceLevel indexes
        /// this array, so level 0 is 50 per day and the last index is the haggling floor.
        /// </summary>
        [Design]
        private int[] shipHirePrices = new int[] { 50, 35, 25 };
        [Design]
        private int priceChangeOnSuccess = 1;
        [Design]
        private int priceChangeOnCritSuccess = 2;
        [Design]
        private int skillupOnSuccessChance = 66;
        [Design]
        private float rentalOverChargeMultiplier = 4;
        [Design]
        private float restlessCrewMultiplier = 2;
        [Design]
        private int haggleDC = 15;

        /// <summary>
        /// Index into shipHirePrices, kept within the array by the clamps in CompleteHaggle and
        /// reset to 0 after each purchase.
        /// </summary>
        private int currentHirePriceLevel;

        public Character captain;

        protected override void StartMenu()
        {
            GenerateShipRentalItems();
        }

        private void GenerateShipRentalItems()
        {
            NPCMenuHeaderData data = new NPCMenuHeaderData();
            data.headerText = "Ship Hiring";
            data.filter = NPCMenuFilter.Action;
            HUDController.Instance.AddTradeHeaderToMenu(data);

            int pricePerDay = shipHirePrices[currentHirePriceLevel];
            // All three rentals share this weekly fee, so a service's base cost is weeklyCost
            // times its week count; at level 1 a three-week hire is 35 * daysPerWeek * 3 before
            // price adjustment.
            int weeklyCost = pricePerDay * WorldDate.daysPerWeek;

            ItemOrService serviceWeek = GenerateRentalService("Hire ship for one week", "hireOneWeek", pricePerDay, weeklyCost, 1);
            ItemOrService serviceThreeWeek = GenerateRentalService("Hire ship for three weeks", "hireThreeWeeks", pricePerDay, weeklyCost, 3);
            ItemOrService serviceSixWeek = GenerateRentalService("Hire ship for six weeks", "hireSixWeeks", pricePerDay, weeklyCost, 6);

            CreateHireShipItem("Hire One Week", pricePerDay, "one week", serviceWeek);
            CreateHireShipItem("Hire Three Weeks", pricePerDay, "three weeks", serviceThreeWeek);
            CreateHireShipItem("Hire Six Weeks", pricePerDay, "six weeks", serviceSixWeek);

            // Haggling is offered only while the player has persuade checks left and a cheaper
            // level still exists.
            if (Game.Instance.player.persuadeChecks > 0 && currentHirePriceLevel < shipHirePrices.Length - 1)
            {
                CreateHaggleItem();
            }
        }

        private void CreateHireShipItem(string title, int pricePerDay, string durationTooltip, ItemOrService service)
        {
            // The description shows the adjusted cost, while PurchaseShipRental checks and spends
            // service.cost.
            int cost = (int)service.adjustedCost;

            NPCMenuItemOrService menuItem = new NPCMenuItemOrService(service);
            menuItem.icon = "Action";
            menuItem.name = title;
            menuItem.description = $"For {Tag.Gold(cost)} hire a ship for {durationTooltip} ({Tag.Gold(pricePerDay)} per day).";
            menuItem.filter = NPCMenuFilter.Action;

            menuItem.action = (Services.Service serviceTemplate) =>
            {
                PurchaseShipRental(service);
            };

            HUDController.Instance.AddTradeItemToMenu(menuItem);
        }

        private void CreateHaggleItem()
        {
            NPCMenuOptionData menuItem = new NPCMenuOptionData();
            menuItem.icon = "Action";
            menuItem.name = "Haggle";
            menuItem.description = "Attempt to haggle down the daily price of hiring a ship.";
            menuItem.filter = NPCMenuFilter.Action;

            menuItem.action = (Services.Service serviceTemplate) =>
            {
                Haggle();
            };

            HUDController.Instance.AddTradeItemToMenu(menuItem);
        }

        private ItemOrService GenerateRentalService(string name, string id, int pricePerDay, int oneWeekFee, int weeks)
        {
            // The payload holds the rental length in days (weeks times daysPerWeek) and the daily
            // rate; executeMethod is run by PurchaseShipRental after payment.
            ItemOrService service = new ItemOrService(name, id, oneWeekFee * weeks, 0, 0, false)
            {
                executeMethod = CreateHiredShip,
                payload = GenerateRentalData(WorldDate.daysPerWeek * weeks, pricePerDay)
            };

            PriceAdjuster.CalculateBuyPrice(service);
            return service;
        }

        private void CreateHiredShip(object payload)
        {
            ShipRentalData data = payload as ShipRentalData;
            Player.Log($"Player has rented a ship for {(data.rentalEndDate - Game.Instance.Now).InDays} days");

            BoatShip ship = (FactExtensions.Get<Job>(captain, Facts.job) as JobShipCaptain).ship;
            Location playerPos = Game.Instance.world.locationDictionary[Game.Instance.player.currentLocation.Position];
            // Takes the first adjacent water hex with no boat; when none is free the method
            // returns without moving the ship, after PurchaseShipRental has already taken payment.
            Location location = playerPos.GetAdjacentWaterHexes().Where(hex => hex.boat == null).FirstOrDefault();

            if (location == null)
            {
                return;
            }

            ship.UpdateLocation(location);
            ship.HireShip(data);
            ship.captain = captain;
            // The captain starts following the player; PurchaseShipRental checks for a free party
            // slot before paying.
            captain.StartFollowing(Game.Instance.player);

            HUDController.Instance.HideWindowTrade();
            Game.Instance.TravelTo(location);
            HUDController.Instance.ChangeSceneSetup(SceneSetup.HexMap);
        }

        private ShipRentalData GenerateRentalData(int days, int pricePerDay)
        {
            // Overcharge is the daily rate times 4, truncated, and the restless-crew date lies at
            // twice the rental length. For a 21-day rental at 35 per day: overcharge 140, rental
            // ends in 21 days, restless threshold in 42 days.
            int overCharge = (int)(pricePerDay * rentalOverChargeMultiplier);
            WorldDate restlessThreshold = Game.Instance.Now.AddDays((int)(days * restlessCrewMultiplier));
            return new ShipRentalData
            {
                rentalEndDate = Game.Instance.Now.AddDays(days),
                rentalOverCharge = overCharge,
                restlessCrewThreshold = restlessThreshold
            };
        }

        private void PurchaseShipRental(ItemOrService service)
        {
            Player.Log("Player is trying to purchase a ship rental from a captain.");
            Player player = Game.Instance.player;
            // Checks run in order: missing service, too little gold for service.cost, then a full
            // party; each refusal sets the conversation text and changes nothing else.
            if (service == null)
            {
                return;
            }
            else if (service.cost > player.inventory.Gold)
            {
                SystemConversation.SetPrimaryConversationText("You don't have enough gold.", true);
                return;
            }
            else if (player.followers.Count >= Constants.maxCompanions)
            {
                SystemConversation.SetPrimaryConversationText("You don't have enough room in your party.", true);
                return;
            }

            Game.Instance.SpendPockets((int)service.cost, new SpendDetails { reason = SpendReason.HireShip });
            // Resetting the level makes the next menu build show full prices again.
            currentHirePriceLevel = 0;
            Game.Instance.PassHours(service.duration);
            SystemConversation.SetPrimaryConversationText("We set sail when you're ready.", true);

            // Only a glowstone bound to this captain is taken back, and the job's gaveGlowstone
            // flag is cleared with it.
            Item glowstone = player.inventory.GetItemAggregatesOfType(typeof(Glowstone)).Where(ia => (ia.item as Glowstone).captain == captain).FirstOrDefault()?.item;
            if (glowstone != null)
            {
                player.inventory.Remove(glowstone);
                (FactExtensions.Get<Job>(captain, Facts.job) as JobShipCaptain).gaveGlowstone = false;
                Game.Instance.Notice($"You hand back the glowstone to {captain.FirstName}.");
            }

            // Runs CreateHiredShip with the rental data last, after payment and the glowstone
            // handoff.
            service.executeMethod?.Invoke(service.payload);
        }

        private void Haggle()
        {
            Player.Log("Player is haggling with the ship captain");
            Game.Instance.player.persuadeChecks--;

            // The DC shown on the card combines haggleDC with the captain's well-being modifier;
            // CompleteHaggle passes the two to SkillCheck separately.
            int dc = haggleDC + captain.WellBeingPersuadeModifier();
            EventCardManager.CardSkillCheck(Stat.Persuasion, dc, CompleteHaggle);
        }

        private void CompleteHaggle(int roll)
        {
            SkillTestResult result = Game.Instance.player.SkillCheck(Stat.Persuasion, haggleDC, captain.WellBeingPersuadeModifier(), roll);
            string title = string.Empty;
            string icon = string.Empty;
            string description = string.Empty;
            // Captured before the level changes so the description can show both the old and the
            // new rate.
            int currentPrice = shipHirePrices[currentHirePriceLevel];
            bool gainSkillup = false;

            if (result.CritSuccess)
            {
                title = "Critical Success!";
                icon = "skillup";
                // A critical success moves two levels, clamped to the last index: from level 0
                // this gives min(2, 2) = 2, dropping the rate from 50 to 25.
                currentHirePriceLevel = Mathf.Min(currentHirePriceLevel + priceChangeOnCritSuccess, shipHirePrices.Length - 1);
                description = $"You are able to talk the daily price down from {Tag.Gold(currentPrice)} to {Tag.Gold(shipHirePrices[currentHirePriceLevel])}";
                gainSkillup = true;
            }
            else if (result.Success)
            {
                title = "Success!";
                icon = "skillup";
                currentHirePriceLevel = Mathf.Min(currentHirePriceLevel + priceChangeOnSuccess, shipHirePrices.Length - 1);
                description = $"You are able to talk the daily price down from {Tag.Gold(currentPrice)} to {Tag.Gold(shipHirePrices[currentHirePriceLevel])}";
                // A plain success grants a skill point only when the chance roll passes; a
                // critical success always does.
                if (skillupOnSuccessChance.Roll())
                {
                    gainSkillup = true;
                }
            }
            else if (result.Fail)
            {
                title = "Fail!";
                icon = "skilldown";
                description = "You fumble over your words.";
                // Failures lower the captain's relationship with the player: a smaller random
                // penalty for a fail, a larger one for a critical fail.
                int relationshipChange = -utility.RandomRange(6, 10);
                captain.Interact(MemoryType.Negotiate, "Negotiate Failure", Game.Instance.player, relationshipChange);
            }
            else if (result.CritFail)
            {
                title = "Critical Fail!";
                icon = "skilldown";
                description = "In your eagerness you insult the merchant.";
                int relationshipChange = -utility.RandomRange(15, 25);
                captain.Interact(MemoryType.Negotiate, "Negotiate Failure", Game.Instance.player, relationshipChange);
            }

            if (gainSkillup)
            {
                description += $"\n{Stat.Persuasion} Skill +1";
                Game.Instance.player.AdjustStat(Stat.Persuasion, 1);
            }

            EventCardManager.QueueEventCard(new EventCardData(title, icon, description, EventCardAction.None, null, "", true, result.resultString, result.total.ToString(), result.resultLabels, result.DisplayDifficulty));
            // After the result card is queued, the menu is rebuilt so prices and the Haggle entry
            // reflect the new level and the remaining checks.
            showStartMenu?.Invoke(null);
            BuildStartMenu();
        }
    }
}
