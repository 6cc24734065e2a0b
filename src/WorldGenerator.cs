/*
 * Builds a new world in a fixed series of phases and can then run history generation on it.
 * GenerateFull prepares the world-gen screen and a fresh simulation, then GenerateMap runs each
 * map phase on a worker thread, one at a time, while it updates the progress bar and tells the
 * screen which list of progress lines to show. The first phase, through InitialSetup, seeds the
 * shared Random that later phases draw from, so changing the phase order or adding draws changes
 * every later result for the same seed. The town phase places towns by map section, assigns themes
 * against target counts, fills building slots and links trade sources. The static constructor
 * builds the static tables once, and the town-name pool is refilled at the start of each map
 * generation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Archmage;
using DarkTonic.MasterAudio;
using Defiance;
using Defiance.SaveSystem;
using UnityEngine;
using Random = System.Random;

namespace Archmage
{
	/// <summary>
	/// Holds the design tunables and per-run state for one generation. The random field is only
	/// assigned in InitialSetup, so any public phase method that draws random numbers must run
	/// after GenerateBaseline on the same instance.
	/// </summary>
	[Serializable]
	public class WorldGenerator
	{
		[Design] public readonly int worldMages = 50;
		/// <summary>
		/// These four bounds go to utility.GetClosestWholeDivisor together with the world's width
		/// or height. The result is the section size that PlaceTowns tiles the map with.
		/// </summary>
		[Design] public int minSectionWidth = 10;
		[Design] public int maxSectionWidth = 14;
		[Design] public int minSectionHeight = 10;
		[Design] public int maxSectionHeight = 14;
		/// <summary>
		/// This is the most towns taken from one section before trimming. A section yields fewer
		/// when it runs out of candidates, either because it has few town-capable hexes or because
		/// exclusion zones removed them.
		/// </summary>
		[Design] public int townsPerSection = 2;
		/// <summary>
		/// PlaceTowns rolls one value from this range as the target total. It only removes surplus
		/// towns and never adds any, so a map whose sections yield fewer towns than the roll keeps
		/// the smaller count.
		/// </summary>
		[Design] public Range totalTownsRange = new Range(30, 50);

		public List<float> qualityTable = new List<float>();
		public List<Type> allSpells = new List<Type>();
		public List<Spell> worldSpells = new List<Spell>();

		/// <summary>
		/// GenerateDecorations skips a location when its d100 roll is above this value. Raising the
		/// value gives more general decorations and lowering it gives fewer.
		/// </summary>
		private float generalHexDecorationsChance = 30f;

		/// <summary>
		/// Shared pool of town names. GenerateLocationNames clears and refills it at the start of
		/// every GenerateMap, and CreateTownAtLocation draws from it with utility.Take. Because the
		/// field is static, two generators running at once would draw from the same pool.
		/// </summary>
		private static List<string> locationNames = new List<string>();
		public WorldGeneratorSettings settings;
		/// <summary>
		/// Assigned from the settings seed in InitialSetup. The same instance is passed to the hex
		/// map settings, the global RNG setup and HistoryGenerator, so all of them advance one
		/// shared sequence.
		/// </summary>
		private Random random;
		/// <summary>
		/// These are relative weights, not counts. GetTargetThemeDistributions scales them to the
		/// number of towns. The weights add up to 38, or 37 once Slaver is removed. With 38 towns
		/// and Slaver enabled, the ratio is 1, so Mining targets 5 towns and Textile targets 1.
		/// </summary>
		private static Dictionary<TownThemeType, int> townThemeBaseDistributions = new Dictionary<TownThemeType, int>
		{
			{ TownThemeType.Mining, 5 },
			{ TownThemeType.Farming, 5 },
			{ TownThemeType.Pastoral, 2 },
			{ TownThemeType.Logging, 5 },
			{ TownThemeType.Quarry, 3 },
			{ TownThemeType.WineCountry, 1 },
			{ TownThemeType.Herbalism, 1 },
			{ TownThemeType.Frontier, 2 },
			{ TownThemeType.Woodworking, 4 },
			{ TownThemeType.Metalworking, 4 },
			{ TownThemeType.Textile, 1 },
			{ TownThemeType.College, 1 },
			{ TownThemeType.Artistic, 1 },
			{ TownThemeType.Noble, 1 },
			{ TownThemeType.Market, 1 },
			{ TownThemeType.Slaver, 1 },
		};
		/// <summary>
		/// Each value is passed to Roll in GetPossibleBuildingTypes when random building slots are
		/// filled. A value of zero is skipped before rolling, so ArtistWorkshop is never offered. A
		/// building type that has no entry here is never offered by the random fill at all,
		/// although themes can still add it as a required or preferred building.
		/// </summary>
		private static Dictionary<BuildingType, float> buildingGenerationProbabilities = new Dictionary<BuildingType, float>
		{
			{ BuildingType.Alchemist, 100f },
			{ BuildingType.AnimalTrader, 100f },
			{ BuildingType.Armorer, 100f },
			{ BuildingType.ArtistWorkshop, 0f },
			{ BuildingType.Blacksmith, 100f },
			{ BuildingType.Brewer, 100f },
			{ BuildingType.Carpenter, 100f },
			{ BuildingType.Conclave, 100f },
			{ BuildingType.Distiller, 100f },
			{ BuildingType.FinancialHouse, 100f },
			{ BuildingType.GlassMakersWorkshop, 100f },
			{ BuildingType.GrainField, 100f },
			{ BuildingType.Healer, 100f },
			{ BuildingType.Herbalist, 100f },
			{ BuildingType.Jeweler, 100f },
			{ BuildingType.LoggingCamp, 100f },
			{ BuildingType.Mine, 100f },
			{ BuildingType.Outfitter, 100f },
			{ BuildingType.Papermaker, 100f },
			{ BuildingType.Pasture, 100f },
			{ BuildingType.Quarry, 100f },
			{ BuildingType.Shipwright, 100f },
			{ BuildingType.Slaver, 100f },
			{ BuildingType.Tailor, 100f },
			{ BuildingType.Weaponsmith, 100f },
			{ BuildingType.Weaver, 100f },
			{ BuildingType.Winery, 100f },
		};

		/// <summary>
		/// Both static flags only turn on extra DLogger output during theme and building
		/// assignment. They do not change any generated result.
		/// </summary>
		public static bool LogTownThemeGeneration = false;
		public static bool LogTownBuildingAssignment = false;

		/// <summary>
		/// PlaceTowns drops hexes within this radius of each chosen town from that section's
		/// candidates. It is one less than the minimum town distance so that a hex exactly at the
		/// minimum distance is not removed, provided GetLocationsInRange includes its boundary.
		/// </summary>
		private int TownExclusionRadius
		{
			get { return Constants.TownMinimumDistance - 1; }
		}

		/// <summary>
		/// Each WorldGenerationEventText is the pool of progress lines for one phase. GenerateMap
		/// gives the matching pool to the screen before that phase starts, and several phases
		/// append lines while they run, such as race, lair, town, route and sailing messages.
		/// </summary>
		private WorldGenerationEventText baselineTextEvents = new WorldGenerationEventText(new List<string>
		{
			"Grinding Tectonic Plates",
			"Carving Out Caverns in the Mountains",
			"Rivers Finding Their Way to the Oceans",
			"Filling Your World with Water",
			"Adjusting Temperatures to be Habitable",
			"Foliage Being Added to the World",
			"Assigning Environments to Locations"
		}, 0.2f, true);

		/// <summary>
		/// This pool starts with one line, and GenerateRaces adds a line for each race that has a
		/// combat template.
		/// </summary>
		private WorldGenerationEventText raceTextEvents = new WorldGenerationEventText(new List<string>
		{
			"Generating Races of the World"
		}, 0.2f, false);

		/// <summary>
		/// GenerateLairs adds one line for each lair formed, on top of these fixed entries.
		/// </summary>
		private WorldGenerationEventText lairTextEvents = new WorldGenerationEventText(new List<string>
		{
			"Placed Wolf Lair",
			"Placed Goblin Lair",
			"Placed Skeleton Lair",
			"Placed Spider Lair",
			"Generated a New Lair Filled with Wolves",
			"Generated a New Lair Filled with Goblins",
			"Generated a New Lair Filled with Skeletons",
			"Generated a New Lair Filled with Spiders"
		}, 0.2f, true);

		/// <summary>
		/// This pool keeps its single line, because GenerateMoons adds nothing to it.
		/// </summary>
		private WorldGenerationEventText moonsTextEvents = new WorldGenerationEventText(new List<string>
		{
			"Discovered the Moons of this World"
		}, 0.2f, false);

		/// <summary>
		/// This pool keeps its single line, because GenerateSpells adds nothing to it.
		/// </summary>
		private WorldGenerationEventText spellsTextEvents = new WorldGenerationEventText(new List<string>
		{
			"Generating Available Spells"
		}, 0.2f, false);

		/// <summary>
		/// PlaceTowns adds a founding line for each town it creates.
		/// </summary>
		private WorldGenerationEventText townsTextEvents = new WorldGenerationEventText(new List<string>
		{
			"Town Generation"
		}, 0.2f, false);

		/// <summary>
		/// GenerateRoadConnections adds a line only for routes whose d100 roll is under 10.
		/// </summary>
		private WorldGenerationEventText roadsTextEvents = new WorldGenerationEventText(new List<string>
		{
			"Validating Navigation to Neighboring Towns",
			"Constructing Roads Between Towns"
		}, 0.2f, false);

		/// <summary>
		/// GenerateWaterConnections adds a sailing line only for connections whose d100 roll is
		/// under 10.
		/// </summary>
		private WorldGenerationEventText waterConnectionsTextEvents = new WorldGenerationEventText(new List<string>
		{
			"Detecting Water Connections"
		}, 0.2f, false);

		/// <summary>
		/// Only GenerateHeroes writes to this pool, adding a birth line for each hero.
		/// </summary>
		private WorldGenerationEventText generateHeroesTextEvents = new WorldGenerationEventText(new List<string>
		{
			"Finding Heroes to Save the World!"
		}, 0.2f, false);

		/// <summary>
		/// This pool keeps its single line, because NameBodiesOfWater adds nothing to it.
		/// </summary>
		private WorldGenerationEventText namingBodiesOfWaterTextEvents = new WorldGenerationEventText(new List<string>
		{
			"Naming Bodies of Water"
		}, 0.2f, false);

		/// <summary>
		/// This pool keeps its single line, because GenerateDecorations adds nothing to it.
		/// </summary>
		private WorldGenerationEventText decorationsTextEvents = new WorldGenerationEventText(new List<string>
		{
			"Beautifying the World with Various Decorations"
		}, 0.2f, false);

		/// <summary>
		/// Pool of id and name pairs that NameBodiesOfWater draws from. It is an instance field
		/// that is never cleared, so pairs left over from one call stay in the pool for the next
		/// call on the same generator.
		/// </summary>
		private List<KeyValuePair<ulong, string>> bodyOfWaterName = new List<KeyValuePair<ulong, string>>();

		public int numberOfVariants;
		/// <summary>
		/// Filled once by GenerateFish from the static constructor. The static constructor runs
		/// only once, so entries are not added twice.
		/// </summary>
		public static List<FishSpecies> fishes = new List<FishSpecies>();
		/// <summary>
		/// Each occupation is repeated as many times as its weight, so a uniform pick from this
		/// list favours the common jobs. For example, Farmhand has 20 copies and Clerk has 1, which
		/// makes Farmhand twenty times as likely.
		/// </summary>
		public static List<string> occupations;
		/// <summary>
		/// Catalogue that CreateDecoration and GetLocationDecoration search. It is filled once by
		/// GenerateLocationDecorations from the static constructor.
		/// </summary>
		public static List<LocationDecorationData> locationDecorationsOptions = new List<LocationDecorationData>();
		public static Names names;
		/// <summary>
		/// Set in GenerateFull and used again by GenerateMap and GenerateHistory. It is null until
		/// GenerateFull has run.
		/// </summary>
		private WorldGenScreen worldGenScreen;

		/// <summary>
		/// The static constructor has already created names before this body runs. Each new
		/// generator then reselects the library on that shared static object, which also affects
		/// any other generator currently in use.
		/// </summary>
		public WorldGenerator(WorldGeneratorSettings settings)
		{
			this.settings = settings;
			names.SelectLibrary("Medieval English");
		}

		/// <summary>
		/// Runs once per application domain, before the first instance is created or a static
		/// member is used. It builds the name library and the occupation, fish and decoration
		/// tables that every instance shares.
		/// </summary>
		static WorldGenerator() {
			names = new Names("Medieval English");
			GenerateOccupations ();
			GenerateFish ();
			GenerateLocationDecorations ();
		}

		/// <summary>
		/// Returns a generator with default settings. The settings object is new and not shared
		/// with any other instance.
		/// </summary>
		public static WorldGenerator GetBasicForTesting()
		{
			return new WorldGenerator(new WorldGeneratorSettings());
		}


		/// <summary>
		/// Entry point for a full run. It plays audio, resets the simulation, opens the screen,
		/// generates the map and optionally generates history. Reports are switched off for the map
		/// phases and switched on only while history runs. When overrideWorld is not null, it is
		/// passed both to the screen and to GenerateMap, and that world is filled in place instead
		/// of a new one being created.
		/// </summary>
		public async Task GenerateFull(World overrideWorld, bool popupSummaryDetails = true)
		{
			MasterAudio.PlaySound("UI_MX_WorldGen");

			DLogger.Log(RegionalInfo.CurrentInfo.ToDebug(), Locations.WorldGeneration);
			worldGenScreen = ApplicationMaster.Instance.WorldGenScreen;
			// The screen's data is replaced before Initialize runs, so nothing left from a
			// previous run reaches the new world's start date or summary.
			worldGenScreen.data = new WorldGenData();
			// The simulation is reset before sim is read, so sim is the fresh instance that the
			// screen and history generation both work with.
			Simulation.ResetInstance();

			Simulation sim = Simulation.Instance;
			// The screen gets its own Random made from the same seed. Its draws are therefore
			// separate from the generator's random field, which InitialSetup creates later.
			worldGenScreen.Initialize(utility.NewRandom(settings.Seed));
			worldGenScreen.CacheSpawnPoints();
			// Gives the hex map generator access to the screen through the settings object. This
			// has to happen before GenerateMap reads those settings.
			settings.hexMapGeneratorSettings.worldGenScreen = worldGenScreen;
			sim.worldGenScreen = worldGenScreen;
			await worldGenScreen.OpenWorldGen(settings, overrideWorld).DLogMultithreadedExceptions();

			// Reports are turned off here for the map phases and turned back on only around
			// history generation.
			worldGenScreen.useReports = false;
			await GenerateMap(overrideWorld, worldGenScreen).DLogMultithreadedExceptions();

			// The start date is generated after all map phases have finished, which is after
			// InitialSetup has set world.startDate.
			worldGenScreen.data.GenerateStartDate();
			worldGenScreen.useReports = true;


			// When history is off, the world moves straight from the map phases to clearing
			// keywords and the completion sound.
			if (settings.isGeneratingHistory)
			{
				await GenerateHistory(worldGenScreen, sim).DLogMultithreadedExceptions();
			}

			worldGenScreen.useReports = false;
			Game.Instance.subjectKnowledgeManager.ClearKnownKeywords();

			MasterAudio.PlaySound("UI_MX_WorldGen_Completed");

			// The caller can skip the summary popup. Skipping it also means this task finishes
			// without waiting for the popup to be dismissed.
			if (popupSummaryDetails)
			{
				await worldGenScreen.PopupSummaryDetails();
			}
		}

		/// <summary>
		/// Runs the map phases in list order. Each phase runs on a worker thread through Task.Run,
		/// and the await makes the phases run strictly one after another. The town-name pool is
		/// refilled first. Facts.random is cleared once every phase has completed.
		/// </summary>
		private async Task GenerateMap(World overrideWorld, WorldGenScreen worldGenScreen)
		{
			GenerateLocationNames();
			// An override world is filled in place. Otherwise a new World is created, and it is
			// the one every phase lambda captures.
			World world = overrideWorld ?? new World();
			// The order is required. Terrain and seeding come first. Towns must exist before
			// roads, water connections and theme scoring. Races come before lairs, which loop over
			// the world's monster races. Decorations come last so they can avoid roads and towns
			// and see the village decorations next to each hex.
			var generationActions = new List<(Action Action, string Header, WorldGenerationEventText TextEvents)>
			{
				(() => GenerateBaseline(world), "Generating World Terrain", baselineTextEvents),
				(() => GenerateTowns(world), "Generating Towns", townsTextEvents),
				(() => GenerateRaces(world), "Generating Races", raceTextEvents),
				(() => GenerateLairs(world), "Generating Lairs", lairTextEvents),
				(() => GenerateRoadConnections(world), "Generating Roads", roadsTextEvents),
				(() => GenerateWaterConnections(world), "Generating Water Connections", waterConnectionsTextEvents),
				(() => GenerateMoons(world), "Generating Moons", moonsTextEvents),
				(() => GenerateSpells(world), "Generating Spells", spellsTextEvents),
				(() => NameBodiesOfWater(world), "Naming Bodies of Water", namingBodiesOfWaterTextEvents),
				(() => GenerateDecorations(world), "Placing World Decorations", decorationsTextEvents)
			};

			using (DLogger.Track("World Generation", Locations.WorldGeneration))
			{
				// Progress is currentStep divided by (phase count + 1). With ten phases, the first
				// phase shows 1/11, about 0.09, and the last shows 10/11, about 0.91, so this loop
				// never fills the bar.
				var currentStep = 1;
				foreach (var (action, header, textEvents) in generationActions)
				{
					DLogger.Log(
						$"World-Gen phase {header} for world {world.name} with seed {world.seed} (instance hashcode = {world.GetHashCode()})");
					worldGenScreen.SetProgressBar(header, currentStep / (float)(generationActions.Count + 1));
					worldGenScreen.SpawnFloatyText("");
					// The screen picks its floaty lines from this pool while the phase runs, so a
					// phase's added lines can appear while that phase is still in progress.
					worldGenScreen.myCurrentAvailableGenerationText = textEvents;
					// The phase body runs on the thread pool. Anything it touches that is bound to
					// the main thread would need its own marshalling. The await keeps the next
					// phase from starting early.
					await Task.Run(action).DLogMultithreadedExceptions();
					currentStep++;
				}

				// Cleared once the loop ends, so the screen stops drawing lines from the last
				// phase's pool.
				worldGenScreen.myCurrentAvailableGenerationText = null;
			}

			// Runs only after every phase has completed. A phase that throws skips this step,
			// because nothing here catches exceptions.
			ClearGlobalSubsystemRNGs();
		}

		/// <summary>
		/// Clears only Facts.random. The generator's own random field is kept, because
		/// GenerateHistory passes it on.
		/// </summary>
		private void ClearGlobalSubsystemRNGs()
		{
			Facts.random = null;
		}

		/// <summary>
		/// History generation gets the same Random the map phases used, so its results depend on
		/// exactly how many draws those phases made before it.
		/// </summary>
		private async Task GenerateHistory(WorldGenScreen worldGenScreen, Simulation simulation)
		{
			HistoryGenerator historyGenerator = new HistoryGenerator(random);
			await Task.Run(() => historyGenerator.GenerateHistory(worldGenScreen, simulation))
				.DLogMultithreadedExceptions();
		}

		/// <summary>
		/// Public so that a caller can produce terrain alone. InitialSetup must run before
		/// GenerateHexMap, because the hex map settings get their random from it.
		/// </summary>
		public World GenerateBaseline(World world)
		{
			InitialSetup(world);
			GenerateHexMap(world, settings.hexMapGeneratorSettings);
			return world;
		}

		/// <summary>
		/// Copies the name and seed into the world and builds the generator's Random from that
		/// seed. The same instance is passed to the hex map settings and to
		/// Game.InitializeGlobalRNGs, so terrain and global systems advance one shared sequence.
		/// </summary>
		private void InitialSetup(World world)
		{
			world.name = settings.worldName;
			world.seed = settings.Seed;
			// Seeds utility's own generator from the same seed, separately from the Random
			// instance created next.
			utility.SetRandomSeed(world.seed);

			random = utility.NewRandom(world.seed);
			settings.hexMapGeneratorSettings.random = random;

			Game.InitializeGlobalRNGs(random);

			world.startDate = settings.startingYearSettings.StartingWorldDate;
			// The current date starts as a new WorldDate built from the start date, so that
			// advancing now does not go through the same object that startDate refers to.
			world.now = new WorldDate(world.startDate);
		}

		/// <summary>
		/// Adds one race for each settings row. A race already in world.races, whether from an
		/// earlier row or from an override world, keeps its original entry and only produces a log
		/// line.
		/// </summary>
		private void GenerateRaces(World world)
		{
			foreach (MonsterRaceSettings row in settings.monsterRaceSettings)
			{
				if (world.races.ContainsKey(row.race))
				{
					DLogger.Log(
						$"The {nameof(row.race)} for {row.race} are trying to be being added to the world, but the world already contains settings for that race. Skipping over this race and using the original settings.",
						Locations.WorldGeneration);
				}
				else
				{
					// The race is stored before the template check, so races without a combat
					// template are still in the world. They keep their default population
					// multiplier and get no progress line.
					Race race = Race.GenerateByType(row.race);
					world.races[row.race] = race;

					if (BattleFamilies.GetTemplate(race.GetBasicBattleFamilyGuid()) == null)
					{
						DLogger.Log(
							$"Added race {row.race} to the world but lairs and conflicts will not be generated for it as there are no such enemies currently designed to engage in combat with.",
							Locations.WorldGeneration);
					}
					else
					{
						// The row's multiplier is multiplied into the race's own value rather than
						// replacing it. For example, a base of 1.5 with a row value of 2 becomes
						// 3.
						race.populationMultiplier *= row.PopulationMultiplier;
						raceTextEvents.eventText.Add("Filling world with " + race.namePlural + "!");
					}
				}
			}
		}

		/// <summary>
		/// The settings parameter hides the field of the same name and refers to the hex map
		/// settings. The generator is built before UpdateHexMapSettings runs, and world.worldSize
		/// reads width and height after that update.
		/// </summary>
		private void GenerateHexMap(World world, HexMapGeneratorSettings settings)
		{
			HexMapGenerator hexMapGenerator = new HexMapGenerator(world, settings);
			settings.UpdateHexMapSettings();
			world.worldSize = new Vector2Int(settings.width, settings.height);
			hexMapGenerator.GenerateWorld();
		}

		/// <summary>
		/// Places lairs race by race. The candidates are every non-town location except those
		/// returned by GetTownSafeZone. Races are sorted so that the one needing the widest spacing
		/// between its own lairs places first. Each lair removes its territory range from the
		/// shared pool, which keeps later races away. It also removes the same-type spacing range
		/// from its own race's list.
		/// </summary>
		private void GenerateLairs(World world)
		{
			Location location;
			var safeZone = world.GetTownSafeZone();
			List<Location> allPossibleSpots = world.locations.Where(x => !(x is Town)).Except(safeZone).ToList();
			var orderedMonsters = world.MonsterPrimaryRaces.ToList();
			orderedMonsters.Sort(CompareMinLairDistance);
			foreach (Race race in orderedMonsters)
			{
				const int maxLairAttempts = 1000;
				int lairCount = 0;
				// ToList makes a separate list for this race, so removals from allPossibleSpots do
				// not reach it. Within one race, only distanceBetweenLairsOfSameType keeps its
				// lairs apart.
				var possibleSpotsForRace = allPossibleSpots.Where(a => race.CanInhabitLocation(a)).ToList();
				// Repeats while candidates remain, up to 1000 iterations. It always takes the
				// first remaining candidate, so placement follows the list order of
				// world.locations rather than a random draw.
				utility.While(() => possibleSpotsForRace.Any(), () =>
				{
					location = possibleSpotsForRace[0];
					Lair lair = world.CreateLair(random, location, race);
					List<Location> exclude = world.GetLocationsInRange(location, race.territoryDistance, false);
					allPossibleSpots.Remove(exclude);

					exclude = world.GetLocationsInRange(location, race.distanceBetweenLairsOfSameType, false);
					possibleSpotsForRace.Remove(exclude);

					lairCount++;
					lairTextEvents.eventText.Add(lair.name + " has been formed!");
				}, maxLairAttempts);
				DLogger.Log($"{race} lairs: {lairCount}", Locations.WorldGenLairPlacementDetails);
			}
		}

		/// <summary>
		/// Returns b minus a, which sorts in descending order. For example, with a = 5 and b = 8
		/// the result is 3, which is positive, so b comes first.
		/// </summary>
		private int CompareMinLairDistance(Race a, Race b) => b.distanceBetweenLairsOfSameType - a.distanceBetweenLairsOfSameType;

		/// <summary>
		/// Collects each unordered pair of neighbouring towns once, then lays a road along an A*
		/// path that ignores water tiles. Every tile on the path gets an edge toward its
		/// predecessor and toward its successor.
		/// </summary>
		public void GenerateRoadConnections(World world)
		{
			var routes = new List<KeyValuePair<Town, Town>>();
			foreach (Town origin in world.towns)
			{
				foreach (Town destination in origin.GetNeighborTowns())
				{
					var route = new KeyValuePair<Town, Town>(origin, destination);
					// A pair counts as a duplicate in either direction, so A–B and B–A produce one
					// route. Each check scans all routes gathered so far.
					if (!routes.Any(r => (r.Key == route.Key && r.Value == route.Value) ||
												   (r.Key == route.Value && r.Value == route.Key)))
					{
						// The d100 roll only decides whether a progress line is shown. Every new
						// pair is still added to routes.
						if (utility.d100(random) < 10)
						{
							roadsTextEvents.eventText.Add("Route navigated between " + route.Key.name + " and " + route.Value.name);
						}
						routes.Add(route);
					}
				}
			}

			Simulation.Instance.ProcessAllEntities(random);

			foreach (KeyValuePair<Town, Town> route in routes)
			{
				Town key = route.Key;
				Town value = route.Value;
				// When no path is found, the result is null and that pair gets no road.
				List<Location> path = world.FindPath(key, value, new AStarRulesHexPathingIgnoreWaterTiles());
				if (path != null)
				{
					Location previous = null;
					// For a path A, B, C: A gets an edge toward B, B gets edges toward A and C,
					// and C gets an edge toward B. Each endpoint therefore has exactly one road
					// edge from this route.
					for (int i = 0; i < path.Count; i++)
					{
						Location current = path[i];
						Location next;
						if (i + 1 < path.Count)
						{
							next = path[i + 1];
						}
						else
						{
							next = null;
						}

						if (i > 0)
						{
							previous = path[i - 1];
						}

						if (next != null)
						{
							// AddEdgeData takes the current road value and returns the new one.
							// Roads from several routes therefore build up on shared tiles instead
							// of replacing each other.
							current.road = current.AddEdgeData(world.GetDirectionOfNeighbor(current, next), current.road);
						}
						
						if (previous != null)
						{
							current.road = current.AddEdgeData(world.GetDirectionOfNeighbor(current, previous), current.road);
						}

					}
				}
			}
		}
		/// <summary>
		/// Links ocean-side towns that are within 10 hexes of each other and whose adjacent water
		/// hexes share a cached region. Each town records incoming connections. For a pair A and B,
		/// A's loop adds a connection from A to B, and B's loop adds a connection from B to A.
		/// </summary>
		public void GenerateWaterConnections(World world)
		{
			var oceanTowns = world.towns.Where(x => x.GetNeighboringOceanCount() > 0).ToList ();
			var oceanTownCount = oceanTowns.Count;
			var salienceCutoff = 10;
			foreach (var oceanTown in oceanTowns)
			{
				var oceanTownCoastalTiles = oceanTown.GetAdjacentWaterHexes();
				var nearbyOceanTowns = world.GetTownsByHexDistance(oceanTown, salienceCutoff);
				
				foreach (var oceanNearbyTown in nearbyOceanTowns)
				{
					// The check excludes the town itself and requires the nearby town to touch the
					// ocean as well. Contains does a linear scan over oceanTowns.
					if (oceanNearbyTown != oceanTown && oceanTowns.Contains(oceanNearbyTown))
					{
						if (CheckIfLocationsShareRegions(oceanTownCoastalTiles, oceanNearbyTown.GetAdjacentWaterHexes()))
						{
							// The d100 roll only controls whether a progress line appears. The
							// connection is created either way.
							if (utility.d100(random) < 10)
							{
								waterConnectionsTextEvents.eventText.Add("Sailed between " + oceanTown.name + " and " + oceanNearbyTown.name + " for the first time!");
							}
							
							var townWaterPath = world.FindWaterPath(oceanTown, oceanNearbyTown);
							// The connection is stored on the nearby town, with town set to the
							// origin and path coming from FindWaterPath. A null path is stored as
							// it is.
							TownWaterConnection townWaterConnection = new TownWaterConnection()
							{
								town = oceanTown,
								path = townWaterPath
							};

							oceanNearbyTown.AddWaterConnection(townWaterConnection);
						}
					}
				}
			}

			Simulation.Instance.ProcessAllEntities(random);
		}

		/// <summary>
		/// Returns true on the first pair of locations whose cacheRegions overlap. It returns false
		/// when either list is empty, because the loops never run. The cost grows with the product
		/// of the two list sizes.
		/// </summary>
		private bool CheckIfLocationsShareRegions(List<Location> a, List<Location> b)
		{
			foreach (Location aLoc in a)
			{
				foreach (Location bLoc in b)
				{
					if (aLoc.cacheRegions.ContainsAny(bLoc.cacheRegions))
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Creates Constants.numberOfHeroes characters, each in a town chosen separately by
		/// utility.ChooseOne, and gives each one a hero job. world.towns must contain at least one
		/// town.
		/// </summary>
		private void GenerateHeroes(World world)
		{
			for (int i = 0; i < Constants.numberOfHeroes; i++)
			{
				Town town = utility.ChooseOne(random, world.towns);
				Character character = Character.GenerateRandomNPC(random, town);
				character.StartNewJob(random, new JobHero());
				generateHeroesTextEvents.eventText.Add(character.name + " has been born in " + town.name);
			}

			Simulation.Instance.ProcessAllEntities(random);
		}

		/// <summary>
		/// Each name gets a new id from Game.Instance.GetNextId. A name that is added twice
		/// therefore produces two different ids, and each id goes to a different body of water.
		/// </summary>
		private void AddWaterName(string name)
		{
			bodyOfWaterName.Add(new KeyValuePair<ulong, string>(Game.Instance.GetNextId(), name));
		}

		/// <summary>
		/// Adds 22 pairs to the pool, with each name appearing twice under different ids. It then
		/// gives a name to every water tile not yet named, and NameWaterTile spreads that name
		/// across the connected body. Oceans get the suffix Ocean, and other bodies get Lake as
		/// either a prefix or a suffix.
		/// </summary>
		private void NameBodiesOfWater(World world)
		{
			AddWaterName("Castawa");
			AddWaterName("Trironto");
			AddWaterName("Sutholm");
			AddWaterName("Enbel");
			AddWaterName("Caradosa");
			AddWaterName("Malder");
			AddWaterName("Itugue");
			AddWaterName("Salisdows");
			AddWaterName("Somerston");
			AddWaterName("Wolfsonee");
			AddWaterName("Sutgueuil");
			AddWaterName("Castawa");
			AddWaterName("Trironto");
			AddWaterName("Sutholm");
			AddWaterName("Enbel");
			AddWaterName("Caradosa");
			AddWaterName("Malder");
			AddWaterName("Itugue");
			AddWaterName("Salisdows");
			AddWaterName("Somerston");
			AddWaterName("Wolfsonee");
			AddWaterName("Sutgueuil");

			// ulong.MaxValue marks that no ocean has been named yet. It changes only when some
			// tile has the Ocean feature.
			ulong OceanID = ulong.MaxValue;

			foreach (Location waterTile in world.waterTiles)
			{
				// Tiles that an earlier flood fill already named are skipped, so each connected
				// body takes only one pair from the pool.
				if (waterTile.name != "")
				{
					continue;
				}

				var basename = utility.Take(random, bodyOfWaterName);

				ulong id = basename.Key;
				string name = basename.Value;

				if (waterTile.features.Contains(EnvironmentFeatures.Ocean))
				{
					OceanID = id;
					name += " Ocean";
				}
				else
				{
					// The lake name is chosen at random between "Lake X" and "X Lake", which uses
					// one more draw from the shared random.
					name = utility.RandomBool(random) ? "Lake " + name : name + " Lake";
				}

				NameWaterTile(waterTile, id, name);
			}

			// Runs only when at least one ocean was named. Tiles with both the Ocean and Lake
			// features are then renamed to the plain name Ocean, and they keep the id given by the
			// flood fill.
			if (OceanID != ulong.MaxValue)
			{
				var oceans = world.waterTiles.Where(wt => wt.features.Contains(EnvironmentFeatures.Ocean)).ToList();
				for (int i = oceans.Count - 1; i >= 0; i--)
				{
					if (oceans[i].features.Contains(EnvironmentFeatures.Lake))
					{
						oceans[i].name = $"Ocean";
					}
				}
			}
		}

		/// <summary>
		/// A recursive flood fill. It writes the name, the id and the named flag, then visits
		/// adjacent BodyOfWater tiles that are not yet flagged. The flag is set before recursing,
		/// so shared neighbours are visited only once and the recursion ends. Recursion depth grows
		/// with the size of the body.
		/// </summary>
		private void NameWaterTile(Location waterTile, ulong id, string name)
		{
			waterTile.name = name;
			waterTile.id = id;
			waterTile.isNamedBodyOfWater = true;

			foreach (Location n in waterTile.GetAdjacentHexes())
			{
				if (n.Environment.environment == BaseEnvironments.BodyOfWater && !n.isNamedBodyOfWater)
				{
					NameWaterTile(n, id, name);
				}
			}
		}

		/// <summary>
		/// Goes through every location. Those that win the chance roll and have no town, road or
		/// forest get one general decoration. Sizes Large and ExtraLarge are allowed only when no
		/// neighbour is a town or already holds a large decoration. Locations are processed in
		/// dictionary order, so earlier placements limit their neighbours.
		/// </summary>
		private void GenerateDecorations(World world)
		{
			// Takes a snapshot of the dictionary values. Adding decorations during the loop
			// therefore never changes the collection being enumerated.
			List<Location> locations = world.locationDictionary.Values.ToList();
			foreach (Location location in locations)
			{
				// The chance roll happens first, so every location uses one d100 draw, including
				// locations that are then rejected for having a town, road or forest.
				if (utility.d100(random) > generalHexDecorationsChance || !CanHaveGeneralDecoration(world, location))
					continue;
				LocationDecorationTag tag;

				if (CanHaveLargeDecorations(location))
				{
					// Small and Medium each appear twice in the argument list, alongside one Large
					// and one ExtraLarge.
					tag = utility.ChooseWeighted<LocationDecorationTag>(random, LocationDecorationTag.Small, LocationDecorationTag.Small, LocationDecorationTag.Medium,
						LocationDecorationTag.Medium, LocationDecorationTag.Large, LocationDecorationTag.ExtraLarge);
				}
				else
				{
					tag = utility.ChooseWeighted<LocationDecorationTag>(random, LocationDecorationTag.Small, LocationDecorationTag.Small, LocationDecorationTag.Medium);
				}

				// This calls Location's own CreateDecoration method, not the static
				// CreateDecoration in this class. It asks for the GeneralDecoration tag and the
				// chosen size tag.
				location.CreateDecoration(random, HexMapLayer.Decoration, LocationDecorationTag.GeneralDecoration, tag);
			}
		}

		/// <summary>
		/// A location qualifies only when world.GetTown finds no town at its coordinates and the
		/// location has neither a road nor a forest.
		/// </summary>
		private bool CanHaveGeneralDecoration(World world, Location location)
		{
			return world.GetTown(location.x, location.y) == null && !location.HasRoad && !location.hasForest;
		}

		/// <summary>
		/// Looks up catalogue entries that fit the location's environment and features and carry
		/// every requested tag. It picks one at random and adds it on the given layer. When nothing
		/// matches, no random draw is made and the location is left unchanged.
		/// </summary>
		public static void CreateDecoration(Random random, Location location, HexMapLayer layer, params LocationDecorationTag[] tags)
		{
			LocationDecoration decoration = new LocationDecoration();

			//get list of decorations appropriate to location
			List<LocationDecorationData> possibleDecorations = GetValidDecorations(location.Environment.environment, location.features, tags.ToList());
			if (possibleDecorations.Count > 0)
			{
				decoration.decorationData = utility.ChooseOne(random, possibleDecorations);
				decoration.layer = layer;
			}
			else
			{
				decoration = null;
			}

			if (decoration != null)
			{
				location.locationDecorations.Add(decoration);
			}
		}

		/// <summary>
		/// Finds the catalogue entry with the same DecorationImagePath. It returns null when no
		/// entry matches, and decoration.decorationData must not be null.
		/// </summary>
		public static LocationDecorationData GetLocationDecoration(LocationDecoration decoration)
		{
			return locationDecorationsOptions.FirstOrDefault(o => o.DecorationImagePath == decoration.decorationData.DecorationImagePath);
		}

		/// <summary>
		/// An entry matches when its base environments include the location's environment, when at
		/// least one of its features is among the location's features, and when it carries every
		/// requested tag. Extra tags on the entry do not stop a match. For example, a Desert hill
		/// asking for GeneralDecoration and Small matches cactus00, whose features are Default,
		/// Chasm and Hill.
		/// </summary>
		private static List<LocationDecorationData> GetValidDecorations(BaseEnvironments environmentType, List<EnvironmentFeatures> environmentFeatures, List<LocationDecorationTag> tags)
		{
			List<LocationDecorationData> validDecorations = new List<LocationDecorationData>();

			var result = locationDecorationsOptions.Where(x =>
				x.validBaseEnvironments.Contains(environmentType) &&
				x.validEnvironmentalFeatures.ContainsAny(environmentFeatures.ToArray()) &&
				x.tags.ContainsAll(tags)).ToList();

			return result;
		}

		/// <summary>
		/// Returns false when any neighbour is a town or holds a decoration tagged Large or
		/// ExtraLarge. This keeps big decorations from standing next to each other or next to
		/// towns.
		/// </summary>
		private bool CanHaveLargeDecorations(Location location)
		{
			return !location.GetNeighbors().Any(n => n.locationDecorations.Any(d => d.decorationData.tags.Contains(LocationDecorationTag.ExtraLarge) || d.decorationData.tags.Contains(LocationDecorationTag.Large)) || n.isTown);
		}

		/// <summary>
		/// Chooses one school for each orbit duration from Fire, Ice, Storm and Earth, then builds
		/// moon i from school i and duration i. ChooseMultiple must return at least as many schools
		/// as there are durations.
		/// </summary>
		public void GenerateMoons(World world)
		{
			List<School> orbitalSchools = utility.ChooseMultiple(random, new List<School>() { School.Fire, School.Ice, School.Storm, School.Earth }, Constants.moonOrbitDurations.Length);
			for (int i = 0; i < Constants.moonOrbitDurations.Length; i++)
			{
				world.moons.Add(new Moon(random, orbitalSchools[i], Constants.moonOrbitDurations[i]));
			}
		}

		/// <summary>
		/// The order is required. Themes read town sizes that are set when towns are created.
		/// Building assignment reads the theme, and trade sources read the needs of the buildings
		/// assigned.
		/// </summary>
		private void GenerateTowns(World world)
		{
			PlaceTowns(world);
			AssignTownThemes();
			AssignTownBuildings();
			EstablishTradeSources(world);
		}


		/// <summary>
		/// Splits the map into sections and ranks each section's town-capable hexes by
		/// desirability. It takes up to townsPerSection towns per section, dropping hexes near each
		/// pick. It then trims the total down to a random target and creates the towns. Exclusion
		/// only removes hexes from the current section's candidates, so towns in neighbouring
		/// sections are not checked against each other here.
		/// </summary>
		public void PlaceTowns(World world)
		{
			// Section sizes come from Game.Instance.world, while the tiling loops use the world
			// parameter. Both must therefore be the same world, with its size already set by
			// GenerateBaseline.
			var sectionWidth = CalculateSectionWidth();
			var sectionHeight = CalculateSectionHeight();

			var sections = new List<MapSection>();
			// Sections start at multiples of the section size. For example, a width of 60 with
			// sections 12 wide gives columns starting at 0, 12, 24, 36 and 48.
			for (int x = 0; x < world.worldSize.x; x += sectionWidth)
			{
				for (int y = 0; y < world.worldSize.y; y += sectionHeight)
				{
					sections.Add(new MapSection(x, y, sectionWidth, sectionHeight));
				}
			}

			var sectionTowns = new List<List<Location>>();
			foreach (var section in sections)
			{
				var sectionTownLocations = new List<Location>();
				var possibleTownPlacements = new List<Location>();
				for (int x = section.left; x <= section.right; x++)
				{
					for (int y = section.bottom; y <= section.top; y++)
					{
						var loc = world.GetLocationAtCoordinates(x, y);
						if (!loc.CanSupportTown())
						{
							continue;
						}
						
						possibleTownPlacements.Add(loc);
					}
				}
				
				// Sorts from most to least desirable, so index 0 is always the best remaining
				// candidate.
				possibleTownPlacements.Sort((a,b) => b.CalculateTownDesirability() - a.CalculateTownDesirability());

				for (int i = 0; i < townsPerSection && possibleTownPlacements.Count > 0; i++)
				{
					var taken = possibleTownPlacements[0];
					possibleTownPlacements.RemoveAt(0);
					
					sectionTownLocations.Add(taken);

					var townExclusionArea = world.GetLocationsInRange(taken, TownExclusionRadius);
					foreach (var hex in townExclusionArea)
					{
						possibleTownPlacements.Remove(hex);
					}
				}
				
				// Sections with no towns are left out. This means the round-robin below only
				// cycles through sections that have towns.
				if (sectionTownLocations.Count > 0)
				{
					sectionTowns.Add(sectionTownLocations);
				}
			}

			// The surplus is the number of placed towns minus the rolled target, and zero or
			// negative means no trimming. Removal cycles through the sections, taking each one's
			// last and least desirable pick. For example, sections with 2, 2 and 1 towns and a
			// target of 3 give a surplus of 2, which leaves 1, 1 and 1.
			var excessTowns = sectionTowns.Select(x => x.Count).Sum() - totalTownsRange.GetRandomInt(random);
			var sectionIndex = 0;
			for (int i = 0; i < excessTowns; i++)
			{
				var section = sectionTowns[sectionIndex];
				if (section.Count != 0)
				{
					section.RemoveAt(section.Count -1);
				}

				// Wraps around to the first section after the last one. A section that is already
				// empty still uses up one unit of the surplus without losing a town.
				sectionIndex = ++sectionIndex % sectionTowns.Count;
			}

			foreach (var items in sectionTowns.Where(x => x.Count > 0))
			{
				foreach (var location in items)
				{
					var villageName = CreateTownAtLocation(location);
					townsTextEvents.eventText.Add(villageName.name + " has been founded!");
				}
				// Runs once for each section after that section's towns have been created, not
				// once for each town.
				Simulation.Instance.ProcessAllEntities(random);
			}
		}
		
		/// <summary>
		/// Passes maxSectionWidth, minSectionWidth and the world width to
		/// utility.GetClosestWholeDivisor, which gives the section width.
		/// </summary>
		public int CalculateSectionWidth()
		{
			return utility.GetClosestWholeDivisor(maxSectionWidth, minSectionWidth,
				Game.Instance.world.worldSize.x);
		}

		public int CalculateSectionHeight()
		{
			return utility.GetClosestWholeDivisor(maxSectionHeight, minSectionHeight,
				Game.Instance.world.worldSize.y);
		}

		/// <summary>
		/// Names the town from the pool, links it to its hex, and adds a Village decoration above
		/// that hex. It registers the town in the current world's location list, town list and town
		/// dictionary, then lets the town finish its own setup. It uses Game.Instance.world
		/// throughout, not a world parameter.
		/// </summary>
		public Town CreateTownAtLocation(Location location)
		{
			string name;
			// The default name is used only after the pool is empty, and an error is logged each
			// time that happens.
			if (locationNames.Any())
			{
				name = utility.Take(random, locationNames);
			}
			else
			{
				name = "Richard's Landing";
				DLogger.Error(480, $"Not enough location names available for naming a town. Used the default: {name}.", ErrorSeverity.Unexpected, Locations.WorldGeneration);
			}
			Town newTown = new Town(random, name, location.x, location.y, LocationType.Town);
			newTown.baseEnvironment = location.Environment.environment;
			newTown.ParentLocation = location;
			Game.Instance.world.locationDictionary[newTown.Position].CreateDecoration(random, HexMapLayer.AboveDecorations, LocationDecorationTag.Village);
			Game.Instance.world.locations.Add(newTown);
			Game.Instance.world.towns.Add(newTown);
			// Dictionary.Add throws when a town is already registered at the same coordinates.
			// Callers must therefore never place two towns on one hex.
			Game.Instance.world.townDictionary.Add(new Vector2Int(newTown.x, newTown.y), newTown);
			// Runs after every registration step, so the town's own setup can already find it in
			// the world's collections.
			newTown.GenerateTownPostMap(random);
			return newTown;
		}

		/// <summary>
		/// Gives one theme to each town by matching target counts. The targets come from the base
		/// weights scaled to the town count, and candidate lists hold the towns whose size and
		/// nearby terrain fit each theme. AssignThemeToTown runs once per town, and a step that
		/// finds no usable theme assigns nothing.
		/// </summary>
		private void AssignTownThemes()
		{
			var towns = Game.Instance.world.towns.ToList();
			var themeTypes = townThemeBaseDistributions.Keys.ToList();

			// Special case for removing slavery from world generation if the Slavery FeatureToggle is disabled
			if (!Constants.FeatureToggles.Slavery)
			{
				themeTypes.Remove(TownThemeType.Slaver);
			}

			if (LogTownThemeGeneration)
			{
				LogTownSizeDistributions(towns);
			}

			// Counts start at zero for every theme still in play, so Slaver has no entry at all
			// when that feature is off.
			Dictionary<TownThemeType, int> themesUsed = new Dictionary<TownThemeType, int>();
			foreach (TownThemeType themeType in themeTypes)
			{
				themesUsed.Add(themeType, 0);
			}

			var targetDistributions = GetTargetThemeDistributions(towns.Count, themeTypes);
			var townsForThemes = GetTownsSuitableForTheme(towns, themeTypes);

			for (int step = 0; step < towns.Count; step++)
			{
				AssignThemeToTown(targetDistributions, townsForThemes, themesUsed);
			}

			if (LogTownThemeGeneration)
			{
				LogTownThemes(themesUsed);
				DLogger.Log($"Themes used: {themesUsed.Sum(themeUsed => themeUsed.Value)}", Locations.WorldGenThemeDetails);
			}
		}

		/// <summary>
		/// Used for logging only. It counts the towns of each size. A size missing from the initial
		/// dictionary would throw on the increment, so every TownSize value a town can have must be
		/// listed.
		/// </summary>
		private void LogTownSizeDistributions(List<Town> towns)
		{
			DLogger.Log($"{towns.Count} towns generated", Locations.WorldGenThemeDetails);
			Dictionary<TownSize, int> townSizeCount = new Dictionary<TownSize, int>
			{
				{ TownSize.Village, 0 },
				{ TownSize.SmallTown, 0 },
				{ TownSize.LargeTown, 0 },
				{ TownSize.SmallCity, 0 },
				{ TownSize.LargeCity, 0 },
			};
			foreach (var town in towns)
			{
				townSizeCount[town.size]++;
			}

			foreach (var size in townSizeCount.Keys)
			{
				DLogger.Log($"Number of towns of size {size.ToSpacedString()}: {townSizeCount[size]}", Locations.WorldGenThemeDetails);
			}
		}

		/// <summary>
		/// Scales the base weights so that the targets add up to the town count. For example, with
		/// 40 towns and Slaver removed the total weight is 37, the ratio is about 1.081, and
		/// Mining, with weight 5, targets about 5.41 towns.
		/// </summary>
		private Dictionary<TownThemeType, float> GetTargetThemeDistributions(int townCount, List<TownThemeType> types)
		{
			Dictionary<TownThemeType, float> targetDistribution = new Dictionary<TownThemeType, float>();
			var baseDistributionTotal = 0;
			foreach (var type in types)
			{
				baseDistributionTotal += townThemeBaseDistributions[type];
			}

			var ratio = townCount / (float)baseDistributionTotal;
			foreach (var type in types)
			{
				targetDistribution.Add(type, townThemeBaseDistributions[type] * ratio);
				if (LogTownThemeGeneration)
				{
					DLogger.Log($"Target number of towns for theme {type.ToSpacedString()}: {targetDistribution[type]}", Locations.WorldGenThemeDetails);
				}
			}
			return targetDistribution;
		}

		/// <summary>
		/// A town fits a theme when its size is within the theme's minimum and maximum, both
		/// inclusive. Themes whose prerequisiteFeatureRange is zero or less need nothing more.
		/// Otherwise each feature hex within range adds that feature's score, and the total must
		/// reach minPlacementScore. For example, with Forest scored at 3 and a minimum of 9, three
		/// forest hexes in range are enough.
		/// </summary>
		private Dictionary<TownThemeType, List<Town>> GetTownsSuitableForTheme(List<Town> towns, List<TownThemeType> types)
		{
			Dictionary<TownThemeType, List<Town>> townsForTheme = new Dictionary<TownThemeType, List<Town>>();
			foreach (var type in types)
			{
				TownTheme theme = TownTheme.GetThemeForType(type);
				townsForTheme.Add(type, new List<Town>());

				foreach (var town in towns)
				{
					TownSize size = town.size;
					if (size < theme.minimumTownSize || size > theme.maximumTownSize)
						continue;

					if (theme.prerequisiteFeatureRange <= 0)
					{
						townsForTheme[type].Add(town);
						continue;
					}
					var points = 0;
					var locations = Game.Instance.world.GetLocationsInRange(town, theme.prerequisiteFeatureRange);
					foreach (var feature in theme.environmentFeatureScores.Keys)
					{
						var featureCount = locations.Count(location => location.features.Contains(feature));
						points += featureCount * theme.environmentFeatureScores[feature];
					}

					if (points >= theme.minPlacementScore)
					{
						townsForTheme[type].Add(town);
					}
				}

				if (LogTownThemeGeneration)
				{
					DLogger.Log($"Number of towns that fit theme {type.ToSpacedString()}: {townsForTheme[type].Count}", Locations.WorldGenThemeDetails);
				}
			}
			return townsForTheme;
		}

		/// <summary>
		/// Starts from a random theme that still has a candidate town and an unmet target. It then
		/// switches to whichever theme has the fewest candidates per remaining target slot, so the
		/// scarcest themes fill first. Finally it picks a random candidate town for that theme and
		/// removes the town from every candidate list, so each town gets at most one theme.
		/// </summary>
		private void AssignThemeToTown(Dictionary<TownThemeType, float> targetDistributions, Dictionary<TownThemeType, List<Town>> townsForTheme, Dictionary<TownThemeType, int> themesUsed)
		{
			var themes = targetDistributions.Keys.ToList();

			// if no themes, then we're done
			if (themes.None())
			{
				return;
			}

			// The first pick is random among themes that still have both a candidate town and
			// unfilled target. The check below treats None as meaning no such theme was found.
			TownThemeType theme = themes.Where(candidate => townsForTheme[candidate].Count > 0 && targetDistributions[candidate] - themesUsed[candidate] > 0).ToList().Take(random);

			if (theme == TownThemeType.None)
			{
				DLogger.Error(866, "Failed to acquire a theme to assign to a town. Target Distributions: " +
					 targetDistributions.ToStringDictionary() +
					 ", Possible Towns: " +
					 townsForTheme.ToStringDictionary() +
					 ", Themes Used: " +
					 themesUsed.ToStringDictionary()
					, ErrorSeverity.Severe, Locations.WorldGeneration);
				return;
			}

			// Candidates are divided by remaining slots, which can be fractional. For example, a
			// target of 5.41 with 5 used leaves 0.41, so 4 candidates give a ratio of about 9.76.
			var cutoff = townsForTheme[theme].Count
				/ (targetDistributions[theme] - themesUsed[theme]);

			for (int x = 0; x < themes.Count; x++)
			{
				var currentTheme = themes[x];
				if (currentTheme != theme)
				{
					// A theme whose target is exactly met has a remaining value of 0. Its ratio
					// then becomes positive infinity, so it never wins the comparison below.
					var currentCutoff = (targetDistributions[currentTheme] - themesUsed[currentTheme]);
					//Shouldn't be less than 0 but added for safety.
					if (currentCutoff < 0f || townsForTheme[currentTheme].Count == 0)
					{
						continue;
					}

					var currentCutoffRatio = townsForTheme[currentTheme].Count /
											 (float)currentCutoff;
					// Lower ratios win. For example, Mining with 10 candidates and 5 remaining
					// scores 2, while Quarry with 3 candidates and 3 remaining scores 1, so Quarry
					// is chosen.
					if (currentCutoffRatio < cutoff)
					{
						theme = currentTheme;
						cutoff = currentCutoffRatio;
					}
				}
			}

			// The town is drawn at random from the chosen theme's list. The loop below then
			// removes it from that list and from every other list.
			var town = townsForTheme[theme].Take(random);
			town.theme = theme;
			themesUsed[theme]++;
			for (int x = 0; x < themes.Count; x++)
			{
				if (townsForTheme[themes[x]].Contains(town))
				{
					townsForTheme[themes[x]].Remove(town);
				}
			}
		}

		/// <summary>
		/// Used for logging only. It writes the final count for every theme that was considered.
		/// </summary>
		private void LogTownThemes(Dictionary<TownThemeType, int> themesUsed)
		{
			foreach (TownThemeType themeType in themesUsed.Keys.ToList())
			{
				DLogger.Log($"Towns with theme {themeType}: {themesUsed[themeType]}", Locations.WorldGenThemeDetails);
			}
		}

		/// <summary>
		/// Every town first gets the six base buildings, which do not count toward its slots. The
		/// theme then adds all of its required buildings no matter how many slots there are, and
		/// raises the economy to the highest minimum among them. Preferred buildings fill the
		/// remaining slots, then Docks when allowed, and any slots still empty are filled at random
		/// from GetPossibleBuildingTypes.
		/// </summary>
		private void AssignTownBuildings()
		{
			var towns = Game.Instance.world.towns.ToList();
			for (int i = 0; i < towns.Count; i++)
			{
				towns[i].buildingTypes.Add(BuildingType.TownCenter);
				towns[i].buildingTypes.Add(BuildingType.Marketplace);
				towns[i].buildingTypes.Add(BuildingType.Inn);
				towns[i].buildingTypes.Add(BuildingType.Graveyard);
				towns[i].buildingTypes.Add(BuildingType.TownWell);
				towns[i].buildingTypes.Add(BuildingType.Street);

				TownTheme theme = TownTheme.GetThemeForType(towns[i].theme);
				if (theme == null)
				{
					DLogger.Error(867, $"Could not instantiate a TownTheme for theme {towns[i].theme}. " +
						$"Town {towns[i]} will only have the following buildings: {towns[i].buildingTypes.ToStringList()}", ErrorSeverity.Moderate, Locations.WorldGeneration);
					continue;
				}

				int buildingsUsed = 0;
				int buildingSlots = towns[i].buildingSlots;
				// This starts at the lowest economy state and rises to the highest minimumEconomy
				// among the required buildings.
				EconomyState economyState = EconomyState.Destitute;

				// Required buildings are added even when they use more than buildingSlots. This is
				// why the checks below test for greater than or equal rather than equal.
				foreach (BuildingType buildingType in theme.requiredBuildings)
				{
					Building building = Building.GetBuildingInstance(buildingType);
					if (building.minimumEconomy > economyState)
					{
						economyState = building.minimumEconomy;
					}

					towns[i].buildingTypes.AddIfDistinct(buildingType);
					if (building.consumesBuildingSlot)
						buildingsUsed++;
				}

				// The economy only ever goes up. When it does, the slot count is read again,
				// because SetEconomy can change buildingSlots.
				if (towns[i].economyState < economyState)
				{
					Range newEconomy = towns[i].GetRangeForEconomyState(economyState);
					towns[i].SetEconomy(newEconomy.GetRandomFloat(random));
					buildingSlots = towns[i].buildingSlots;
				}

				foreach (BuildingType buildingType in theme.preferredBuildings)
				{
					if (buildingsUsed >= buildingSlots)
						break;

					Building building = Building.GetBuildingInstance(buildingType);
					if (building.RequirementsMet(towns[i]))
					{
						towns[i].buildingTypes.AddIfDistinct(buildingType);
						if (building.consumesBuildingSlot)
							buildingsUsed++;
					}
				}

				if (buildingsUsed >= buildingSlots)
				{
					if (LogTownBuildingAssignment)
					{
						DLogger.Log($"Building slots filled with preferred buildings for town {towns[i].name}. Total slots: {buildingSlots}, Slots used: {buildingsUsed}, Total buildings: {towns[i].buildingTypes.Count}", Locations.WorldGenThemeDetails);
					}
					continue;
				}

				// All preferred buildings have been constructed or there were not enough slots for all of them.
				// Add docks because they can be there regardless of how full the town is
				Building dock = Building.GetBuildingInstance(BuildingType.Docks);
				// Docks are added with Add rather than AddIfDistinct, and they always count as one
				// used slot here, without checking consumesBuildingSlot.
				if (dock.RequirementsMet(towns[i]))
				{
					towns[i].buildingTypes.Add(BuildingType.Docks);
					buildingsUsed++;
				}

				if (buildingsUsed >= buildingSlots)
				{
					if (LogTownBuildingAssignment)
					{
						DLogger.Log($"Last slot filled for town {towns[i].name} was {BuildingType.Docks}. Total slots: {buildingSlots}, Slots used: {buildingsUsed}, Total buildings: {towns[i].buildingTypes.Count}", Locations.WorldGenThemeDetails);
					}
					continue;
				}

				// Docks can only be built when certain terrain requirements are met, so the loop below has terrain affecting the roll before adding a building
				var possibleBuildingTypes = GetPossibleBuildingTypes(towns[i]);
				// x only advances when a building that uses a slot is added. A failed requirement
				// or a building that uses no slot still removes that type from the list. The loop
				// therefore ends once the slots are full or the drawn list is empty.
				for (int x = buildingsUsed; x < buildingSlots;)
				{
					if (possibleBuildingTypes.Count == 0)
					{
						if (LogTownBuildingAssignment)
						{
							DLogger.Log($"No more available types for town {towns[i].name}. Total slots: {buildingSlots}, Slots used: {buildingsUsed}, Total buildings: {towns[i].buildingTypes.Count}", Locations.WorldGenThemeDetails);
						}
						break;
					}

					BuildingType randomBuildingType = possibleBuildingTypes.Take(random);
					Building building = Building.GetBuildingInstance(randomBuildingType);
					if (building.RequirementsMet(towns[i]))
					{
						towns[i].buildingTypes.AddIfDistinct(randomBuildingType);
						if (building.consumesBuildingSlot)
						{
							buildingsUsed++;
							x++;
						}
					}
				}

				if (LogTownBuildingAssignment)
				{
					DLogger.Log($"All building slots filled for town {towns[i].name}. Total slots: {buildingSlots}, Slots used: {buildingsUsed}, Total buildings: {towns[i].buildingTypes.Count}", Locations.WorldGenThemeDetails);
				}
			}
		}

		/// <summary>
		/// Builds a new random candidate list on each call. It keeps building types whose instance
		/// exists and is not excluded from generation, drops types the town already has and drops
		/// Slaver when that feature is off. It then keeps each type that has a nonzero table value
		/// whose Roll succeeds.
		/// </summary>
		private List<BuildingType> GetPossibleBuildingTypes(Town town)
		{
			List<BuildingType> buildingTypes = new List<BuildingType>();
			List<BuildingType> allBuildingTypes = ((BuildingType[])Enum.GetValues(typeof(BuildingType))).Where(t =>
			{
				Building instance = Building.GetBuildingInstance(t, false);
				return instance != null && !instance.excludeFromWorldGen;
			}).ToList();

			// Types the town already has are removed here, so the random fill cannot pick the same
			// type twice.
			allBuildingTypes.RemoveAll(building => { return town.buildingTypes.Contains(building); });

			// Special case for removing slavery from world generation if the Slavery FeatureToggle is disabled
			if (!Constants.FeatureToggles.Slavery)
			{
				allBuildingTypes.Remove(BuildingType.Slaver);
			}
			
			foreach (BuildingType type in allBuildingTypes)
			{
				// Types missing from buildingGenerationProbabilities are never kept, even when
				// they passed the filter above.
				if (buildingGenerationProbabilities.ContainsKey(type))
				{
					if (buildingGenerationProbabilities[type] != 0 && buildingGenerationProbabilities[type].Roll())
					{
						buildingTypes.Add(type);
					}
				}
			}

			return buildingTypes;
		}

		/// <summary>
		/// Every town's imports and exports are set up before any town looks for trade sources, so
		/// no search runs against a town that has not been set up.
		/// </summary>
		private void EstablishTradeSources(World world)
		{
			var towns = world.towns;
			foreach (Town town in towns)
			{
				town.InitializeImportsExports();
			}
			foreach (Town town in towns)
			{
				AddTradeSourcesForBuildingTypes(world, town);
			}
		}

		/// <summary>
		/// Collects the distinct needs of all the town's buildings. For each need it tries a local
		/// source first and a remote source only when there is no local one. A need with no source
		/// of either kind is left without one.
		/// </summary>
		private void AddTradeSourcesForBuildingTypes(World world, Town town)
		{
			List<ItemTag> requestedTags = new List<ItemTag>();
			foreach (BuildingType buildingType in town.buildingTypes)
			{
				foreach (ItemTag need in Building.GetBuildingInstance(buildingType).needs)
				{
					requestedTags.AddIfDistinct(need);
				}
			}

			foreach (ItemTag tag in requestedTags)
			{
				TradeSource source = world.GetLocalSource(random, town, tag);
				if (source == null)
					source = world.GetRemoteSource(random, town, tag);
				if (source != null)
				{
					town.tradeSources.Add(source);
				}
			}
		}

		public void GenerateSpells(World world)
		{
		}

		/// <summary>
		/// Runs once from the static constructor. It adds one instance of each fish species to the
		/// shared list.
		/// </summary>
		private static void GenerateFish() {
			fishes.Add (new FishMerrow());
			fishes.Add (new FishMerrowGray());
			fishes.Add (new FishMerrowRedfin());
			fishes.Add (new FishSilverfin());
			fishes.Add (new FishSilverfinBrilliant());
			fishes.Add (new FishSilverfinRainbow());
			fishes.Add (new FishGoatfish());
			fishes.Add (new FishGoatfishBighead());
			fishes.Add (new FishGoatfishBrown());
			fishes.Add (new FishGoatfishSpeckled());
			fishes.Add (new FishNarp());
			fishes.Add (new FishNarpBigmouth());
			fishes.Add (new FishNarpGhost());
			fishes.Add (new FishNarpYellowFin());
			fishes.Add (new FishTragen());
			fishes.Add (new FishTragenBlacktip());
			fishes.Add (new FishTragenOrange());
			fishes.Add (new FishTragenRed());
			fishes.Add (new FishPerca());
			fishes.Add (new FishPercaBronze());
			fishes.Add (new FishPercaGold());
			fishes.Add (new FishPercaPurple());
			fishes.Add (new FishPercaRed());
		}

		/// <summary>
		/// Runs once from the static constructor. utility.AddMany adds each occupation as many
		/// times as its weight, so the list's length is the sum of all the weights.
		/// </summary>
		private static void GenerateOccupations() {
			occupations = new List<string>();
			utility.AddMany(occupations, "Farmhand", 20);
			utility.AddMany(occupations, "Farmer", 20);
			utility.AddMany(occupations, "Farmworker", 20);
			utility.AddMany(occupations, "Servant", 20);
			utility.AddMany(occupations, "Drover", 10);
			utility.AddMany(occupations, "Ditcher", 10);
			utility.AddMany(occupations, "Clerk", 1);
			utility.AddMany(occupations, "Cheese Seller", 5);
			utility.AddMany(occupations, "Cheesemonger", 1);
			utility.AddMany(occupations, "Acrobat", 1);
			utility.AddMany(occupations, "Antique Dealer", 1);
			utility.AddMany(occupations, "Apprentice", 20);
			utility.AddMany(occupations, "Artist", 1);
			utility.AddMany(occupations, "Asher", 1);
			utility.AddMany(occupations, "Assistant", 20);
			utility.AddMany(occupations, "Cook", 10);
			utility.AddMany(occupations, "Baker", 5);
			utility.AddMany(occupations, "Beggar", 3);
			utility.AddMany(occupations, "Basket Maker", 1);
			utility.AddMany(occupations, "Bee Keeper", 2);
			utility.AddMany(occupations, "Blacksmith", 1);
			utility.AddMany(occupations, "Board Hewer", 1);
			utility.AddMany(occupations, "Book Seller", 1);
			utility.AddMany(occupations, "Bookbinder", 1);
			utility.AddMany(occupations, "Bookkeeper", 1);
			utility.AddMany(occupations, "Bowl Maker", 1);
			utility.AddMany(occupations, "Box Maker", 1);
			utility.AddMany(occupations, "Braider", 1);
			utility.AddMany(occupations, "Brewer", 5);
			utility.AddMany(occupations, "Brick Maker", 10);
			utility.AddMany(occupations, "Broom Maker", 1);
			utility.AddMany(occupations, "Buckler", 1);
			utility.AddMany(occupations, "Builder", 1);
			utility.AddMany(occupations, "Burglar", 1);
			utility.AddMany(occupations, "Butcher", 5);
			utility.AddMany(occupations, "Button Maker", 1);
			utility.AddMany(occupations, "Cabby", 1);
			utility.AddMany(occupations, "Cadger", 1);
			utility.AddMany(occupations, "Cake Seller", 1);
			utility.AddMany(occupations, "Candle Maker", 1);
			utility.AddMany(occupations, "Confectioner", 1);
			utility.AddMany(occupations, "Card Shark", 1);
			utility.AddMany(occupations, "Carpenter", 5);
			utility.AddMany(occupations, "Carpet Maker", 1);
			utility.AddMany(occupations, "Carter", 10);
			utility.AddMany(occupations, "Cartwright", 1);
			utility.AddMany(occupations, "Cask Maker", 1);
			utility.AddMany(occupations, "Cattleman", 1);
			utility.AddMany(occupations, "Caulker", 1);
			utility.AddMany(occupations, "Chair Maker", 1);
			utility.AddMany(occupations, "Chandler", 5);
			utility.AddMany(occupations, "Charcoal Burner", 5);
			utility.AddMany(occupations, "Chest Maker", 1);
			utility.AddMany(occupations, "Cider Maker", 1);
			utility.AddMany(occupations, "Clay Maker", 1);
			utility.AddMany(occupations, "Cloak Maker", 1);
			utility.AddMany(occupations, "Clock Maker", 1);
			utility.AddMany(occupations, "Cloth Merchant", 5);
			utility.AddMany(occupations, "Clothier", 5);
			utility.AddMany(occupations, "Cobbler", 5);
			utility.AddMany(occupations, "Coffin Maker", 1);
			utility.AddMany(occupations, "Coiner", 1);
			utility.AddMany(occupations, "Composer", 1);
			utility.AddMany(occupations, "Copyist", 1);
			utility.AddMany(occupations, "Cooper", 5);
			utility.AddMany(occupations, "Corset Maker", 1);
			utility.AddMany(occupations, "Cutler", 1);
			utility.AddMany(occupations, "Dancer", 1);
			utility.AddMany(occupations, "Deck Hand", 5);
			utility.AddMany(occupations, "Dock Hand", 5);
			utility.AddMany(occupations, "Doctor", 1);
			utility.AddMany(occupations, "Draper", 1);
			utility.AddMany(occupations, "Distiller", 1);
			utility.AddMany(occupations, "Dress Maker", 1);
			utility.AddMany(occupations, "Dresser", 1);
			utility.AddMany(occupations, "Dung Collector", 5);
		}
		
		/// <summary>
		/// Clears the pool and fills it again on every call, so each map generation starts with the
		/// full set of names no matter how many an earlier run used.
		/// </summary>
		private static void GenerateLocationNames()
		{
			locationNames.Clear();
			locationNames.Add("Raven's Point");
			locationNames.Add("Newmark");
			locationNames.Add("Grandaville");
			locationNames.Add("Alidon Par");
			locationNames.Add("Stump Cross");
			locationNames.Add("Limestone");
			locationNames.Add("Kragspeak");
			locationNames.Add("Malvarin");
			locationNames.Add("Renfall");
			locationNames.Add("Springberry");
			locationNames.Add("Ash Lake");
			locationNames.Add("Dendros");
			locationNames.Add("Senegha");
			locationNames.Add("Arromouth");
			locationNames.Add("Aerilon");
			locationNames.Add("Aquarin");
			locationNames.Add("Aramoor");
			locationNames.Add("Azmar");
			locationNames.Add("Beggar's Hole");
			locationNames.Add("Black Hollow");
			locationNames.Add("Blue Field");
			locationNames.Add("Briar Glen");
			locationNames.Add("Brickelwhyte");
			locationNames.Add("Broken Shield");
			locationNames.Add("Boatwright");
			locationNames.Add("Bullmar");
			locationNames.Add("Carran");
			locationNames.Add("Coalfell");
			locationNames.Add("Cullfield");
			locationNames.Add("Darkwell");
			locationNames.Add("Deathfall");
			locationNames.Add("Doonatel");
			locationNames.Add("Dry Gulch");
			locationNames.Add("Easthaven");
			locationNames.Add("Ecrin");
			locationNames.Add("Erast");
			locationNames.Add("Far Water");
			locationNames.Add("Firebend");
			locationNames.Add("Fool's March");
			locationNames.Add("Frostford");
			locationNames.Add("Goldcrest");
			locationNames.Add("Goldenleaf");
			locationNames.Add("Greenflower");
			locationNames.Add("Garen's Well");
			locationNames.Add("Haran");
			locationNames.Add("Hillfar");
			locationNames.Add("Hogsfeet");
			locationNames.Add("Hollyhead");
			locationNames.Add("Hull");
			locationNames.Add("Icemeet");
			locationNames.Add("Ironforge");
			locationNames.Add("Irragin");
			locationNames.Add("Jarren's Outpost");
			locationNames.Add("Jongvale");
			locationNames.Add("Kara's Vale");
			locationNames.Add("Knife's Edge");
			locationNames.Add("Lakeshore");
			locationNames.Add("Leeside");
			locationNames.Add("Lullin");
			locationNames.Add("Marren's Eve");
			locationNames.Add("Millstone");
			locationNames.Add("Moonbright");
			locationNames.Add("Mountmend");
			locationNames.Add("Nearon");
			locationNames.Add("New Cresthill");
			locationNames.Add("Northpass");
			locationNames.Add("Nuxvar");
			locationNames.Add("Oakheart");
			locationNames.Add("Oar's Rest");
			locationNames.Add("Old Ashton");
			locationNames.Add("Orrinshire");
			locationNames.Add("Ozryn");
			locationNames.Add("Pavv");
			locationNames.Add("Pella's Wish");
			locationNames.Add("Pinnella Pass");
			locationNames.Add("Pran");
			locationNames.Add("Queenstown");
			locationNames.Add("Ramshorn");
			locationNames.Add("Red Hawk");
			locationNames.Add("Rivermouth");
			locationNames.Add("Saker Keep");
			locationNames.Add("Seameet");
			locationNames.Add("Ship's Haven");
			locationNames.Add("Silverkeep");
			locationNames.Add("South Warren");
			locationNames.Add("Snake's Canyon");
			locationNames.Add("Snowmelt");
			locationNames.Add("Squall's End");
			locationNames.Add("Swordbreak");
			locationNames.Add("Tarrin");
			locationNames.Add("Three Streams");
			locationNames.Add("Trudid");
			locationNames.Add("Ubbin Falls");
			locationNames.Add("Ula'ree");
			locationNames.Add("Veritas");
			locationNames.Add("Violl's Garden");
			locationNames.Add("Wavemeet");
			locationNames.Add("Whiteridge");
			locationNames.Add("Willowdale");
			locationNames.Add("Windrip");
			locationNames.Add("Wintervale");
			locationNames.Add("Wellspring");
			locationNames.Add("Westwend");
			locationNames.Add("Wolfden");
			locationNames.Add("Xynnar");
			locationNames.Add("Yarrin");
			locationNames.Add("Yellowseed");
			locationNames.Add("Zeffari");
			locationNames.Add("Zumka");
			locationNames.Add("Zikka");
			locationNames.Add("Carna");
			locationNames.Add("Tirtas");
			locationNames.Add("Odilor");
			locationNames.Add("Carsura");
			locationNames.Add("Bucdia");
			locationNames.Add("Damos");
			locationNames.Add("Futharan");
			locationNames.Add("Damyal");
			locationNames.Add("Alnyr");
			locationNames.Add("Malus");
			locationNames.Add("Zelatr");
			locationNames.Add("Sayus");
			locationNames.Add("Buccel");
			locationNames.Add("Bucela");
			locationNames.Add("Ignilos");
			locationNames.Add("Talatas");
			locationNames.Add("Belar");
			locationNames.Add("Corula");
			locationNames.Add("Grompon");
			locationNames.Add("Rowmar");
			locationNames.Add("Selmerlos");
			locationNames.Add("Zacane");
			locationNames.Add("Damyas");
			locationNames.Add("Odiera");
			locationNames.Add("Vidayal");
			locationNames.Add("Matwa");
			locationNames.Add("Raizer");
			locationNames.Add("Hadramyr");
			locationNames.Add("Talacorara");
			locationNames.Add("Arenzer");
			locationNames.Add("Corthe");
			locationNames.Add("Taurtia");
			locationNames.Add("Keshonia");
			locationNames.Add("Keshali");
			locationNames.Add("Asmet");
			locationNames.Add("Vilor");
			locationNames.Add("Kushava");
			locationNames.Add("Vilzar");
			locationNames.Add("Iana");
			locationNames.Add("Khoral");
			locationNames.Add("Crucis");
			locationNames.Add("Banbury");
			locationNames.Add("Aldbourne");
			locationNames.Add("Roehester");
			locationNames.Add("Dunstable");
			locationNames.Add("Guildford");
			locationNames.Add("Rogat");
			locationNames.Add("Wantage");
			locationNames.Add("Ludgershall");
			locationNames.Add("Bangor");
			locationNames.Add("Gravesend");
			locationNames.Add("Etton");
			locationNames.Add("Hitchin");
			locationNames.Add("Arundel");
			locationNames.Add("Grosmont");
			locationNames.Add("Axbridge");
			locationNames.Add("Shagrove");
			locationNames.Add("Batford");
			locationNames.Add("Lanulon");
			locationNames.Add("Orrandon");
			locationNames.Add("Tanelun");
			locationNames.Add("Angerval");
			locationNames.Add("Angerad");
			locationNames.Add("Angrith");
			locationNames.Add("Darindor");
			locationNames.Add("Fossmor");
			locationNames.Add("Ladessedor");
			locationNames.Add("Bernablar");
			locationNames.Add("Haldibern");
			locationNames.Add("Fedron");
			locationNames.Add("Readon");
			locationNames.Add("Alirand");
			locationNames.Add("Alimor");
			locationNames.Add("Lunastor");
			locationNames.Add("Tanolun");
			locationNames.Add("Narsolun");
			locationNames.Add("Olundrim");
			locationNames.Add("Lammidun");
			locationNames.Add("Brendolun");
			locationNames.Add("Readwal");
			locationNames.Add("Vaninwal");
			locationNames.Add("Jaekmor");
			locationNames.Add("Randwal");
			locationNames.Add("Marwal");
			locationNames.Add("Farwal");
			locationNames.Add("Anderwal");
			locationNames.Add("Lammibrun");
			locationNames.Add("Tenedwal");
			locationNames.Add("Ebrith");
			locationNames.Add("Garmrith");
			locationNames.Add("Firdrith");
			locationNames.Add("Vardrith");
			locationNames.Add("Tenedrith");
			locationNames.Add("Ladrith");
			locationNames.Add("Nanrith");
			locationNames.Add("Stalbrun");
			locationNames.Add("Dorinrim");
			locationNames.Add("Dornablar");
			locationNames.Add("Vanindorn");
			locationNames.Add("Gendadorn");
			locationNames.Add("Mendenbern");
			locationNames.Add("Mendenvar");
			locationNames.Add("Mendenrell");
			locationNames.Add("Mendenlad");
			locationNames.Add("Ambamor");
			locationNames.Add("Orolun");
			locationNames.Add("Orbrun");
			locationNames.Add("Marbrun");
			locationNames.Add("Brungar");
			locationNames.Add("Narsabrun");
			locationNames.Add("Castabrun");
			locationNames.Add("Jorabrun");
			locationNames.Add("Brunastal");
			locationNames.Add("Eddermor");
			locationNames.Add("Eddersed");
			locationNames.Add("Eddervar");
			locationNames.Add("Eddereck");
			locationNames.Add("Anderbor");
			locationNames.Add("Anderfed");
			locationNames.Add("Anderval");
		}

		/// <summary>
		/// Builds the shared decoration catalogue once. The lists declared first are shared groups
		/// of environments and features, and entries are grouped by size tag. GenerateDecorations
		/// can only reach entries tagged GeneralDecoration. Other entries, such as those tagged
		/// Village, are found only when a caller asks for their own tags, as CreateTownAtLocation
		/// does.
		/// </summary>
		private static void GenerateLocationDecorations()
		{
			// This prefix is stored on every entry as its path, and each entry's own image name is
			// kept separately.
			string path = "Map/Decorations/";
			// Each group list is shared by reference among every entry that uses it. Changing one
			// entry's list would change every entry that shares it.
			List<BaseEnvironments> grasslandish = new List<BaseEnvironments> { BaseEnvironments.Bog, BaseEnvironments.Desert, BaseEnvironments.Grasslands, BaseEnvironments.Lava, BaseEnvironments.Plains, BaseEnvironments.Tundra };
			List<BaseEnvironments> nonVolcanoOrIceish = new List<BaseEnvironments> { BaseEnvironments.Bog, BaseEnvironments.Desert, BaseEnvironments.Grasslands, BaseEnvironments.Lava, BaseEnvironments.Plains };
			List<BaseEnvironments> octoGrassIslish = new List<BaseEnvironments> { BaseEnvironments.BodyOfWater, BaseEnvironments.Bog, BaseEnvironments.Desert, BaseEnvironments.Grasslands, BaseEnvironments.Lava, BaseEnvironments.Plains, BaseEnvironments.Tundra };
			List<EnvironmentFeatures> mountainous = new List<EnvironmentFeatures> { EnvironmentFeatures.Default, EnvironmentFeatures.Chasm, EnvironmentFeatures.Hill, EnvironmentFeatures.Mountain, EnvironmentFeatures.VolcanoActive, EnvironmentFeatures.VolcanoDormant };
			List<EnvironmentFeatures> mountain = new List<EnvironmentFeatures> { EnvironmentFeatures.Mountain, EnvironmentFeatures.VolcanoActive, EnvironmentFeatures.VolcanoDormant };
			List<EnvironmentFeatures> elevated = new List<EnvironmentFeatures> { EnvironmentFeatures.Default, EnvironmentFeatures.Chasm, EnvironmentFeatures.Hill };
			List<EnvironmentFeatures> active = new List<EnvironmentFeatures> { EnvironmentFeatures.AshCovered, EnvironmentFeatures.VolcanoActive };
			List<EnvironmentFeatures> forest = new List<EnvironmentFeatures> { EnvironmentFeatures.Forest };

			//kit bash
			locationDecorationsOptions.Add(NewDecoration("cactus00", new List<BaseEnvironments> { BaseEnvironments.Desert }, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			// Desert-only small pieces are restricted to the elevated features: Default, Chasm and
			// Hill.
			locationDecorationsOptions.Add(NewDecoration("cactus01", new List<BaseEnvironments> { BaseEnvironments.Desert }, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("cactus02", new List<BaseEnvironments> { BaseEnvironments.Desert }, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("cactus03", new List<BaseEnvironments> { BaseEnvironments.Desert }, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("cactus04", new List<BaseEnvironments> { BaseEnvironments.Desert }, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("cactus05", new List<BaseEnvironments> { BaseEnvironments.Desert }, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("cactus06", new List<BaseEnvironments> { BaseEnvironments.Desert }, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("cactus07", new List<BaseEnvironments> { BaseEnvironments.Desert }, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("cactus08", new List<BaseEnvironments> { BaseEnvironments.Desert }, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("cowSkull00", new List<BaseEnvironments> { BaseEnvironments.Desert }, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("desertShrub00", new List<BaseEnvironments> { BaseEnvironments.Desert }, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("desertShrub01", new List<BaseEnvironments> { BaseEnvironments.Desert }, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("desertShrub02", new List<BaseEnvironments> { BaseEnvironments.Desert }, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("desertShrub03", new List<BaseEnvironments> { BaseEnvironments.Desert }, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("desertTree00", new List<BaseEnvironments> { BaseEnvironments.Desert }, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("desertTree01", new List<BaseEnvironments> { BaseEnvironments.Desert }, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("desertTree02", new List<BaseEnvironments> { BaseEnvironments.Desert }, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("desertTree03", new List<BaseEnvironments> { BaseEnvironments.Desert }, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("desertTree04", new List<BaseEnvironments> { BaseEnvironments.Desert }, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("fumarole00", nonVolcanoOrIceish, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("fumarole01", nonVolcanoOrIceish, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("fumarole02", nonVolcanoOrIceish, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("fumarole03", nonVolcanoOrIceish, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("fumarole04", nonVolcanoOrIceish, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("fumarole05", nonVolcanoOrIceish, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("grass00", nonVolcanoOrIceish, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("grass01", nonVolcanoOrIceish, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("grass02", nonVolcanoOrIceish, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("grass03", nonVolcanoOrIceish, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("grass04", nonVolcanoOrIceish, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("grass05", nonVolcanoOrIceish, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("grass06", nonVolcanoOrIceish, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("grass07", nonVolcanoOrIceish, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("grass08", nonVolcanoOrIceish, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			// The lava cones need the AshCovered or VolcanoActive feature. That includes the
			// entries whose names mark them as dormant.
			locationDecorationsOptions.Add(NewDecoration("lavaCone00", new List<BaseEnvironments> { BaseEnvironments.Lava }, active, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("lavaCone01", new List<BaseEnvironments> { BaseEnvironments.Lava }, active, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("lavaCone02", new List<BaseEnvironments> { BaseEnvironments.Lava }, active, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("lavaCone03", new List<BaseEnvironments> { BaseEnvironments.Lava }, active, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("lavaCone04", new List<BaseEnvironments> { BaseEnvironments.Lava }, active, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("lavaConeDormant00", new List<BaseEnvironments> { BaseEnvironments.Lava }, active, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("lavaConeDormant01", new List<BaseEnvironments> { BaseEnvironments.Lava }, active, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("lavaConeDormant02", new List<BaseEnvironments> { BaseEnvironments.Lava }, active, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("lavaConeDormant03", new List<BaseEnvironments> { BaseEnvironments.Lava }, active, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("lavaConeDormant04", new List<BaseEnvironments> { BaseEnvironments.Lava }, active, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("lavaRocks00", grasslandish, mountainous, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("lavaRocks01", grasslandish, mountainous, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("lavaRocks02", grasslandish, mountainous, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("lavaRocks03", grasslandish, mountainous, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("lavaRocks04", grasslandish, mountainous, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("lavaRocks05", grasslandish, mountainous, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("outcrop00", grasslandish, mountainous, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("outcrop01", grasslandish, mountainous, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("outcrop02", grasslandish, mountainous, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("outcrop03", grasslandish, mountainous, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("outcrop04", grasslandish, mountainous, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("outcrop05", grasslandish, mountainous, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("pyramidSmall00", new List<BaseEnvironments> { BaseEnvironments.Desert }, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("pyramidSmall01", new List<BaseEnvironments> { BaseEnvironments.Desert }, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("redDesertDirt00", new List<BaseEnvironments> { BaseEnvironments.Desert }, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("redDesertDirt01", new List<BaseEnvironments> { BaseEnvironments.Desert }, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("redDesertDirt02", new List<BaseEnvironments> { BaseEnvironments.Desert }, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("redDesertGrass00", new List<BaseEnvironments> { BaseEnvironments.Desert }, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("redDesertGrass01", new List<BaseEnvironments> { BaseEnvironments.Desert }, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("redDesertGrass02", new List<BaseEnvironments> { BaseEnvironments.Desert }, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("redDesertGrass03", new List<BaseEnvironments> { BaseEnvironments.Desert }, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("redDesertGrass04", new List<BaseEnvironments> { BaseEnvironments.Desert }, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("redDesertGrass05", new List<BaseEnvironments> { BaseEnvironments.Desert }, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("redDesertGrass06", new List<BaseEnvironments> { BaseEnvironments.Desert }, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("redRockSmall00", new List<BaseEnvironments> { BaseEnvironments.Desert }, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("redRockSmall01", new List<BaseEnvironments> { BaseEnvironments.Desert }, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("redRockSmall02", new List<BaseEnvironments> { BaseEnvironments.Desert }, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("redRockSmall03", new List<BaseEnvironments> { BaseEnvironments.Desert }, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("redRockSmall04", new List<BaseEnvironments> { BaseEnvironments.Desert }, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("rocks00", grasslandish, mountainous, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("rocks01", grasslandish, mountainous, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("rocks02", grasslandish, mountainous, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("rocks03", grasslandish, mountainous, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("rocks04", grasslandish, mountainous, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("yellowRock00", new List<BaseEnvironments> { BaseEnvironments.Desert }, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("yellowRock01", new List<BaseEnvironments> { BaseEnvironments.Desert }, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("yellowRock02", new List<BaseEnvironments> { BaseEnvironments.Desert }, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("yellowRock03", new List<BaseEnvironments> { BaseEnvironments.Desert }, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("yellowRock04", new List<BaseEnvironments> { BaseEnvironments.Desert }, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("yellowRock05", new List<BaseEnvironments> { BaseEnvironments.Desert }, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("yellowRockSmall00", new List<BaseEnvironments> { BaseEnvironments.Desert }, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("yellowRockSmall01", new List<BaseEnvironments> { BaseEnvironments.Desert }, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("yellowRockSmall02", new List<BaseEnvironments> { BaseEnvironments.Desert }, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("yellowRockSmall03", new List<BaseEnvironments> { BaseEnvironments.Desert }, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));
			locationDecorationsOptions.Add(NewDecoration("yellowRockSmall04", new List<BaseEnvironments> { BaseEnvironments.Desert }, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Small));

			// The Medium block. The oasis entries also carry a Water tag, and because matching
			// uses ContainsAll on the requested tags, a request for GeneralDecoration and Medium
			// still finds them.
			locationDecorationsOptions.Add(NewDecoration("desertOasis00", new List<BaseEnvironments> { BaseEnvironments.Desert }, mountainous, path, LocationDecorationTag.Water, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Medium));
			locationDecorationsOptions.Add(NewDecoration("desertOasis01", new List<BaseEnvironments> { BaseEnvironments.Desert }, mountainous, path, LocationDecorationTag.Water, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Medium));
			locationDecorationsOptions.Add(NewDecoration("desertOasis02", new List<BaseEnvironments> { BaseEnvironments.Desert }, mountainous, path, LocationDecorationTag.Water, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Medium));
			locationDecorationsOptions.Add(NewDecoration("desertOasis03", new List<BaseEnvironments> { BaseEnvironments.Desert }, mountainous, path, LocationDecorationTag.Water, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Medium));
			locationDecorationsOptions.Add(NewDecoration("desertRuins00", new List<BaseEnvironments> { BaseEnvironments.Desert }, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Medium));
			locationDecorationsOptions.Add(NewDecoration("desertRuins01", new List<BaseEnvironments> { BaseEnvironments.Desert }, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Medium));
			locationDecorationsOptions.Add(NewDecoration("desertRuins02", new List<BaseEnvironments> { BaseEnvironments.Desert }, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Medium));
			locationDecorationsOptions.Add(NewDecoration("desertRuins03", new List<BaseEnvironments> { BaseEnvironments.Desert }, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Medium));
			locationDecorationsOptions.Add(NewDecoration("desertRuins04", new List<BaseEnvironments> { BaseEnvironments.Desert }, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Medium));
			locationDecorationsOptions.Add(NewDecoration("obelisk00", new List<BaseEnvironments> { BaseEnvironments.Desert }, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Medium));
			locationDecorationsOptions.Add(NewDecoration("redRock00", new List<BaseEnvironments> { BaseEnvironments.Desert }, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Medium));
			locationDecorationsOptions.Add(NewDecoration("redRock01", new List<BaseEnvironments> { BaseEnvironments.Desert }, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Medium));
			locationDecorationsOptions.Add(NewDecoration("redRockBig02", new List<BaseEnvironments> { BaseEnvironments.Desert }, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Medium));
			locationDecorationsOptions.Add(NewDecoration("redRockBig03", new List<BaseEnvironments> { BaseEnvironments.Desert }, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Medium));
			locationDecorationsOptions.Add(NewDecoration("yellowRockBig00", new List<BaseEnvironments> { BaseEnvironments.Desert }, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Medium));
			locationDecorationsOptions.Add(NewDecoration("yellowRockBig01", new List<BaseEnvironments> { BaseEnvironments.Desert }, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Medium));
			locationDecorationsOptions.Add(NewDecoration("yellowRockBig02", new List<BaseEnvironments> { BaseEnvironments.Desert }, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Medium));
			locationDecorationsOptions.Add(NewDecoration("yellowRockBig03", new List<BaseEnvironments> { BaseEnvironments.Desert }, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Medium));
			locationDecorationsOptions.Add(NewDecoration("yellowRockBig04", new List<BaseEnvironments> { BaseEnvironments.Desert }, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Medium));

			// The Large block. These entries are only picked when CanHaveLargeDecorations allows
			// it for the location.
			locationDecorationsOptions.Add(NewDecoration("coldLandCave00", grasslandish, mountainous, path, LocationDecorationTag.Cave, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Large));
			locationDecorationsOptions.Add(NewDecoration("coldLandCaveSnow00", grasslandish, mountainous, path, LocationDecorationTag.Cave, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Large));
			locationDecorationsOptions.Add(NewDecoration("lakeCold00", new List<BaseEnvironments> { BaseEnvironments.BodyOfWater, }, mountainous, path, LocationDecorationTag.Water, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Large));
			locationDecorationsOptions.Add(NewDecoration("lakeColdFrozen00", new List<BaseEnvironments> { BaseEnvironments.BodyOfWater }, mountainous, path, LocationDecorationTag.Water, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Large));
			locationDecorationsOptions.Add(NewDecoration("oasis00", octoGrassIslish, mountainous, path, LocationDecorationTag.Water, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Large));
			locationDecorationsOptions.Add(NewDecoration("oasis01", octoGrassIslish, mountainous, path, LocationDecorationTag.Water, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Large));
			locationDecorationsOptions.Add(NewDecoration("redRockBig00", grasslandish, mountainous, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Large));
			locationDecorationsOptions.Add(NewDecoration("redRockBig01", grasslandish, mountainous, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Large));
			locationDecorationsOptions.Add(NewDecoration("yellowDesertCrater00", grasslandish, elevated, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.Large));

			// The ExtraLarge general pieces. They, too, are only picked when no neighbour holds a
			// large decoration and no neighbour is a town.
			locationDecorationsOptions.Add(NewDecoration("giantSkeletonFrozen00", grasslandish, mountainous, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.ExtraLarge));
			locationDecorationsOptions.Add(NewDecoration("standingStones", grasslandish, mountainous, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.ExtraLarge));
			locationDecorationsOptions.Add(NewDecoration("standingStonesMossy", grasslandish, mountainous, path, LocationDecorationTag.GeneralDecoration, LocationDecorationTag.ExtraLarge));

			// Corrals have no GeneralDecoration tag, so the general pass never places them.
			locationDecorationsOptions.Add(NewDecoration("corral00", grasslandish, mountainous, path, LocationDecorationTag.Corral, LocationDecorationTag.Medium));
			locationDecorationsOptions.Add(NewDecoration("corral01", grasslandish, mountainous, path, LocationDecorationTag.Corral, LocationDecorationTag.Medium));
			locationDecorationsOptions.Add(NewDecoration("corral02", grasslandish, mountainous, path, LocationDecorationTag.Corral, LocationDecorationTag.Medium));
			
			// Fields and farms are tagged FieldFarm without GeneralDecoration, and their sizes
			// differ from entry to entry.
			locationDecorationsOptions.Add(NewDecoration("field00", grasslandish, mountainous, path, LocationDecorationTag.FieldFarm, LocationDecorationTag.Medium));
			locationDecorationsOptions.Add(NewDecoration("field01", grasslandish, mountainous, path, LocationDecorationTag.FieldFarm, LocationDecorationTag.Medium));
			locationDecorationsOptions.Add(NewDecoration("field02", grasslandish, mountainous, path, LocationDecorationTag.FieldFarm, LocationDecorationTag.Medium));
			locationDecorationsOptions.Add(NewDecoration("field03", grasslandish, mountainous, path, LocationDecorationTag.FieldFarm, LocationDecorationTag.Medium));
			locationDecorationsOptions.Add(NewDecoration("field04", grasslandish, mountainous, path, LocationDecorationTag.FieldFarm, LocationDecorationTag.Medium));
			locationDecorationsOptions.Add(NewDecoration("field05", grasslandish, mountainous, path, LocationDecorationTag.FieldFarm, LocationDecorationTag.Medium));
			locationDecorationsOptions.Add(NewDecoration("field06", grasslandish, mountainous, path, LocationDecorationTag.FieldFarm, LocationDecorationTag.Medium));
			locationDecorationsOptions.Add(NewDecoration("field07", grasslandish, mountainous, path, LocationDecorationTag.FieldFarm, LocationDecorationTag.Medium));
			locationDecorationsOptions.Add(NewDecoration("field08", grasslandish, mountainous, path, LocationDecorationTag.FieldFarm, LocationDecorationTag.Large));
			locationDecorationsOptions.Add(NewDecoration("field09", grasslandish, mountainous, path, LocationDecorationTag.FieldFarm, LocationDecorationTag.Medium));
			locationDecorationsOptions.Add(NewDecoration("field10", grasslandish, mountainous, path, LocationDecorationTag.FieldFarm, LocationDecorationTag.Medium));
			locationDecorationsOptions.Add(NewDecoration("field11", grasslandish, mountainous, path, LocationDecorationTag.FieldFarm, LocationDecorationTag.Medium));
			locationDecorationsOptions.Add(NewDecoration("field12", grasslandish, mountainous, path, LocationDecorationTag.FieldFarm, LocationDecorationTag.Medium));
			locationDecorationsOptions.Add(NewDecoration("field13", grasslandish, mountainous, path, LocationDecorationTag.FieldFarm, LocationDecorationTag.Medium));
			locationDecorationsOptions.Add(NewDecoration("field14", grasslandish, mountainous, path, LocationDecorationTag.FieldFarm, LocationDecorationTag.Large));

			// The forest entries are listed more than once, so a uniform pick among Forest matches
			// lands on them in proportion to their count.
			locationDecorationsOptions.Add(NewDecoration("hexForestPine00", nonVolcanoOrIceish, mountainous, path, LocationDecorationTag.Forest, LocationDecorationTag.ExtraLarge));
			locationDecorationsOptions.Add(NewDecoration("hexForestPine00", nonVolcanoOrIceish, mountainous, path, LocationDecorationTag.Forest, LocationDecorationTag.ExtraLarge));
			locationDecorationsOptions.Add(NewDecoration("hexForestPine00", nonVolcanoOrIceish, mountainous, path, LocationDecorationTag.Forest, LocationDecorationTag.ExtraLarge));
			locationDecorationsOptions.Add(NewDecoration("hexForestPine00", nonVolcanoOrIceish, mountainous, path, LocationDecorationTag.Forest, LocationDecorationTag.ExtraLarge));

			locationDecorationsOptions.Add(NewDecoration("castle", grasslandish, mountainous, path, LocationDecorationTag.Castle, LocationDecorationTag.ExtraLarge));
			locationDecorationsOptions.Add(NewDecoration("castle2", grasslandish, mountainous, path, LocationDecorationTag.Castle, LocationDecorationTag.ExtraLarge));
			locationDecorationsOptions.Add(NewDecoration("castle3", grasslandish, mountainous, path, LocationDecorationTag.Castle, LocationDecorationTag.ExtraLarge));
			locationDecorationsOptions.Add(NewDecoration("castleRuinDirt", grasslandish, mountainous, path, LocationDecorationTag.Castle, LocationDecorationTag.ExtraLarge));
			locationDecorationsOptions.Add(NewDecoration("castleRuinForest", nonVolcanoOrIceish, mountainous, path, LocationDecorationTag.Castle, LocationDecorationTag.ExtraLarge));
			locationDecorationsOptions.Add(NewDecoration("castleRuinMarsh", grasslandish, mountainous, path, LocationDecorationTag.Castle, LocationDecorationTag.ExtraLarge));
			locationDecorationsOptions.Add(NewDecoration("necroCastle", grasslandish, mountainous, path, LocationDecorationTag.Castle, LocationDecorationTag.ExtraLarge));
			locationDecorationsOptions.Add(NewDecoration("coldRuin00", grasslandish, mountainous, path, LocationDecorationTag.Castle, LocationDecorationTag.ExtraLarge));
			locationDecorationsOptions.Add(NewDecoration("coldRuinSnowCovered00", grasslandish, mountainous, path, LocationDecorationTag.Castle, LocationDecorationTag.ExtraLarge));

			locationDecorationsOptions.Add(NewDecoration("graveyard00", grasslandish, mountainous, path, LocationDecorationTag.Ruin, LocationDecorationTag.ExtraLarge));
			locationDecorationsOptions.Add(NewDecoration("lair", grasslandish, mountainous, path, LocationDecorationTag.Lair, LocationDecorationTag.Large));
			locationDecorationsOptions.Add(NewDecoration("temple", grasslandish, mountainous, path, LocationDecorationTag.Castle, LocationDecorationTag.ExtraLarge));
			locationDecorationsOptions.Add(NewDecoration("templeRuins", grasslandish, mountainous, path, LocationDecorationTag.Castle, LocationDecorationTag.ExtraLarge));

			locationDecorationsOptions.Add(NewDecoration("elvenLodge", nonVolcanoOrIceish, mountainous, path, LocationDecorationTag.Castle, LocationDecorationTag.ExtraLarge));
			// CreateTownAtLocation asks for the Village tag, so one of these entries is picked for
			// each new town's hex, subject to that hex's environment and features.
			locationDecorationsOptions.Add(NewDecoration("Village", grasslandish, elevated, path, LocationDecorationTag.Village, LocationDecorationTag.ExtraLarge));
			// These Village entries use the mountain feature group, so they match only hexes that
			// have a mountain or volcano feature.
			locationDecorationsOptions.Add(NewDecoration("mountainCastle00", grasslandish, mountain, path, LocationDecorationTag.Village, LocationDecorationTag.ExtraLarge));
			locationDecorationsOptions.Add(NewDecoration("dwarfFortress", grasslandish, mountain, path, LocationDecorationTag.Village, LocationDecorationTag.ExtraLarge));
			locationDecorationsOptions.Add(NewDecoration("mountainFortress", grasslandish, mountain, path, LocationDecorationTag.Village, LocationDecorationTag.ExtraLarge));
			locationDecorationsOptions.Add(NewDecoration("villageHalflingDecor00", grasslandish, mountainous, path, LocationDecorationTag.Village, LocationDecorationTag.ExtraLarge));

			//Town and City Placeholders
			locationDecorationsOptions.Add(NewDecoration("VillageSmall00", grasslandish, mountainous, path, LocationDecorationTag.SmallTown, LocationDecorationTag.ExtraLarge));
			// Town-size tags such as SmallTown and LargeCity are separate from Village. Only
			// callers that request those tags can reach these entries.
			locationDecorationsOptions.Add(NewDecoration("VillageSmall01", grasslandish, mountainous, path, LocationDecorationTag.SmallTown, LocationDecorationTag.ExtraLarge));
			locationDecorationsOptions.Add(NewDecoration("VillageSmall02", grasslandish, mountainous, path, LocationDecorationTag.SmallTown, LocationDecorationTag.ExtraLarge));
			locationDecorationsOptions.Add(NewDecoration("VillageSmall03", grasslandish, mountainous, path, LocationDecorationTag.SmallTown, LocationDecorationTag.ExtraLarge));
			locationDecorationsOptions.Add(NewDecoration("Village00", grasslandish, mountainous, path, LocationDecorationTag.LargeTown, LocationDecorationTag.ExtraLarge));
			locationDecorationsOptions.Add(NewDecoration("Village01", grasslandish, mountainous, path, LocationDecorationTag.LargeTown, LocationDecorationTag.ExtraLarge));
			locationDecorationsOptions.Add(NewDecoration("Village02", grasslandish, mountainous, path, LocationDecorationTag.LargeTown, LocationDecorationTag.ExtraLarge));
			locationDecorationsOptions.Add(NewDecoration("Village03", grasslandish, mountainous, path, LocationDecorationTag.LargeTown, LocationDecorationTag.ExtraLarge));
			locationDecorationsOptions.Add(NewDecoration("walledCity", grasslandish, mountainous, path, LocationDecorationTag.SmallCity, LocationDecorationTag.ExtraLarge));
			locationDecorationsOptions.Add(NewDecoration("walledCity", grasslandish, mountainous, path, LocationDecorationTag.LargeCity, LocationDecorationTag.ExtraLarge));

			//building placeholders
			locationDecorationsOptions.Add(NewDecoration("wizardTower00", grasslandish, mountainous, path, LocationDecorationTag.WizardTower, LocationDecorationTag.ExtraLarge));
			// Building-specific tags such as Mine, Smithy and Inn keep these entries out of the
			// general pass.
			locationDecorationsOptions.Add(NewDecoration("mine00", grasslandish, mountainous, path, LocationDecorationTag.Mine, LocationDecorationTag.ExtraLarge));
			locationDecorationsOptions.Add(NewDecoration("mine01", grasslandish, mountainous, path, LocationDecorationTag.Mine, LocationDecorationTag.ExtraLarge));
			locationDecorationsOptions.Add(NewDecoration("mine02", grasslandish, mountainous, path, LocationDecorationTag.Mine, LocationDecorationTag.ExtraLarge));
			locationDecorationsOptions.Add(NewDecoration("mine03", grasslandish, mountainous, path, LocationDecorationTag.Mine, LocationDecorationTag.ExtraLarge));
			locationDecorationsOptions.Add(NewDecoration("smithy", grasslandish, mountainous, path, LocationDecorationTag.Smithy, LocationDecorationTag.ExtraLarge));
			locationDecorationsOptions.Add(NewDecoration("inn", grasslandish, mountainous, path, LocationDecorationTag.Inn, LocationDecorationTag.ExtraLarge));
			locationDecorationsOptions.Add(NewDecoration("innMossy", grasslandish, mountainous, path, LocationDecorationTag.Inn, LocationDecorationTag.ExtraLarge));
			locationDecorationsOptions.Add(NewDecoration("icePalace00", grasslandish, mountainous, path, LocationDecorationTag.Castle, LocationDecorationTag.ExtraLarge));
			locationDecorationsOptions.Add(NewDecoration("farm00", grasslandish, mountainous, path, LocationDecorationTag.FieldFarm, LocationDecorationTag.ExtraLarge));
			locationDecorationsOptions.Add(NewDecoration("farm01", grasslandish, mountainous, path, LocationDecorationTag.FieldFarm, LocationDecorationTag.ExtraLarge));
			locationDecorationsOptions.Add(NewDecoration("farm02", grasslandish, mountainous, path, LocationDecorationTag.FieldFarm, LocationDecorationTag.ExtraLarge));
			locationDecorationsOptions.Add(NewDecoration("farm03", grasslandish, mountainous, path, LocationDecorationTag.FieldFarm, LocationDecorationTag.ExtraLarge));
		}

		/// <summary>
		/// Builds one catalogue entry. The environment and feature lists are stored by reference,
		/// not copied. The params tags are copied into a new list, so each entry's tag list is its
		/// own.
		/// </summary>
		private static LocationDecorationData NewDecoration(string imageName, List<BaseEnvironments> validEnvironments, List<EnvironmentFeatures> validFeatures, string path, params LocationDecorationTag[] tags)
		{
			return new LocationDecorationData()
			{
				name = imageName,
				path = path,
				validBaseEnvironments = validEnvironments,
				validEnvironmentalFeatures = validFeatures,
				tags = tags.ToList()
			};
		}
	}
}
