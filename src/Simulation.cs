/*
 * Coordinates history generation: a lazily created singleton holds the simulated entities, an
 * event pool, and the reports produced while entities simulate. ProcessAllEntities runs every
 * active entity once in the HistGen context and then sizes a report selection by free screen
 * slots. Report records a message and counts it per entity. GetPriorityBonusFor turns those counts
 * into a bonus for the five most reported entities, which SimReport adds when its priority is
 * asked for. Time can be pinned to a historical date through OverrideWorldDate, and two builders
 * return the fixed event lists for generational history and just-in-time town and lair events.
 */
using Defiance;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;



namespace Archmage
{
    /// <summary>
    /// Shared simulation state. Most callers go through Instance rather than making their own.
    /// </summary>
    public class Simulation
    {
        /// <summary>
        /// Pool searched by ProcessThresholds for ThresholdEvent entries that belong to an entity.
        /// </summary>
        public EventPool eventPool = new EventPool();
        /// <summary>
        /// Entities stepped by ProcessAllEntities, in list order.
        /// </summary>
        public List<ISimulatable> activeEntities = new List<ISimulatable>();
        /// <summary>
        /// Reports are added under a lock on this list, and ShowSimulationReports locks the same
        /// list.
        /// </summary>
        public List<SimReport> queuedReports = new List<SimReport>();

        public WorldGenScreen worldGenScreen;
        public bool isInHistGen = false;

        private WorldDate historicalNow;

        // How much extra priority does an entity that's in the top 5 most commented on entities gets added to their priority
        const int FavoriteEntityPriorityBonus = 10;
        /// <summary>
        /// Number of Report calls made for each entity. GetPriorityBonusFor ranks entities by it.
        /// </summary>
        Dictionary<ISimulatable, int> entityReportTallies = new Dictionary<ISimulatable, int>();


        /// <summary>
        /// The most reports considered at once, further limited by the free slots on the world-gen
        /// screen.
        /// </summary>
        const int MaxReportsToShowAtOnce = 5;
        /// <summary>
        /// How many top-tallied entities receive FavoriteEntityPriorityBonus.
        /// </summary>
        const int TopFavoritesCount = 5;

        /// <summary>
        /// While an override is set, returns a new WorldDate built from historicalNow; otherwise it
        /// returns the game's current date.
        /// </summary>
        public WorldDate Now 
        {
            get
            {
                if (historicalNow != null) 
                {
                    return new WorldDate(historicalNow);
                }
                return Game.Instance.Now;
            }
        }

        private static Simulation instance;
        /// <summary>
        /// Lazily creates the singleton on first access.
        /// </summary>
        public static Simulation Instance 
        {
            get 
            {
                if (instance == null) 
                {
                    instance = new Simulation();
                }
                return instance;
            }
        }

        /// <summary>
        /// Replaces an existing singleton with a fresh one, which clears entities, reports and
        /// tallies. With no instance yet, it does nothing, and the next access creates one.
        /// </summary>
        public static void ResetInstance() 
        {
            if (instance == null) 
            {
                return;
            }
            instance = new Simulation();
        }

        /// <summary>
        /// Entities always run in the HistGen context, whatever the current game state.
        /// </summary>
        public void ProcessAllEntities(System.Random random)
        {
            // Iterates over a snapshot, so Simulate may add to or remove from activeEntities
            // without breaking the loop.
            foreach (ISimulatable daEntity in activeEntities.ToList()) 
            {
                daEntity.Simulate(random, SimContext.HistGen);
            }
            ShowSimulationReports();
        }

        /// <summary>
        /// Runs every threshold event that the pool returns for the entity, at the given date.
        /// </summary>
        public static void ProcessThresholds(ISimulatable entity, WorldDate date)
        {
            foreach (ThresholdEvent thresholdEvent in Instance.eventPool.GetEvents<ThresholdEvent>(entity)) 
            {
                thresholdEvent.Process(entity, date);
            }
        }

        private void ShowSimulationReports() 
        {
            // Determine how many reports to consider
            int available = worldGenScreen.GetAvailableSlots().Count();
            // toShow is the smaller of the free slot count and five: with 3 free slots it is 3,
            // and with 8 it is 5.
            int toShow = MaxReportsToShowAtOnce;
            if (available < MaxReportsToShowAtOnce)
            {
                toShow = available;
            }

            lock (queuedReports)
            {
                if (queuedReports.Count <= toShow)
                {
                    queuedReports.ToList();
                    return;
                }
                else 
                {
                    queuedReports.OrderByDescending(x => x.GetPriority()).Take(toShow).ToList();
                }
            }
        }

