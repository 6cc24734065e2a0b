using System.Collections.Generic;
using UnityEngine;
using Defiance;
using Archmage;
using Archmage.Combat;
using Archmage.Quests;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using Defiance.SaveSystem;

namespace Archmage
{
    public class EncounterShipTravel : Encounter
    {
        ShipTravelEvent travelEvent;

        public override bool Setup()
        {
            titleText = "Ship Voyage";
            return true;
        }

        public override void StartMenu(object payload = null)
        {
            if (Game.Instance.player.currentLocation.isRaining)
            {
                travelEvent = ShipTravelEvent.GetRandomStormEvent();
            }
            else
            {
                travelEvent = ShipTravelEvent.GetRandomClearDayEvent();
            }
            text = travelEvent.GetTravelEncounterText();
            travelEvent.Execute();
            UpdateText(text, true);
            EncounterMenu.Clear();
            EncounterMenu.SetTopMenu(new Action<object>(StartMenu));
            EncounterMenu.MenuAdd("Continue", new Action<object>(EndEncounter));
        }
    }
}
