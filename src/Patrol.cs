/*
 * A patrol is a group sent out from a lair that moves across the world map through a
 * TravelComponent queue of AI tasks. Its route either wanders random hexes in the lair's territory
 * or, for a warband, marches on a town, attacks and returns. When the queue empties, another
 * random destination is added, so a patrol keeps moving until it is removed. Death, culling and
 * removal all go through RemovePatrol, and Kill also lowers the lair's population. A patrol saves
 * as a DataRow whose references are resolved by FillReference after Extract.
 */
using Defiance;
using Defiance.SaveSystem;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Archmage
{
    public class Patrol : ITraveler, ICullable, ISaveable
    {
        public Lair lair;
        /// <summary>
        /// Chosen at random from the race's icons, but GetMapIcon shows it only once
        /// hasBeenRecognized is set.
        /// </summary>
        public string mapIcon = Constants.unknownPatrolIcon;
        public Brain brain;
        public List<Character> prisoners = new List<Character>();
        public bool chieftain = false;
        public string lastDescription = null;
        public Inventory inventory;
        public Location currentLocation { get; set; }
        public int budget = 0;
        public ulong id { get; set; }
        public bool hasBeenEncountered = false;
        public bool hasBeenRecognized = false;
        public bool isWeakened = false;
        public TravelComponent traveler;

        /// <summary>
        /// Leaves every reference null; DataRow.Extract uses it, and FillReference later supplies
        /// the lair, brain, inventory, traveler and location.
        /// </summary>
        public Patrol()
        {

        }

        public Patrol(Lair lair, Location currentLocation)
        {
            // Game-wide id, separate from the save row id; CreateDataRow saves it as instanceID.
            id = Game.Instance.GetNextId();
            mapIcon = Defiance.utility.ChooseOne(lair.race.mapIcons.ToList());
            this.lair = lair;
            this.brain = new Brain();
            // The inventory grows its slot count as needed and has at least 16 slots.
            this.inventory = new Inventory() {name = "Patrol", autoExpandSlots = true, minSlots = 16};
            this.lastDescription = null;
            this.currentLocation = currentLocation;
            traveler = new TravelComponent(this);
        }

        /// <summary>
        /// Queues five tasks: travel to from with the extra flag set, three random hexes in the
        /// territory, then back to the lair. Any of the random hexes can turn out to be the lair
        /// itself.
        /// </summary>
        public virtual void SetupRandomRoute(Location from)
        {
            const int tasksCount = 3;

            List<AITask> tasks = new List<AITask>();
            tasks.Add(new TravelTo(from, true));

            for (int i = 0; i < tasksCount; i++)
            {
                Location randomDestination = GetRandomHexWithinTerritory();
                tasks.Add(new TravelTo(randomDestination));
            }

            tasks.Add(new TravelTo(lair));

            traveler.AddTasks(tasks);
        }

        /// <summary>
        /// Warbands travel to the town, then attack and return.
        /// IsWarband detects them by the pending TaskAttackTown.
        /// </summary>
        public void SetupAttack(Town destination)
        {
            List<AITask> tasks = new List<AITask>();
            tasks.Add(new TravelTo(destination));
            tasks.Add(new TaskAttackTown(destination));
            tasks.Add(new TravelTo(lair));
            
            traveler.AddTasks(tasks);
        }

        /// <summary>
        /// On a d100 roll of 90 or less, picks a random hex 1 to GetRange() steps from the lair,
        /// leaving out the town safe zone, water and any hex with a town. On a higher roll, or when
        /// no hex qualifies, it returns the lair.
        /// </summary>
        public Location GetRandomHexWithinTerritory()
        {
            if (Defiance.utility.d100() <= 90)
            {
                World world = Game.Instance.world;
                List<Location> safeLocations = Game.Instance.world.GetTownSafeZone();
                List<Location> locs = world.GetLocationsInRange(lair, 1, lair.GetRange()).Except(safeLocations)
                                                .Where(hex => hex.IsWaterTile == false)
                                                .Where(hex => world.GetTown(hex.x, hex.y) == null)
                                                .ToList();

                if (locs.Any())
                {
                    return locs.ChooseOne();
                }
            }

            return lair;
        }

        /// <summary>
        /// The patrol is removed first, then its owning lair loses one population.
        /// </summary>
        public void Kill()
        {
            RemovePatrol();
            lair.ReducePopulation();
        }

        public void Visit(Location location, bool ignoreProcessing = false)
        {
            location.PatrolVisit(this, ignoreProcessing);
        }

        public void Leave(Location location)
        {
            location.Leave(this);
        }

        /// <summary>
        /// Runs as each task is added, so the task knows its patrol and traveler.
        /// </summary>
        public void OnAddTask(AITask task)
        {
            task.patrol = this;
            task.traveler = traveler;
        }

        public void OnCull()
        {
            RemovePatrol();
        }

        public void OnRemoved()
        {
            RemovePatrol();
        }

        /// <summary>
        /// Keeps the patrol wandering: an empty queue at once gets another random destination,
        /// which may be the lair.
        /// </summary>
        public void OnCompletedAllTasks()
        {
            Location randomDestination = GetRandomHexWithinTerritory();
            traveler.AddTask(new TravelTo(randomDestination));
        }

        /// <summary>
        /// An unrecognized patrol shows the generic unknown icon whatever its race.
        /// </summary>
        public string GetMapIcon()
        {
            if (hasBeenRecognized)
            {
                return mapIcon;
            }

            return Constants.unknownPatrolIcon;
        }

        public virtual float GetMapIconScale()
        {
            return 1.5f;
        }

        public void FullStop()
        {
            traveler.FullStop();
        }

        /// <summary>
        /// Only the player starts an encounter, and not while standing on a town's hex.
        /// </summary>
        public void Encounter(Character c)
        {
            if (c == Game.Instance.player && !Game.Instance.world.IsTownAtLocation(c.currentLocation))
            {
                Game.Instance.RunEncounter(new EncounterPatrol(this));
            }
        }

        /// <summary>
        /// Stops travel before leaving the current location. A null location is logged, but the
        /// patrol is still taken out of the lair's patrolsHere and out of the game.
        /// </summary>
        public void RemovePatrol()
        {
            FullStop();
            if (currentLocation != null)
            {
                currentLocation.Leave(this);
            }
            else
            {
                DLogger.Error(767, $"Couldn't remove {this} from {"currentLocation"} because {"currentLocation"} is null.", ErrorSeverity.Caught, ProcessTag.Testing);
            }
            lair.patrolsHere.Remove(this);
            Game.Instance.RemovePatrol(this);
        }

        /// <summary>
        /// Switches to following the player only when the player is nearby and the current task can
        /// be interrupted.
        /// </summary>
        public void LookForPlayer()
        {
            if (currentLocation.PlayerNearby() != null && traveler.CanBeInterrupted())
            {
                traveler.InterruptTask(new Follow(Game.Instance.player, 3, false));
            }
        }

        /// <summary>
        /// Interrupts the current task with a busy task of the given number of hours.
        /// </summary>
        public void Busy(int hours)
        {
            traveler.InterruptTask(new TaskBusy(hours));
        }

        /// <summary>
        /// The family comes from the lair race's basic battle family. An empty terrainGuid is
        /// replaced by the terrain of the patrol's current location, so a patrol standing at a lair
        /// fights on one of the two dungeon terrains. A missing difficulty is only asserted, not
        /// replaced.
        /// </summary>
        public BattlePlan GenerateBattlePlan(string difficultyGuid = "easy", string terrainGuid = null)
        {
            BattleFamily fam = BattleFamily.Create(lair.race.GetBasicBattleFamilyGuid());
            BattleDifficulty diff = BattleDifficulties.GetTemplate(difficultyGuid);
            DLogger.Assert(diff != null, () => $"Failed to obtain BattleDifficulty for guid {difficultyGuid}", ProcessTag.Combat);

            if (terrainGuid.IsEmpty())
            {
                terrainGuid = currentLocation.GetBattleTerrainGuid();
            }
            BattleTerrain battleTerrain = BattleTerrain.Create(terrainGuid);

            return new BattlePlan
            {
                family = fam,
                difficulty = diff,
                terrain = battleTerrain,
                patrol = this
            };
        }

        /// <summary>
        /// Builds a sentence such as "You see a number of &lt;plural&gt; &lt;terrain&gt;.
        /// &lt;complement&gt;" and stores it in lastDescription. The terrain describes the player's
        /// location, not the patrol's. The plural falls back to namePlural when no slang entry
        /// comes back, and an empty complement becomes "You prepare to fight."
        /// </summary>
        public string Description(BattlePlan plan)
        {
            DLogger.Assert(plan != null, () => $"No {nameof(BattlePlan)} was specified", ProcessTag.Combat);
            DLogger.Assert(plan.family != null, () => $"No {nameof(BattleFamily)} was specified", ProcessTag.Combat);
            DLogger.Assert(plan.difficulty != null, () => $"No {nameof(BattleDifficulty)} was specified", ProcessTag.Combat);

            string verb = Defiance.utility.Choose("spot", "see", "detect", "are confronted by");
            string prestring = Defiance.utility.Choose("some ", "a number of ", "");
            string subject = prestring + (lair.race.slangPlural.ChooseOne() ?? lair.race.namePlural);
            string location = Game.Instance.player.currentLocation.TerrainDescription();
            string complement = plan.difficulty.qualitativeDescriptions.ChooseOne();

            if (complement.IsEmpty())
            {
                complement = "You prepare to fight.";
            }

            lastDescription = "You " + verb + " " + subject + " " + location + ". " + complement;

            return lastDescription;
        }

        public bool IsWarband()
        {
            return traveler.HasTask<TaskAttackTown>();
        }

        public override string ToString()
        {
            return $"\t{lair.race.name} patrol {id}";
        }

        /// <summary>
        /// Base patrol perception DC plus the race's modifier; a base of 12 with a modifier of -2
        /// gives 10.
        /// </summary>
        public int GetDetectionDC()
        {
            return Constants.patrolPerceptionDC + lair.race.patrolPerceptionModifier;
        }

        /// <summary>
        /// Debug dump; the patrol counts as inside only when its current location is the lair
        /// object itself.
        /// </summary>
        public string Output()
        {
            string text = $"\t{lair.race.name} patrol {id}";
            if (currentLocation == lair)
            {
                text += " - Inside Lair";
            }
            else
            {
                text += " - Outside Lair";
            }
            text += $"\n\t\t\t{inventory.ToString()}";
            text += $"{traveler.Output()}";

            return text;
        }

        /// <summary>
        /// Reuses the existing row id when the patrol was already saved in this pass. Null
        /// references are stored as 0, and an empty icon is saved as the unknown icon.
        /// </summary>
        public virtual ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            DataRow dataRow = new DataRow();
            GameSaveSystem.SaveRow(dataRow, this);

            GameSaveSystemExtensions.ToID(dataRow.prisonersIDs, prisoners);
            dataRow.currentLocationID = currentLocation?.CreateDataRow() ?? 0;
            dataRow.mapIcon = mapIcon.IsEmpty() ? Constants.unknownPatrolIcon : mapIcon;
            dataRow.lairID = lair?.CreateDataRow() ?? 0;
            dataRow.brainID = brain?.CreateDataRow() ?? 0;
            dataRow.inventoryID = inventory?.CreateDataRow() ?? 0;
            dataRow.travelerID = traveler?.CreateDataRow() ?? 0;
            dataRow.instanceID = id;
            dataRow.chieftain = chieftain;
            dataRow.lastDescription = lastDescription;
            dataRow.budget = budget;
            dataRow.hasBeenEncountered = hasBeenEncountered;
            dataRow.hasBeenRecognized = hasBeenRecognized;
            dataRow.isWeakened = isWeakened;

            return dataRow.id;
        }

        /// <summary>
        /// Counterpart of CreateDataRow: after Extract has built the bare patrol, turns the saved
        /// ids back into objects.
        /// </summary>
        public virtual void FillReference(BaseDataRow row)
        {
            DataRow data = row as DataRow;

            prisoners.ToReferencedObject(data.prisonersIDs);
            currentLocation = GameSaveSystem.GetById(data.currentLocationID) as Location;
            lair = GameSaveSystem.GetById(data.lairID) as Lair;
            brain = GameSaveSystem.GetById(data.brainID) as Brain;
            inventory = GameSaveSystem.GetById(data.inventoryID) as Inventory;
            traveler = GameSaveSystem.GetById(data.travelerID) as TravelComponent;
        }

        public class DataRow : BaseDataRow
        {
            public ulong currentLocationID;
            public string mapIcon;
            public ulong lairID;
            public ulong brainID;
            public ulong inventoryID;
            public ulong travelerID;
            public ulong instanceID;
            public bool chieftain = false;
            public string lastDescription = null;
            public int budget = 0;
            public bool hasBeenEncountered = false;
            public bool hasBeenRecognized = false;
            public bool isWeakened = false;
            public List<ulong> prisonersIDs = new List<ulong>();


            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = $"{typeof(DataRow)}";
            }

            /// <summary>
            /// Restores only scalar fields, including the game id from instanceID; references stay
            /// null until FillReference.
            /// </summary>
            public override ISaveable Extract()
            {
                return new Patrol()
                {
                    id = instanceID,
                    mapIcon = mapIcon,
                    chieftain = chieftain,
                    lastDescription = lastDescription,
                    budget = budget,
                    hasBeenEncountered = hasBeenEncountered,
                    hasBeenRecognized = hasBeenRecognized,
                    isWeakened = isWeakened
                };
            }
        }
    }

}