        public void Report(string message, ISimulatable entity, int priority = 1) 
        {
            // The add is locked because ShowSimulationReports reads the same list under the same
            // lock. The tally below is not inside that lock.
            lock (queuedReports) queuedReports.Add(new SimReport(message, entity, priority));

            // The entity is a dictionary key, so it must not be null.
            if (entityReportTallies.ContainsKey(entity)) 
            {
                entityReportTallies[entity]+= 1;
            }
            else 
            {
                entityReportTallies[entity] = 1;
            }

            DLogger.Log(message, ProcessTag.WorldGen);
        }

        // Some entities are more interesting than others...boost their priority of being known.
        public int GetPriorityBonusFor(ISimulatable entity) 
        {
            // Rebuilt on every call. Tallies sort descending, and OrderByDescending is stable, so
            // ties keep dictionary order. With counts A=9, B=7, C=7, D=4, E=3, F=3, entities A to
            // E get +10 and F gets 0.
            if (entityReportTallies.OrderByDescending(kvp => kvp.Value).Select(kvp => kvp.Key).Take(TopFavoritesCount).ToList().Contains(entity))
            {
                return FavoriteEntityPriorityBonus;
            }
            return 0;
        }

        /// <summary>
        /// Delegates to the current generation on the world-gen screen, so worldGenScreen must
        /// already be set.
        /// </summary>
        public WorldDate PickRandomDateFromTheCurrentGeneration(System.Random random) 
        {
            return worldGenScreen.data.CurrentGeneration.PickRandomDate(random);
        }

        /// <summary>
        /// Until RemoveOverridenWorldDate is called, Now returns this date instead of the game
        /// date.
        /// </summary>
        public void OverrideWorldDate(WorldDate worldDate) 
        {
            historicalNow = worldDate;
        }

        public void RemoveOverridenWorldDate() 
        {
            historicalNow = null;
        }

        /// <summary>
        /// Picks the largest scale the difference reaches: 25 years gives Generations, 3 years
        /// gives Years, 2 months gives Months, 5 days gives Days, and anything under a day gives
        /// Minutes.
        /// </summary>
        public static SimTimeScale GetTimeScale(WorldDateDifference diff) 
        {
            if (diff.InYears >= 20) 
            {
                return SimTimeScale.Generations;
            }
            if (diff.InYears >= 1) 
            {
                return SimTimeScale.Years;
            }
            if (diff.InMonths >= 1) 
            {
                return SimTimeScale.Months;
            }
            if (diff.InDays >= 1) 
            {
                return SimTimeScale.Days;
            }
            return SimTimeScale.Minutes;
        }

        public static string DisplayStats()
        {
            StringBuilder stringBuilder = new StringBuilder();
            return stringBuilder.ToString();
        }


