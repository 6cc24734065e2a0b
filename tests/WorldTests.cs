using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Defiance;
using Xunit;

namespace Archmage.Tests
{
	/// <summary> New game (the NewGameSimple path), world generation and hex-map pathing. </summary>
	public class WorldTests : System.IDisposable
	{
		// These tests make their game by hand: a game that another test left in play (its scenes and listeners) goes first.
		public WorldTests() => GameHarness.EndGame();

		// A generated game stays the current one; clearing it after each test keeps it from later tests.
		public void Dispose() => GameHarness.Do(Game.ClearOldDataAndCaches);

		// NewGameSimple: a 20x20 map without history (ApplicationMaster.RunStartupSettings).
		private static Task<Game> GenerateSmallWorld(string seed)
		{
			ApplicationMaster.Instance.WorldGenScreen.isSkipping = true;
			var settings = new WorldGeneratorSettings { worldName = "Autosave", isGeneratingHistory = false };
			settings.Seed = seed;
			settings.hexMapGeneratorSettings.SetWidthHeightDirectly(new Range(20, 20), new Range(20, 20));
			return settings.GenerateWorld(false);
		}

		private static string Describe(World w) => string.Join("|",
			string.Join(";", w.towns.Select(t => $"{t.name}@{t.x},{t.y}:{t.theme}:{string.Join(",", t.buildingTypes)}")),
			string.Join(";", w.lairs.Select(l => $"{l.race.type}@{l.x},{l.y}")),
			string.Join(";", w.locationDictionary.Values.OrderBy(l => l.x).ThenBy(l => l.y).Select(l => $"{l.baseEnvironment}{string.Join("", l.features)}{l.road}{l.name}")),
			string.Join(";", w.moons.Select(m => m.schoolBoost)));

		[Fact]
		public void NewGameSimpleGeneratesASmallWorldAndPlacesThePlayerInAHometown()
		{
			GameHarness.EnsureStartupData();
			GameHarness.Run(async () =>
			{
				Game game = await GenerateSmallWorld("1234");
				World w = game.world;
				Assert.Same(game, Game.Instance);
				Assert.Equal(new UnityEngine.Vector2Int(20, 20), w.worldSize);
				Assert.Equal(400, w.locationDictionary.Count);

				// Towns: on the map, on land, uniquely named, each with the six core buildings.
				Assert.NotEmpty(w.towns);
				Assert.All(w.towns, t => Assert.True(t.x is >= 0 and < 20 && t.y is >= 0 and < 20));
				Assert.All(w.towns, t => Assert.False(w.GetLocationAtCoordinates(t.x, t.y).IsWaterTile));
				Assert.Equal(w.towns.Count, w.towns.Select(t => t.name).Distinct().Count());
				Assert.All(w.towns, t => Assert.Contains(BuildingType.TownCenter, t.buildingTypes));

				// Races from the settings, lairs outside the towns' safe zone on ground their race can live on.
				Assert.Equal(new WorldGeneratorSettings().monsterRaceSettings.Select(r => r.race).OrderBy(r => r), w.races.Keys.OrderBy(r => r));
				Assert.NotEmpty(w.lairs);
				var safeZone = w.GetTownSafeZone();
				Assert.All(w.lairs, l => Assert.DoesNotContain(w.GetLocationAtCoordinates(l.x, l.y), safeZone));
				Assert.All(w.lairs, l => Assert.True(l.race.CanInhabitLocation(w.GetLocationAtCoordinates(l.x, l.y))));

				// Roads join the towns, water is named, one moon per orbit with distinct schools.
				Assert.Contains(w.locationDictionary.Values, l => l.HasRoad);
				Assert.All(w.waterTiles, l => Assert.False(string.IsNullOrEmpty(l.name)));
				Assert.Equal(Constants.moonOrbitDurations.Length, w.moons.Count);
				Assert.Equal(w.moons.Count, w.moons.Select(m => m.schoolBoost).Distinct().Count());

				// The rest of StartGameFromInstance without the Main scene: seed the RNGs, FinalNewGameSetup(false).
				System.Random random = utility.NewRandom("start");
				utility.SetRandom(random);
				Game.InitializeGlobalRNGs(random);
				game.FinalNewGameSetup(false);

				Assert.NotNull(game.player);
				Assert.Contains(game.player.Hometown, w.towns);
				Assert.Same(game.player.Hometown.GetTopLevelLocation(), game.player.currentLocation.GetTopLevelLocation());
				Assert.DoesNotContain(w.lairs, l => l.race.type == RaceType.Skeleton && l.DistanceTo(game.player.Hometown) <= Constants.SkeletonSafeZone);
			});
		}

		// A town site's score (as the generator sorts the sites): two desert neighbours cost 1 (the first is free), two lava
		// neighbours 3 each.
		[Fact]
		public void ATownSitesDesertAndLavaNeighboursLowerItsScore()
		{
			GameHarness.EnsureStartupData();
			GameHarness.Run(async () =>
			{
				World w = (await GenerateSmallWorld("1234")).world;
				Location site = w.locationDictionary.Values.First(l => !l.IsWaterTile && l.GetNeighbors().Count == 6);
				List<Location> around = site.GetNeighbors();
				around.ForEach(l => l.baseEnvironment = BaseEnvironments.Plains);
				int plain = site.CalculateTownDesirability();
				around[0].baseEnvironment = around[1].baseEnvironment = BaseEnvironments.Desert;
				Assert.Equal(plain - 1, site.CalculateTownDesirability());
				around[0].baseEnvironment = around[1].baseEnvironment = BaseEnvironments.Lava;
				Assert.Equal(plain - 6, site.CalculateTownDesirability());
			});
		}

