using System;
using System.Collections.Generic;
using System.Linq;
using Archmage.Legacy;
using Defiance;
using UnityEngine;
using Xunit;

namespace Archmage.Tests
{
	public class TownTests
	{
		// These tests make their game by hand: a game that another test left in play (its scenes and listeners) goes first.
		public TownTests() => GameHarness.EndGame();

		[Fact]
		public void WorldDateCalendarArithmetic()
		{
			GameHarness.Do(() =>
			{
				var d = new WorldDate(1, 2, 3, 4, 5);
				Assert.Equal(564725UL, d.pureMinutes);
				Assert.Equal((1, 2, 3, 4f, 5), (d.Year, d.Month, d.Day, d.Hour, d.Minute));

				// The day of the week moves on by one every day, month and year ends included.
				var day = new WorldDate(10270, 1, 1, 12);
				for (int i = 0; i < 400; i++)
				{
					int before = day.DayOfWeek;
					day.AddDays(1);
					Assert.Equal(before % WorldDate.daysPerWeek + 1, day.DayOfWeek);
				}

				// Snapping to the ends of units keeps the month / year and lands on its last minute.
				var mid = new WorldDate(10270, 5, 12, 16, 30);
				var endOfMonth = new WorldDate(mid).SetToEndOfMonth();
				Assert.Equal((10270, 5, 30, 23f, 59), (endOfMonth.Year, endOfMonth.Month, endOfMonth.Day, endOfMonth.Hour, endOfMonth.Minute));
				var endOfYear = new WorldDate(mid).SetToEndOfYear();
				Assert.Equal((10270, 12, 30), (endOfYear.Year, endOfYear.Month, endOfYear.Day));
				Assert.Equal(new WorldDate(10271, 1, 1).pureMinutes - 1, endOfYear.pureMinutes);
				// Snapping backwards (a negative step) moves the date back.
				Assert.Equal(new WorldDate(10270, 5, 12), new WorldDate(mid).SetToBeginningOfDay());
				Assert.Equal(new WorldDate(10270, 5, 1), new WorldDate(mid).SetToBeginningOfMonth());
				Assert.Equal(new WorldDate(10271, 1, 1), new WorldDate(10270, 12, 30, 5).GetBeginningOfNextMonth());

				// Comparison and differences.
				var later = new WorldDate(mid).AddHours(36);
				Assert.True(later > mid && mid < later && mid <= new WorldDate(mid) && !(mid > new WorldDate(mid)));
				Assert.Equal(1, (later - mid).InDays);
				Assert.Equal(-36, (mid - later).InHours);
				Assert.True(mid.IsDatePast(later) && !later.IsDatePast(mid));
				Assert.Equal(Season.Winter, new WorldDate(10270, 12, 1).Season);
				Assert.Equal(Season.Spring, new WorldDate(10270, 3, 1).Season);
			});
		}
			[Fact]
		public void MonthlyCommitmentsAreMetEachMonthAndKeepRunning()
		{
			GameHarness.EnsureStartupData();
			GameHarness.Do(() =>
			{
				var game = Game.CreateTestGameInstance(); // 8 Decen 10270, 16:00
				var random = utility.NewRandom("t-town commitments");
				var payer = Character.NewCharacter(random, "Ana", "Reed", false, 30);
				var payee = Character.NewCharacter(random, "Bo", "Reed", true, 30);
				game.world.startDate = new WorldDate(game.Now);
				var town = new Town(random, "Testholm", 0, 0, LocationType.Town);
				game.world.towns.Add(town);
				game.player.workers = 0; // the hirelings' wage is the player's: nothing due
				var wages = new CommitmentHirelings();
				wages.Start(payer, payee, town);
				Assert.Equal(new WorldDate(10271, 1, 1), wages.nextProcessDate);

				// Sixty days cross two month starts (and the year end): met twice, still running.
				// (Game.ProcessNewHour does this each hour; the quick test game can't pass time.)
				game.world.now.AddDays(60);
				payer.ProcessCommitments();
				Assert.DoesNotContain(GameHarness.Errors, e => e.Contains("did not move"));
				Assert.Equal(Commitment.State.Active, wages.state);
				Assert.False(wages.IsEnded);
				Assert.Equal(new WorldDate(10271, 3, 1), wages.nextProcessDate);
				Assert.Contains(wages, payer.commitments);
			});
		}

