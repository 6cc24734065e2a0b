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
    public class EncounterTheBody : Encounter
    {
        public Character victim;

        enum Plot
        {
            naturalCauses, killedBandits, killedUnknown, disease
        }
        Plot plot;

        public override bool Setup()
        {
            SetupActionPointSystem(false);
            victim = SourceSomeonefromNearby(16, 24, false);
            victim.Missing(Game.Instance.Now);
            reward = TreasureMaster.GetSmallReward();
            int result = utility.d6();
            if (result == 1)
            {
                plot = Plot.disease;
            }
            if (result == 2)
            {
                plot = Plot.killedBandits;
            }
            if (result == 3 || result == 4 || result == 5)
            {
                plot = Plot.killedUnknown;
            }
            if (result == 6)
            {
                plot = Plot.naturalCauses;
                reward = TreasureMaster.GetMediumReward();
                QuestItem item = new QuestItem();
                item.familyOwner = victim.Hometown.GetBuildingByType<Inn>().Owner.Get<Household>(Facts.household);
                item.SetDescription(string.Format("A {0} found on a dead body.  An inscription reads {1}", item.GetName(), item.familyOwner.lastname));
                item.baseValue = TreasureMaster.QuestRewardSmall();
                item.tags.Contains(ItemTag.Gear);
                item.id = item.GetName() + utility.d100();
                reward.Add(new Reward(item, 1));
            }
            return true;
        }

        protected override void ExecuteEncounterChoice(EncounterChoice choice)
        {
            choices.Clear();
            if (choice.id == "START")
            {
                text = string.Format("A {0}'s body lies in the center of the road.", victim.GenderByAge);
                choices.Add(new EncounterChoice("INVESTIGATE", "Investigate...", false));
                choices.Add(new EncounterChoice("IGNORE", "Ignore.", false));
            }
            if (choice.id == "IGNORE")
            {
                text = "You give the body a wide berth and continue on your way.";
                choices.Add(new EncounterChoice("NEXT", "Continue...", true));
            }
            if (choice.id == "INVESTIGATE")
            {
                if (plot == Plot.disease)
                {
                    if (utility.d3() == 1)
                    {
                        Game.Instance.player.AddBuff(new Diseased(Game.Instance.player), false);
                    }
                    text = "You grab hold of the body and pull.  It's heavy.  As it flips face up, you fall backwards.  Streams of black blood flow from each eye socket down the cheeks.  Some splashed on you.";
                    earnedReward = true;
                }
                if (plot == Plot.killedBandits || plot == Plot.killedUnknown)
                {
                    text = "Checking the body you discover " + victim.Pronoun;
                    text += utility.Choose(string.Format(" was brutalized before succumbing to {0} wounds.", victim.PronounPossessive), string.Format(" suffered a single stab wound {0}", utility.Choose("in the chest.", "in the belly.", "in the back.")), string.Format(" {0} throat was slit, execution style.", victim.PronounPossessive));
                    if (plot == Plot.killedBandits)
                    {
                        reward.Clear();
                    }
                    else
                    {
                        earnedReward = true;
                    }
                }
                if (plot == Plot.naturalCauses)
                {
                    text = "There are no wounds nor discernable cause of death.";
                    earnedReward = true;
                }
                text += string.Format("\nSearching the body revealed {0}.", RewardToString());
                choices.Add(new EncounterChoice("NEXT", "Continue...", true));
            }
        }
    }
}