		// A destroyed lair (Lair.ForceDestroy, World.RemoveLair) leaves its hex: no lair is found there, and a new one is made on it.
		[Fact]
		public void ADestroyedLairLeavesItsHexForANewLair()
		{
			GameHarness.EnsureStartupData();
			GameHarness.Run(async () =>
			{
				World w = (await GenerateSmallWorld("1234")).world;
				Lair old = w.lairs.First();
				Location hex = old.ParentLocation;
				old.ForceDestroy();
				Assert.Empty(w.GetLairsWithinXHexes(hex, 0));
				Lair lair = w.CreateLair(utility.NewRandom("lair"), hex, old.race);
				Assert.Same(lair, w.GetLair(hex.x, hex.y));
			});
		}

		// The hometown's island check (StartingTownLocator) counts each land hex by its shortest land path: every land
		// neighbour of what nine steps reach is reached in ten.
		[Fact]
		public void TheIslandCheckReachesEveryLandHexWithinItsSteps()
		{
			GameHarness.EnsureStartupData();
			GameHarness.Run(async () =>
			{
				World w = (await GenerateSmallWorld("1234")).world;
				Assert.All(w.towns, town =>
				{
					var ten = StartingTownLocator.GetConnectedLocationsInRange(town, 10);
					Assert.All(StartingTownLocator.GetConnectedLocationsInRange(town, 9).SelectMany(l => l.GetNeighbors()).Where(l => !l.IsWaterTile),
						l => Assert.Contains(l, ten));
				});
			});
		}

		[Fact]
		public void TheSameSeedGivesTheSameWorldAndAnotherSeedAnotherWorld()
		{
			GameHarness.EnsureStartupData();
			string first = GameHarness.Run(async () => Describe((await GenerateSmallWorld("seed-a")).world));
			string again = GameHarness.Run(async () => Describe((await GenerateSmallWorld("seed-a")).world));
			string other = GameHarness.Run(async () => Describe((await GenerateSmallWorld("seed-b")).world));
			Assert.Equal(first, again);
			Assert.NotEqual(first, other);
		}
			// Sea routes join coastal towns sharing a body of water: never a town to itself, each route a
		// water path from the partner to the town holding it (WorldGenerator.GenerateWaterConnections).
		[Fact]
		public void WaterConnectionsJoinOtherCoastalTownsOverWater()
		{
			GameHarness.EnsureStartupData();
			GameHarness.Run(async () =>
			{
				World w = (await GenerateSmallWorld("1234")).world;
				var connected = w.towns.Where(t => t.GetTownsConnectedByWater().Count > 0).ToList();
				Assert.NotEmpty(connected);
				foreach (Town town in connected)
				{
					foreach (TownWaterConnection c in town.GetTownsConnectedByWater())
					{
						Assert.NotSame(town, c.town);
						Assert.Contains(town.GetTownsConnectedByWater(), x => x.town == c.town);
						Assert.Contains(c.town.GetTownsConnectedByWater(), x => x.town == town);
						Assert.True(c.path.First().IsSameHex(c.town) && c.path.Last().IsSameHex(town));
						Assert.All(c.path.Skip(1).SkipLast(1), l => Assert.True(l.IsWaterTile));
					}
				}
			});
		}

		private sealed class BlockHexes : AStarRules
		{
			private readonly List<Location> blocked;
			public BlockHexes(IEnumerable<Location> blocked) => this.blocked = blocked.ToList();
			public override bool IsValid(object node, object currentNode) => !blocked.Contains(((AStarNodeHexLocation)node).location);
		}

		private static void AssertWalk(World w, List<Location> path, Location from, Location to)
		{
			Assert.True(path.First().IsSameHex(from) && path.Last().IsSameHex(to));
			for (int i = 1; i < path.Count; i++)
				Assert.Equal(1, HexMapUtility.CubeDistance(path[i - 1].Position, path[i].Position));
		}

		// World.FindPath over AStar with AStarNodeHexLocation and the AStarRules: land routes keep off
		// water, a blocked hex is walked around, a start walled in gives no path, equal ends one hex.
		[Fact]
		public void PathfindingKeepsOffWaterAndWalksAroundBlockedHexes()
		{
			GameHarness.EnsureStartupData();
			GameHarness.Run(async () =>
			{
				World w = (await GenerateSmallWorld("1234")).world;
				Town a = w.towns.First();
				Town b = w.towns.OrderByDescending(t => t.DistanceTo(a)).First();

				List<Location> land = w.FindPath(a, b, new AStarRulesHexPathingIgnoreWaterTiles());
				Assert.NotNull(land);
				AssertWalk(w, land, a, b);
				Assert.DoesNotContain(land, l => l.IsWaterTile);
				Assert.True(land.Count >= HexMapUtility.CubeDistance(a.Position, b.Position) + 1);

				Location middle = land[land.Count / 2];
				List<Location> around = w.FindPath(a, b, new AStarRulesHexPathingIgnoreWaterTiles(), new BlockHexes(new[] { middle }));
				Assert.NotNull(around);
				AssertWalk(w, around, a, b);
				Assert.DoesNotContain(middle, around);
				Assert.DoesNotContain(around, l => l.IsWaterTile);

				Location start = w.GetLocationAtCoordinates(a.x, a.y);
				Assert.Null(w.FindPath(a, b, new BlockHexes(start.GetNeighbors())));
				Assert.Equal(new[] { start }, w.FindPath(a, a));
			});
		}
	}
}