		// A loan repaid into shares, as a financial house lends (the house takes the repayment and passes its owner's share
		// on), falls due while the borrower, the player, has no gold in a treasury: it fails, and no share is passed on.
		[Fact]
		public void AnUnpaidLoanFailsWithoutPassingOnAShare()
		{
			Game game = GameHarness.StartNewGame();
			var r = GameHarness.Do(() =>
			{
				Inn house = game.player.Hometown.GetBuildingByType<Inn>();
				Character lender = house.Owner;
				house.inventory.SetGold(1000);
				int lenders = lender.inventory.Gold;
				var loan = new CommitmentDebt { principle = 500, initialMonthDuration = 1 };
				loan.Start(game.player, lender, house, new List<Tuple<Inventory, float>> { new(house.inventory, 80f), new(lender.inventory, 20f) });
				game.PassDays(WorldDate.daysPerMonth + 2);
				return (loan.state, house.inventory.Gold, lender.inventory.Gold - lenders);
			});
			Assert.Equal((Commitment.State.Failed, 1000, 0), r);
		}

		// In a new game (the world's generation sets a game of its own before the one loaded), a lair whose dungeon the player
		// has explored and cleared is destroyed as he leaves it (Shift+Up at its entrance): its legacy activity counts once,
		// and no error comes from the tracks that led to it. A close friend writes as the hours pass, once in the three months
		// that letters keep apart.
		[Fact]
		public void ANewGameCountsAClearedLairOnceAndAFriendWritesOnce()
		{
			Game game = GameHarness.StartNewGame();
			var (gained, errors, letters) = GameHarness.Run(async () =>
			{
				Lair lair = game.world.lairs.First();
				GameHarness.Call(lair.ParentLocation, "VisitLair", lair);
				await GameHarness.Until(() => HUDController.Instance.currentScene is SceneDungeon && LoadingScreenManager.Instance.LoadingProgress >= 1, 30);
				foreach (Card card in lair.dungeon.dungeonLevels.SelectMany(l => l.cards))
				{
					card.Explore();
					card.patrol = null;
				}
				int before = LegacyManager.GetPlayerLegacyPayload().baseLegacyScore;
				await GameHarness.Until(() => { ((SceneDungeon)HUDController.Instance.currentScene).GoUpADungeonLevel(); return Dungeons.CurrentDungeon == null; }, 10);
				await GameHarness.Until(() => !UnityEngine.SceneManagement.SceneManager.GetSceneByName("Dungeon").isLoaded && HUDController.Instance.currentScene != null && LoadingScreenManager.Instance.LoadingProgress >= 1, 30);
				await GameHarness.Frames(2);
				int gained = LegacyManager.GetPlayerLegacyPayload().baseLegacyScore - before;
				string[] errors = GameHarness.Errors.ToArray();

				game.player.relationships[game.player.Hometown.npcs.First()] = new Relationship() { romantic = true };
				game.notifications.Clear();
				for (int i = 0; i < 60; i++)
					game.PassHours(1);
				return (gained, errors, game.notifications.Count(n => n.GetToolTipText().Contains("letter from")));
			}, 300);
			Assert.Equal(50, gained);
			Assert.DoesNotContain(errors, e => e.Contains("Tracks not searchable"));
			Assert.Equal(1, letters);
		}

		[Fact]
		public void LegacyScoresSumTheShippedActivityTemplates()
		{
			GameHarness.EnsureStartupData();
			GameHarness.Do(() =>
			{
				Game.CreateTestGameInstance();
				LegacyManager.DisposeInstances();
				LegacyActivityManager.DisposeInstances();
				Game.AddLegacyActivityToPlayer("ClearMonsterLair", new List<int> { 1, 2 });
				Game.AddLegacyActivityToPlayer("EradicateMonsterRace", new List<int> { 3 });
				Game.AddLegacyActivityToPlayer("ClearMonsterLair", new List<int> { 4, 2 });

				var payload = LegacyManager.GetPlayerLegacyPayload();
				Assert.Equal(50 + 200 + 50, payload.baseLegacyScore);
				Assert.Equal(3, payload.legacyActivities.Count);
				Assert.Equal(LegacyManager.GetFullLegacyScore(payload.baseLegacyScore, payload.renownScore, payload.affluenceScore, payload.powerScore), payload.legacyScore);
				Assert.Equal(100 + 22 + 1 + 2, LegacyManager.GetFullLegacyScore(100, 50, 10, 7));

				// The all-time table ranks the player among the shipped great people, highest first.
				var table = LegacyManager.GetAllTimeAndPlayerLegacyPayloadsSorted();
				Assert.Equal(3, table.Count);
				Assert.Equal(table.Select(x => x.legacyScore).OrderByDescending(x => x), table.Select(x => x.legacyScore));
				Assert.Contains(table, x => x.name == "Oda the Bridge Builder" && x.legacyScore == 800);

				// An unknown activity is refused.
				Assert.ThrowsAny<Exception>(() => Game.AddLegacyActivityToPlayer("NoSuchActivity", new List<int>()));
				LegacyManager.DisposeInstances();
				LegacyActivityManager.DisposeInstances();
			});
		}

