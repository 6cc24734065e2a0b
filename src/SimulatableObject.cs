/*
 * Holds the simulation state of one entity: its milestones, a string-to-int stat blackboard, its
 * event history, and the dates it was last processed and last visited. Simulate picks a strategy
 * by context, and every strategy runs the same three steps in order. It first processes milestones
 * over the window from LastProcessed to now, then runs context-specific hooks on the source, then
 * advances the timestamps. Both timestamps are filled lazily with a reference date on first read.
 * Saving flattens references into row ids, and loading restores plain values in Extract and
 * references in FillReference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using DataRow = Archmage.SimulatableObject.DataRow;
using Defiance.SaveSystem;
using System.Data;
using System.Text;
using Defiance;

namespace Archmage
{
    public class SimulatableObject : ISaveable
    {
        /// <summary>
        /// Milestones that this object will check to create events when simulated.
        /// </summary>
        public List<Milestone> milestones = new List<Milestone>();

        /// <summary>
        /// Holds simple key/value pairs that can be used by customExtracts to add/remove simulation specific details.
        /// </summary>
        public Dictionary<string, int> StatBlackboard { get; set; } = new Dictionary<string, int>();

        /// <summary>
        /// Historical record of simulated events for the owning entity.
        /// </summary>
        public List<SimEvent> History { get; set; } = new List<SimEvent>();

        /// <summary>
        /// Reference to the simulated entity.
        /// </summary>
        public ISimulatable source;

        /// <summary>
        /// These stay null until first read through LastProcessed or LastVisited, or until a
        /// strategy sets them. A null value is saved as id 0.
        /// </summary>
        WorldDate lastProcessed = null;
        WorldDate lastVisited = null;

        /// <summary>
        /// Set by the visit strategy so that OnPlayerFirstVisit fires only once per object. The
        /// value is saved and restored, so the flag carries across save and load.
        /// </summary>
        bool hasVisited = false;

        /// <summary>
        /// Constructor for saving and loading.
        /// </summary>
        [ForSerializationOnly]
        public SimulatableObject() { }

        public SimulatableObject(ISimulatable source)
        {
            this.source = source;
        }

        #region Interface
        /// <summary>
        /// Time since parent entity last updated.
        /// </summary>
        public WorldDateDifference TimeSinceProcessed => Simulation.Instance.Now - LastProcessed;

        public WorldDate LastProcessed
        {
            get
            {
                /// Once the player has visited the location for the first time, we are inititalized with a reference time.
                if (lastProcessed == null)
                {
                    // During history generation, the default start is one generation of years
                    // before now, so the first pass covers a full generation. Otherwise it is six
                    // months before game start.
                    if (Simulation.Instance.isInHistGen)
                    {
                        lastProcessed = Simulation.Instance.Now;
                        lastProcessed.SubtractYears(WorldGenData.yearsPerGeneration);
                    }
                    else
                    {
                        lastProcessed = Game.Instance.GameStart;
                        lastProcessed.SubtractMonths(6);
                    }
                }
                // The default is stored in the field, so later reads return the same date until a
                // strategy or ProcessPlayerMilestones moves it.
                return lastProcessed;
            }
        }

        /// <summary>
        /// Time since last time, like a mission, was visited.
        /// </summary>
        public WorldDateDifference TimeSinceVisited => Simulation.Instance.Now - LastVisited;

        public WorldDate LastVisited
        {
            get
            {
                /// Once the player has visited the location for the first time, we are inititalized with a reference time.
                if (lastVisited == null)
                {
                    // Unlike LastProcessed, the visit default ignores history-generation mode and
                    // always falls back to six months before game start.
                    lastVisited = Game.Instance.GameStart;
                    lastVisited.SubtractMonths(6);
                }
                return lastVisited;
            }
        }

        /// <summary>
        /// Simulate exposes a public interface to start simulation of the parent entity.
        /// </summary>
        public void Simulate(System.Random random, SimContext context)
        {
            // Each context maps to exactly one strategy, and a new strategy instance is made on
            // every call. An unmatched context gets the null strategy. That strategy still
            // processes milestones but runs no hooks and updates no timestamps, so lastProcessed
            // stays where it was.
            SimulationStrategy strategy = context switch
            {
                SimContext.PlayerIsHere => new PlayerVisitSimulationStrategy(),
                SimContext.PlayerIsNearby => new PlayerProximitySimulationStrategy(),
                SimContext.HistGen => new HistGenSimulationStrategy(),
                SimContext.Birthday => new BirthdaySimulationStrategy(),
                _ => new NullSimulationStrategy(),
            };
            if (strategy is NullSimulationStrategy)
            {
                DLogger.Error($"Couldn't find a simulation strategy for context: {context}.", ProcessTag.Sim);
            }
            strategy.Simulate(random, this);
        }

        #region Simulation
        /// <summary>
        /// This is the main processing method for ecs entities that handles event culling and simulation.
        /// </summary>
        void ProcessEventsAndMilestones(System.Random random)
        {
            ProcessMilestones(random);
        }

        /// <summary>
        /// Culls the entity's <see cref="Milestone"/> collection for patterns that occur during the self <see/>
        /// 'LastSimulated','TimeNow'.
        /// </summary>
        /// <returns><see cref="Milestone"/> collection for which simulated occurrences must be replicated.</returns>
        public List<Milestone.Occurrence> ProcessMilestones(System.Random random)
        {
            // The window runs from LastProcessed to the simulation's now. GetMilestones adds a
            // freshly built event milestone to the stored ones on each call.
            List<Milestone.Occurrence> occurrences = Milestone.GetAllOccurrences(LastProcessed, Simulation.Instance.Now,
                GetMilestones(random));

            foreach (Milestone.Occurrence occurrence in occurrences)
            {
                // Occurrences are processed against the owning entity in the order
                // GetAllOccurrences returns them.
                occurrence.Process(source);
            }
            return occurrences;
        }

        public List<Milestone.Occurrence> ProcessPlayerMilestones()
        {
            // This player path uses utility.random instead of a caller-supplied generator. It
            // advances only lastProcessed, using Game.Instance.Now rather than
            // Simulation.Instance.Now, and it runs no hooks.
            List<Milestone.Occurrence> result = ProcessMilestones(utility.random);
            lastProcessed = Game.Instance.Now;
            return result;
        }

        void ProduceSimulationReport(System.Random random, List<Milestone.Occurrence> occurrences)
        {
            // GetMilestones is called again here, so the extra event milestone in the report is a
            // new instance, not the one that was processed.
            List<Milestone> simulatedMilestones = GetMilestones(random);
            StringBuilder builder = new StringBuilder();
            builder.AppendLine($"Subject: {source}");
            builder.AppendLine($"Milestones: {simulatedMilestones.Count}");
            foreach (Milestone milestone in simulatedMilestones)
            {
                builder.AppendLine($"\t- {milestone}");
            }
            builder.AppendLine($"Occurrences: {occurrences.Count}");
            foreach (Milestone.Occurrence occurrence in occurrences)
            {
                builder.AppendLine($"\t- {occurrence}");
            }
            DLogger.Log(builder.ToString(), ProcessTag.SimReport);
        }
        #endregion
        #endregion

        #region Interface
        /// <summary>
        /// Returns this object's milestones plus one event milestone for the current simulation mode.
        /// </summary>
        public List<Milestone> GetMilestones(System.Random random)
        {
            // ToList copies the stored list, so adding the extra milestone never changes the
            // milestones field.
            List<Milestone> campaignMilestones = milestones.ToList();

            // History generation gets a MilestoneHistoryEvent built from the supplied random. Any
            // other mode gets a MilestoneEventJIT.
            Milestone extraMilestone = Simulation.Instance.isInHistGen
                ? new MilestoneHistoryEvent(random)
                : new MilestoneEventJIT();

            campaignMilestones.Add(extraMilestone);
            return campaignMilestones;
        }
        #endregion

        private abstract class SimulationStrategy
        {
            public void Simulate(System.Random random, SimulatableObject simulatableObject)
            {
                // The order matters. Milestones run before the hooks, and timestamps are updated
                // last, so the hooks still measure TimeSinceProcessed from the old lastProcessed.
                // For example, if the last pass was three months ago, the hooks receive a
                // three-month difference.
                simulatableObject.ProcessEventsAndMilestones(random);
                ProvideCustomHooks(random, simulatableObject.source, simulatableObject);
                UpdateTimeStamps(simulatableObject);
            }

            public abstract void ProvideCustomHooks(System.Random random, ISimulatable simulatable, SimulatableObject simulatableObject);
            public abstract void UpdateTimeStamps(SimulatableObject simulatableObject);
        }

        private class NullSimulationStrategy : SimulationStrategy
        {
            public override void ProvideCustomHooks(System.Random random, ISimulatable simulatable, SimulatableObject simulatableObject) { }

            public override void UpdateTimeStamps(SimulatableObject simulatableObject) { }
        }

        private class PlayerVisitSimulationStrategy : SimulationStrategy
        {
            public override void ProvideCustomHooks(System.Random random, ISimulatable simulatable, SimulatableObject simulatableObject)
            {
                // The difference is read once, so OnPlayerNearby and OnPlayerVisit receive the
                // same span even if a hook changes state.
                var difference = simulatableObject.TimeSinceProcessed;
                simulatable.OnPlayerNearby(difference);
                // On the first visit, the first-visit hook runs after the nearby hook and before
                // the regular visit hook.
                if (!simulatableObject.hasVisited)
                {
                    simulatable.OnPlayerFirstVisit();
                    simulatableObject.hasVisited = true;
                }
                simulatable.OnPlayerVisit(random, difference);
            }

            public override void UpdateTimeStamps(SimulatableObject simulatableObject)
            {
                // Only a visit moves both stamps. The proximity, history-generation and birthday
                // strategies move only lastProcessed.
                simulatableObject.lastProcessed = Simulation.Instance.Now;
                simulatableObject.lastVisited = Simulation.Instance.Now;
            }
        }

        private class PlayerProximitySimulationStrategy : SimulationStrategy
        {
            public override void ProvideCustomHooks(System.Random random, ISimulatable simulatable, SimulatableObject simulatableObject)
            {
                simulatable.OnPlayerNearby(simulatableObject.TimeSinceProcessed);
            }

            public override void UpdateTimeStamps(SimulatableObject simulatableObject)
            {
                simulatableObject.lastProcessed = Simulation.Instance.Now;
            }
        }

        private class HistGenSimulationStrategy : SimulationStrategy
        {
            public override void ProvideCustomHooks(System.Random random, ISimulatable simulatable, SimulatableObject simulatableObject)
            {
                simulatable.OnProcessHistGen(random, simulatableObject.TimeSinceProcessed);
            }

            public override void UpdateTimeStamps(SimulatableObject simulatableObject)
            {
                simulatableObject.lastProcessed = Simulation.Instance.Now;
            }
        }

        private class BirthdaySimulationStrategy : SimulationStrategy
        {
            /// <summary>
            /// A birthday pass adds no hooks. It only processes milestones and then advances
            /// lastProcessed.
            /// </summary>
            public override void ProvideCustomHooks(System.Random random, ISimulatable simulatable, SimulatableObject simulatableObject) { }

            public override void UpdateTimeStamps(SimulatableObject simulatableObject)
            {
                simulatableObject.lastProcessed = Simulation.Instance.Now;
            }
        }

        #region Saving
        /// <summary>
        /// DataRow creation for serialization and deserialization.
        /// </summary>
        public virtual ulong CreateDataRow()
        {
            // An object already in visitedObjects returns its stored id, so an object reached
            // through several references is written once.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            DataRow dataRow = new DataRow();

            GameSaveSystem.SaveRow(dataRow, this);

            dataRow.hasVisited = hasVisited;
            // The row holds the same dictionary instance as StatBlackboard, not a copy.
            dataRow.statBlackboard = StatBlackboard;

            // A missing source is written as id 0.
            dataRow.source = source?.CreateDataRow() ?? 0u;

            // The raw fields are saved rather than the properties, so unset timestamps stay unset
            // and their defaults are worked out again after loading.
            dataRow.lastProcessed = lastProcessed?.CreateDataRow() ?? 0u;
            dataRow.lastVisited = lastVisited?.CreateDataRow() ?? 0u;

            // Milestones and history are saved as lists of row ids in list order.
            GameSaveSystemExtensions.ToID(dataRow.milestones, milestones);
            GameSaveSystemExtensions.ToID(dataRow.history, History);

            return dataRow.id;
        }

        /// <summary>
        /// Optional. Mandatory when reference fields exist in the target class that need to be handled.
        /// </summary>
        public virtual void FillReference(BaseDataRow row)
        {
            DataRow dataRow = row as DataRow;

            // References are resolved here, after Extract, because the referenced objects are
            // looked up by id in the save system.
            source = GameSaveSystem.GetById(dataRow.source) as ISimulatable;

            lastProcessed = GameSaveSystem.GetById(dataRow.lastProcessed) as WorldDate;
            lastVisited = GameSaveSystem.GetById(dataRow.lastVisited) as WorldDate;

            // The milestones and history lists are rebuilt from their saved ids into the existing
            // lists on this object.
            GameSaveSystemExtensions.ToReferencedObject(milestones, dataRow.milestones);
            GameSaveSystemExtensions.ToReferencedObject(History, dataRow.history);

            // A row saved without a blackboard gives null here. It is replaced with an empty
            // dictionary so that later reads and writes to the blackboard work.
            if (StatBlackboard == null)
                StatBlackboard = new Dictionary<string, int>();
        }

        public class DataRow : BaseDataRow
        {
            public bool hasVisited;
            public Dictionary<string, int> statBlackboard;

            public ulong source;

            public ulong lastProcessed;
            public ulong lastVisited;

            public List<ulong> milestones = new List<ulong>();
            public List<ulong> history = new List<ulong>();

            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(SimulatableObject.DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                // Only the plain values are copied here. The source, timestamps, milestones and
                // history wait for FillReference.
                SimulatableObject simulatableObject = new SimulatableObject
                {
                    hasVisited = hasVisited,
                    StatBlackboard = statBlackboard
                };
                return simulatableObject;
            }
        }
        #endregion
    }
}
