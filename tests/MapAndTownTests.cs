using System.Linq;
using System.Threading.Tasks;
using Archmage.BuffSystem;
using Archmage.Host;
using Defiance;
using UnityEngine;
using Xunit;

namespace Archmage.Tests
{
	/// <summary> In play on the map and in towns: travel, passing time, weather, town life, the calendar. </summary>
	public class MapAndTownTests : System.IDisposable
	{
		public void Dispose() => GameHarness.Do(Game.ClearOldDataAndCaches);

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
			lock (GameHarness.Errors) GameHarness.Errors.Clear();
			return game;
		}

		// The jobs' days off are days of the week (1..7, WorldDate.DayOfWeek): the town's menu names the day its
		// buildings close, a worker has that day off, and on a workday's hours a worker is at the workplace.
		[Fact]
		public void TownMenuNamesTheDayOffAndWorkersAreAtWorkByTheHour()
		{
			GameHarness.EnsureStartupData();
			GameHarness.Run(async () =>
			{
				Game game = await StartSmallGame("1234");
				Town town = game.player.Hometown;
				var sol = new WorldDate(game.Now);
				while (sol.DayOfWeek != 1) sol.AddDays(1);
				game.world.now.pureMinutes = new WorldDate(sol).SetToBeginningOfDay().AddHours(10).pureMinutes;

				town.ShowStartMenu();
				var entries = Menu.menuItems.OfType<MenuOption>().Where(o => o.payload is Building).ToList();
				Assert.NotEmpty(entries);
				Assert.Contains(entries, o => o.tooltip.Contains("Closed: Sol"));

				var workers = town.Buildings.SelectMany(b => b.jobs).Where(j => j.Character != null).ToList();
				Assert.NotEmpty(workers);
				Assert.All(workers, j => Assert.False(j.IsWorkday(game.Now)));
				Assert.All(workers, j => Assert.True(j.IsWorkday(new WorldDate(game.Now).AddDays(1))));

				game.world.now.AddDays(1);
				var open = workers.First(j => j.workplace.IsOpen());
				Assert.Same(open.workplace, open.Character.currentLocation);
				game.world.now.AddHours(16);
				Assert.NotSame(open.workplace, open.Character.currentLocation);
			});
		}

		// Weather over some days: the first storm forms, storms drift with the wind, the front changes.
		[Fact]
		public void StormsFormAndDriftAndFrontsChange()
		{
			GameHarness.EnsureStartupData();
			GameHarness.Run(async () =>
			{
				Game game = await StartSmallGame("1234");
				World w = game.world;
				Assert.Empty(w.storms);
				for (int i = 0; i < 5 && w.storms.Count == 0; i++)
					game.PassDays(1);
				Assert.NotEmpty(w.storms);
				Storm storm = w.storms[0];
				Vector3 before = storm.worldPosition;
				game.PassDays(1);
				Assert.True(!w.storms.Contains(storm) || storm.worldPosition != before);

				// Over a month the front comes and goes: the temperature here changes.
				Location here = game.player.currentLocation.GetTopLevelLocation();
				var temperatures = Enumerable.Range(0, 30).Select(_ => { game.PassDays(1); return here.GetAdjustedTemperature(); }).ToList();
				Assert.True(temperatures.Distinct().Count() > 1, string.Join(",", temperatures));
			});
		}

		// Hunger: a player below the hungry threshold gets the Hungry buff, which drains wellbeing; at 0 the Starving one,
		// which costs HP once a day; eating ends them.
		[Fact]
		public void HungerBringsTheHungryAndStarvingBuffs()
		{
			GameHarness.EnsureStartupData();
			GameHarness.Run(async () =>
			{
				Game game = await StartSmallGame("1234");
				Player p = game.player;
				ApplicationMaster.Instance.Settings.doAutoEat = false;
				p.Hunger = Constants.HungryThreshold + 5;
				game.PassDays(1);
				Assert.True(p.IsBuffActive(BuffType.Hungry));
				Assert.False(p.IsBuffActive(BuffType.Starving));
				p.Wellbeing = 50;
				game.PassHours(3);
				Assert.True(p.Wellbeing < 50);

				game.PassDays(2);
				Assert.Equal(0, p.Hunger);
				Assert.True(p.IsBuffActive(BuffType.Starving));
				p.HP = p.MaxHP;
				float hp = p.HP;
				game.PassDays(1);
				Assert.Equal(hp - Constants.StarvingDamage, p.HP);

				p.Hunger = 80;
				game.PassHours(2);
				Assert.False(p.IsBuffActive(BuffType.Hungry));
				Assert.False(p.IsBuffActive(BuffType.Starving));
			});
		}

		// The calendar window shows the player's calendar: its events and holidays in range, and today.
		[Fact]
		public void CalendarWindowShowsTheEventsAndHolidays()
		{
			GameHarness.EnsureStartupData();
			GameHarness.Run(async () =>
			{
				Game game = await StartSmallGame("1234");
				var go = new GameObject("Calendar");
				var ui = go.AddComponent<CalendarUI>();
				Placeholders.Fill(go);
				ui.timeBarLength = 60;
				try
				{
					ui.SetCalendar(game.player.playerCalendar);
					Assert.Contains(ui.timeBarEvents, e => e.eventName == "NOW");
					Assert.Contains(ui.timeBarEvents, e => e.eventName == "Expelled!");
				}
				finally { Object.DestroyImmediate(go); }
				Assert.True(GameHarness.Errors.Count == 0, string.Join("\n", GameHarness.Errors));
			});
		}
	}
}
