/*
 * Plays a lightning-strike event whose outcome Setup picks with a d3: a hidden small reward, +1 in
 * Storm or Fire, or a falling tree the player must dodge. ExecuteEncounterChoice routes by choice
 * id. START offers Investigate or Ignore, IGNORE just continues, and INVESTIGATE shows the
 * prepared text and applies the chosen plot. For the falling tree, AthleticsRoll resolves the
 * dodge and appends its outcome to the text.
 */
using Defiance;
using System.Collections.Generic;
using UnityEngine;

namespace Archmage
{
    public class EncounterLightning : Encounter
    {
        enum Plot
        {
            treasure,
            skill,
            burns
        }

        string whatHappened;
        Plot plot;
        int skilltest;

        public override bool Setup()
        {
            this.SetupActionPointSystem(false, false, Stat.None);

            // The reward is drawn every time, but only granted when the treasure plot sets
            // earnedReward.
            reward = TreasureMaster.GetSmallReward();

            int d3 = utility.d3();

            if (d3 == 1)
            {
                plot = Plot.treasure;
                whatHappened = "Upon closer inspection you see the tree was a hiding place!  From the flames you fish out ";
            }
            if (d3 == 2)
            {
                plot = Plot.skill;
                whatHappened = "You move closer to observe.  You observing how the tree is slowly consumed by the flames.";
            }
            if (d3 == 3)
            {
                plot = Plot.burns;
                // Dodge difficulty, drawn and used only for the falling-tree plot.
                skilltest = utility.RandomRange(8, 14);
                whatHappened = "You move closer to observe.  The tree suddenly falls towards you!";
            }

            return true;
        }

        protected override void ExecuteEncounterChoice(EncounterChoice choice)
        {
            // Cleared first so each step replaces the previous buttons.
            choices.Clear();

            if (choice.id == "START")
            {
                text = string.Format("From out of nowhere, lightning suddenly strikes a tree near you!  It is engulfed in flames.");

                choices.Add(new EncounterChoice("INVESTIGATE", "Investigate...", false));
                choices.Add(new EncounterChoice("IGNORE", "Ignore.", false));
            }

            if (choice.id == "IGNORE")
            {
                text = string.Format("You go around, avoiding the flames. ");
                choices.Add(new EncounterChoice("NEXT", "Continue...", true));
            }

            if (choice.id == "INVESTIGATE")
            {
               text = whatHappened;
                
               choices.Add(new EncounterChoice("NEXT", "Continue...", true));

                if(plot == Plot.treasure)
                {
                    // Marks the reward drawn in Setup as earned and appends its description to the
                    // text.
                    earnedReward = true;
                    text += this.RewardToString();
                }

                if (plot == Plot.skill)
                {
                    MasterAudioObjectController.PlaySound("ItemFound");
                    // Storm or Fire is picked at random, announced on a card and learned at +1.
                    School school = utility.Choose<School>(School.Storm, School.Fire);
                    string s = school.ToString();
                    EventCardManager.QueueEventCard(new EventCardData("Insight Discovered!", s, string.Format( "Your observation results in {0} +1!", s), EventCardAction.None));
                    Game.Instance.player.LearnPower(school, 1);
                }

                if(plot == Plot.burns)
                {
                    // The Athletics check runs through an event card, and AthleticsRoll handles
                    // the roll.
                    EventCardManager.CardSkillCheck(Stat.Athletics, skilltest, AthleticsRoll);
                }

            }
        }

        void AthleticsRoll(int d20Value)
        {
            SkillTestResult result = Game.Instance.player.SkillCheck(Stat.Athletics, skilltest, 0, d20Value);

            string sr = result.resultString;

            // Success or any better result dodges; anything below it makes the player take random
            // fire damage.
            if (result.testResult >= TestResult.Success)
            {
                MasterAudioObjectController.PlaySound("ActionClimbSuccessful");

                EventCardManager.QueueEventCard(new EventCardData("Athletics Success!", "fire", sr, EventCardAction.None));

                text += "  You quickly dodge out of the way!";
            }
            else
            {
                // Damage is drawn by utility.RandomRange with bounds 5 and 10 and dealt as fire.
                int dmg = utility.RandomRange(5, 10);

                Game.Instance.player.TakeDamage(new Damage(dmg, new List<DamageType>() { DamageType.Fire }), "", MemoryType.Local);

                EventCardManager.QueueEventCard(new EventCardData("Athletics Fail!", "fire", sr, EventCardAction.None));

                MasterAudioObjectController.PlaySound("ActionClimbUnsuccessful");

                text += string.Format("  You fail to dodge out of the way.  Heavy searing branches land on your back. You take {0} fire damage.", dmg);
            }

        }
    }
}
