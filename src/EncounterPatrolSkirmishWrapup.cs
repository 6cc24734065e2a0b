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
    public class EncounterPatrolSkirmishWrapup : Encounter
    {
        public Skirmish skirmish;

        public EncounterPatrolSkirmishWrapup(Skirmish skirmish)
        {
            this.skirmish = skirmish;
        }

        public override bool Setup()
        {
            titleText = "Post Battle";
            RaceType race = skirmish.victor.lair.race.type;
            List<string> imageList = new List<string>();
            switch (race)
            {
                case RaceType.Goblin:
                    imageList = new List<string>() { "goblin1" };
                    break;
                case RaceType.Bandit:
                    imageList = new List<string>() { "bandit1", "bandit2" };
                    break;
                case RaceType.Skeleton:
                    imageList = new List<string>() { "undead1", "undead2" };
                    break;
                case RaceType.Spider:
                    imageList = new List<string>() { "spider1", "spider2" };
                    break;
                case RaceType.Wolf:
                    imageList = new List<string>() { "wolf" };
                    break;
                case RaceType.Crocodon:
                    imageList = new List<string>() { "crocodon1" };
                    break;
                default:
                    imageList = new List<string>() { "" };
                    break;
            }
            if (imageList.Count > 0)
            {
                SetImage(imageList.ChooseOne());
            }
            return true;
        }

        public override void StartMenu(object payload = null)
        {
            text = GetDescription();
            EncounterMenu.Clear();
            EncounterMenu.SetTopMenu(new Action<object>(StartMenu));
            EncounterMenu.MenuAdd("Continue", new Action<object>(EndEncounter));
            UpdateText(text);
        }

        string GetDescription()
        {
            if (skirmish.npcs.Any())
            {
                Character badPersonOuthereForSomeReason = skirmish.npcs.First();
                var lastOfKind = skirmish.npcs.All(x => x.IsAlive);
                if (lastOfKind)
                {
                    return "The last " + skirmish.victor.lair.race.name + " falls to the ground. The " + badPersonOuthereForSomeReason.ManWoman + " still looks scared, but will make a full recovery.";
                }
                else
                {
                    return "You did your best, but there was nothing you could do for " + badPersonOuthereForSomeReason.him + ".";
                }
            }
            else
            {
                DLogger.Error(43, "This code shouldn't be reached.", ProcessTag.BattleGenerator);
                return "The battle came to a swift and conclusive ending.";
            }
        }
    }
}
