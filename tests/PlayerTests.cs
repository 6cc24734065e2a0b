// Creatures and mounts, player stats/skills/death, notifications and announcements, tutorials.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Archmage;
using Archmage.Creatures;
using Defiance;
using Xunit;

namespace Archmage.Tests
{
	public class PlayerTests
	{
		// These tests make their game by hand: a game that another test left in play (its scenes and listeners) goes first.
		public PlayerTests() => GameHarness.EndGame();

		[Fact]
		public void CreatureFromTheHorseTemplateHasNamePriceAgeAndIsAlive()
		{
			GameHarness.EnsureStartupData();
			var r = GameHarness.Do(() =>
			{
				var game = Game.CreateTestGameInstance();
				Creatures.Creatures.DisposeInstances();
				Creature young = Creatures.Creatures.CreateNewCreature(1, "Horse");
				Creature sturdy = Creatures.Creatures.CreateNewCreature(2, "Horse");
				return (young.name, sturdy.name, young.GetGoldValue(), young.GetAnimalTrainingSkillRequired(),
					sturdy.GetAnimalTrainingSkillRequired(), young.IsDead(game.Now), young.birthDate < game.Now,
					young.creatureId, sturdy.creatureId, Creatures.Creatures.GetCreatureById(sturdy.creatureId) == sturdy,
					GameHarness.Errors.ToArray());
			});
			Assert.Empty(r.Item11);
			Assert.Matches("^Young (Brown|Grey|Spotted) Horse$", r.Item1);
			// A shown extra prefix sits after the first, one space apart.
			Assert.Matches("^Sturdy Young (Brown|Grey|Spotted) Horse$", r.Item2);
			Assert.InRange(r.Item3, 80 - 10, 120 - 10);
			Assert.Equal(2 + 1, r.Item4);
			Assert.Equal(2 + 3 + 1, r.Item5);
			// Bought young, it lives its life expectancy from birth: not dead on the day it is made.
			Assert.False(r.Item6);
			Assert.True(r.Item7);
			Assert.Equal((0, 1), (r.Item8, r.Item9));
			Assert.True(r.Item10);
		}
			[Fact]
		public void SkillCheckFollowsTheD20RulesAndOnlySuccessGivesExperience()
		{
			GameHarness.EnsureStartupData();
			var r = GameHarness.Do(() =>
			{
				var game = Game.CreateTestGameInstance();
				var stats = game.player.GetStats();
				int Exp() => stats.GetStatExpProgress(Stat.HandleAnimal).Item1 + stats.GetStatExpProgress(Stat.HandleAnimal).Item2 * 1000;
				int e0 = Exp();
				var easy = new SkillCheck(Stat.HandleAnimal, -100, 0);
				var hard = new SkillCheck(Stat.HandleAnimal, 1000, 0);
				var crit1 = easy.Perform(game.player, 1);       // a natural 1 fails even an easy check
				int e1 = Exp();
				var ok = easy.Perform(game.player, 10);
				int e2 = Exp();
				var crit20 = easy.Perform(game.player, 20);
				var fail20 = hard.Perform(game.player, 20);     // a natural 20 does not pass an impossible check
				int e3 = Exp();
				var quietCheck = new SkillCheck(Stat.HandleAnimal, -100, 0, suppressSkillUp: true);
				var quiet = quietCheck.Perform(game.player, 10);
				int e4 = Exp();
				int rollCounts = quietCheck.Perform(game.player, 20).total - quiet.total;
				return (crit1, ok, crit20, fail20, quiet, e0, e1, e2, e3, e4, GameHarness.Errors.ToArray(), rollCounts);
			});
			Assert.Empty(r.Item11);
			Assert.True(r.crit1.CritFail);
			Assert.Equal(TestResult.Success, r.ok.testResult);
			Assert.True(r.crit20.CritSuccess);
			Assert.Equal(TestResult.Fail, r.fail20.testResult);
			Assert.Equal(10, r.rollCounts);
			Assert.True(r.quiet.Success);
			Assert.Equal(r.e0, r.e1);
			Assert.True(r.e2 > r.e1);
			Assert.True(r.e3 > r.e2);
			Assert.Equal(r.e3, r.e4);
		}

