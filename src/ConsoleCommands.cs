/*
 * Developer commands for the in-game console: each static method marked with the Command attribute
 * can be run from the console and acts directly on the shared Game.Instance state. They spawn
 * patrols that converge on one hex, change the player's stats and party, advance time with history
 * generation switched on, and log summaries. Commands that place units on the map finish by
 * queueing a HexMap refresh so the new units show up.
 */
using QFSW.QC;
using UnityEngine;
using Archmage;
using Defiance;
using System.Linq;
namespace Archmage
{
    public class ConsoleCommands
    {
        [Command]
        [CommandDescription("Spawns two patrols who will move into each other spot")]
        public static void TestSkirmish()
        {
            // The meeting hex is two steps from the player, north-east then north-west. The two
            // patrols start one hex west and one hex east of it and are both sent there, so they
            // end up on the same hex.
            var loc = Game.Instance.player.currentLocation.GetNorthEast().GetNorthWest();
            var lair = Game.Instance.world.lairs.First();
            var lair2 = Game.Instance.world.lairs.Second();
            var loc1 = loc.GetWest();
            var loc2 = loc.GetEast();
            Patrol patrol = new Patrol(lair, loc1);
            Patrol patrol2 = new Patrol(lair2, loc2);
            Game.Instance.AddPatrol(patrol);
            Game.Instance.AddPatrol(patrol2);
            patrol.currentLocation = loc1;
            patrol2.currentLocation = loc2;

            patrol.traveler.AddTask(new TravelTo(loc));
            patrol2.traveler.AddTask(new TravelTo(loc));
            
            // Without this queued update the hex map would not redraw to show the patrols just
            // added.
            HUDController.QueueUpdates(UIUpdate.HexMap);
        }

        [Command]
        [CommandDescription("Spawns an NPC + patrol")]
        public static void TestSkirmishNPC()
        {
            // Same layout as TestSkirmish, but only one lair patrol is spawned. The east starting
            // hex goes to a randomly chosen NPC instead.
            var loc = Game.Instance.player.currentLocation.GetNorthEast().GetNorthWest();
            var loc1 = loc.GetWest();
            var loc2 = loc.GetEast();

            Patrol patrol = new Patrol(Game.Instance.world.lairs.First(), loc1);
            Game.Instance.AddPatrol(patrol);
            patrol.currentLocation = loc1;

            patrol.traveler.AddTask(new TravelTo(loc));
            
            // Picks a random town with people in it, then a random NPC there.
            var npc2 = Game.Instance.world.towns.Where(town => town.npcs.Any()).ChooseOne().npcs.ChooseOne();

            // The NPC is registered through AddPatrol like a patrol, then placed on the east hex
            // with Visit before it gets its travel task.
            Game.Instance.AddPatrol(npc2);
            npc2.Visit(loc2);

            npc2.traveler.AddTask(new TravelTo(loc));

            HUDController.QueueUpdates(UIUpdate.HexMap);
        }

        [Command]
        [CommandDescription("Creates and uses a torch in the dungeons")]
        public static void CreateTorch()
        {
            var torch = new Torch();
            torch.Use();
            Messenger.Broadcast(Events.RefreshDarkenedBackground);
        }

        [Command]
        [CommandDescription("Randomly picks an NPC who is then forced into joining your party")]
        public static void SummonCompanion()
        {
            var npc = Game.Instance.world.towns.Where(town => town.npcs.Any()).ChooseOne().npcs.ChooseOne();

            npc.StartFollowing(Game.Instance.player);
            Debug.Log($"Added {npc.NameEx} to your party.");
        }

        [Command]
        [CommandDescription("Reveals the full map in both the overworld and the dungeon")]
        public static void RevealMap()
        {
            DeveloperTools.DevMap.RevealAll();
        }

        [Command]
        [CommandDescription("Improve all your skills by a random amount")]
        public static void SkillUp()
        {
            // Only the learnable skills are raised, and each one gets its own d6x2 roll, logged
            // per skill.
            foreach(Stat skill in Constants.allLearnableSkills)
            {
                int inc = utility.d6x2();
                Game.Instance.player.AdjustStat(skill, inc);
                LoggerEx.Log($"Learned {skill} +{inc}");
            }
        }

