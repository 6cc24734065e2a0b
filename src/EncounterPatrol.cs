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
    public class EncounterPatrol : Encounter
    {
        private Patrol livingPatrol;
        private int runDifficulty;
        private int sneakDifficulty;
        private BattlePlan battlePlan;
        private BattleType battleType;

        public EncounterPatrol(Patrol p)
        {
            livingPatrol = p;
        }

        public override bool Setup()
        {
            if (livingPatrol == null)
            {
                DLogger.Error(406, "livingPatrol was null in this EncounterPatrol.", ProcessTag.BattleGenerator);
                return false;
            }
            SetupActionPointSystem(true, false, Stat.None);
            livingPatrol.hasBeenEncountered = true;
            livingPatrol.hasBeenRecognized = true;
            battlePlan = livingPatrol.GenerateBattlePlan("easy");
            string racePluralCapitalized = livingPatrol.lair.race.namePlural.Capitalize();
            titleText = racePluralCapitalized + " Approach";
            runDifficulty = livingPatrol.lair.race.speed;
            sneakDifficulty = livingPatrol.lair.race.perception;
            List<string> imageList = new List<string>();
            switch (livingPatrol.lair.race.type)
            {
                case RaceType.Goblin:
                    imageList.Add("goblin1");
                    break;
                case RaceType.Bandit:
                    imageList.Add("bandit1");
                    imageList.Add("bandit2");
                    break;
                case RaceType.Skeleton:
                    imageList.Add("undead1");
                    imageList.Add("undead2");
                    break;
                case RaceType.Spider:
                    imageList.Add("spider1");
                    imageList.Add("spider2");
                    break;
                case RaceType.Wolf:
                    imageList.Add("wolf");
                    break;
                case RaceType.Crocodon:
                    imageList.Add("crocodon1");
                    break;
            }
            if (imageList.Count > 0)
            {
                SetImage(utility.ChooseOne(imageList));
            }
            return true;
        }

        public override void StartMenu(object payload = null)
        {
            text = livingPatrol.Description(battlePlan);
            EncounterMenu.Clear();
            EncounterMenu.SetTopMenu(new Action<object>(StartMenu));
            EncounterMenu.MenuAdd("Fight", new Action<object>(Fight));
            EncounterMenu.MenuAdd("Run", RunTooltip(), new Action<object>(Run));
            EncounterMenu.MenuAdd("Stealth", SneakTooltip(), new Action<object>(Sneak));
            UpdateText(text);
        }

        string RunTooltip()
        {
            string tooltip = Tag.Title("Run");
            tooltip += "\nValiantly turn around and flee.";
            tooltip += string.Format("\n<style=skill>{0} Skill: {1}</style>", Stat.Run, runDifficulty);
            tooltip += string.Format("\n<style=success>Success:</style> Evade the creatures and avoid combat.");
            tooltip += string.Format("\n<style=fail>Failure:</style>Enter combat Ambushed.");
            if (!Game.Instance.Now.IsSunUp())
            {
                tooltip += string.Format("\n\t'Cover of Darkness' {0}.", Tag.GoodBadNumber(StatsModifier.CoverOfDarkness, false, false));
            }
            return tooltip;
        }

        public string SneakTooltip()
        {
            string tooltip = Tag.Title("Sneak");
            tooltip += string.Format("\n<style=skill>{0} Skill: {1}</style>", Stat.Stealth, sneakDifficulty);
            tooltip += string.Format("\n<style=success>Success:</style> Avoid detection allowing new stealth options and to avoid combat altogether.");
            tooltip += string.Format("\n<style=fail>Failure:</style> Enter combat Ambushed.");
            if (!Game.Instance.Now.IsSunUp())
            {
                tooltip += string.Format("\n\t'Cover of Darkness' {0}.", Tag.GoodBadNumber(StatsModifier.CoverOfDarkness, false, false));
            }
            return tooltip;
        }

        void Fight(object payload = null)
        {
            Game.Instance.SpawnBattle(battlePlan).DLogMultithreadedExceptions();
            EndEncounter();
        }

        void Sneak(object payload = null)
        {
            EventCardManager.CardSkillCheck(Stat.Stealth, sneakDifficulty, CompleteSneak);
        }

        void CompleteSneak(int roll)
        {
            int cover = 0;
            if (!Game.Instance.Now.IsSunUp())
            {
                cover = StatsModifier.CoverOfDarkness;
            }
            SkillTestResult result = Game.Instance.player.SkillCheck(Stat.Stealth, sneakDifficulty, cover, roll);
            string title = "Success!";
            if (result.Fail)
            {
                title = "Fail";
            }
            EventCardManager.QueueEventCard(new EventCardData(title, "stealth", "", EventCardAction.None, null, "", true, result.resultString, result.total.ToString(), result.resultLabels, result.DisplayDifficulty) { onClose = SneakInFinal, payload = result });
        }

        void SneakInFinal(object payload = null)
        {
            SkillTestResult result = (SkillTestResult)payload;
            EncounterMenu.Clear();
            if (result.Success)
            {
                text = "You succesfully avoid detection.";
                battleType = BattleType.PlayerAdvantage;
                EncounterMenu.MenuAdd("Ambush", "Attack with a first round of Surprise.", new Action<object>(AmbushEnemy));
                if (LairIsAccessible())
                {
                    EncounterMenu.MenuAdd("Follow to Lair", FollowToolTip(), new Action<object>(Follow));
                }
                EncounterMenu.MenuAdd("Leave", new Action<object>(LeaveUndetected));
                livingPatrol.Busy(1);
            }
            else
            {
                text = "You have been discovered! They surround you and attack!";
                battleType = BattleType.EnemyAdvantage;
                EncounterMenu.MenuAdd("Fight", new Action<object>(Fight));
            }
            UpdateText(text, false);
        }

        void AmbushEnemy(object payload = null)
        {
            Buff ambush = Buff.CreateFromTemplateId("Ambush_Bonus_AP");
            Game.Instance.player.AddBuff(ambush, false);
            Fight(payload);
        }

        void LeaveUndetected(object payload = null)
        {
            OnPatrolIgnored();
            EndEncounter();
        }

        bool LairIsAccessible()
        {
            Location topLairLoc = livingPatrol.lair.GetTopLevelLocation();
            Location topPlayerLoc = Game.Instance.player.currentLocation.GetTopLevelLocation();
            return Game.Instance.world.GetLandmass(topPlayerLoc).locations.Contains(topLairLoc);
        }

        void Run(object payload = null)
        {
            EventCardManager.CardSkillCheck(Stat.Run, runDifficulty, CompleteRun);
        }

        void CompleteRun(int roll)
        {
            int cover = 0;
            if (!Game.Instance.Now.IsSunUp())
            {
                cover = StatsModifier.CoverOfDarkness;
            }
            SkillTestResult result = Game.Instance.player.SkillCheck(Stat.Run, runDifficulty, cover, roll);
            string title = "Success!";
            if (result.Fail)
            {
                title = "Fail";
            }
            EventCardManager.QueueEventCard(new EventCardData(title, "athletics", "", EventCardAction.None, null, "", true, result.resultString, result.total.ToString(), result.resultLabels, result.DisplayDifficulty) { onClose = RunFinal, payload = result });
        }

        void RunFinal(object payload = null)
        {
            SkillTestResult result = (SkillTestResult)payload;
            EncounterMenu.Clear();
            if (result.Success)
            {
                text = "You successfully flee the " + livingPatrol.lair.race.name + ".";
                EncounterMenu.MenuAdd("Leave", new Action<object>(EndEncounter));
                livingPatrol.FullStop();
                livingPatrol.Busy(2);
                livingPatrol.traveler.isSkipped = true;
                OnPatrolIgnored();
            }
            else
            {
                text = "You have been caught! They surround you and attack!";
                battleType = BattleType.EnemyAdvantage;
                EncounterMenu.MenuAdd("Fight", new Action<object>(Fight));
            }
            UpdateText(text, false);
        }

        string FollowToolTip()
        {
            string tooltip = Tag.Title("Follow");
            tooltip += string.Format("\n<style=skill>{0} Skill: {1}</style>", Stat.Stealth, sneakDifficulty);
            tooltip += string.Format("\n<style=success>Success:</style> Follow the creatures back to their lair while avoiding detection. ");
            tooltip += string.Format("\n<style=fail>Failure:</style> Enter combat Ambushed.");
            if (!Game.Instance.Now.IsSunUp())
            {
                tooltip += string.Format("\n\t'Cover of Darkness' {0}.", Tag.GoodBadNumber(StatsModifier.CoverOfDarkness, false, false));
            }
            return tooltip;
        }

        void Follow(object payload = null)
        {
            EventCardManager.CardSkillCheck(Stat.Stealth, sneakDifficulty, FollowRolled);
        }

        void FollowRolled(int roll)
        {
            int cover = 0;
            if (!Game.Instance.Now.IsSunUp())
            {
                cover = StatsModifier.CoverOfDarkness;
            }
            SkillTestResult result = Game.Instance.player.SkillCheck(Stat.Stealth, sneakDifficulty, cover, roll);
            string title = "Success!";
            if (result.Fail)
            {
                title = "Fail";
            }
            EventCardManager.QueueEventCard(new EventCardData(title, "stealth", "", EventCardAction.None, null, "", true, result.resultString, result.total.ToString(), result.resultLabels, result.DisplayDifficulty) { onClose = FollowFinal, payload = result });
        }

        void FollowFinal(object payload = null)
        {
            SkillTestResult result = (SkillTestResult)payload;
            EncounterMenu.Clear();
            if (result.Success)
            {
                text = "You succesfully follow the " + livingPatrol.lair.race.name + " back to their lair.";
                EncounterMenu.MenuAdd("Continue", new Action<object>(MoveToLair));
                SetImage(utility.Choose("lair1", "lair2"));
            }
            else
            {
                text = "You have been discovered! They surround you and attack!";
                battleType = BattleType.EnemyAdvantage;
                EncounterMenu.MenuAdd("Fight", new Action<object>(Fight));
            }
            UpdateText(text, false);
        }

        void OnPatrolIgnored()
        {
        }

        void MoveToLair(object payload = null)
        {
            OnPatrolIgnored();
            EndEncounter();
            livingPatrol.FullStop();
            livingPatrol.lair.PatrolVisit(livingPatrol, false);
            livingPatrol.lair.Discover();
            livingPatrol.lair.dungeon.Discover();
            Game.Instance.TravelTo(livingPatrol.lair.GetTopLevelLocation(), false, true);
        }
    }
}
