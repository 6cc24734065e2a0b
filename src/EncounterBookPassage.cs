/*
 * Ship voyage shown as three menu steps. StartMenu resets per-voyage state, MidMenu rolls for a
 * random ShipTravelEvent, and EndMenu offers the exit. An event can add hours through
 * AddTravelTime. Leave ends the encounter and runs FinishShipTravel behind a loading screen. That
 * method moves the player, passes the voyage time, forces the destination docks into a usable
 * state and then runs the event's after-encounter step.
 */
using Defiance;
using Defiance.SaveSystem;

using UnityEngine.SceneManagement;

namespace Archmage
{
    public class EncounterBookPassage : Encounter
    {
        Town startingLocation;
        TownWaterConnection endingLocation;

        [Design]
        float hoursPerHexTravel = 6;
        [Design]
        int eventChance = 33;
        float extraTravelTime;
        ShipTravelEvent travelEvent;
        
        [ForSerializationOnly]
        EncounterBookPassage() {}

        public EncounterBookPassage (Town start, TownWaterConnection end)
        {
            startingLocation = start;
            endingLocation = end;
            blackBackground = true;
        }

        public override bool Setup()
        {
            titleText = "Ship Voyage";
            return true;
        }

        public override void StartMenu(object payload = null)
        {
            text = "You board the ship heading for " + endingLocation.town.name + ". The captain of the ship gives you a nod then tells his crew to set sail.";
            UpdateText(text, dropInitial: true);
            // Reset here so time or an event from an earlier pass through the start menu does not
            // carry over.
            extraTravelTime = 0;
            travelEvent = null;

            EncounterMenu.Clear();
            EncounterMenu.SetTopMenu(StartMenu);
            EncounterMenu.MenuAdd("Continue", MidMenu);
        }

        void MidMenu(object payload = null)
        {
            // Some event
            bool eventWillHappen = eventChance.Roll();
            if (eventWillHappen)
            {
                travelEvent = ShipTravelEvent.GetRandomEvent();
                text = "Your ship travels from " + startingLocation.name + " to " + endingLocation.town.name + ".\n";
                text += travelEvent.GetTravelEncounterText();
                // The event receives this encounter, through which it can add hours with
                // AddTravelTime before the voyage time is passed.
                travelEvent.ExecuteDuringEncounter(this);
            }
            else
                text = "Your ship travels from " + startingLocation.name + " to " + endingLocation.town.name + ". It was a peaceful uneventful voyage.";

            UpdateText(text, dropInitial: true);

            EncounterMenu.Clear();
            EncounterMenu.SetTopMenu(StartMenu);
            EncounterMenu.MenuAdd("Continue", EndMenu);
        }

        void EndMenu (object payload = null)
        {
            text = "Your ship arrives at the docks of " + endingLocation.town.name + ".";
            UpdateText(text, dropInitial: true);
            
            EncounterMenu.Clear();
            EncounterMenu.SetTopMenu(StartMenu);
            EncounterMenu.MenuAdd("Exit Ship", Leave);
        }

        public void Leave (object payload = null)
        {
            EndEncounter();
            
            // FinishShipTravel runs as a loading action after the encounter has ended, using this
            // encounter's start and destination.
            ApplicationMaster.Instance.DoLoadingScreen(new LoadActionQueue(new LoadAction(() => FinishShipTravel(startingLocation, endingLocation), message: "Traveling")), LoadingType.RandomImages);
        }

        public void AddTravelTime (float time)
        {
            extraTravelTime += time;
        }

        void FinishShipTravel (Town startingLocation, TownWaterConnection endingLocation)
        {
            Game.Instance.TravelTo(endingLocation.town, false, false);

            // Uses the number of entries in the connection's path plus any hours added by the
            // event.
            Game.Instance.PassHours(hoursPerHexTravel * endingLocation.path.Count + extraTravelTime);

            var docks = endingLocation.town.GetBuildingByType<Docks>();
            // A missing, damaged or unfinished docks at the destination is corrected in place and
            // logged as an error, so the player always arrives at usable docks.
            if (docks == null)
            {
                DLogger.Error(402, $"Had to create new {typeof(Docks).Name} for {endingLocation} because it did not have any.");
                docks = new Docks();
                endingLocation.town.ForceBuildBuilding(docks, endingLocation.town);
            }
            if (docks.damaged)
            {
                DLogger.Error(403, $"Had to undamage {typeof(Docks).Name} for {endingLocation} because they were damaged and would have softlocked the player.");
                docks.damaged = false;
            }
            if (docks.construction)
            {
                DLogger.Error(404, $"Had to finish construction of {typeof(Docks).Name} for {endingLocation} because they were under construction and this would have softlocked the player.");
                docks.construction = false;
            }

            // The event's after-step runs only once arrival, time and docks are settled; clearing
            // it keeps it from running again.
            travelEvent?.ExecuteAfterEncounter();
            travelEvent = null;
        }
        
    }
}
