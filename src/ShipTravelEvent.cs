/*
 * Random events for sea voyages, each supplying narration and an effect. An effect is applied one
 * of two ways: inside a book-passage encounter, ExecuteDuringEncounter adjusts that encounter's
 * travel time and ExecuteAfterEncounter applies lasting effects afterwards; outside one, Execute
 * applies the effect directly. The base methods do nothing, so each subclass overrides only the
 * hooks it uses. Three factory methods pick one event from fixed pools built fresh on every call.
 */
using Defiance;
using Defiance.SaveSystem;
using System;
using System.Collections.Generic;
using System.Text;
using Archmage.Combat;
using UnityEngine;

namespace Archmage
{
    public abstract class ShipTravelEvent
    {
        public virtual string GetTravelEncounterText()
        {
            return string.Empty;
        }
        /// <summary>
        /// Hook for changing an in-progress passage encounter; events without a travel delay leave
        /// it empty.
        /// </summary>
        public virtual void ExecuteDuringEncounter(EncounterBookPassage encounter)
        {

        }
        public virtual void ExecuteAfterEncounter()
        {

        }
        public virtual void Execute()
        {

        }

        /// <summary>
        /// Each call builds new instances, so per-event state such as stolen gold is never shared
        /// between voyages.
        /// </summary>
        public static ShipTravelEvent GetRandomEvent()
        {
            return new List<ShipTravelEvent>(){
                new ShipTravelEventInspiration(),
                new ShipTravelEventFindSurvivor(),
                new ShipTravelEventSeaSick(),
                new ShipTravelEventStorm(),
                new ShipTravelEventShipwrecked(),
                new ShipTravelEventPirates()
            }.ChooseOne();
        }

        /// <summary>
        /// Stormy-weather pool: storm, shipwreck or pirates.
        /// </summary>
        public static ShipTravelEvent GetRandomStormEvent()
        {
            return new List<ShipTravelEvent>(){
                new ShipTravelEventStorm(),
                new ShipTravelEventShipwrecked(),
                new ShipTravelEventPirates()
            }.ChooseOne();
        }

        /// <summary>
        /// Clear-day pool leaves out storm and shipwreck but keeps pirates, which can occur in
        /// either weather.
        /// </summary>
        public static ShipTravelEvent GetRandomClearDayEvent()
        {
            return new List<ShipTravelEvent>(){
                new ShipTravelEventInspiration(),
                new ShipTravelEventFindSurvivor(),
                new ShipTravelEventSeaSick(),
                new ShipTravelEventPirates()
            }.ChooseOne();
        }

    }

    public class ShipTravelEventFindSurvivor : ShipTravelEvent
    {
        public override string GetTravelEncounterText()
        {
            return "On your travels, you encounter a survivor of a shipwreck. They claim to know of a secret treasure, " +
                "and share what they know in gratitude for saving them.";
        }

        /// <summary>
        /// No lasting effect; the survivor event contributes narration only.
        /// </summary>
        public override void ExecuteAfterEncounter()
        {

        }

        /// <summary>
        /// Execute forwards to ExecuteAfterEncounter, so both paths apply the same effect.
        /// </summary>
        public override void Execute()
        {
            ExecuteAfterEncounter();
        }
    }

    public class ShipTravelEventInspiration : ShipTravelEvent
    {

        public override string GetTravelEncounterText()
        {
            return "You feel a rush of inspiration from the wind and the waves as you travel.";
        }

        public override void ExecuteAfterEncounter()
        {
            Game.Instance.player.AddBuff(new BuffSailingInspiration(), false);
        }

        public override void Execute()
        {
            ExecuteAfterEncounter();
        }
    }

    public class ShipTravelEventPirates : ShipTravelEvent
    {
        [Design]
        int minGoldStolen = 400;

        [Design]
        int maxGoldStolen = 600;
        /// <summary>
        /// Rolled in GetTravelEncounterText, so the narration must be produced before
        /// ExecuteAfterEncounter or Execute; otherwise zero gold is taken.
        /// </summary>
        int goldStolen;

        public override string GetTravelEncounterText()
        {
            goldStolen = utility.RandomRange(minGoldStolen, maxGoldStolen);
            // Capped by the player's gold: a roll of 500 with 320 gold on hand takes 320, and the
            // narration shows the same figure that is later spent.
            goldStolen = Math.Min(goldStolen, Game.Instance.player.inventory.Gold);
            StringBuilder sb = new StringBuilder();
            sb.Append("Your ship is attacked by pirates! They agree to allow you and the crew to live for a price. ");
            sb.Append("You hand them " + Tag.Gold(goldStolen, true) + " gold, and they loot various other supplies from the ship. ");
            sb.Append("Satisfied, the pirates leave and you are able to continue your voyage.");
            return sb.ToString();
        }

        public override void ExecuteAfterEncounter()
        {
            // Spends the amount shown in the narration, tagged as a robbery.
            Game.Instance.SpendPockets(goldStolen, new SpendDetails { reason = SpendReason.Robbed });
        }

        public override void Execute()
        {
            ExecuteAfterEncounter();
        }
    }

    public class ShipTravelEventSeaSick : ShipTravelEvent
    {

        public override string GetTravelEncounterText()
        {
            return "The voyage is rough, and you feel rising nausea from the tossing of the waves.";
        }

        public override void ExecuteAfterEncounter()
        {
            // Seasickness is applied as a Nausea buff on the player.
            Game.Instance.player.AddBuff(new Nausea(Game.Instance.player, "Seasickness"), false);
        }

        public override void Execute()
        {
            ExecuteAfterEncounter();
        }
    }

    public class ShipTravelEventShipwrecked : ShipTravelEvent
    {
        public override string GetTravelEncounterText()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("Hidden shallow rocks tear through the hull of your ship, causing you to run aground. ");
            sb.Append("You help the crew gather supplies for the repair, and assist with patching the ship. ");
            sb.Append("Recovering from the wreck costs you about a month, but you are eventually able to continue the voyage.");
            return sb.ToString();
        }

        /// <summary>
        /// Inside a passage encounter the lost month is added to that encounter's travel time
        /// rather than passed on the clock here.
        /// </summary>
        public override void ExecuteDuringEncounter(EncounterBookPassage encounter)
        {
            encounter.AddTravelTime(WorldDate.hoursPerMonth);
        }

        public override void Execute()
        {
            // Outside an encounter the month passes on the game clock directly.
            Game.Instance.PassHours(WorldDate.hoursPerMonth);
        }
    }

    public class ShipTravelEventStorm : ShipTravelEvent
    {
        public override string GetTravelEncounterText()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("A fierce storm rises during your voyage forcing your craft off course. ");
            sb.Append("The crew fights against the wind and waves, but are able to make little progress ");
            sb.Append("until the storm dies down. It takes about a week, but you eventually get back on course.");
            return sb.ToString();
        }

        /// <summary>
        /// A storm costs a week of travel time, added to the encounter like the shipwreck's month.
        /// </summary>
        public override void ExecuteDuringEncounter(EncounterBookPassage encounter)
        {
            encounter.AddTravelTime(WorldDate.hoursPerWeek);
        }

        public override void Execute()
        {
            // The standalone form passes the week directly.
            Game.Instance.PassHours(WorldDate.hoursPerWeek);
        }
    }
}
