/*
 * Runs the dated history simulation that comes before play. GenerateStartDate must run first: it
 * counts back a fixed number of generations from the game start and sets the current date to that
 * start. Each NextGeneration call then moves the current date forward one generation, keeps the
 * end date as its limit and passes the new date to Simulation. The progress and date getters read
 * the same dates for the world-gen UI, and details holds the label and number rows the details
 * panel lists.
 */
using Defiance;
using Defiance.SaveSystem;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Archmage
{
    public class WorldGenData
    {
        public WorldDate currentDate;
        WorldDate simulationStart;
        WorldDate simulationEnd;
        public WorldDate lastSimulated;

        public WorldDate SimulationStart => new WorldDate(simulationStart);
        public WorldDate SimulationEnd => new WorldDate(simulationEnd);
        public WorldDate CurrentDate => new WorldDate(currentDate);
        /// <summary>
        /// Runs from the current date to one generation after it.
        /// </summary>
        public WorldDateRange CurrentGeneration => new WorldDateRange(CurrentDate, CurrentDate.AddYears(yearsPerGeneration));
        /// <summary>
        /// These static values are shared by every instance, so a change affects all later
        /// generation runs.
        /// </summary>
        [Design] public static int generations = 50;
        [Design] public static int yearsPerGeneration = 20;
        [Design] public static int millisecondsPerGeneration = 250;

        /// <summary>
        /// Each pair is a label and a whole-number count, shown as one row in the details panel.
        /// </summary>
        public List<(string, int)> details = new();

        public WorldGenData() { }

        public void GenerateStartDate()
        {
            // If GameStart is not assigned yet, an error is logged and every simulation date is
            // left unset.
            if (Game.Instance?.GameStart == null) { DLogger.Error("Created an instance of WorldGenData prior to GameStart being assigned.", ProcessTag.level); return; }

            simulationEnd = Game.Instance.GameStart;            
            // With the defaults this is 50 × 20 = 1000 years of history before the game start.
            int years = generations * yearsPerGeneration;
            simulationStart = SimulationEnd.SubtractYears(years);

            for(int i = 0; i < yearsPerGeneration; i++) 
            {
                if (simulationStart.Year % yearsPerGeneration == 0) 
                {
                    break; // Locks the simulation start year onto a multiple of the year per generation.
                }
                simulationStart.SubtractYears(1);
            }

            currentDate = SimulationStart;
        }

        public float GetHistoryGenerationPercentComplete()
        {
            // Gives the current date's position between start and end as a fraction, which the
            // progress bar uses for its fill.
            return CurrentDate.InverseLerp(simulationStart, simulationEnd);
        }

        public string GetDateDisplay()
        {
            return CurrentDate.GetYearAD();
        }

        public int GetYearsSinceLastSimulated()
        {
            // This is the gap between the current date and the lastSimulated date that
            // NextGeneration records.
            return (CurrentDate - lastSimulated).InYears;
        }

        public async Task NextGeneration(bool isSkipping)
        {
            // The delay paces the visible progress, and skipping removes it so the history runs at
            // full speed.
            if (!isSkipping) 
            {
                await Task.Delay(millisecondsPerGeneration);
            }

            // lastSimulated is recorded before the date moves, so it marks the start of the
            // generation just run.
            lastSimulated = CurrentDate;
            currentDate.AddYears(yearsPerGeneration);

            // When less than one generation remains before the end, the date snaps to the end, so
            // the last step can be shorter and the run stops exactly at the game start.
            if ((simulationEnd - CurrentDate).IsLessThan(yearsPerGeneration, TimeUnit.Year)) 
            {
                currentDate = SimulationEnd;
            }

            Simulation.Instance.OverrideWorldDate(currentDate);
        }

        /// <summary>
        /// Holds a summary's title and body lines, and each setter returns the same object so calls
        /// can be chained.
        /// </summary>
        public class SummaryData
        {
            public string title = "";
            public List<string> body = new();

            public SummaryData SetTitle(string title)
            {
                this.title = title;
                return this;
            }

            public SummaryData AddBody(string text) 
            { 
                body.Add(text);
                return this;
            }
        }
    }
}
