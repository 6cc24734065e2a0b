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
    public class EncounterBattlefield : Encounter
    {
        public Character victim;

        public override bool Setup()
        {
            SetupActionPointSystem(false);
            reward = TreasureMaster.GetSmallReward();
            return true;
        }

        protected override void ExecuteEncounterChoice(EncounterChoice choice)
        {
            choices.Clear();
            if (choice.id == "START")
            {
                text = string.Format("You come upon the remains of a {0} battlefield.", utility.Choose("small", "vicious", "large"));
                choices.Add(new EncounterChoice("INVESTIGATE", "Investigate...", false));
                choices.Add(new EncounterChoice("IGNORE", "Ignore.", false));
            }
            if (choice.id == "IGNORE")
            {
                text = "You walk around it.";
                choices.Add(new EncounterChoice("NEXT", "Continue...", true));
            }
            if (choice.id == "INVESTIGATE")
            {
                earnedReward = true;
                text += string.Format("\nSearching the remains you find {0}.", RewardToString());
                choices.Add(new EncounterChoice("NEXT", "Continue...", true));
            }
        }
    }
}