		// At the shipped settings (real dice), the market's trade window's soft barter shows the Persuasion check's card and
		// throws the d20 onto the dice table: the face it comes to rest on resolves the check, whose result card shows that roll.
		[Fact]
		public void SkillCheckIsResolvedByTheThrownDie()
		{
			Game game = GameHarness.StartNewGame();
			var r = GameHarness.Run(async () =>
			{
				Marketplace market = game.player.Hometown.GetBuildingByType<Marketplace>();
				await ThingsTests.Enter(market);
				await ThingsTests.OpenServices(market);
				// A ware into the cart (its amount, for a pile, from the transfer slider), whose deal the barter counters.
				UnityEngine.Object.FindObjectsOfType<NPCMenuOption>().First().gameObject.GetChildByCustomTag<UnityEngine.UI.Button>("Main Button", true).onClick.Invoke();
				await GameHarness.Frames(2);
				UnityEngine.Object.FindObjectOfType<Archmage.UI.SliderTransfer>()?.confirmButton.onClick.Invoke();
				await GameHarness.Frames(2);
				var rolls = new List<int>();
				Action<RealDie, int> onResult = (_, value) => rolls.Add(value);
				Messenger<RealDie, int>.AddListener(Events.DieResult, onResult);
				try
				{
					// The soft ask's difficulty, 10, rises with the merchant's low well-being.
					int difficulty = 10 + SystemConversation.Instance.GetCharacterPrimary().WellBeingPersuadeModifier();
					HUDController.Instance.GetWindowTrade().gameObject.GetChildByCustomTag<UnityEngine.UI.Button>("Barter Soft Button", true).onClick.Invoke();
					var card = EventCardManager.Instance;
					// The cards shown, from the check's (up at once) on: it closes once the die rests; the cards after it (a
					// skill's rise) are clicked away until the result's.
					var shown = new List<string>();
					void Seen() { if (EventCardManager.IsCardActive && !shown.Contains(card.title.text + " / " + card.description.text)) shown.Add(card.title.text + " / " + card.description.text); }
					Seen();
					string[] results = { "Success!", "Critical Success!", "Fail!", "Critical Fail!" };
					await GameHarness.Until(() =>
					{
						Seen();
						if (EventCardManager.IsCardActive && !GameHarness.Get<bool>(card, "isCardAnimating") && !results.Contains(card.title.text)) card.cardGameObject.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
						return EventCardManager.IsCardActive && results.Contains(card.title.text);
					}, 20);
					return (check: shown.First(), difficulty, rolls.ToList(), card.resultRight.text, GameHarness.Errors.ToArray());
				}
				finally { Messenger<RealDie, int>.RemoveListener(Events.DieResult, onResult); }
			});
			Assert.Empty(r.Item5);
			Assert.Equal("Persuasion Check / Difficulty:" + r.difficulty, r.check);
			int roll = Assert.Single(r.Item3);
			Assert.InRange(roll, 1, 20);
			Assert.EndsWith("\n" + roll, r.Item4);
		}

