using System.Linq;
using System.Threading.Tasks;
using Defiance;
using Xunit;

namespace Archmage.Tests
{
	/// <summary> Town simulation on a generated world. </summary>
	public class SimulationTests : System.IDisposable
	{
		// These tests make their game by hand: a game that another test left in play (its scenes and listeners) goes first.
		public SimulationTests() => GameHarness.EndGame();

		// A generated game stays the current one; clearing it after each test keeps it from later tests.
		public void Dispose() => GameHarness.Do(Game.ClearOldDataAndCaches);

		// As WorldTests: NewGameSimple's 20x20 map without history, then the rest of StartGameFromInstance.
		private static async Task<Game> StartSmallGame(string seed)
		{
			ApplicationMaster.Instance.WorldGenScreen.isSkipping = true;
			var settings = new WorldGeneratorSettings { worldName = "Autosave", isGeneratingHistory = false };
			settings.Seed = seed;
			settings.hexMapGeneratorSettings.SetWidthHeightDirectly(new Range(20, 20), new Range(20, 20));
			Game game = await settings.GenerateWorld(false);
			System.Random random = utility.NewRandom("start");
			utility.SetRandom(random);
			Game.InitializeGlobalRNGs(random);
			game.FinalNewGameSetup(false);
			// What setup logs (its own quest-source gaps) is not the simulation's to answer for.
			lock (GameHarness.Errors) GameHarness.Errors.Clear();
			return game;
		}

		// Town.Simulate(PlayerIsHere) on a town the player has not seen: the first visit builds it, each
		// building's needs get a trade source (a producer the town plans if it has one, else the nearest
		// town planning one), and the visit moves its processed and visited dates to now.
		[Fact]
		public void AVisitSimulatesAnUnseenTownUpToNow()
		{
			GameHarness.EnsureStartupData();
			GameHarness.Run(async () =>
			{
				Game game = await StartSmallGame("1234");
				Town town = game.world.towns.First(t => t != game.player.Hometown);
				Assert.Empty(town.Buildings);

				town.Simulate(utility.NewRandom("t-sim visit"), SimContext.PlayerIsHere);

				Assert.NotEmpty(town.Buildings);
				Assert.NotEmpty(town.tradeSources);
				foreach (TradeSource source in town.tradeSources)
				{
					bool madeHere = town.Buildings.Any(b => b.produces.Contains(source.tag));
					Assert.True(!madeHere || source.isLocal, $"{source.tag} is made in {town.name} but comes from {source.town?.name}");
					Assert.Equal(source.isLocal, source.town == town);
					Assert.Contains(source.buildingType, source.town.buildingTypes);
					if (source.isLocal)
						Assert.True(source.distance == 0 && (source.building == null || source.building.produces.Contains(source.tag) && source.building.buildingType == source.buildingType));
					else
						Assert.Equal(town.DistanceTo(source.town), game.world.towns.Where(t => t != town && t.buildingTypes.Contains(source.buildingType)).Min(t => town.DistanceTo(t)));
				}
				Assert.Equal(game.Now, town.GetLastVisited());
				Assert.Equal(0, town.GetTimeSinceProcessed().InMinutes);
				// Only the game's own reports of needs no town in this small world makes.
				Assert.All(GameHarness.Errors, e => Assert.Matches("trade source|quest source for a .* lair", e));
			});
		}
	}
}
