/*
 * Models a monster lair placed on a world location. At creation it picks a race, registers itself,
 * builds its dungeon and recruits a chieftain. It tracks a population that sets its loot tier and
 * territory radius, and it can be turned into ruins. Every constructed Lair, including ones
 * rebuilt from a save, is appended to the static Lairs list, while InitialSetup also adds it to
 * the world's lairs. Destroy runs player consequences before DestroyInternal because the latter
 * clears the dungeon and parent links those consequences read. Loading takes two steps: Extract
 * restores scalar fields, then FillReference resolves ids into objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Defiance.SaveSystem;

namespace Archmage
{
    public class Lair : Location
    {
        public Race race;
        private int population = -1;
        public int Population
        {
            get
            {
                return population;
            }
            // Every assignment also raises highestPopulation when the new value exceeds the old
            // peak, so the peak never drops; going 8, 12, 5 leaves highestPopulation at 12.
            // Loading writes the backing fields directly and skips this.
            set
            {
                population = value;
                if (highestPopulation < population)
                {
                    highestPopulation = population;
                }
            }
        }
        public List<Character> prisoners = new List<Character>();
        public int highestPopulation = 0;
        public bool destroyed = false;
        public bool tracksHaveBeenIdentified = false;
        public List<Patrol> patrols = new List<Patrol>();
        /// <summary>
        /// Cell positions stored as "x:y:level" strings; FillReference replaces this list with the
        /// one from the save row.
        /// </summary>
        public List<string> patrolPositions = new List<string>();

        public Dungeon dungeon;
        /// <summary>
        /// Dungeon id read from a save; DestroyInternal sets it to -1 when it drops the dungeon
        /// reference.
        /// </summary>
        public int dungeonId;

        // For loading
        private LairDataRow oldData = null;

        /// <summary>
        /// Every Lair is added to the static Lairs registry here, including those created by
        /// LairDataRow.Extract during loading.
        /// </summary>
        public Lair()
        {
            canVisit = false;
            Lairs.AddLair(this);
        }

        /// <summary>
        /// Factory for lairs in a running world: the constructor registers the lair, then
        /// InitialSetup places it and fills it in.
        /// </summary>
        public static Lair CreateLair(System.Random random, Location location, Race race)
        {
            Lair lair = new Lair();

            lair.InitialSetup(random, location, race);

            return lair;
        }

        /// <summary>
        /// The race falls back to the nearest existing lair's race, then to goblins when there is
        /// no neighbor or it has no race. Coordinates are copied before CreateNewDungeon, which
        /// reads lair.x and lair.y, and the chieftain is recruited last, once the dungeon and
        /// parent location are set.
        /// </summary>
        public virtual void InitialSetup(System.Random random, Location location, Race setRace = null)
        {
            Lair neighbor = Game.Instance.world.GetClosest<Lair>(location, Game.Instance.world.lairs);
            Race race = setRace;

            if (race == null)
            {
                race = neighbor?.race ?? Game.Instance.GetRace(RaceType.Goblin);
            }

            this.race = race;

            name = Dungeon.GenerateName(random);

            this.x = location.x;
            this.y = location.y;

            Game.Instance.world.AddLair(this);

            ParentLocation = location;

            CreateNewDungeon(random, this);

            race.RecruitChieftain(random, this);
        }

        /// <summary>
        /// Only in dev mode and outside world generation, the parent tile is colored (0, 0.7, 0.7)
        /// as a visual marker.
        /// </summary>
        public virtual void Establish()
        {
            if (!Game.Instance.worldGenerating && Constants.DevMode)
            {
                Messenger<Location, Color>.Broadcast(Events.ColorizeTile, ParentLocation, new Color(0, 0.7f, 0.7f, 1.0f));
            }
        }

        /// <summary>
        /// A player visit records the lair's name as a known place keyword, keyed by this lair's
        /// id.
        /// </summary>
        protected override void OnPlayerVisitInternal(System.Random random, WorldDateDifference time)
        {
            Game.Instance.subjectKnowledgeManager.LearnKeyword(name, SubjectCategory.Place, (int)id);
        }

        /// <summary>
        /// Replaces any existing dungeon and copies the lair's coordinates into it, so the caller
        /// must set x and y first.
        /// </summary>
        public static void CreateNewDungeon(System.Random random, Lair lair)
        {
            lair.dungeon = Dungeon.NewDungeon();
            lair.dungeon.Create(random, lair);
            lair.dungeon.x = lair.x;
            lair.dungeon.y = lair.y;
        }

        /// <summary>
        /// Rejects water tiles and tiles holding a town; every other location qualifies.
        /// </summary>
        public static bool CanBuildLairHere(Location location)
        {
            if (location.IsWaterTile || location.World.IsTownAtLocation(location))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Walks populationThresholds in enumeration order and keeps the tier of the last threshold
        /// the population meets, so the result depends on that order. With thresholds Small 0,
        /// Medium 10 and Large 25 listed in ascending order, a population of 12 meets the first two
        /// and ends on Medium. If none is met, as with the initial -1 against those values, the
        /// tier stays Small.
        /// </summary>
        public List<Reward> GetLoot(System.Random random, DungeonRoom room)
        {
            TieredLootTable.Tier lootTier = TieredLootTable.Tier.Small;
            foreach (KeyValuePair<Constants.LairStats.Size, int> threshold in Constants.LairStats.populationThresholds)
            {
                int populationRequirement = threshold.Value;
                Constants.LairStats.Size lairSize = threshold.Key;

                if (Population >= populationRequirement)
                {
                    switch (lairSize)
                    {
                        case Constants.LairStats.Size.Small:
                            lootTier = TieredLootTable.Tier.Small;
                            break;
                        case Constants.LairStats.Size.Medium:
                            lootTier = TieredLootTable.Tier.Medium;
                            break;
                        case Constants.LairStats.Size.Large:
                            lootTier = TieredLootTable.Tier.Large;
                            break;
                        default:
                            lootTier = TieredLootTable.Tier.Small;
                            break;
                    }
                }
            }

            return room.lootTable.GiveRandomLoot(random, lootTier);
        }

        /// <summary>
        /// Goes through the Population setter, so a decrease leaves highestPopulation unchanged.
        /// </summary>
        public void ReducePopulation()
        {
            Population--;
        }

        /// <summary>
        /// Only a Player destroyer triggers repercussions. They run before DestroyInternal because
        /// that method clears the dungeon they report on.
        /// </summary>
        public void Destroy(Character destroyer)
        {
            if (destroyer is Player)
            {
                HandlePlayerRepercussions();
            }

            DestroyInternal();
        }

        public void ForceDestroy()
        {
            DestroyInternal();
        }

        /// <summary>
        /// Decorations are removed while ParentLocation is still set. Afterwards the lair is
        /// renamed Ruins, detached from its dungeon on both sides and removed from its World.
        /// </summary>
        public void DestroyInternal()
        {
            ParentLocation.RemoveLairLocationDecorations();
            name = "Ruins";
            destroyed = true;
            ParentLocation = null;
            if (dungeon != null)
            {
                dungeon.lair = null;
                dungeon = null;
                dungeonId = -1;
            }
            this.World.RemoveLair(this);
        }

        private void HandlePlayerRepercussions()
        {
            if (dungeon != null)
            {
                // Reads the race through dungeon.lair, which relies on the dungeon still pointing
                // back at this lair.
                Messenger<int, int>.Broadcast(Events.MonsterLairDestroyed, dungeon.id, (int)dungeon.lair.race.type);

                DungeonDestroyed destroyed = new DungeonDestroyed()
                {
                    id = dungeon.id,
                    name = name
                };

                Player player = Game.Instance.player;
                // The memory records the player's top-level location and a DungeonDestroyed
                // payload holding the dungeon id and the lair's name from before it becomes Ruins.
                Memory m = new Memory(MemoryType.LairDestroyed, player,
                                            player.currentLocation.GetTopLevelLocation(),
                                            player,
                                            "Destroyed lair " + name,
                                            destroyed);

                player.brain.Remember(m);
            }

            // Applied on every player destruction, even when the lair has no dungeon.
            Game.Instance.player.soul.Affect(Ethic.Sacrifice, SoulEffect.HugeIncrease);
        }

        /// <summary>
        /// Builds a multi-line debug dump: a header with race, name and parent coordinates, one
        /// tab-indented line per prisoner, then the inventory.
        /// </summary>
        public virtual string Output()
        {
            string text = "";
            text += $"\n\n@@@@@@@@@@@@@@@@@@@@@@@@@@@@  Lair: {race.name}: {name}, {ParentLocation.x}, {ParentLocation.y}: @@@@@@@@@@@@@@@@@@@@@@@@@@@@@@";
            text += $"\nPrisoners:";
            foreach (Character p in prisoners)
            {
                text += $"\n\t{p.Output()}";
            }
            text += $"\nInventory: {inventory.ToString()}";
            return text;
        }

        /// <summary>
        /// A lair without a dungeon, including a destroyed one, shows a generic label instead of
        /// its name.
        /// </summary>
        public override string GetToolTip()
        {
            if (dungeon == null)
            {
                return "Unknown Lair";
            }

            return name + "\n" + dungeon.GetTooltipText();
        }

        public override string GetLocationAudioID() { return null; }

        /// <summary>
        /// Plays nothing and returns no audio; its only effect is to announce that the player is
        /// away from towns.
        /// </summary>
        public override FadableAudioData PlayLocationAudio(string audioID)
        {
            Messenger<TownVicinity>.Broadcast(Events.TownVicinityChanged, TownVicinity.AwayFromTowns);
            return null;
        }

        public override List<string> GetLocationAudioOverlayIDs()
        {
            return new List<string>();
        }

        public override List<FadableAudioData> PlayLocationOverlayAudio(List<string> audioIDs)
        {
            return new List<FadableAudioData>();
        }

        /// <summary>
        /// Picks one of two dungeon terrains at random for each battle.
        /// </summary>
        public override string GetBattleTerrainGuid()
        {
            return Defiance.utility.RandomBool() ? "terrain_dungeon1" : "terrain_dungeon2";
        }

        /// <summary>
        /// The territory radius is derived from the current population through the race's formula;
        /// Patrol uses it to bound where patrols wander.
        /// </summary>
        public int GetRange()
        {
            return race.CalculateTerritoryRadius(Population);
        }

        /// <summary>
        /// Returns the existing row id when this lair was already saved in this pass, which stops
        /// loops between objects that reference each other. SaveRow is called with the empty row
        /// before SetBaseLocationRow fills it and makes the nested CreateDataRow calls.
        /// </summary>
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            LairDataRow dataRow = new LairDataRow();
            GameSaveSystem.SaveRow(dataRow, this);

            dataRow.SetBaseLocationRow(this);

            return dataRow.id;
        }

        /// <summary>
        /// Second loading step: converts saved ids into live objects. Only dungeonId is kept, not
        /// the dungeon itself. The loaded row is held in oldData so that a later save without a
        /// dungeon can reuse its patrol positions.
        /// </summary>
        public override void FillReference(BaseDataRow row)
        {
            base.FillReference(row);

            LairDataRow data = row as LairDataRow;

            foreach (ulong prisonerId in data.prisonersIDs)
            {
                prisoners.Add(GameSaveSystem.GetById(prisonerId) as Character);
            }

            race = GameSaveSystem.GetById(data.raceID) as Race;

            dungeonId = data.dungeonID;

            foreach (ulong id in data.patrolIds)
            {
                patrols.Add(GameSaveSystem.GetById(id) as Patrol);
            }

            // Takes the row's list itself rather than a copy.
            patrolPositions = data.patrolPositions;

            oldData = data;
        }

        /// <summary>
        /// Save row for a lair. Extract creates the Lair and restores scalar fields;
        /// Lair.FillReference resolves the saved ids afterwards.
        /// </summary>
        public class LairDataRow : Location.DataRow
        {
            public ulong raceID;
            public ulong chieftainID;
            public int dungeonID;
            public int population;
            public int highestPopulation;
            public bool destroyed;
            public bool tracksHaveBeenIdentified;

            public List<ulong> prisonersIDs = new List<ulong>();
            public List<ulong> patrolIds = new List<ulong>();
            public List<string> patrolPositions = new List<string>();

            /// <summary>
            /// Each row takes a fresh save id and stores its own type name as rowType.
            /// </summary>
            public LairDataRow() : base()
            {
                id = GameSaveSystem.GetNextId();
                rowType = $"{typeof(LairDataRow)}";
            }

            /// <summary>
            /// Uses the public constructor, so the restored lair also lands in the Lairs registry;
            /// population and flags come through SetBaseLocation.
            /// </summary>
            public override ISaveable Extract()
            {
                Lair lair = new Lair();

                SetBaseLocation(lair);

                return lair;
            }

            /// <summary>
            /// With a dungeon, patrols and positions are collected from the cards on its levels,
            /// and each position is stored as "x:y:level". Without a dungeon, the patrols list is
            /// saved and the positions are copied from the loaded oldData, or from the lair's own
            /// patrolPositions when nothing was loaded. lair.oldData is set only by FillReference.
            /// </summary>
            public override void SetBaseLocationRow(Location location)
            {
                base.SetBaseLocationRow(location);

                Lair lair = location as Lair;

                foreach (Character prisoner in lair.prisoners)
                {
                    prisonersIDs.Add(prisoner.CreateDataRow());
                }

                if (lair.dungeon != null)
                {
                    foreach (DungeonLevel dungeonLevel in lair.dungeon.dungeonLevels)
                    {
                        foreach (Card card in dungeonLevel.cards)
                        {
                            if (card.patrol != null)
                            {
                                patrolIds.Add(card.patrol.CreateDataRow());
                                patrolPositions.Add($"{card.x}:{card.y}:{dungeonLevel.level}");
                            }
                        }
                    }
                }
                else
                {
                    foreach (Patrol patrol in lair.patrols)
                    {
                        patrolIds.Add(patrol.CreateDataRow());
                    }

                    patrolPositions = lair.oldData?.patrolPositions ?? lair.patrolPositions;
                }

                // 0 stands for no race and -1 for no dungeon, the same -1 that DestroyInternal
                // writes into dungeonId.
                raceID = lair.race?.CreateDataRow() ?? 0;
                dungeonID = lair.dungeon?.id ?? -1;
                population = lair.population;
                highestPopulation = lair.highestPopulation;
                destroyed = lair.destroyed;
                tracksHaveBeenIdentified = lair.tracksHaveBeenIdentified;
            }

            /// <summary>
            /// Writes population and highestPopulation straight into the fields, bypassing the
            /// Population setter, so the saved peak is restored exactly.
            /// </summary>
            public override void SetBaseLocation(Location location)
            {
                base.SetBaseLocation(location);
                (location as Lair).population = population;
                (location as Lair).highestPopulation = highestPopulation;
                (location as Lair).destroyed = destroyed;
                (location as Lair).tracksHaveBeenIdentified = tracksHaveBeenIdentified;
            }
        }
    }

    /// <summary>
    /// Static registry of every constructed Lair. Because it is static it outlives any one world,
    /// and only Dispose empties it. GetAllLairs hands out the live list, not a copy.
    /// </summary>
    public class Lairs
    {
        private static List<Lair> lairs = new List<Lair>();

        public static List<Lair> GetAllLairs()
        {
            return lairs;
        }

        public static void Dispose()
        {
            lairs.Clear();
        }

        public static void AddLair(Lair lair)
        {
            lairs.Add(lair);
        }
    }
}