        /// <summary>
        /// Builds new event objects on every call. Events tagged "town" or "person" with
        /// "generational", and MakeRandom marks those that can fire at random.
        /// </summary>
        public List<SimEvent> GenerateHardCodedHistEvents() 
        {
            List<SimEvent> simEvents = new List<SimEvent>();

            /*
             * Event building can be so much easier than what's done here, but let's not get ahead of ourselves.
             * We're at the phase where our primitives just need to succeed.
             */

            /*
             * Town-generic events : These events can happen at any point in history, even pre kingdom, and can be unknown beyond folklore
             */
            simEvents.Add(SimEvent.Create("Town-Random-Default-01").MakeRandom().AddTags("town", "generational"));
            // Flavor events, and the two unrest events add 3 unrest to the town's blackboard.
            // [town.name] is filled in from the town when the text is shown.
            simEvents.AddRange(new List<SimEvent>() {
                SimEvent.Create("Town-Random-Unrest-01").MakeRandom().AddTags("town", new string[] { "generational" }).AddBlackboardStatModification("unrest", 3),
                SimEvent.Create("Town-Random").MakeRandom().AddTags("town", "generational").AddFloatyText("[town.name] burned down in a great fire."),
                SimEvent.Create("Town-Random").MakeRandom().AddTags("town", "generational").AddFloatyText("[town.name] destroyed by flood."),
                SimEvent.Create("Town-Random").MakeRandom().AddTags("town", "generational").AddFloatyText("[town.name] annually plagued by butterfly hoards."),
                SimEvent.Create("Town-Random").MakeRandom().AddTags("town", "generational").AddFloatyText("[town.name] holds the first ever “best lover festival”."),
                SimEvent.Create("Town-Random").MakeRandom().AddTags("town", "generational").AddFloatyText("[town.name] mayor assassinated."),
                SimEvent.Create("Town-Random").MakeRandom().AddTags("town", "generational").AddFloatyText("[town.name] hosts the Kings Tournament."),
                SimEvent.Create("Town-Random").MakeRandom().AddTags("town", "generational").AddFloatyText("[town.name] holds the first “Cherry festival”."),
                SimEvent.Create("Town-Random").MakeRandom().AddTags("town", "generational").AddFloatyText("[town.name] sacked by goblins."),
                SimEvent.Create("Town-Random").MakeRandom().AddTags("town", "generational").AddFloatyText("[town.name] sacked by ettins."),
                SimEvent.Create("Town-Random").MakeRandom().AddTags("town", "generational").AddFloatyText("[town.name] accidentally creates gargoyles."),
                SimEvent.Create("Town-Random").MakeRandom().AddTags("town", "generational").AddFloatyText("[town.name] erects the tallest tower in the land."),
                SimEvent.Create("Town-Random").MakeRandom().AddTags("town", "generational").AddFloatyText("[town.name] completes the strongest fortifications in the land."),
                SimEvent.Create("Town-Random").MakeRandom().AddTags("town", "generational").AddFloatyText("[town.name] prisoner uprising."),
                SimEvent.Create("Town-Random").MakeRandom().AddTags("town", "generational").AddFloatyText("[town.name] declares an annual day of thankfulness."),
                SimEvent.Create("Town-Random").MakeRandom().AddTags("town", "generational").AddFloatyText("[town.name] merchants become the most powerful in the land."),
                SimEvent.Create("Town-Random").MakeRandom().AddTags("town", "generational").AddFloatyText("[town.name] discovered to be a den for renegade mages."),
                SimEvent.Create("Town-Random").MakeRandom().AddTags("town", "generational").AddFloatyText("[town.name] spotted a senidar."),
                SimEvent.Create("Town-Random").MakeRandom().AddTags("town", "generational").AddFloatyText("[town.name] healer has miraculous powers, pilgrims flock there."),
                SimEvent.Create("Town-Random").MakeRandom().AddTags("town", "generational").AddFloatyText("[town.name] fifth year of famine."),
                SimEvent.Create("Town-Random").MakeRandom().AddTags("town", "generational").AddFloatyText("[town.name] wells turn rancid. Population emigrate."),
                SimEvent.Create("Town-Random").MakeRandom().AddTags("town", "generational").AddFloatyText("[town.name] discover gold."),
                SimEvent.Create("Town-Random").MakeRandom().AddTags("town", "generational").AddFloatyText("[town.name] discover iron."),
                SimEvent.Create("Town-Random").MakeRandom().AddTags("town", "generational").AddFloatyText("[town.name] discover floatstone."),
                SimEvent.Create("Town-Random").MakeRandom().AddTags("town", "generational").AddFloatyText("[town.name] experience a cataclysmic dust storm."),
                SimEvent.Create("Town-Random").MakeRandom().AddTags("town", "generational").AddFloatyText("[town.name] overrun with rats."),
                SimEvent.Create("Town-Random").MakeRandom().AddTags("town", "generational").AddFloatyText("[town.name] chosen for the king's new palace."),
                SimEvent.Create("Town-Random").MakeRandom().AddTags("town", "generational").AddFloatyText("[town.name] overrun with beggars."),
                SimEvent.Create("Town-Random").MakeRandom().AddTags("town", "generational").AddFloatyText("[town.name] erect a magical shield."),
                SimEvent.Create("Town-Random").MakeRandom().AddTags("town", "generational").AddFloatyText("[town.name] all the constructs run amok."),
                SimEvent.Create("Town-Random").MakeRandom().AddTags("town", "generational").AddFloatyText("[town.name] is plagued by pegasi, everyone being kicked in the head!"),
                SimEvent.Create("Town-Random-Unrest-01").MakeRandom().AddTags("town", "generational").AddBlackboardStatModification("unrest", 3)
            });
            // Not random: fires when blackboard unrest reaches the 50 threshold, then resets
            // unrest and records the coup.
            simEvents.Add(SimEvent.Create("Town-Threshold-Coup").AddBlackboardThreshold("unrest", 50).AddBlackboardStatReset("unrest").AddTags("town", new string[] { "generational" }).AddFloatyText("[town.name] underwent a coup."));

            /*
             * Person
             */
            // Default 
            simEvents.Add(SimEvent.Create("Person-Default-01").MakeRandom().AddTags("person", "generational"));

            // Random events
            simEvents.AddRange(new List<SimEvent>(){
                SimEvent.Create("RandomPersonEvent1").MakeRandom().AddTags("person", "generational").AddFloatyText("[person.name] advanced Fire Magic"),
                SimEvent.Create("RandomPersonEvent1").MakeRandom().AddTags("person", "generational").AddFloatyText("[person.name] advanced Ice Magic"),
                SimEvent.Create("RandomPersonEvent1").MakeRandom().AddTags("person", "generational").AddFloatyText("[person.name] advanced Arcane Magic"),
                SimEvent.Create("RandomPersonEvent1").MakeRandom().AddTags("person", "generational").AddFloatyText("[person.name] advanced Storm Magic"),
                SimEvent.Create("RandomPersonEvent1").MakeRandom().AddTags("person", "generational").AddFloatyText("[person.name] advanced Earth Magic"),
                SimEvent.Create("RandomPersonEvent1").MakeRandom().AddTags("person", "generational").AddFloatyText("[person.name] trained an apprentice"),
                SimEvent.Create("RandomPersonEvent1").MakeRandom().AddTags("person", "generational").AddFloatyText("[person.name] discovered a First Orb location"),
                SimEvent.Create("RandomPersonEvent1").MakeRandom().AddTags("person", "generational").AddFloatyText("[person.name] searches for a First Orb"),
                SimEvent.Create("RandomPersonEvent1").MakeRandom().AddTags("person", "generational").AddFloatyText("[person.name] crafts an artifact of power"),
                SimEvent.Create("RandomPersonEvent1").MakeRandom().AddTags("person", "generational").AddFloatyText("[person.name] crafts an artifact of wisdom"),
                SimEvent.Create("RandomPersonEvent1").MakeRandom().AddTags("person", "generational").AddFloatyText("[person.name] establishes a new trade route"),
                SimEvent.Create("RandomPersonEvent1").MakeRandom().AddTags("person", "generational").AddFloatyText("[person.name] pays homage to ancestors of old"),
                SimEvent.Create("RandomPersonEvent1").MakeRandom().AddTags("person", "generational").AddFloatyText("[person.name] is promoted to Magister"),
                SimEvent.Create("RandomPersonEvent1").MakeRandom().AddTags("person", "generational").AddFloatyText("[person.name] inspires the kingdom to focus on"),
                SimEvent.Create("RandomPersonEvent1").MakeRandom().AddTags("person", "generational").AddFloatyText("[person.name] education"),
                SimEvent.Create("RandomPersonEvent1").MakeRandom().AddTags("person", "generational").AddFloatyText("[person.name] inspires the people in higher"),
                SimEvent.Create("RandomPersonEvent1").MakeRandom().AddTags("person", "generational").AddFloatyText("[person.name] learning"),
                SimEvent.Create("RandomPersonEvent1").MakeRandom().AddTags("person", "generational").AddFloatyText("[person.name] warns the Kings Council of imminent danger"),
                SimEvent.Create("RandomPersonEvent1").MakeRandom().AddTags("person", "generational").AddFloatyText("[person.name] tours the kingdom"),
                SimEvent.Create("RandomPersonEvent1").MakeRandom().AddTags("person", "generational").AddFloatyText("[person.name] advises the king to pursue peace"),
                SimEvent.Create("RandomPersonEvent1").MakeRandom().AddTags("person", "generational").AddFloatyText("[person.name] instigates the king to pursue war"),
                SimEvent.Create("RandomPersonEvent1").MakeRandom().AddTags("person", "generational").AddFloatyText("[person.name] resides at the Inn, pilgrims flock to meet them"),
                SimEvent.Create("RandomPersonEvent1").MakeRandom().AddTags("person", "generational").AddFloatyText("[person.name] fell in love and settled down")
            });


            /*
             * Person ACTIONS
             */
            // Default Action
            simEvents.Add(SimEvent.Create("Person-Default-Event").AddTags("person", "generational").MakeAction().AddBlackboardStatModification("AP", 1));
            // Specific Actions
            simEvents.AddRange(new List<SimEvent>(){
                SimEvent.Create("Person-Action-Wealth-01").AddTags("person", "generational").AddBlackboardStatCost("AP", 1).AddBlackboardStatModification("wealth", 1),
                SimEvent.Create("Person-Action-Power-01").AddTags("person", "generational").AddBlackboardStatCost("AP", 1).AddBlackboardStatModification("power", 1)
            });
            

            /*
             * Person DEATH
             */

            simEvents.Add(SimEvent.Create("Person-Death-Defending-Town-01").MakeDeathEventOutsideTown().AddFloatyText("[person.name] died.").AddQuickSummary("[person.name] died defending [town.name].").AddFullSummary("").SetImportance(FavoriteEntityPriorityBonus));
            
            // The death event carries importance 10, the same value as
            // FavoriteEntityPriorityBonus.
            return simEvents;
        }

