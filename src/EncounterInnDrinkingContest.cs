/*
 * Runs an inn encounter in which local troublemakers hold a drinking contest. Setup picks the
 * cast, a drink from the current inn's menu and a Persuasion difficulty; the choice handler and
 * DieRoll read these fields later. The two ask choices start a card skill check, and its callback,
 * DieRoll, writes the outcome and adds the closing choice. Each finishing path offers NEXT, which
 * calls Leave to broadcast leaving the building and advance time.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Defiance;
using QFSW.QC;
using QFSW.QC.Actions;
using TMPro;
using DG.Tweening;
using UnityEngine.Video;
using UnityEngine.UI;

namespace Archmage
{
    public class EncounterInnDrinkingContest : Encounter
    {
        /// <summary>
        /// Difficulty for the Persuasion check, drawn in Setup by RandomRange(15,25) and passed to
        /// both the card check and DieRoll.
        /// </summary>
        private int skilltest;
        private Drink drink;
        private Inn location;
        private Character loudmouth;

        public override bool Setup()
        {
            SetupActionPointSystem (false, false, Stat.None);

            int numParticipants = Defiance.utility.RandomRange(2,4);

            cast = CastMultipleRoles (numParticipants, Game.Instance.player.currentLocation.GetTownAtLocation(), 16, Gender.Any);

            // Setup returns false when fewer than two cast members are found, and the START
            // wording relies on having at least two.
            if (cast.Count() < 2) {
                return false;
            }

            loudmouth = Defiance.utility.ChooseOne(cast);
            
            location = Game.Instance.player.currentLocation as Inn;
            drink = Defiance.utility.ChooseOne(location.menuDrink);
            skilltest = Defiance.utility.RandomRange(15,25);
            return true;
        }

        protected override void ExecuteEncounterChoice (EncounterChoice choice)
        {
            choices.Clear ();

            if (choice.id == "START")
            {
                string f;
                // Exactly two people give singular wording and more give plural; with three, the
                // shout ends like "till my friends all pass out!"
                if (cast.Count == 2)
                {
                    f = "friend here " + Defiance.utility.Choose ("falls to the floor","passes out","wets themselves");
                } 
                else {
                    f =  "friends all " + Defiance.utility.Choose ("fall to the floor","pass out","wet themselves");
                }
                string g = Defiance.utility.Choose ("wiping a dish","polishing a plate","drying a mug","replacing a keg","sweeping the floor","refilling the fire");
                string h = Defiance.utility.Choose ("Not again.","Here we go again.","Stupid louts.","Can't anyone drink responsibly?!");
                string i = Defiance.utility.Choose ("groans","scowls","rolls "+location.Owner.PronounPossessive+" eyes");
                // Placeholders {3} to {5} take g, i and h in that order, giving for example: The
                // innkeeper, drying a mug, scowls and mutters, "Not again."
                text = string.Format("{0} loud troublemakers challenge each other to a drinking contest.  One calls out for all to hear, \"Keep bringing {1} till my {2}!\"  The innkeeper, {3}, {4} and mutters, \"{5}\"", new object[] {
                    utility.NumberToWord (cast.Count).Capitalize(),drink.name,f,g,i,h
                });


                List<EncounterChoice> c = new List<EncounterChoice> ();
                c.Add (new EncounterChoice ("JOIN", "Join the contest", false, "", 0, null, null));
                c.Add (new EncounterChoice ("ASKSTOP", "Ask them to stop", false, "", 0, null, null));
                c.Add (new EncounterChoice ("ASKLEAVE", "Ask them to leave", false, "", 0, null, null));
                c.Add (new EncounterChoice ("IGNORE", "Ignore them.", false, "", 0, null, null));

                // Two options are drawn from the four by Take, and Leave is added after them, so
                // it is offered every time.
                choices.Add (Defiance.utility.Take(c));
                choices.Add (Defiance.utility.Take(c));

                choices.Add (new EncounterChoice ("LEAVE", "Leave", false, "", 0, null, null));
            }



            // Text is not reassigned here, so the opening description stays and only Leave is
            // offered.
            if (choice.id == "JOIN" || choice.id == "IGNORE")
            {
                choices.Add (new EncounterChoice ("LEAVE", "Leave", false, "", 0, null, null));
            }

            if(choice.id == "LEAVE")
            {
                text = string.Format("You leave.  You wander the streets for a while to clear your head. ",new object[]{});
                // Only a d10 result of 10 finds a trinket; reward is set before RewardToString so
                // the message can name it.
                if(Defiance.utility.d10() == 10)
                {
                    earnedReward = true;
                    reward = TreasureMaster.GetTrinket();
                    text += string.Format ("\n{0} something catches your eye.  You walk over and retrieve it.  You found {1}.",
                        Defiance.utility.Choose("In the dirt","Off to the side","Among some rubbish","In the middle of the street"),
                        RewardToString ());
                }
                choices.Add(new EncounterChoice("NEXT", "Continue...", true, Leave, null));
            }


            // Clears the text and has each cast member meet the player before the check. No choice
            // is added here; DieRoll adds Continue once the roll resolves.
            if (choice.id == "ASKSTOP" || choice.id == "ASKLEAVE")
            {
                text = "";
                foreach (Character c in cast) {
                    c.Meet (Game.Instance.player);
                }

                EventCardManager.CardSkillCheck(Stat.Persuasion, skilltest, DieRoll, null);
            }
        }

        /// <summary>
        /// Scores the Persuasion roll against skilltest, and the &gt;= test passes every TestResult
        /// value ordered at or above Success. A pass plays a sound, queues a success card, appends
        /// the invitation and raises Scholarship by 1. A miss queues a fail card and appends the
        /// offence line. Both paths end with the Continue choice that calls Leave.
        /// </summary>
        void DieRoll(int d20Value)
        {
            SkillTestResult r = Game.Instance.player.SkillCheck (Stat.Persuasion, skilltest, d20Value, 0, false);
            string bonusText = r.resultString;
            if (r.testResult >= TestResult.Success) {
                MasterAudioObjectController.PlaySound("ActionClimbSuccessful");
                EventCardManager.QueueEventCard (new EventCardData ("Persuasion Success!", "persuasion", bonusText, EventCardAction.None));
                text += "  \"Well said.  Come, join us friend.\"  You discuss with them a few miles before parting ways.";

                Game.Instance.player.AdjustStat (Stat.Scholarship, 1);
                // The raw Scholarship value is read after AdjustStat, so the card shows the raised
                // value.
                Game.Instance.player.ShowCardLearnedSkill (Stat.Scholarship, Game.Instance.player.GetRawStatValue(Stat.Scholarship), "Insight Discovered!", "The discussion increases Scholarship +1!");
                d20Value = utility.RandomRange (10, 20);

            } else {
                EventCardManager.QueueEventCard (new EventCardData ("Persuasion Fail!", "persuasion", bonusText, EventCardAction.None));
                MasterAudioObjectController.PlaySound("ActionClimbUnsuccessful");
                text += string.Format("  You offend them by trying to join in on what was clearly a private conversation.",new object[]{});
                d20Value = -utility.RandomRange (10, 20);
            }
            choices.Add(new EncounterChoice("NEXT", "Continue...", true, Leave, null));
        }

        /// <summary>
        /// Broadcasts the LEAVEBUILDING action first and then passes one hour of game time.
        /// </summary>
        public void Leave(object payload)
        {
            Messenger<string>.Broadcast (Events.Action, "LEAVEBUILDING");
            Game.Instance.PassHours(1);
        }

    }
}
