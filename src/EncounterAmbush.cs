/*
 * Encounter raised when a patrol catches the player. Setup takes the player out of any building,
 * advances time, grants action points, builds a medium battle plan and picks an image by the
 * patrol's race. The start menu offers only Fight, which spawns the battle, ends the encounter and
 * removes the patrol.
 */
using System.Collections.Generic;
using Defiance;

namespace Archmage
{
    public class EncounterAmbush : Encounter
    {
        Patrol patrol;
        BattlePlan battlePlan;
        float passedTime;

        public EncounterAmbush(Patrol p, float passedTime)
        {
            patrol = p;
            this.passedTime = passedTime;
        }

        public override bool Setup()
        {
            if (Game.Instance.player.currentLocation is Building)
                (Game.Instance.player.currentLocation as Building).MenuOptionLeaveBuilding(null);
            
            // Time passes after leaving the building and before the action points are granted.
            Game.Instance.PassHours(passedTime);
            SetupActionPointSystem(true, false, Stat.None);

            // Terrain comes from the lair when the current dungeon is the lair's own, and
            // otherwise from the patrol's current location.
            battlePlan = patrol.GenerateBattlePlan("medium", Dungeons.CurrentDungeon == patrol.lair.dungeon ? patrol.lair.GetBattleTerrainGuid() : patrol.currentLocation.GetBattleTerrainGuid());
            titleText = $"{patrol.lair.race.namePlural.Capitalize()} have ambushed you";
            List<string> words = new List<string>();

            // Races not listed here leave words empty, so no image is set.
            switch (patrol.lair.race.type)
            {
                case RaceType.Goblin:
                    words.Add("goblin1");
                    break;
                case RaceType.Bandit:
                    words.Add("bandit1");
                    words.Add("bandit2");
                    break;
                case RaceType.Skeleton:
                    words.Add("undead1");
                    words.Add("undead2");
                    break;
                case RaceType.Spider:
                    words.Add("spider1");
                    words.Add("spider2");
                    break;
                case RaceType.Wolf:
                    words.Add("wolf");
                    break;
                case RaceType.Crocodon:
                    words.Add("crocodon1");
                    break;
            }
            if (words.Count != 0)
                SetImage(utility.ChooseOne(words));

            return true;
        }

        public override void StartMenu(object payload = null)
        {
            // The description is rebuilt from the battle plan made in Setup, so Setup must run
            // before this menu.
            text = patrol.Description(battlePlan);
            EncounterMenu.Clear();
            EncounterMenu.SetTopMenu(StartMenu);

            EncounterMenu.MenuAdd("Fight", Fight, null);

            UpdateText(text, dropInitial: true);
        }

        void Fight(object payload = null)
        {
            Game.Instance.SpawnBattle(battlePlan).DLogMultithreadedExceptions();
            // The encounter is closed, which restores the earlier scene setup, before the patrol
            // is removed.
            EndEncounter();
            patrol.RemovePatrol();
        }
    }
}
