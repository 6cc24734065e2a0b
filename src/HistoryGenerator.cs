using Defiance;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

namespace Archmage
{
    public class HistoryGenerator
    {
        WorldGenScreen screen;
        WorldGenData data;
        Stack<(Town, WorldDate)> townStack;
        System.Random random;

        [Defiance.SaveSystem.Design]
        private float percentageOfStarterTowns = 33f; // 33% of the towns will be 100 years old when we start

        [Defiance.SaveSystem.Design]
        int initialSettlingOffset = 100;

        [Defiance.SaveSystem.Design]
        int minGreatPeople = 4;

        [Defiance.SaveSystem.Design]
        int maxGreatPeople = 6;

        List<GreatPerson> greatPeople = new List<GreatPerson>();
        List<GreatPerson> greatPersonPool = new List<GreatPerson>();

        #region awake,start,and update

        public HistoryGenerator(System.Random random)
        {
            this.random = random;
        }

        #endregion

        public async Task GenerateHistory(WorldGenScreen worldGenScreen, Simulation simulation)
        {
            screen = worldGenScreen;
            data = worldGenScreen.data;

            // pick when the towns will get founded
            PickRandomTownFoundingDates();

            // generate great people and
            // pick a random history spanning limit for great people who will be alive
            // should be around 4-6 people per history gen to balance
            PickRandomGreatPeople();

            // clear the towns we already generated, since we are going to do history now
            ClearTownsGenerated();

            // get the progress bar going
            KickstartProgressBar();

            // Let's colonize!
            simulation.isInHistGen = true;
            simulation.OverrideWorldDate(data.currentDate);
            simulation.eventPool.LoadIn(simulation.GenerateHardCodedHistEvents());
            // Order within each generation: found towns that are due, add great people of this
            // era, simulate, then advance the date.
            for (int i = 0; i < WorldGenData.generations; i++)
            {
                FoundNewTowns();
                AddInGreatPeopleFromThisGeneration();
                simulation.ProcessAllEntities(random);
                await data.NextGeneration(screen.isSkipping);
                worldGenScreen.UpdateProgressPanel();
            }

            // Cleanup lairs with higher influneces

            CleanupLairs();

            // distribute artifacts

            DistributeArtifacts();

            // Save great people into History collection
            HandleGreatPeople();

            // finalize data
            AssignMayorsToTowns();

            // output the sumary details
            OutputSummaryDetails();
            // The history-generation overrides are undone here so normal play uses the live date
            // and the just-in-time events.
            simulation.isInHistGen = false;
            simulation.RemoveOverridenWorldDate();
            simulation.worldGenScreen = null;
            simulation.eventPool.LoadIn(simulation.GeneratedHardcodedEventsJIT());
        }

        void KickstartProgressBar()
        {
            // locations have default dates set which dont show up in the panel, so we need to kickstart it a little
            data.currentDate.AddMonths(1);
            screen.UpdateProgressPanel();
        }

        void OutputSummaryDetails()
        {
            data.details = new List<(string, int)>
        {
            ("Unique People", 123243),
            ("Unique Towns", Game.Instance.world.towns.Count),
            ("Unique Lairs", Game.Instance.world.lairs.Count),
            ("Unique Great People", greatPeople.Count),
            ("Unique Artifacts", 8)
        };
        }

        void AssignMayorsToTowns()
        {
        }

        void HandleGreatPeople()
        {
            foreach (var gp in greatPeople)
            {
                // dead great people become historical characters that can be clicked on during gameplay
                if (gp.deathDate != null)
                {
                    Game.Instance.historicalCharacters.Add(gp);
                }
            }
        }