		// An activity given fewer values than its description's tags (a rule's count of 0) keeps the unfilled tag as written, once.
		[Fact]
		public void AnActivityWithoutValuesDescribesItselfOnce()
		{
			GameHarness.EnsureStartupData();
			GameHarness.Do(() =>
			{
				Game.CreateTestGameInstance();
				LegacyManager.DisposeInstances();
				LegacyActivityManager.DisposeInstances();
				Game.AddLegacyActivityToPlayer("ClearMonsterLair", new List<int>());
				Assert.Equal("Cleared [0,lairName].", LegacyManager.GetPlayerLegacyPayload().legacyActivities.Single().GetDescription());
				LegacyManager.DisposeInstances();
				LegacyActivityManager.DisposeInstances();
			});
		}

		// A killed rival scores its stored value (the second), not the template's, also after the save's Save and Load.
		[Fact]
		public void AKilledRivalKeepsItsScoreThroughSaveAndLoad()
		{
			GameHarness.EnsureStartupData();
			GameHarness.Do(() =>
			{
				Game.CreateTestGameInstance();
				LegacyManager.DisposeInstances();
				LegacyActivityManager.DisposeInstances();
				LegacyActivityManager.AddLegacyActivityTemplate(new LegacyActivityTemplate { id = "KilledRival", enabled = true, score = 10 });
				Game.AddLegacyActivityToPlayer("KilledRival", new List<int> { 1, 120 });
				Assert.Equal(120, LegacyManager.GetPlayerLegacyPayload().baseLegacyScore);
				LegacyActivityManager.Load(LegacyActivityManager.Save());
				Assert.Equal(120, LegacyManager.GetPlayerLegacyPayload().baseLegacyScore);
				LegacyManager.DisposeInstances();
				LegacyActivityManager.DisposeInstances();
			});
		}

		[Fact]
		public void RivalLegaciesCatchUpOncePerMonth()
		{
			GameHarness.EnsureStartupData();
			GameHarness.Do(() =>
			{
				var game = Game.CreateTestGameInstance(); // 8 Decen 10270, 16:00
				RivalLegacyManager.DisposeInstances();
				RivalLegacyManager.Initialize(game.Now); // first update a week later, 15 Decen
				var rival = Character.NewCharacter(utility.NewRandom("t-town rival"), "Bran", "Hale", true, 40);
				var legacy = rival.GetLegacy();
				Assert.Same(legacy, rival.GetLegacy());
				Assert.NotEqual(legacy.excelsInScore, legacy.strugglesInScore);
				int updates = 0;
				RivalLegacyManager.LegaciesUpdated += () => updates++;

				RivalLegacyManager.UpdateLegaciesToTime(new WorldDate(10270, 12, 14));
				Assert.Equal(0, updates);
				Assert.All(legacy.scores.Values, v => Assert.Equal(0, v));

				// Updates at 15 Decen, then at the start of each month: 1 Janing, 1 Febing.
				RivalLegacyManager.UpdateLegaciesToTime(new WorldDate(10271, 2, 13));
				Assert.Equal(1, updates);
				var scores = legacy.scores.Values.ToList();
				Assert.All(scores, v => Assert.True(v >= 0));
				RivalLegacyManager.UpdateLegaciesToTime(new WorldDate(10271, 2, 28));
				Assert.Equal(1, updates);
				Assert.Equal(scores, legacy.scores.Values.ToList());
				RivalLegacyManager.UpdateLegaciesToTime(new WorldDate(10271, 3, 1));
				Assert.Equal(2, updates);
				RivalLegacyManager.DisposeInstances();
			});
		}
	}
}