        // JIT Means just in time generation
        public List<SimEvent> GeneratedHardcodedEventsJIT()
        {
            // Builds town and lair events with no "generational" tag and no MakeRandom marking.
            List<SimEvent> simEvents = new List<SimEvent>();

            // Justice Prevails needs unrest of 2 as a prerequisite and lowers unrest by 2. Three
            // town events are built from their own subclasses.
            simEvents.AddRange(new List<SimEvent>() {
                // Town Events
                new TownEventFire().SetName("Building Fire").AddTags("town"),
                new TownEventMonsterRaid().SetName("Monster Raid").AddTags("town"),
                new TownEventMonsterSightings().SetName("Monster Sightings").AddTags("town"),
                SimEvent.Create("Justice Prevails").AddTags("town").AddPrerequisite("unrest", 2).AddStatModification("unrest", -2).AddQuickSummary("[Justice-Prevails.QuickSummary]"),
                SimEvent.Create("Peace and Prosperity").AddTags("town").AddQuickSummary("[town.name] went through several years of peace and prosperity."),
                SimEvent.Create("Infestation of [Pests]").AddTags("town").AddStatModification("unrest", 1).AddQuickSummary("A swarm of [pests] plagues the town for a couple of weeks."),
                SimEvent.Create("Terrible Storm").AddTags("town").AddBlackboardStatModification("unrest", 1).AddQuickSummary("Fierce stormves ravaged the town, strewing the fields with downed trees.")
            });
            // Lair events move the Population stat up or down by one.
            simEvents.AddRange(new List<SimEvent>() {
                SimEvent.Create("Lair-Growth").AddStatModification("Population", 1).AddTags("lair"),
                SimEvent.Create("Lair-Shrinks").AddStatModification("Population", -1).AddTags("lair")
            });
            return simEvents;
        }
    }

    /// <summary>
    /// A message with a base priority and an optional entity used for the favorite bonus.
    /// </summary>
    public class SimReport 
    {
        public string text;
        int priority;
        ISimulatable entity;

        public SimReport(string text, ISimulatable entity, int priority)
        {
            this.text = text;
            this.priority = priority;
            this.entity = entity;
        }

        /// <summary>
        /// Reports built without an entity never receive the favorite bonus.
        /// </summary>
        public SimReport(string text, int priority)
        {
            this.text = text;
            this.priority = priority;
            this.entity = null;
        }

        /// <summary>
        /// Computed on each call, so the bonus follows the current tallies. A base 1 report for a
        /// top-five entity returns 11 now, and 1 if that entity later drops out of the top five.
        /// </summary>
        public int GetPriority() 
        {
            // If the entity can be accessed, and taken into account, include it.
            if (entity != null)
                return priority + Simulation.Instance.GetPriorityBonusFor(entity);
            return priority;
        }
    }
}