        void CleanupLairs()
        {
            var townStrength = Game.Instance.world.towns.Select(x => x.GetMilitary()).ToList();
            if (townStrength.Count == 0)
            {
                return;
            }

            // Max and Min need at least one town, and equal strengths use a range of 1 for the
            // division below.
            var maximumStrength = townStrength.Max();
            var minimumStrength = townStrength.Min();

            var strengthRange = maximumStrength > minimumStrength ? maximumStrength - minimumStrength : 1;

            int minimumInfluenceRemoval = 3;
            int maximumInfluenceRemoval = 1;

            int diffInfluence = minimumInfluenceRemoval - maximumInfluenceRemoval;

            // and cleanup lairs
            foreach (var town in Game.Instance.world.towns)
            {
                var strength = town.GetMilitary();

                // The radius scales from the weakest town's value up to the strongest town's value
                // in proportion to strength.
                int influence = (int)(maximumInfluenceRemoval + (diffInfluence / strengthRange) * (town.GetMilitary() - minimumStrength));

                Game.Instance.world.GetLocationsInRange(town, influence).ForEach(x =>
                {
                    Game.Instance.world.RemoveLair(x as Lair);
                });
            }
        }

        void DistributeArtifacts()
        {
        }

        void PickRandomTownFoundingDates()
        {
            var availableTowns = Game.Instance.world.towns;
            List<(Town, WorldDate)> openSpots = new List<(Town, WorldDate)>();

            var initialSettlingDate = data.SimulationStart.SubtractYears(initialSettlingOffset);

            // spread out and pick a random setting date for each tow

            // stage one - place some towns in the setup period

            var townsInSetup = (int)(availableTowns.Count * percentageOfStarterTowns.ToPercent());

            for (int i = 0; i < townsInSetup; i++)
            {
                var date = WorldDate.PickDateBetween(random, initialSettlingDate, data.SimulationStart);
                openSpots.Add((availableTowns[i], date));
            }

            for (int i = townsInSetup; i < availableTowns.Count; i++)
            {
                var date = WorldDate.PickDateBetween(random, data.SimulationStart, data.SimulationEnd);
                openSpots.Add((availableTowns[i], date));
            }

            // convert the dates into a stack, in descending order, so we can pop the oldest date first
            townStack = new Stack<(Town, WorldDate)>(openSpots.OrderByDescending(x => x.Item2).ToList());
        }

        void PickRandomGreatPeople()
        {
            var possibleGreatPeople = GreatPerson.GenerateGreatPersonPool();
            var totalGreatPeople = utility.RandomRange(random, minGreatPeople, maxGreatPeople);
            greatPersonPool = possibleGreatPeople.ChooseMultiple(random, totalGreatPeople);
        }

        void AddInGreatPeopleFromThisGeneration()
        {
            var timePeriods = data.CurrentGeneration.GetActiveTimePeriods().Select(x => x.type).ToList();
            var thisGenGreatPeople = greatPersonPool.Where(x => x.era.IsOneOf(timePeriods)).ToList();

            foreach (var gp in thisGenGreatPeople)
            {
                gp.InitializeOnBirth(random, data);

                greatPeople.Add(gp);
                // Removing each person from the pool means they are born only once, even if their
                // era spans several generations.
                greatPersonPool.Remove(gp);

                Simulation.Instance.activeEntities.Add(gp);

                Simulation.Instance.Report(Tag.Color(Color.yellow, gp.name + " was born", "ff"), gp, gp.importance);
            }
        }

        void ClearTownsGenerated()
        {
            Game.Instance.world.towns.Clear();
        }

        void FoundNewTowns()
        {
            while (townStack.Count > 0)
            {
                (Town town, WorldDate date) = townStack.Peek();

                // Founding stops at the first town dated after the current date; because the stack
                // is ordered by date, every later town is also not yet due.
                if (date > data.CurrentDate)
                {
                    break;
                }

                Game.Instance.world.towns.Add(town);
                Simulation.Instance.activeEntities.Add(town);
                townStack.Pop();
                Simulation.Instance.Report("Founded " + town.name, town, 1);
            }
        }
    }
}
