/*
 * Lets the player question a held prisoner once, or release them. Setup picks a portrait by race,
 * and StartMenu shows a random mood line and offers Interrogate only while the prisoner's
 * interrogated fact is not true. Interrogate starts a Persuasion check against interrogateDC and
 * InterrogateRolled turns the roll into an event card. InterrogateFinal runs when that card closes
 * and marks the prisoner interrogated whatever the outcome.
 */
using System.Collections.Generic;
using UnityEngine;
using Defiance;

namespace Archmage
{
    public class EncounterInterrogate : Encounter
    {
        Character character;
        Prisoner prisoner;
        /// <summary>
        /// Persuasion difficulty for the check, also shown in the tooltip.
        /// </summary>
        int interrogateDC = 10;

        public EncounterInterrogate(Prisoner p)
        {
            prisoner = p;
            character = p.character;
        }

        public override bool Setup()
        {
            SetupActionPointSystem(true, false, Stat.None);

            titleText = string.Format("Interrogation of {0}", character.FullName);
            List<string> images = new List<string>();
            // Races map to lists of image names; where a list holds two names, one is picked at
            // random.
            switch (character.Race.type)
            {
                case RaceType.Goblin:
                    images.Add("goblin1");
                    break;
                case RaceType.Bandit:
                    images.Add("bandit1");
                    images.Add("bandit2");
                    break;
                case RaceType.Skeleton:
                    images.Add("undead1");
                    images.Add("undead2");
                    break;
                case RaceType.Spider:
                    images.Add("spider1");
                    images.Add("spider2");
                    break;
                case RaceType.Wolf:
                    images.Add("wolf");
                    break;
                case RaceType.Slime:
                    break;
                default:
                    break;
            }
            SetImage(utility.ChooseOne(images));

            return true;
        }

        public override void StartMenu(object payload = null)
        {
            List<string> displaytext = new List<string>();
            displaytext.Add("looks at you in disgust");
            displaytext.Add("looks away disinterested");
            displaytext.Add("stares at you with a slow seething hatred");
            displaytext.Add("stares off into the distance");
            displaytext.Add("gives a week smile");
            displaytext.Add("cracks a friendly smile");
            displaytext.Add("looks eager to talk");
            displaytext.Add("completely ignores you");
            text = string.Format("{0} {1}.", character.FirstName, utility.ChooseOne(displaytext));

            // A prisoner already questioned gets an extra line, and the check below hides the
            // Interrogate button for them.
            if(character.Has<bool>(Facts.interrogated).AndIs(true))
                     
            {
                text += string.Format("  {0} has already been interrogated and is no longer {1} you.", character.Pronoun.Capitalize(), utility.Choose("impressed by", "afraid of", "listening", "interested in", "paying attention", "responsive to"));
            }

            EncounterMenu.Clear();
            // Sets StartMenu as the top menu the encounter returns to.
            EncounterMenu.SetTopMenu(StartMenu);
            if (!character.Has<bool>(Facts.interrogated).AndIs(true))
                EncounterMenu.MenuAdd("Interrogate", InterrogateTooltip(), Interrogate, true);
            EncounterMenu.MenuAdd("Release", "Allow the prisoner to go free.", Release, true);
            EncounterMenu.MenuAdd("End", EndEncounter);
            UpdateText(text);
        }

        string InterrogateTooltip()
        {
            string convoText = Tag.Title("Interrogate") + "\nAsk where the creature's lair is."
                + string.Format("\n<style=skill>{0} Skill: {1}</style>", Stat.Persuasion, interrogateDC)
                + string.Format("\n<style=success>Success:</style> Discover the creature's lair.")
                + string.Format("\n<style=fail>Failure:</style>Nothing.");
            return convoText;
        }

        /// <summary>
        /// Removes the prisoner from the player's inventory, letting them go, and closes the
        /// encounter.
        /// </summary>
        void Release(object payload = null)
        {
            Game.Instance.player.inventory.Remove(prisoner);
            EndEncounter();
        }

        void Interrogate(object payload = null)
        {
            EventCardManager.CardSkillCheck(Stat.Persuasion, interrogateDC, InterrogateRolled);
        }

        /// <summary>
        /// Runs the Persuasion check again with the card's roll. The result goes on the card as its
        /// payload and InterrogateFinal as its onClose, so the outcome is applied only after the
        /// player closes the card.
        /// </summary>
        void InterrogateRolled(int roll)
        {
            int perceptionBonus = 0;

            SkillTestResult result = Game.Instance.player.SkillCheck(Stat.Persuasion, interrogateDC, perceptionBonus, roll);
            string reaction = "Success!";

            // Any result flagged Fail takes the Fail title; every other result keeps Success!.
            if (result.Fail)
                reaction = "Fail";
            
            EventCardManager.QueueEventCard(new EventCardData(reaction, Stat.Persuasion.ToString(), "", EventCardAction.None, null, "", true, result.resultString, result.total.ToString(), result.resultLabels, result.DisplayDifficulty) { onClose = InterrogateFinal, payload = result });
        }

        void InterrogateFinal(object payload = null)
        {
            // Payload is the SkillTestResult attached in InterrogateRolled.
            SkillTestResult result = (SkillTestResult)payload;

            // Set before the outcome branch, so a failed attempt also uses up the one
            // interrogation.
            character.Set(Facts.interrogated, true);

            EncounterMenu.Clear();

            if (result.Success)
            {
                text = "You succesfully learn the lair's location!";
                EncounterMenu.MenuAdd("End", EndEncounter);
            }
            else
            {
                text = string.Format("{0} refuses your questions.", character.FirstName);
                EncounterMenu.MenuAdd("End", EndEncounter);
            }

            UpdateText(text, false);
        }
    }
}