		// In a dungeon at the shipped settings (the real die): entered by its row on the map right after the hex's Explore, whose
		// cards (a skill's rise, its result) are still up, a trap's Dodge queues its Athletics check behind them: its die is thrown
		// once its own card shows, the face it rests on resolves it (its result card shows that roll), and the cards, clicked
		// away in turn, leave none up.
		[Fact]
		public void ASkillCheckQueuedBehindACardIsResolvedByItsOwnDie()
		{
			Game game = GameHarness.StartNewGame();
			var r = GameHarness.Run(async () =>
			{
				Lair lair = game.world.lairs.OrderBy(l => l.DistanceTo(game.player.currentLocation)).First();
				await PeopleTests.WalkToAndOpenTheHexMenu(game, lair.ParentLocation);
				EncounterManagerUI ui = HUDController.Instance.encounterManagerUI; // a battle on the way loads a new HUD
				var rolls = new List<int>();
				Action<RealDie, int> onResult = (_, value) => rolls.Add(value);
				Messenger<RealDie, int>.AddListener(Events.DieResult, onResult);
				try
				{
					var card = EventCardManager.Instance;
					EventCardData Shown() => GameHarness.Get<EventCardData>(card, "currentEventCardData");
					async Task Choose(string name)
					{
						MenuSelection row = null;
						await GameHarness.Until(() => (row = HUDController.Instance.menuManager.selectionList.FirstOrDefault(s => s && s.nameText.text?.EndsWith(name) == true)) != null, 20); // a row may have no title
						row.Submit();
					}
					await Choose("Explore");
					await Choose(lair.dungeon.name);
					await GameHarness.Until(() => HUDController.Instance.currentScene is SceneDungeon && LoadingScreenManager.Instance.LoadingProgress >= 1, 30);
					QFSW.QC.QuantumConsoleProcessor.InvokeCommand("Dungeon.SpringTrap Undetected Mechanical DartTrap");
					await GameHarness.Until(() => ui.encounterMenu.selectionList.Any() && EventCardManager.IsCardActive, 10);
					int errors = GameHarness.Errors.Count;
					ui.encounterMenu.selectionList.Single(o => o.nameText.text.EndsWith("Dodge")).Submit();
					var results = new List<string>();
					await GameHarness.Until(() =>
					{
						if (Shown() is { eventCardAction: not EventCardAction.RollDice } shown && !GameHarness.Get<bool>(card, "isCardAnimating"))
						{
							if (shown.skillCheckResult) results.Add(card.resultRight.text);
							card.cardGameObject.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
						}
						return !card.interactionBlockerImage.enabled && ui.encounterMenu.selectionList.Any(o => o.nameText.text.EndsWith("Leave"));
					}, 30);
					return (rolls.ToList(), results, GameHarness.Errors.Skip(errors).ToArray());
				}
				finally { Messenger<RealDie, int>.RemoveListener(Events.DieResult, onResult); }
			});
			Assert.Empty(r.Item3);
			Assert.True(r.results.Count >= 2); // Explore's check and the Dodge's, and any check the dungeon rolls on the way
			Assert.Equal(r.Item1.Count, r.results.Count);
			Assert.All(r.Item1.Zip(r.results), p => Assert.EndsWith("\n" + p.First, p.Second));
		}

		// The inn's trade window builds the innkeeper's menu: its signature dish is the only one marked so (the first skill
		// tier's one dish is none).
		[Fact]
		public void TheInnsMenuMarksOnlyItsSignatureDish()
		{
			Game game = GameHarness.StartNewGame();
			var r = GameHarness.Run(async () =>
			{
				Inn inn = game.player.Hometown.GetBuildingByType<Inn>();
				await ThingsTests.Enter(inn);
				await ThingsTests.OpenServices(inn);
				return (inn.menuFood.Count, inn.menuFood.Count(recipe => ((Food)recipe.makes).signature), GameHarness.Errors.ToArray());
			});
			Assert.Empty(r.Item3);
			Assert.Equal(r.Item1 - 1, r.Item2);
		}

		// The inn's Gamble (its trade window's entry) plays at the shipped settings: the opening throw of two dice and a throw of
		// three more (ThrowMultipleDieWithoutFX) each report all their dice, whose faces add up to the player's score.
		[Fact]
		public void TheGamblingTablesThrowsReportAllTheirDice()
		{
			Game game = GameHarness.StartNewGame();
			var r = GameHarness.Run(async () =>
			{
				Inn inn = game.player.Hometown.GetBuildingByType<Inn>();
				await ThingsTests.Enter(inn);
				await ThingsTests.OpenServices(inn);
				game.player.inventory.AddGold(100, false);
				await ThingsTests.Choose("Gamble");
				EncounterManagerUI ui = HUDController.Instance.encounterManagerUI;
				var rolls = new List<int>();
				var scores = new List<(int score, int dice)>();
				Action<RealDie, int> onResult = (_, value) => rolls.Add(value);
				Messenger<RealDie, int>.AddListener(Events.DieResult, onResult);
				try
				{
					foreach (string option in new[] { "Play at", "Throw 3 more" })
					{
						await GameHarness.Until(() => ui.encounterMenu.selectionList.Any(o => o.nameText.text.Contains(option)), 20);
						int thrown = rolls.Count;
						ui.encounterMenu.selectionList.First(o => o.nameText.text.Contains(option)).Submit();
						Gambler player = GameHarness.Get<Gambler>(ui.CurrentEncounter, "playerGambler");
						await GameHarness.Until(() => rolls.Count == player.totalDiceRolled, 20);
						scores.Add((player.totalScore, rolls.Count - thrown));
					}
					return (scores, rolls.ToList(), GameHarness.Errors.ToArray());
				}
				finally { Messenger<RealDie, int>.RemoveListener(Events.DieResult, onResult); }
			});
			Assert.Empty(r.Item3);
			Assert.All(r.Item2, roll => Assert.InRange(roll, 1, 20));
			Assert.Equal(new[] { (r.Item2.Take(2).Sum(), 2), (r.Item2.Sum(), 3) }, r.scores);
		}

