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
    public class EncounterScholars : Encounter
    {
        string argument1;
        string argument2;
        int skilltest;
        Character first;
        Character second;

        public override bool Setup()
        {
            SetupActionPointSystem(false);
            first = SourceSomeonefromNearby(18, 24, true);
            second = SourceSomeonefromNearby(18, 24, true);
            int argumentIndex = utility.d4();
            skilltest = utility.RandomRange(8, 14);
            currentlySpeakingCharacter = first;
            if (argumentIndex == 1)
            {
                argument1 = "The nature of man is bent towards evil. It is his good deeds that are unnatural!";
                argument2 = "No, man's nature is good. It is the world that corrupts him and therefore it is evil deeds that are unnatural!";
            }
            if (argumentIndex == 2)
            {
                argument1 = "The free cities were the best option the mages of the time had, it was the greedy nobility that caused the 2nd mage war.";
                argument2 = "Ridiculous! The mages were smart enough to know man's greed. Had they integrated into normal society, instead of cloistered up in those ridiculous cities, there would have been no impetus for the second mage war.";
            }
            if (argumentIndex == 3)
            {
                argument1 = "Based on Herra's findings, the centaurs are real and may still be found. You haven't read the book so you simply don't know.";
                argument2 = "Bah! Anything before a few hundred years ago is speculative at best, sophistry at worst. Did Herra SEE a centaur? No! Books based on books are not worth the pages they are written on.";
            }
            if (argumentIndex == 4)
            {
                argument1 = "Taxation is to the benefit of lords AND the common laborer. For without the pooled resources of the collective, very little of substance could be done. Like this road we walk upon.";
                argument2 = "Taxation is what stifles an economy, it is investment that is key. The more of the society's money in the hands on a single party, the worse off we all are. Let each man choose with his own gold, via investment, the projects worth doing.";
            }
            return true;
        }

        protected override void ExecuteEncounterChoice(EncounterChoice choice)
        {
            choices.Clear();
            if (choice.id == "START")
            {
                text = string.Format("Two scholars are walking and arguing together. So caught up are they, they don't notice you.\nYou overhear the first say \"{0}\" The second {1} \"{2}\"", argument1, utility.Choose("retorts", "ripostes", "replies"), argument2);
                Messenger<Character>.Broadcast(Events.SetCurrentNPC, first);
                choices.Add(new EncounterChoice("AGREEFIRST", "Agree with the first...", false));
                choices.Add(new EncounterChoice("AGREESECOND", "Agree with the second...", false));
                choices.Add(new EncounterChoice("IGNORE", "Leave them be.", false));
            }
            if (choice.id == "IGNORE")
            {
                text = string.Format("You let them pass. ");
                choices.Add(new EncounterChoice("NEXT", "Continue...", true));
            }
            if (choice.id == "AGREEFIRST" || choice.id == "AGREESECOND")
            {
                text = "";
                first.Meet(Game.Instance.player);
                second.Meet(Game.Instance.player);
                choices.Add(new EncounterChoice("NEXT", "Continue...", true));
                EventCardManager.CardSkillCheck(Stat.Persuasion, skilltest, DieRoll);
            }
        }

        void DieRoll(int d20Value)
        {
            SkillTestResult result = Game.Instance.player.SkillCheck(Stat.Persuasion, skilltest, 0, d20Value);
            string d20ValueString = result.resultString;
            if (result.testResult >= TestResult.Success)
            {
                MasterAudioObjectController.PlaySound("ActionClimbSuccessful");
                EventCardManager.QueueEventCard(new EventCardData("Persuasion Success!", "persuasion", d20ValueString, EventCardAction.None));
                text += " \"Well said. Come, join us friend.\" You discuss with them a few miles before parting ways.";
                EventCardManager.QueueEventCard(new EventCardData("Insight Discovered!", "skillup", string.Format("The discussion increases Scholarship +1!"), EventCardAction.None));
                Game.Instance.player.AdjustStat(Stat.Scholarship, 1);
                d20Value = utility.RandomRange(10, 20);
            }
            else
            {
                EventCardManager.QueueEventCard(new EventCardData("Persuasion Fail!", "persuasion", d20ValueString, EventCardAction.None));
                MasterAudioObjectController.PlaySound("ActionClimbUnsuccessful");
                text += string.Format(" You offend them by trying to join in on what was clearly a private conversation.");
                d20Value = -utility.RandomRange(10, 20);
            }
            first.Interact(MemoryType.ConversationTopic, "Travel discussion", Game.Instance.player, d20Value);
            second.Interact(MemoryType.ConversationTopic, "Travel discussion", Game.Instance.player, d20Value);
        }
    }
}
