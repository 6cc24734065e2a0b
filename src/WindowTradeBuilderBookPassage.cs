/*
 * Builds the dock menu: one hire-a-ship entry for each town reachable by water, priced by path
 * length and party size, plus an action that brings a ship captain into the conversation. Buying a
 * passage spends the adjusted price, then runs a loading screen whose single step starts the
 * passage encounter from this dock's town. When no stored captain is present, one is picked from
 * the dock's captain jobs and stored on the dock for later requests.
 */
using Defiance;
using Defiance.SaveSystem;
using System.Collections.Generic;
using UnityEngine;

namespace Archmage
{
    public class WindowTradeBuilderBookPassage : WindowTradeBuilder
    {
        [Design]
        private static int BaseCostPerHex = 20;
        [Design]
        private static int ExtraCostPerDraftCreature = 10;

        public Docks docks;

        protected override void StartMenu()
        {
            NPCMenuHeaderData data;
            List<TownWaterConnection> linkedTowns = docks.town.GetTownsConnectedByWater();
            // The Destinations header is added only when at least one water-connected town exists;
            // the Actions header and the Find Captain entry are always added.
            if (linkedTowns != null && linkedTowns.Count > 0)
            {
                data = new NPCMenuHeaderData();
                data.headerText = "Destinations";
                data.filter = NPCMenuFilter.BookPassage;
                HUDController.Instance.AddTradeHeaderToMenu(data);
                foreach (TownWaterConnection linkedTown in linkedTowns)
                {
                    GenerateTravelItem(linkedTown);
                }
            }

            data = new NPCMenuHeaderData();
            data.headerText = "Actions";
            data.filter = NPCMenuFilter.Action;
            HUDController.Instance.AddTradeHeaderToMenu(data);
            GenerateFindCaptainItem();
        }

        private void GenerateTravelItem(TownWaterConnection connection)
        {
            // A connection back to the dock's own town gets no entry.
            if (connection.town == docks.town)
            {
                return;
            }

            List<Location> path = Game.Instance.world.FindWaterPath(docks.town, connection.town);
            // Cost per hex grows with the player's creature count: with 2 creatures it is 20 + 10
            // * 2 = 40 per hex, so a 5-hex path costs 200 before PriceAdjuster changes it.
            int costPerHex = BaseCostPerHex + ExtraCostPerDraftCreature * Game.Instance.player.GetCreatures().Count;
            int cost = path.Count * costPerHex;
            ItemOrService service = new ItemOrService("Hire Ship to " + connection.town.name, "hireShip", cost, 0, 0, false);
            service.executeMethod = TravelTo;

            service.payload = connection;
            service.duration = 0;
            PriceAdjuster.CalculateBuyPrice(service, docks);

            NPCMenuItemOrService menuItem = new NPCMenuItemOrService(service);
            menuItem.icon = "BookPassage";
            menuItem.name = connection.town.name;
            menuItem.description = "Hire ship to travel to the town " + connection.town.name;
            menuItem.filter = NPCMenuFilter.BookPassage;

            menuItem.action = (Services.Service serviceTemplate) =>
            {
                // Payment uses the adjusted cost, and travel starts only when SpendPockets reports
                // success.
                if (Game.Instance.SpendPockets((int)service.adjustedCost, new SpendDetails { reason = SpendReason.HireShip }))
                {
                    TravelTo(connection);
                }
            };

            HUDController.Instance.AddTradeItemToMenu(menuItem);
        }

        public void TravelTo(object payload)
        {
            // Payloads of any other type are ignored.
            if (payload is TownWaterConnection endingTown)
            {
                Player.Log("Player is booking passage to " + endingTown.town.name);
                // Travel is deferred into a loading-screen action, so the encounter starts only
                // when the loading queue runs EndLoading.
                LoadActionQueue queue = new LoadActionQueue(new LoadAction(() => EndLoading(endingTown), "Traveling"));
                ApplicationMaster.Instance.DoLoadingScreen(queue, LoadingType.RandomImages);
            }
        }

        private void EndLoading(TownWaterConnection endingTown)
        {
            Game.Instance.RunEncounter(new EncounterBookPassage(docks.town, endingTown));
        }

        private void GenerateFindCaptainItem()
        {
            NPCMenuOptionData menuItem = new NPCMenuOptionData();
            menuItem.icon = "Action";
            menuItem.name = "Find Captain";
            menuItem.description = "Talk to a ship captain about hiring a ship";
            menuItem.filter = NPCMenuFilter.Action;

            menuItem.action = (Services.Service serviceTemplate) =>
            {
                FindCaptain();
            };

            HUDController.Instance.AddTradeItemToMenu(menuItem);
        }

        private void FindCaptain()
        {
            Player.Log("Player has asked to speak to a ship captain");
            Character captain = docks.captain;
            // A stored captain is reused only while the conversation system reports them present;
            // otherwise a new one is picked from the dock's captain jobs.
            if (captain != null && SystemConversation.Instance.IsCharacterPresent(captain))
            {
                Game.Instance.SetCurrentNPC(captain);
            }
            else
            {
                List<JobShipCaptain> jobs = docks.GetJobByType<JobShipCaptain>();
                if (jobs.IsEmpty())
                {
                    Game.Instance.Notice("There are no captains available to talk to right now.", false);
                    return;
                }

                JobShipCaptain chosenJob = jobs.ChooseOne();
                // The picked captain's home port is set to this town and the captain is stored on
                // the dock, so later requests take the reuse branch while that captain is present.
                chosenJob.homePort = docks.town;

                docks.captain = chosenJob.Character;
                captain = docks.captain;
                captain.Visit(docks, false);
                Game.Instance.SetCurrentNPC(captain);
            }
        }
    }
}