		[Fact]
		public void DamageToZeroHPKillsThePlayerAndEndsTheGame()
		{
			GameHarness.EnsureStartupData();
			var r = GameHarness.Do(() =>
			{
				var game = Game.CreateTestGameInstance();
				game.player.Set(Facts.birth, new WorldDate(10240, 1, 1));
				game.player.HP = 50;
				float dealt = game.player.TakeDamage(new Damage(-5f, new List<DamageType>()), "test");
				float afterHeal = game.player.HP;
				var reasonBefore = game.gameOverReason;
				game.player.TakeDamage(new Damage(80f, new List<DamageType>()), "test");
				return (dealt, afterHeal, reasonBefore, game.player.HP, game.gameOverReason);
			});
			// Negative damage never heals; overkill leaves 0 HP and the game is over with the player dead.
			Assert.Equal((0f, 50f), (r.dealt, r.afterHeal));
			Assert.NotEqual(GameOverReason.Dead, r.reasonBefore);
			Assert.Equal((0f, GameOverReason.Dead), (r.Item4, r.Item5));
		}

		// An experiment (its window's Experiment button) at 20 stamina costs 80: the 60 overspent comes off wellbeing.
		[Fact]
		public void StaminaSpentBelowZeroLowersWellbeingByTheOverspend()
		{
			Game game = GameHarness.StartNewGame();
			var r = GameHarness.Run(async () =>
			{
				QFSW.QC.QuantumConsoleProcessor.InvokeCommand($"Player.AdjustStamina {20 - game.player.Stamina}");
				QFSW.QC.QuantumConsoleProcessor.InvokeCommand("Player.Wellbeing.Set 90");
				QFSW.QC.QuantumConsoleProcessor.InvokeCommand("ExperimentationPanel.Show");
				await GameHarness.Frames(1);
				(int, float)? spent = null;
				float wellbeing = game.player.Wellbeing;
				game.player.StaminaChanged += stamina => spent ??= (stamina, game.player.Wellbeing);
				UnityEngine.Object.FindObjectOfType<ExperimentationUI>().gameObject.GetChildByCustomTag<UnityEngine.UI.Button>("Experiment Button").onClick.Invoke();
				await GameHarness.Until(() => UnityEngine.Object.FindObjectOfType<ExperimentationSummaryUI>() != null, 30);
				UnityEngine.Object.FindObjectOfType<ExperimentationSummaryUI>().gameObject.GetChildByCustomTag<UnityEngine.UI.Button>("Continue Button").onClick.Invoke();
				return (spent, wellbeing);
			});
			Assert.Equal((0, r.wellbeing - 60), r.spent);
		}

		// An injury (the console's, as an inn fight, a fall while exploring or a failed dodge gives one) is a buff template of
		// the minor injuries' category, with its source.
		[Fact]
		public void AnInjuryGivesThePlayerAMinorInjury()
		{
			Game game = GameHarness.StartNewGame();
			var r = GameHarness.Do(() =>
			{
				int errors = GameHarness.Errors.Count;
				QFSW.QC.QuantumConsoleProcessor.InvokeCommand("Player.Injure");
				return (game.player.buffs.buffs.Where(b => b.template?.Categories.Contains("MinorInjury") == true).Select(b => b.source).ToList(), GameHarness.Errors.Skip(errors).ToList());
			});
			Assert.Equal(new[] { "Test" }, r.Item1);
			Assert.Empty(r.Item2);
		}