        public static void BoostArcane()
        {
            // Each Boost method adds a flat 10 to one stat through the same AdjustStat path that
            // SkillUp uses.
            Game.Instance.player.AdjustStat(Stat.Arcane, 10);
        }
        public static void BoostFire()
        {
            Game.Instance.player.AdjustStat(Stat.Fire, 10);
        }
        public static void BoostStorm()
        {
            Game.Instance.player.AdjustStat(Stat.Storm, 10);
        }
        public static void BoostEarth()
        {
            Game.Instance.player.AdjustStat(Stat.Earth, 10);
        }
        public static void BoostIce()
        {
            Game.Instance.player.AdjustStat(Stat.Ice, 10);
        }

        [Command]
        [CommandDescription("Resets all skills back to 1.")]
        public static void ResetSkills()
        {
            // Unlike SkillUp, this walks every key in the player's stat table, not only the
            // learnable skills, and sets each one to 1.
            foreach(Stat skill in Game.Instance.player.GetStats().Keys)
            {
                Game.Instance.player.GetStats().SetStat(skill, 1);
            }
            LoggerEx.Log("Reset skill levels");
        }

        [Command]
        [CommandDescription("Passes a week's worth of time, logging history generation")]
        public static void PassWeek()
        {
            // History generation is switched on only for the time that passes here and switched
            // off again once PassHours returns.
            Game.Instance.HistoryGenerationOn(true);
            Game.Instance.PassHours(WorldDate.hoursPerWeek);
            Game.Instance.HistoryGenerationOn(false);
        }
        [Command]
        [CommandDescription("Passes n week's worth of time, logging history generation")]
        public static void PassWeek(int weeks)
        {
            Game.Instance.HistoryGenerationOn(true);
            // The hours scale with the argument; for example, 3 weeks passes 3 ×
            // WorldDate.hoursPerWeek hours, and 0 passes no time.
            Game.Instance.PassHours(WorldDate.hoursPerWeek * weeks);
            Game.Instance.HistoryGenerationOn(false);
        }

        [Command]
        [CommandDescription("Passes a month's worth of time, logging history generation")]
        public static void PassMonth()
        {
            Game.Instance.HistoryGenerationOn(true);
            Game.Instance.PassHours(WorldDate.hoursPerMonth);
            Game.Instance.HistoryGenerationOn(false);
        }

        [Command]
        [CommandDescription("Passes a year's worth of time, logging history generation")]
        public static void PassYear()
        {
            Game.Instance.HistoryGenerationOn(true);
            Game.Instance.PassHours(WorldDate.hoursPerYear);
            Game.Instance.HistoryGenerationOn(false);
        }

        [Command]
        [CommandDescription("Lists all the player's stats including stats under 5")]
        public static void PrintPlayerStats()
        {
            string toString = "";
            foreach(Stat skill in Game.Instance.player.GetStats().Keys)
            {
                // The raw value is printed for each stat, one "Stat: value" line per stat.
                toString +=  $"{skill}: {Game.Instance.player.GetStats().GetRawStatValue(skill)}\n";
            }
            Debug.Log(toString);
        }

        [Command]
        [CommandDescription("Lists all the starred characters, by town")]
        public static void PrintStarCharacters()
        {
            string txt = "Starred Characters:\n";
            Character prev = null;
            // Sorting by hometown and then by name keeps characters from the same town next to
            // each other. That is what lets the header check below print each town name once; for
            // example, stars from towns A, A, B give header A, two entries, then header B.
            foreach (var npc in Game.Instance.player.stars.OrderBy(npc => npc.Hometown.name).ThenBy(npc => npc.FullName))
            {
                // A new town header is written for the first character and whenever the town name
                // differs from the previous character's.
                if(prev == null || prev.Hometown.name != npc.Hometown.name)
                {
                    txt += "\n" + npc.Hometown.name + "\n";
                }
                txt += $"\n{npc.FullName.Capitalize()}: {npc.relationships[Game.Instance.player]}";
                prev = npc;
            }
            Debug.Log(txt);
        }

        [Command]
        [CommandDescription("Dumps all the entire game state to gamestate.txt")]
        public static void DumpGameState()
        {
            Game.Instance.DumpState();
        }
    }
}