		[Fact]
		public void AnnouncementsFileIsParsedIntoBlocksAndFilteredByDate()
		{
			GameHarness.EnsureStartupData();
			var r = GameHarness.Run(async () =>
			{
				// The title screen's window, whose parse the announcements file and its cache go through.
				await GameHarness.OpenTitleScreen();
				var window = UnityEngine.Object.FindObjectOfType<UIAnnouncementsWindow>();
				if (Directory.Exists(window.CachePath)) Directory.Delete(window.CachePath, true);
				window.ParseAnnouncementData();
				var missing = window.announcementDataSet.Select(a => a.title).ToList();
				// Shown, each block has its tab (the tab's template is no tab of the window).
				window.SetUpDisplay();
				await GameHarness.Frames(1);
				int tabs = window.GetComponentsInChildren<UIAnnouncementTab>(true).Length;
				Directory.CreateDirectory(window.CachePath);
				File.WriteAllText(window.CachePathAnnouncementData, string.Join("\n",
					"// a comment", "First News", "1/1/2000 00:00 - 12/31/2099 23:59", "https://example.org/a", "first.png",
					"Line one", "Line two", "", "Expired", "1/1/2000 00:00 - 1/2/2000 00:00", "Gone", "", "  ", "Untimed", "Always shown"));
				window.ParseAnnouncementData();
				var parsed = window.announcementDataSet;
				// A player whose dates read day first (a British locale) gets the same dates.
				var culture = System.Globalization.CultureInfo.CurrentCulture;
				System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("en-GB");
				try { window.ParseAnnouncementData(); }
				finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
				Directory.Delete(window.CachePath, true);
				return (missing, announcementDataSet: parsed, tabs, dayFirst: window.announcementDataSet);
			});
			Assert.Equal(1, r.tabs);
			Assert.Equal(new[] { "Failed to Load Announcements" }, r.missing);
			Assert.Equal(new[] { "First News", "Untimed" }, r.announcementDataSet.Select(a => a.title));
			var first = r.announcementDataSet[0];
			Assert.Equal(("https://example.org/a", "first.png", "Line one\nLine two"), (first.url, first.imageRef, first.description));
			Assert.Equal(new DateTime(2099, 12, 31, 23, 59, 0, DateTimeKind.Utc), first.endDate.Value.ToUniversalTime());
			Assert.Equal("Always shown", r.announcementDataSet[1].description);
			Assert.Equal(r.announcementDataSet.Select(a => (a.title, a.startDate, a.endDate)), r.dayFirst.Select(a => (a.title, a.startDate, a.endDate)));
		}

		[Fact]
		public void TutorialRunsOnceUnlessForcedAndWaitsForTheClick()
		{
			GameHarness.EnsureStartupData();
			var r = GameHarness.Do(() =>
			{
				var game = Game.CreateTestGameInstance();
				var cards = new List<string>();
				Action<EventCardData, UnityEngine.Vector3, UnityEngine.Vector3> onCard = (c, _, _) => cards.Add(c.title);
				Messenger<EventCardData, UnityEngine.Vector3, UnityEngine.Vector3>.AddListener(Events.CreateTutorialCard, onCard);
				bool show = ApplicationMaster.Instance.Settings.showTutorials;
				try
				{
					Sequencer.Clear();
					ApplicationMaster.Instance.Settings.showTutorials = true;
					game.CheckTutorial(Tutorial.HP);
					game.CheckTutorial(Tutorial.HP);
					for (int i = 0; i < 5; i++) Sequencer.Process();
					int shown = cards.Count;
					bool waiting = !Sequencer.IsTimelineEmpty(TimelineType.Global);
					game.tutorialStepComplete = true;
					for (int i = 0; i < 5; i++) Sequencer.Process();
					bool done = Sequencer.IsTimelineEmpty(TimelineType.Global);
					game.CheckTutorial(Tutorial.HP, forceRun: true);
					for (int i = 0; i < 5; i++) Sequencer.Process();
					ApplicationMaster.Instance.Settings.showTutorials = false;
					game.CheckTutorial(Tutorial.Stamina);
					for (int i = 0; i < 5; i++) Sequencer.Process();
					return (shown, waiting, done, cards.ToList(), game.tutorialsSeen[Tutorial.HP]);
				}
				finally
				{
					Sequencer.Clear();
					ApplicationMaster.Instance.Settings.showTutorials = show;
					Messenger<EventCardData, UnityEngine.Vector3, UnityEngine.Vector3>.RemoveListener(Events.CreateTutorialCard, onCard);
				}
			});
			Assert.Equal(1, r.shown);
			Assert.True(r.waiting);
			Assert.True(r.done);
			Assert.Equal(new[] { "Health", "Health" }, r.Item4);
			Assert.True(r.Item5);
		}
	}
}
