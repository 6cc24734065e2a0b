using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Archmage.Combat;
using Archmage.DataStructure;
using Defiance;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Archmage.Tests
{
	public class BattleAndBelowTests : System.IDisposable
	{
		public void Dispose() => EndBattleAndGame();

		internal static void EndBattleAndGame()
		{
			GameHarness.Do(() => { SceneCombat.Dispose(); SceneCombat.battle = null; });
			GameHarness.EndGame();
			// A battle left unfinished keeps scene Combat (not one of the game's gameplay scenes) loaded.
			GameHarness.Run(async () =>
			{
				if (UnityEngine.SceneManagement.SceneManager.GetSceneByName("Combat").isLoaded)
					await UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync("Combat").ToAsync();
			});
		}

		// The errors of the job but those of art that is not shipped (sprites).
		private static List<string> Faults() => GameHarness.Errors.Where(e => !new[] { "Sprite Not Found", "Couldn't find sprite" }.Any(e.Contains)).ToList();

		private static async Task<Battle> StartShippedBattle(string family, string terrain)
		{
			Game.CreateTestGameInstance();
			BattleLayout layout = BattleFamily.Create(family).GetLayout(BattleDifficulties.GetTemplate("easy"));
			Battle battle = await Battle.CreateBattle(Game.Instance.ownerContext);
			SceneCombat.battle = battle;
			await battle.context.StartNewBattleStrand();
			await battle.StartBattle(layout, BattleFamily.Create(family), BattleTerrain.Create(terrain));
			return battle;
		}

		// Each shipped enemy acts on its own turn by its behaviour: its abilities reach the player, who loses health.
		[Theory]
		[InlineData("family_wolves", "default")]
		[InlineData("family_goblins", "terrain_dungeon1")]
		public void EnemiesTakeTheirTurnsByTheirBehaviour(string family, string terrain)
		{
			GameHarness.EnsureStartupData();
			var r = GameHarness.Run(async () =>
			{
				Battle battle = await StartShippedBattle(family, terrain);
				await battle.turnOrder.ProcessNext(battle.context.CreateChildContext("Start Round"));
				int hp = battle.Player.Get<HealthComponent>().hp;
				while (await battle.turnOrder.ProcessNext(battle.context.CreateChildContext("Turn Ended"))) { }
				return (hp, battle.Player.Get<HealthComponent>().hp, battle.Enemies.Select(e => e.Get<ActionComponent>()?.behavior != null).ToList(), Faults());
			});
			Assert.Empty(r.Item4);
			Assert.All(r.Item3, Assert.True);
			Assert.True(r.Item2 < r.Item1);
		}

		// The shipped units' behaviour weighs a turn by its best gain and its worst cost: a step forward besides the attack
		// costs the attack nothing, and a step back besides going through fire makes it no better.
		[Fact]
		public void AnEnemysTurnIsWeighedByItsBestGainAndWorstCost()
		{
			GameHarness.EnsureStartupData();
			var r = GameHarness.Do(() =>
			{
				EnemyBehavior behavior = TurnOutcomes.LoadBehavior("behavior_pack");
				int Priority(params string[] outcomes) => behavior.GetPriority(outcomes.ToList());
				return (Priority(TurnOutcomes.dealtLightDamageInPosition, TurnOutcomes.closerToFront), Priority(TurnOutcomes.dealtLightDamageInPosition),
					Priority(TurnOutcomes.closerToBack, TurnOutcomes.goesThroughFire), Priority(TurnOutcomes.goesThroughFire));
			});
			Assert.Equal(r.Item2, r.Item1);
			Assert.Equal(r.Item4, r.Item3);
		}

		// Confirms the level-up popups the game shows, in order, as the player does (a frame apart, as a closed popup goes
		// at the end of its frame); returns their kinds.
		private static async Task<List<string>> ConfirmLevelUpPopups()
		{
			var shown = new List<string>();
			for (int frames = 0; frames < 10; frames++)
			{
				await Task.Yield();
				if (UnityEngine.Object.FindObjectOfType<WindowMinorUpgradeLevelGainedNotificationPopup>() is { } minor) { shown.Add("minor"); minor.OnConfirmClicked(); frames = 0; }
				else if (UnityEngine.Object.FindObjectOfType<WindowSpellUnlockedNotificationPopup>() is { } spell) { shown.Add("spell"); spell.SelectionConfirmed(); frames = 0; }
				else if (UnityEngine.Object.FindObjectOfType<WindowMajorUpgradeUnlockedNotificationPopup>() is { } major) { shown.Add("major"); major.SelectionConfirmed(); frames = 0; }
			}
			return shown;
		}

		// School XP raises the school's rank, and the rank shows its popup: rank 1 the spell it unlocks, rank 2 the major
		// upgrade, whose buff the player then carries.
		[Fact]
		public void SchoolXPLevelsUpThroughThePopupsAndTheirChoices()
		{
			Game game = GameHarness.StartNewGame();
			var r = GameHarness.Run(async () =>
			{
				Player player = game.player;
				PlayerMagicProgressionManager progression = Spells.GetPlayerMagicProgressionManager();
				progression.unlockedSpellsGuids.Clear();
				progression.schoolUpgradeStatuses.Clear();
				player.statExp.Add(Stat.Fire, 100);
				List<string> first = await ConfirmLevelUpPopups();
				bool sparkKnown = Spells.IsSpellKnownByPlayer("spell_spark");
				player.statExp.Add(Stat.Fire, player.statExp.GetExpController(Stat.Fire).GetTotalXPForNextLevel());
				List<string> second = await ConfirmLevelUpPopups();
				return (first, sparkKnown, second, player.statExp.GetExpController(Stat.Fire).GetLevel(),
					progression.GetUpgradeStatusForSchool("Fire").Select(u => u.guid).ToList(), player.GetBuffByGuid("buff_kindled") != null, Faults());
			});
			Assert.Empty(r.Item7);
			Assert.Equal(new List<string> { "spell" }, r.first);
			Assert.True(r.sparkKnown);
			Assert.Equal(new List<string> { "major" }, r.second);
			Assert.Equal(2, r.Item4);
			Assert.Equal(new List<string> { "upgrade_fire_kindling" }, r.Item5);
			Assert.True(r.Item6);
		}

		// A trap's counter-spell learned in play: the console's Storm XP ranks the
		// school up, whose popup offers Weather Ward; once confirmed, a flame trap sprung in a dungeon offers its Quick Cast,
		// which avoids the trap.
		[Fact]
		public void ASchoolsRankTeachesATrapsCounterSpell()
		{
			GameHarness.StartNewGame();
			var r = GameHarness.Run(async () =>
			{
				QFSW.QC.QuantumConsoleProcessor.InvokeCommand("Player.AddStatExp Storm 100");
				await GameHarness.Frames(2);
				var popup = UnityEngine.Object.FindObjectOfType<WindowSpellUnlockedNotificationPopup>();
				var offered = popup.GetComponentsInChildren<TMPro.TMP_Text>().Select(t => t.text).ToList();
				GameHarness.Get<Button>(popup, "confirmSelection").onClick.Invoke();
				await GenerateGoblinLair("a");
				EncounterManagerUI ui = HUDController.Instance.encounterManagerUI;
				QFSW.QC.QuantumConsoleProcessor.InvokeCommand("Dungeon.SpringTrap Undetected Mechanical FlameTrap");
				await GameHarness.Until(() => ui.encounterMenu.selectionList.Any(), 10);
				ui.encounterMenu.selectionList.Single(o => o.nameText.text.EndsWith("Quick Cast Weather Ward")).Submit();
				await GameHarness.Frames(2);
				return (offered, GameHarness.Get<TMPro.TextMeshProUGUI>(ui, "titleText").text, Faults().Where(e => !DungeonFaults.Any(e.Contains)).ToList());
			});
			Assert.Empty(r.Item3);
			Assert.Contains("Weather Ward", r.offered);
			Assert.Equal("Avoided!", r.Item2);
		}

		// The engine's pointer messages on a grid cell: the cursor over it, then a click.
		internal static void ClickSpot(GridSpot spot)
		{
			Combat.UI.UIBattleSpot cell = UnityEngine.Object.FindObjectsOfType<Combat.UI.UIBattleSpot>().First(c => c.GetBattleSpot() == spot);
			foreach (string message in new[] { "OnMouseOver", "OnMouseUpAsButton" })
				typeof(Combat.UI.UIBattleSpot).GetMethod(message, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(cell, null);
		}

		// The player's turn is waiting: the battle is up, not over, the turn order stands at the player's turn (the AP left after a
		// pass stay through the enemies' turn, whose chain a click then would run beside another), the player holds AP and no
		// action is running.
		internal static Task PlayersTurn() => GameHarness.Until(() => SceneCombat.battle?.Player != null && SceneCombat.instance != null
			&& (SceneCombat.battle.IsCombatFinished() || SceneCombat.battle.Player.ap > 0 && AtPlayersTurn(SceneCombat.battle) && !GameHarness.Get<bool>(SceneCombat.instance, "isRunningPlayerActions")), 60);

		// The wolves on the open field, an easy battle that the game starts with a plan (Game.SpawnBattle), at the player's turn.
		static async Task WolvesOnTheOpenField(Game game)
		{
			_ = game.SpawnBattle(new BattlePlan { family = BattleFamily.Create("family_wolves"), difficulty = BattleDifficulties.GetTemplate("easy"), terrain = BattleTerrain.Create("default") });
			await GameHarness.Until(() => SceneCombat.battle?.terrain?.guid == "default" && SceneCombat.battle.Enemies.Count > 0);
			await PlayersTurn();
		}

		// The turn order (made as the battle's setup ends) has the player's turn's end next: it stopped at the player's turn,
		// which waits for the player.
		private static bool AtPlayersTurn(Battle battle) => battle.turnOrder != null && GameHarness.Get<Queue<TurnEvent>>(battle.turnOrder, "entries").TryPeek(out TurnEvent next)
			&& next is TurnEnded && GameHarness.Get<BattleObject>(next, "battleObject") == battle.Player;

		// A cast as the player makes it: the spell's button in the sidebar opens its castbox, then the enemy's cell is clicked.
		private static async Task Cast(string spellGuid, BattleObject target)
		{
			var (spell, button) = Combat.UI.SpellSidebar.SpellButtons.First(b => b.Key.template.GetGuid() == spellGuid);
			button.GetComponentInChildren<UnityEngine.UI.Button>(true).onClick.Invoke();
			await GameHarness.Frames(2);
			ClickSpot(target.GetGridSpot());
			await GameHarness.Frames(2);
		}

		// The battle's results window closed with its Close button, as the player closes it.
		internal static void CloseResults() => UnityEngine.Object.FindObjectOfType<CombatResultsUI>().gameObject.GetChildByCustomTag<Button>("Close").onClick.Invoke();

		// Leaving the battle has brought the player back to the map (FinishLeaveBattle) and its transition has ended.
		internal static async Task BackOnTheMap()
		{
			await GameHarness.Until(() => SceneCombat.instance == null && HUDController.Instance?.currentScene != null);
			await GameHarness.Frames(30);
		}

		// A new game's player at the start of a battle that the game started: the fists, both shipped spells known.
		private static Game NewGameKnowingSpells()
		{
			Game game = GameHarness.StartNewGame();
			GameHarness.Do(() =>
			{
				Spells.GetPlayerMagicProgressionManager().unlockedSpellsGuids.AddRange(new[] { "spell_spark", "spell_frost_bolt" });
				Spells.OnPlayerSpellsUpdated();
			});
			return game;
		}

		// The console's battle, the player lit by a torch (its buff shown in the battle's sidebar): scene Combat, the player's
		// turn; the fists and a spell hit an enemy, a spell beyond the AP left is refused, the last AP spent ends the turn and
		// the enemies act by their behaviour; every enemy slain is a victory whose loot (the goblins' purses) the player takes
		// back to the map as the results window's Close button closes it, with no error logged.
		[Fact]
		public void ABattleFromTheConsoleIsFoughtAndWonWithLoot()
		{
			Game game = NewGameKnowingSpells();
			var r = GameHarness.Run(async () =>
			{
				int gold = game.player.inventory.Gold;
				float hp = game.player.HP;
				var torch = new Torch();
				game.player.inventory.Add(torch);
				torch.Use();
				QFSW.QC.QuantumConsoleProcessor.InvokeCommand("Combat.SpawnBattle Goblin easy terrain_dungeon1");
				await GameHarness.Until(() => SceneCombat.battle?.terrain?.guid == "terrain_dungeon1");
				await PlayersTurn();
				Battle battle = SceneCombat.battle;
				BattleObject goblin = battle.Enemies[0];
				int full = goblin.Get<HealthComponent>().hp;
				// Each action's outcome as it finishes, before the last AP's end of turn lets the enemies act.
				var finished = new List<(int, int)>();
				SceneCombat.instance.FinishedProcessingAction += () => finished.Add((goblin.Get<HealthComponent>().hp, battle.Player.ap));
				UnityEngine.Object.FindObjectOfType<WeaponButton>().OnClickedLeft();
				await GameHarness.Frames(2);
				ClickSpot(goblin.GetGridSpot());
				await GameHarness.Until(() => finished.Count == 1);
				var afterFists = finished[0];
				await Cast("spell_frost_bolt", goblin);
				var afterRefused = (goblin.Get<HealthComponent>().hp, battle.Player.ap);
				int actions = finished.Count;
				await Cast("spell_spark", goblin);
				await GameHarness.Until(() => finished.Count > actions);
				var afterSpark = finished[^1];
				// The enemies' first hit on the player floats its number over the HUD's health bar.
				await GameHarness.Until(() => UnityEngine.Object.FindObjectsOfType<UI.UIFloatingText>().Any(t => int.TryParse(t.GetComponentInChildren<TMPro.TMP_Text>().text.TrimEnd('!'), out int hurt) && hurt > 0));
				await PlayersTurn();
				int playerHpAfterEnemies = battle.Player.Get<HealthComponent>().hp;
				while (!battle.IsCombatFinished())
				{
					await PlayersTurn();
					if (battle.IsCombatFinished()) break;
					await Cast("spell_spark", battle.Enemies.First());
				}
				await GameHarness.Until(() => UnityEngine.Object.FindObjectOfType<CombatResultsUI>() != null);
				bool lootShown = battle.loot.GetAllItemReferences().OfType<Purse>().Any();
				CloseResults();
				await BackOnTheMap();
				return (full, afterFists, afterRefused, afterSpark, hp, playerHpAfterEnemies, lootShown, battle.GetBattleOverRecord().battleResult,
					game.player.inventory.Gold - gold, UnityEngine.SceneManagement.SceneManager.GetSceneByName("Combat").IsValid(), GameHarness.Errors.ToList());
			}, 120);
			Assert.Empty(r.Item11);
			Assert.True(r.afterFists.Item1 < r.full && r.afterFists.Item2 == 2);
			Assert.Equal(r.afterFists, r.afterRefused);
			Assert.Equal(0, r.afterSpark.Item2);
			Assert.Contains(r.afterFists.Item1 - r.afterSpark.Item1, new[] { 4, System.Math.Min(8, r.afterFists.Item1) }); // Spark's 4, twice that on a critical hit (5%)
			Assert.True(r.playerHpAfterEnemies < r.hp);
			Assert.True(r.lootShown);
			Assert.Equal(BattleResult.PlayerWon, r.Item8);
			Assert.True(r.Item9 > 0);
			Assert.False(r.Item10);
		}

		// The tower a quest gives (QuestEffectSpawnTower), visited through Game.GoToMageTower: scene !MageTower and its
		// SceneChunkyMageTower; in edit mode (the menu's Build) a slot beside the room is bought: with too little gold the
		// purchase is refused, with enough the new room shows in the tower, the gold is spent and the tower stores a room's
		// share more (Data/Misc/TowerRooms). Its gear opens the room popup, where the library is chosen; entered in play
		// mode, the library's popup researches Arcane magic: the time passes and the summary shows the exp gained. The popups
		// show only their rows (no template rows), each with its "requirements not met" overlay only where they are not met.
		[Fact]
		public void TheMageTowerBuildsARoomForGoldThenItsGearMakesItALibraryThatResearches()
		{
			Game game = GameHarness.StartNewGame();
			var r = GameHarness.Run(async () =>
			{
				(ChunkyMageTower.MageTower tower, SceneChunkyMageTower scene) = await GoToTower(game);
				scene.HUD.MenuBuild();
				ChunkyMageTower.ChunkHelperUnOwned Slot() => UnityEngine.Object.FindObjectsOfType<ChunkyMageTower.ChunkHelperUnOwned>(true).First(h => h.X == 1 && h.Y == 0);
				int cost = tower.GetNewRoomGoldCost(1, 0);
				int slots = tower.GetInventory().NumberOfSlots;
				game.player.inventory.RemoveGold(game.player.inventory.Gold);
				game.player.inventory.AddGold(cost - 1);
				GameHarness.Call(Slot(), "ButtonOnclicked");
				await GameHarness.Frames(5);
				var refused = (tower.GetRoom(1, 0) != null, game.player.inventory.Gold);
				game.player.inventory.AddGold(1);
				GameHarness.Call(Slot(), "ButtonOnclicked");
				await GameHarness.Frames(5);
				bool shown = UnityEngine.Object.FindObjectsOfType<ChunkyMageTower.ChunkHelperEmpty>().Any(h => h.Room == tower.GetRoom(1, 0));
				var built = (cost, refused, tower.GetRoom(1, 0)?.RoomType, shown, game.player.inventory.Gold, tower.GetInventory().NumberOfSlots - slots);

				game.player.GetStats().SetBool("BlueprintLibrary", true);
				var rows = await ChooseRoomType("Library");
				string type = tower.GetRoom(1, 0)?.RoomType;
				scene.HUD.MenuStopBuild();
				ExpController arcane = game.player.statExp.GetExpController(Stat.Arcane);
				var before = (arcane.GetLevel(), arcane.Get());
				rows.AddRange(await ChooseRoomAction("Arcane Magic Research"));
				await GameHarness.Until(() => UnityEngine.Object.FindObjectOfType<WindowSummary>() != null, 30);
				return (built, type, (arcane.GetLevel(), arcane.Get()) != before, Faults(), rows);
			});
			Assert.Equal(new[] { "Attempted to spend more gold than there was available" }, r.Item4);
			Assert.Equal((false, r.built.cost - 1), r.built.refused);
			Assert.Equal("RoomEmpty", r.built.Item3);
			Assert.True(r.built.shown);
			Assert.Equal(0, r.built.Item5);
			Assert.Equal(5, r.built.Item6);
			Assert.Equal("RoomLibrary", r.type);
			Assert.True(r.Item3);
			Assert.All(r.rows, row => Assert.True(!string.IsNullOrEmpty(row.title) && row.overlay != row.met, row.title));
			Assert.Contains(r.rows, row => row.overlay);
		}

		// A study chosen through the gear's popup and entered: its Study action opens the item picker, the book carried is
		// picked and studied in the study panel to the completion its slider sets (50%, then 100%); after the time passes the
		// book's summary shows its progress, and its Continue fades the screen back in.
		[Fact]
		public void TheTowersStudyStudiesABookAndEndsOnItsSummary()
		{
			Game game = GameHarness.StartNewGame();
			var r = GameHarness.Run(async () =>
			{
				(ChunkyMageTower.MageTower tower, SceneChunkyMageTower scene) = await GoToTower(game);
				var book = new BookSkill();
				game.player.inventory.Add(book);
				game.player.GetStats().SetBool("BlueprintStudyRoom", true);
				scene.HUD.MenuBuild();
				game.player.inventory.AddGold(tower.GetNewRoomGoldCost(1, 0));
				GameHarness.Call(UnityEngine.Object.FindObjectsOfType<ChunkyMageTower.ChunkHelperUnOwned>(true).First(h => h.X == 1 && h.Y == 0), "ButtonOnclicked");
				await GameHarness.Frames(5);
				await ChooseRoomType("Study");
				scene.HUD.MenuStopBuild();
				async Task<string> Study(float percent)
				{
					await ChooseRoomAction("Study");
					var picker = UnityEngine.Object.FindObjectOfType<FilteredItemPicker>();
					picker.GetComponentsInChildren<FilteredItemUI>().First(s => s.item?.item == book).OnPointerClick(null);
					GameHarness.Call(picker, "HandleAccept");
					await GameHarness.Frames(1);
					GameObject panel = UnityEngine.Object.FindObjectOfType<IntensiveStudyUI>().gameObject;
					panel.GetChildByCustomTag<UnityEngine.UI.Slider>("Completion Slider", true).value = percent;
					panel.GetChildByCustomTag<UnityEngine.UI.Button>("Study Button", true).onClick.Invoke();
					await GameHarness.Until(() => UnityEngine.Object.FindObjectOfType<BookSummaryUI>() != null, 30);
					var summary = UnityEngine.Object.FindObjectOfType<BookSummaryUI>();
					string shown = summary.gameObject.GetChildByCustomTag<TMPro.TMP_Text>("Completion Text").text;
					summary.gameObject.GetChildByCustomTag<UnityEngine.UI.Button>("Continue Button").onClick.Invoke();
					await GameHarness.Until(() => !game.screenFadeManager.FadeInProgress && UnityEngine.Object.FindObjectOfType<BookSummaryUI>() == null, 30);
					return shown;
				}
				await Study(50);
				var half = (book.StudyPercent, book.read);
				string shown = await Study(100);
				return (tower.GetRoom(1, 0)?.RoomType, half, book.read, shown == book.GetName() + " Complete!", Faults());
			});
			Assert.Empty(r.Item5);
			Assert.Equal("RoomStudy", r.Item1);
			Assert.Equal((0.5f, false), r.half);
			Assert.True(r.read);
			Assert.True(r.Item4);
		}

		// Two towers of the player's, each with a Portal Chamber: the chamber's popup travels to the other tower behind its animation.
		[Fact]
		public void ThePortalChamberTravelsToTheOtherTower()
		{
			Game game = GameHarness.StartNewGame();
			var r = GameHarness.Run(async () =>
			{
				ChunkyMageTower.MageTower first = await TwoTowersWithPortalChambers(game);
				await ChooseRoomAction(first.GetName(), 0);
				// The animation's copy goes at its end, 10 s on.
				await GameHarness.Until(() => GameObject.Find("Portaling Animation(Clone)") == null, 15);
				return (SceneChunkyMageTower.MageTower == first, game.player.currentLocation.x == first.X && game.player.currentLocation.y == first.Y, Faults());
			});
			Assert.Empty(r.Item3);
			Assert.Equal((true, true), (r.Item1, r.Item2));
		}

		// A Dining Room beside the portal chamber: a meal of the inn by the tower costs the inn's price and 10% for its delivery,
		// one through the other tower's chamber 20% (Data/Misc/TowerDining); the inn's own dish keeps its wellbeing.
		[Fact]
		public void TheTowersDiningRoomChargesTheDeliverySurcharge()
		{
			Game game = GameHarness.StartNewGame();
			var r = GameHarness.Run(async () =>
			{
				await TwoTowersWithPortalChambers(game);
				game.player.GetStats().SetBool("BlueprintDiningRoom", true);
				var hud = ((SceneChunkyMageTower)HUDController.Instance.currentScene).HUD;
				hud.MenuBuild();
				game.player.inventory.AddGold(SceneChunkyMageTower.MageTower.GetNewRoomGoldCost(1, 0), false);
				GameHarness.Call(UnityEngine.Object.FindObjectsOfType<ChunkyMageTower.ChunkHelperUnOwned>(true).First(h => h.X == 1 && h.Y == 0), "ButtonOnclicked");
				await GameHarness.Frames(5);
				await ChooseRoomType("Dining Room");
				hud.MenuStopBuild();
				Town home = game.player.Hometown;
				Inn inn = (Inn)home.GetBuildingOfBuildingType(BuildingType.Inn);
				inn.RefreshFoodAndDrinkIfNecessary(); // as the room's popup does
				Food meal = (Food)inn.menuFood[0].makes;
				meal.baseValue = 20; // every shipped dish costs 6, whose 10% is lost to rounding
				string dish = meal.signature ? meal.GetName().Highlight() : meal.GetName();
				int wellbeing = meal.wellbeing, gold = game.player.inventory.Gold;
				await ChooseRoomAction(dish + " From " + home.name);
				int portal = gold - game.player.inventory.Gold;
				gold = game.player.inventory.Gold;
				await ChooseRoomAction(dish);
				return ((portal, gold - game.player.inventory.Gold), ((int)(meal.GetGoldValue() * 1.2f), (int)(meal.GetGoldValue() * 1.1f)), meal.wellbeing - wellbeing, Faults());
			});
			Assert.Empty(r.Item4);
			Assert.Equal(r.Item2, r.Item1);
			Assert.Equal(0, r.Item3);
		}

		// Two towers of the player's (the Town Center's Tower Request, its dialog declined, and the quest's), each with its first
		// room made a Portal Chamber from the Conclave's blueprint; the player is in the bought one. Returns the quest's.
		private static async Task<ChunkyMageTower.MageTower> TwoTowersWithPortalChambers(Game game)
		{
			var center = game.player.Hometown.GetBuildingByType<TownCenter>();
			await ThingsTests.Enter(center);
			await ThingsTests.OpenServices(center);
			game.player.inventory.AddGold(TownCenter.MageTowerLandCost * 2, false);
			await ThingsTests.Choose("Tower Request");
			WindowConfirmDialog Dialog() => UnityEngine.Object.FindObjectsOfType<WindowConfirmDialog>().FirstOrDefault(d => d.GetComponentsInChildren<TMPro.TMP_Text>().Any(t => t.text == "Go to your new Mage Tower now?"));
			await GameHarness.Until(() => Dialog() != null);
			Dialog().gameObject.GetChildByCustomTag<Button>("ButtonCancel", true).onClick.Invoke();
			game.player.GetStats().SetBool("BlueprintPortalRoom", true);
			async Task BuildChamber(ChunkyMageTower.MageTower tower)
			{
				await GameHarness.Until(() => SceneChunkyMageTower.MageTower == tower && LoadingScreenManager.Instance.LoadingProgress >= 1);
				var hud = ((SceneChunkyMageTower)HUDController.Instance.currentScene).HUD;
				hud.MenuBuild();
				await ChooseRoomType("Portal Chamber", 0);
				hud.MenuStopBuild();
			}
			(ChunkyMageTower.MageTower first, _) = await GoToTower(game);
			await BuildChamber(first);
			game.GoToMageTower(ChunkyMageTower.MageTowers.GetMyTowers().Single(t => t != first));
			await BuildChamber(ChunkyMageTower.MageTowers.GetMyTowers().Single(t => t != first));
			return first;
		}

		// The experimentation window (the console's ExperimentationPanel.Show): its Experiment button fades the screen out,
		// the stamina is spent and four weeks pass, and the summary shows the result; its Continue fades the screen back in.
		[Fact]
		public void AnExperimentThroughItsWindowEndsOnItsSummary()
		{
			Game game = GameHarness.StartNewGame();
			var r = GameHarness.Run(async () =>
			{
				var (stamina, hours) = (game.player.Stamina, game.Now.PureHours);
				QFSW.QC.QuantumConsoleProcessor.InvokeCommand("ExperimentationPanel.Show");
				await GameHarness.Frames(1);
				UnityEngine.Object.FindObjectOfType<ExperimentationUI>().gameObject.GetChildByCustomTag<UnityEngine.UI.Button>("Experiment Button").onClick.Invoke();
				await GameHarness.Until(() => UnityEngine.Object.FindObjectOfType<ExperimentationSummaryUI>() != null, 30);
				var summary = UnityEngine.Object.FindObjectOfType<ExperimentationSummaryUI>().gameObject;
				string shown = summary.GetChildByCustomTag<TMPro.TMP_Text>("Completion Text").text;
				summary.GetChildByCustomTag<UnityEngine.UI.Button>("Continue Button").onClick.Invoke();
				await GameHarness.Until(() => !game.screenFadeManager.FadeInProgress, 30);
				return (stamina - game.player.Stamina, game.Now.PureHours - hours, shown, Faults());
			});
			Assert.Empty(r.Item4);
			Assert.Equal(Constants.experimentationStaminaCost, r.Item1);
			Assert.Equal(WorldDate.hoursPerWeek * 4, r.Item2);
			Assert.Contains("Experimentation", r.shown);
		}

		// An experiment whose rolls succeed and would teach a spell, in a school with no spell left to learn (Arcane: the
		// shipped activity spells are Fire's), still ends on its summary, with the school's experience instead.
		[Fact]
		public void AnExperimentThatFindsNoSpellToLearnEndsOnItsSummary()
		{
			Game game = GameHarness.StartNewGame();
			var r = GameHarness.Run(async () =>
			{
				QFSW.QC.QuantumConsoleProcessor.InvokeCommand("ExperimentationPanel.Show");
				await GameHarness.Frames(1);
				var window = UnityEngine.Object.FindObjectOfType<ExperimentationUI>().gameObject;
				window.GetChildByCustomTag<Toggle>("Arcane Toggle").isOn = true;
				// A seed whose first two rolls, once the screen has faded out, are a success and a spell.
				game.screenFadeManager.fadedOutCallback += () => QFSW.QC.QuantumConsoleProcessor.InvokeCommand("System.SetRandomSeed experiment336");
				window.GetChildByCustomTag<Button>("Experiment Button").onClick.Invoke();
				await GameHarness.Until(() => UnityEngine.Object.FindObjectOfType<ExperimentationSummaryUI>() != null, 30);
				var summary = UnityEngine.Object.FindObjectOfType<ExperimentationSummaryUI>().gameObject;
				return (summary.GetChildByCustomTag<TMPro.TMP_Text>("Completion Text").text, summary.GetChildByCustomTag<TMPro.TMP_Text>("Result Text").text, Faults());
			});
			Assert.Empty(r.Item3);
			Assert.Equal("Arcane Experimentation Successful!", r.Item1);
			Assert.EndsWith("XP!", r.Item2);
		}

		// A spell's castbox in battle (its button in the sidebar): a script reads its spell as the selected one
		// (TempGetBattleSelectedSpell), and the pointer over the box shows the spell's info box.
		[Fact]
		public void ASpellsCastboxShowsItsInfoOnHover()
		{
			NewGameKnowingSpells();
			var r = GameHarness.Run(async () =>
			{
				QFSW.QC.QuantumConsoleProcessor.InvokeCommand("Combat.SpawnBattle Wolf easy default");
				await PlayersTurn();
				Combat.UI.SpellSidebar.SpellButtons.First(b => b.Key.template.GetGuid() == "spell_spark").Value.GetComponentInChildren<UnityEngine.UI.Button>(true).onClick.Invoke();
				await GameHarness.Frames(2);
				Spell selected = await VECA.Extract<Spell>(new EvaluateValueFunction("TempGetBattleSelectedSpell"), SceneCombat.battle.context);
				var window = UnityEngine.Object.FindObjectOfType<UI.WindowCastboxSpell>();
				window.OnPointerEnter(null);
				await GameHarness.Frames(2);
				// The spell's info row, and the info box's rows from their prefabs.
				static string Text(UI.TextElement row) => row.GetComponentInChildren<TMPro.TMP_Text>().text;
				var box = window.GetComponentInChildren<UI.CastboxBlockInfo>();
				return (window.GetComponentsInChildren<UI.TextElement>().Select(Text).ToArray(),
					box.GetComponentsInChildren<UI.TextElement>().Select(t => (t.name, Text(t))).ToArray(), Faults(), selected?.template.GetGuid());
			});
			Assert.Empty(r.Item3);
			Assert.Equal("spell_spark", r.Item4);
			Assert.Contains("Deals 4 fire damage to one target.", r.Item1);
			Assert.Equal(new[] { ("SpellStatText(Clone)", "4 fire damage"), ("SpellStatSubText(Clone)", "Strikes the creature on the chosen spot."),
				("SpellStatSubSubText(Clone)", "Cast outside battle, it trains Fire.") }, r.Item2);
		}

		// A cast asked for while another one runs (as a script casts) waits for it and then runs too: two Sparks cost 4 AP.
		[Fact]
		public void ACastAskedForWhileAnotherRunsRunsAfterIt()
		{
			NewGameKnowingSpells();
			var r = GameHarness.Run(async () =>
			{
				QFSW.QC.QuantumConsoleProcessor.InvokeCommand("Combat.SpawnBattle Wolf easy default");
				await PlayersTurn();
				BattleObject player = SceneCombat.battle.Player;
				player.ap = 6;
				Spell spark = Combat.UI.SpellSidebar.SpellButtons.First(b => b.Key.template.GetGuid() == "spell_spark").Key;
				Task first = spark.CastOnBattleSpot(player, SceneCombat.battle.Enemies[0].GetGridSpot());
				await spark.CastOnBattleSpot(player, SceneCombat.battle.Enemies[0].GetGridSpot());
				await first;
				return (player.ap, Faults());
			});
			Assert.Empty(r.Item2);
			Assert.Equal(2, r.ap);
		}

		private static async Task<(ChunkyMageTower.MageTower, SceneChunkyMageTower)> GoToTower(Game game)
		{
			Location here = game.player.currentLocation.GetTopLevelLocation();
			new QuestEffectSpawnTower("tower").SpawnTower(here);
			ChunkyMageTower.MageTower tower = ChunkyMageTower.MageTowers.GetMageTower(here);
			game.GoToMageTower(tower);
			await GameHarness.Until(() => HUDController.Instance.currentScene is SceneChunkyMageTower && LoadingScreenManager.Instance.LoadingProgress >= 1);
			return (tower, (SceneChunkyMageTower)HUDController.Instance.currentScene);
		}

		// Clicks the icon of the tower's room at (x, 0): its gear in edit mode, the room in play mode.
		private static async Task ClickRoom(int x = 1)
		{
			await GameHarness.Frames(1);
			UnityEngine.Object.FindObjectsOfType<ChunkyMageTower.ChunkHelper>().First(h => h.X == x && h.Y == 0 && h is not ChunkyMageTower.ChunkHelperUnOwned)
				.ButtonContainer.GetComponentInChildren<ChunkyMageTower.SelectRoomIcon.MageTowerIconBase>().MainButton.onClick.Invoke();
			await GameHarness.Frames(2);
		}

		// The gear's popup: the room type with this title is chosen. Returns the rows shown.
		private static async Task<List<(string title, bool overlay, bool met)>> ChooseRoomType(string title, int x = 1)
		{
			await ClickRoom(x);
			var rows = Rows(UnityEngine.Object.FindObjectOfType<ChunkyMageTower.ChooseRoomPopup.GenericOptionListPopup>());
			UnityEngine.Object.FindObjectOfType<ChunkyMageTower.ChooseRoomPopup.GenericOptionListPopup>().GetComponentsInChildren<ChunkyMageTower.ChooseRoomPopup.RoomItemRenderer>()
				.First(i => i.Title.text == title).MainButton.onClick.Invoke();
			await GameHarness.Frames(5);
			return rows;
		}

		// The room's popup: the action with this title is chosen. Returns the rows shown.
		private static async Task<List<(string title, bool overlay, bool met)>> ChooseRoomAction(string title, int x = 1)
		{
			await ClickRoom(x);
			var rows = Rows(UnityEngine.Object.FindObjectOfType<ChunkyMageTower.ChooseRoomPopup.ChooseRoomActionPopup>());
			UnityEngine.Object.FindObjectOfType<ChunkyMageTower.ChooseRoomPopup.ChooseRoomActionPopup>().GetComponentsInChildren<ChunkyMageTower.ChooseRoomPopup.ChooseRoomActionItemRenderer>()
				.First(i => i.Title.text == title).MainButton.onClick.Invoke();
			await GameHarness.Frames(2);
			return rows;
		}

		// A tower popup's rows on screen: each one's title, whether its "requirements not met" overlay shows, and whether its
		// data's requirements are met.
		private static List<(string title, bool overlay, bool met)> Rows(ChunkyMageTower.ChooseRoomPopup.GenericOptionListPopup popup) =>
			popup.GetComponentsInChildren<ChunkyMageTower.ChooseRoomPopup.PopupItemRenderer>().Select(i => (GameHarness.Get<TMPro.TextMeshProUGUI>(i, "Title").text,
				GameHarness.Get<UnityEngine.GameObject>(i, "RequirementsNotMetVisual").activeSelf,
				GameHarness.Get<object>(i, "source") is { } data && GameHarness.Get<bool>(data, "RequirementsMet"))).ToList();

		// Besides art: the banners' materials, the lair's ambience (not shipped); and what the game logs and skips: patrols
		// the generator finds no room for, tracks to lairs whose dungeon is not made yet.
		private static readonly string[] DungeonFaults = { "material for banner", "location audio", "No room to place patrols",
			"Tracks not searchable" };

		// The dungeon's scene is up and its loading done; it is unloaded again.
		private static Task InTheDungeon() => GameHarness.Until(() => HUDController.Instance.currentScene is SceneDungeon && LoadingScreenManager.Instance.LoadingProgress >= 1, 30);

		private static Task OutOfTheDungeon() => GameHarness.Until(() => !UnityEngine.SceneManagement.SceneManager.GetSceneByName("Dungeon").isLoaded && HUDController.Instance.currentScene != null, 30);

		// The player leaves as in play: walked back to the entrance, where Shift+Up (its handler, GoUpADungeonLevel) goes up and
		// out of the dungeon, back to the map.
		private static async Task LeaveByTheEntrance(Dungeon dungeon)
		{
			await Walk(dungeon, WayBetween(dungeon.currentCard, dungeon.dungeonLevels[0].cards.First(c => c?.cardType == CardType.Entrance)));
			var scene = (SceneDungeon)HUDController.Instance.currentScene;
			await GameHarness.Until(() => { scene.GoUpADungeonLevel(); return Dungeons.CurrentDungeon == null; }, 10);
			await OutOfTheDungeon();
		}

		// The console's Dungeon.Generate for a goblin lair, on the game's random seeded from the console (System.SetRandomSeed),
		// from which the developer tools draw theirs as at their start; the player is taken into it.
		// The command makes no lair when the hex it draws holds a lair not yet known (World.AddAdventureLocation): it is typed
		// again, as a developer would.
		private static async Task GenerateGoblinLair(string seed)
		{
			QFSW.QC.QuantumConsoleProcessor.InvokeCommand("System.SetRandomSeed " + seed);
			DeveloperTools.random = Defiance.utility.NewRandom();
			int lairs = Game.Instance.world.lairs.Count;
			for (int tries = 0; tries < 10 && Game.Instance.world.lairs.Count == lairs; tries++)
				QFSW.QC.QuantumConsoleProcessor.InvokeCommand("Dungeon.Generate Goblin");
			await InTheDungeon();
		}

		// Visiting a lair from its hex's menu (Location.VisitLair) travels into it: scene Dungeon and its SceneDungeon, the
		// lair's dungeon current and its first room entered; a patrol in the room beyond the entrance (the first such lair)
		// springs its ambush, fought and won with no error (the patrol killed once); going up from the entrance takes the
		// player out again, back to the lair's hex, the dungeon's scene closed.
		[Fact]
		public void VisitingALairEntersItsDungeonAndLeavesIt()
		{
			Game game = NewGameKnowingSpells();
			var r = GameHarness.Run(async () =>
			{
				Lair lair = null;
				foreach (Lair each in game.world.lairs)
				{
					if (lair != null) await LeaveByTheEntrance(lair.dungeon);
					lair = each;
					GameHarness.Call(lair.ParentLocation, "VisitLair", lair);
					await InTheDungeon();
					if (lair.dungeon.currentCard.connectedRooms.Values.Any(c => c?.patrol != null)) break;
				}
				var inside = (Dungeons.CurrentDungeon == lair.dungeon, lair.dungeon.currentCard != null, game.sceneSetup);
				await Walk(lair.dungeon, new[] { lair.dungeon.currentCard.connectedRooms.First(w => w.Value?.patrol != null).Key });
				await LeaveByTheEntrance(lair.dungeon);
				Assert.Empty(Faults().Where(e => !DungeonFaults.Any(e.Contains)));
				return (inside, Dungeons.CurrentDungeon, game.player.currentLocation == lair.GetTopLevelLocation(), game.sceneSetup,
					UnityEngine.Object.FindObjectOfType<SceneDungeon>() == null);
			});
			Assert.Equal((true, true, SceneSetup.InsideDungeon), r.inside);
			Assert.Null(r.CurrentDungeon);
			Assert.True(r.Item3);
			Assert.NotEqual(SceneSetup.InsideDungeon, r.sceneSetup);
			Assert.True(r.Item5);
		}

		// The console's Dungeon.Generate on a seeded random: a new lair of the race within five hexes of the player,
		// generated, travelled into and its first room entered; every prop of the human race, whose rooms every dungeon
		// draws, ships (a room drawn with one missing logs error 539).
		[Fact]
		public void TheConsoleGeneratesADungeonAndEntersIt()
		{
			Game game = GameHarness.StartNewGame();
			var r = GameHarness.Run(async () =>
			{
				Location start = game.player.currentLocation.GetTopLevelLocation();
				var before = game.world.lairs.ToList();
				await GenerateGoblinLair("lair");
				Lair lair = game.world.lairs.Except(before).Single();
				return (lair.race.type, lair.DistanceTo(start), Dungeons.CurrentDungeon == lair.dungeon, lair.dungeon.currentCard?.roomType,
					DungeonRaces.DungeonRaceManager.GetRace(DungeonRaceType.Human).library.Values.SelectMany(l => l).Where(f => f.type == RoomFeatureType.Prop && Resources.Load(f.prefab) == null).Select(f => f.prefab).ToList());
			});
			Assert.Empty(r.Item5);
			Assert.Equal(RaceType.Goblin, r.type);
			Assert.InRange(r.Item2, 1, 5);
			Assert.True(r.Item3);
			Assert.Equal(RoomTypeDungeon.Entrance, r.Item4);
		}

		// A trap sprung in a dungeon (the console's Dungeon.SpringTrap) allows, as its text tells, half the player's action
		// points and a tenth of their Perception, not the player's full maximum.
		[Fact]
		public void ATrapAllowsHalfThePointsAndATenthOfPerception()
		{
			Game game = GameHarness.StartNewGame();
			var r = GameHarness.Run(async () =>
			{
				await GenerateGoblinLair("lair");
				int allowed = System.Math.Min(game.player.maxActionPoints, game.player.ActionPoints / 2 + (int)(game.player.GetTotalStatValue(Stat.Perception) / 10f));
				EncounterManagerUI ui = HUDController.Instance.encounterManagerUI;
				QFSW.QC.QuantumConsoleProcessor.InvokeCommand("Dungeon.SpringTrap Undetected Mechanical DartTrap");
				await GameHarness.Until(() => ui.encounterMenu.selectionList.Any(), 10);
				return (allowed, game.player.ActionPoints, GameHarness.Get<TMPro.TextMeshProUGUI>(ui, "encounterDescription").text,
					Faults().Where(e => !DungeonFaults.Any(e.Contains)).ToList());
			});
			Assert.Empty(r.Item4);
			Assert.Equal(r.allowed, r.ActionPoints);
			Assert.Contains($"allows the use of {r.allowed} Action Points", r.Item3);
		}

		// On entering a dungeon the minimap marks its entrance, the room the player stands in, with the entrance's stairs, and
		// no other room with them.
		[Fact]
		public void TheMinimapMarksOnlyTheEntranceWithItsStairs()
		{
			GameHarness.StartNewGame();
			var r = GameHarness.Run(async () =>
			{
				await GenerateGoblinLair("lair");
				var minimap = GameHarness.Get<DungeonMinimap>(HUDController.Instance.currentScene, "minimap");
				return GameHarness.Get<List<GameObject>>(minimap, "mapElementList").Select(e => e.GetComponent<DungeonMinimapElementScript>())
					.Where(e => e.interestingPoint.enabled && e.interestingPoint.sprite?.name == "stairsupMini").Select(e => e.transform.localPosition).ToList();
			});
			Assert.Equal(new[] { Vector3.zero }, r);
		}

		// In a dungeon, the in-game menu's Video tab: its Ambient Occlusion toggle, switched off and on again, switches the HBAO
		// override of the dungeon's post-processing volume with it; neither the entry nor the toggle logs error 76 (no HBAO).
		[Fact]
		public void TheVideoTabsAmbientOcclusionToggleSwitchesTheDungeonsHBAO()
		{
			GameHarness.StartNewGame();
			var r = GameHarness.Run(async () =>
			{
				await GenerateGoblinLair("lair");
				HUDController.Instance.currentScene.GetChildByCustomTag<UnityEngine.Rendering.Volume>("PostProcessing").profile.TryGet(out HorizonBasedAmbientOcclusion.Universal.HBAO hbao);
				HUDController.Instance.GetChildByCustomTag<Button>("ButtonGameMenu").onClick.Invoke();
				WindowSettings.instance.GetChildByCustomTag<Button>("ButtonVideo").onClick.Invoke();
				Toggle toggle = WindowSettings.instance.ambientOcclusionToggle;
				bool shown = toggle.gameObject.activeInHierarchy;
				toggle.isOn = false;
				bool? off = hbao?.active;
				toggle.isOn = true;
				WindowSettings.instance.GetChildByCustomTag<Button>("ButtonCancel").onClick.Invoke();
				return (shown, off, hbao?.active, Faults().Where(e => !DungeonFaults.Any(e.Contains)).ToList());
			});
			Assert.Empty(r.Item4);
			Assert.Equal((true, false, true), (r.shown, r.off, r.Item3));
		}

		// A goblin lair from the console walked as the player walks it: a torch used (Item.Use) lights its dark rooms; the
		// keyboard's move (MoveWithDoorsOnClick) goes through the entrance's door into the next room; a trap sprung there
		// (the console's Dungeon.SpringTrap) shows its encounter, whose dodge fails on the skill-check card and hurts; a trapped
		// searchable's click (RoomFeatureDungeon.OnClick), its trap detected, opens the disarm encounter with its spell's option
		// named; the way back to the entrance, and up from there (Shift+Up) takes the
		// player out, back to the map, with no error.
		[Fact]
		public void ADungeonIsWalkedRoomToRoomThroughATrapAndLeft()
		{
			Game game = GameHarness.StartNewGame();
			var r = GameHarness.Run(async () =>
			{
				// A lair whose room beyond the entrance holds no patrol (an ambush there starts a battle: the battle tests) and,
				// once entered, some loot.
				Dungeon dungeon = null;
				WallFacing way = default;
				Card entrance = null, next = null;
				foreach (string seed in new[] { "a", "b", "d", "e", "f", "g", "h", "i" })
				{
					await GenerateGoblinLair(seed);
					var torch = new Torch();
					game.player.inventory.Add(torch);
					torch.Use();
					dungeon = Dungeons.CurrentDungeon;
					entrance = dungeon.currentCard;
					way = entrance.GetAllowedDirections().First();
					next = entrance.connectedRooms[way];
					if (next.patrol == null)
					{
						await Walk(dungeon, new[] { way });
						if (next.dungeonRoomModel.GetAllRoomFeaturesWithItems().Any())
							break;
					}
					await LeaveByTheEntrance(dungeon);
				}
				bool lit = next.GetTorchesAreLit();

				float hp = game.player.HP;
				EncounterManagerUI ui = HUDController.Instance.encounterManagerUI;
				QFSW.QC.QuantumConsoleProcessor.InvokeCommand("Dungeon.SpringTrap");
				await GameHarness.Frames(2);
				bool trapShown = ui.CurrentEncounter is EncounterTrap;
				await GameHarness.Until(() => ui.encounterMenu.selectionList.Any(), 10);
				bool Offers(string option) => ui.encounterMenu.selectionList.Any(o => o.nameText.text.EndsWith(option));
				DeveloperTools.diceRollForced = 1;
				try
				{
					ui.encounterMenu.selectionList.Single(o => o.nameText.text.Contains("Dodge")).Submit();
					// The skill check's card, then its result's card, each clicked away.
					await GameHarness.Until(() =>
					{
						if (EventCardManager.IsCardActive && !GameHarness.Get<bool>(EventCardManager.Instance, "isCardAnimating"))
							EventCardManager.Instance.cardGameObject.GetComponent<Button>().onClick.Invoke();
						return Offers("Leave");
					}, 20);
				}
				finally { DeveloperTools.diceRollForced = 0; }
				ui.encounterMenu.selectionList.Single(o => o.nameText.text.EndsWith("Leave")).Submit();
				await GameHarness.Until(() => ui.CurrentEncounter == null);

				// The room's searchables with loot trapped from the console; the way out and back in reveals their traps (the
				// check on entry, again while it fails), and one's click opens the disarm encounter with its spell's option named.
				QFSW.QC.QuantumConsoleProcessor.InvokeCommand("Dungeon.SetTrapStateOfAllContainers true");
				RoomFeatureDungeon spot = next.dungeonRoomModel.GetAllRoomFeaturesWithItems().First();
				for (int tries = 0; tries < 5 && spot.Trap?.state != TrapState.Detected; tries++)
					await Walk(dungeon, WayBetween(next, entrance).Append(way));
				await GameHarness.Until(() => !CardClickedAway(), 10);
				spot.OnClick((SceneDungeon)HUDController.Instance.currentScene);
				await GameHarness.Until(() => ui.CurrentEncounter is EncounterTrapDisarm && ui.encounterMenu.selectionList.Any(), 10);
				bool spellNamed = Offers(spot.Trap.type == TrapType.Magical ? "Cast Dispel Magic" : "Cast Freeze");
				ui.encounterMenu.selectionList.Single(o => o.nameText.text.EndsWith("Leave")).Submit();
				await GameHarness.Until(() => ui.CurrentEncounter == null);

				await GameHarness.Frames(90);
				await LeaveByTheEntrance(dungeon);
				return (lit, trapShown, game.player.HP < hp, Dungeons.CurrentDungeon, game.player.currentLocation == dungeon.lair.GetTopLevelLocation(),
					Faults().Where(e => !DungeonFaults.Any(e.Contains)).ToList(), spellNamed);
			});
			Assert.Empty(r.Item6);
			Assert.True(r.lit);
			Assert.True(r.trapShown);
			Assert.True(r.Item3);
			Assert.Null(r.CurrentDungeon);
			Assert.True(r.Item5);
			Assert.True(r.spellNamed);
		}

		// The way between two rooms of the first level (the facings of the doors to go through), through open doors
		// into rooms not under water, past the fewest patrols; null if there is none.
		private static List<WallFacing> WayBetween(Card from, Card to)
		{
			var ways = new Dictionary<Card, (int patrols, List<WallFacing> way)> { [from] = (0, new()) };
			var open = new List<Card> { from };
			while (open.Count > 0)
			{
				Card card = open.OrderBy(c => ways[c].patrols).First();
				open.Remove(card);
				foreach ((WallFacing facing, Card next) in card.connectedRooms)
				{
					DoorSharedData door = card.dungeonRoomModel.roomFeatures.OfType<Door>().FirstOrDefault(d => d.facing == facing)?.doorSharedData;
					int patrols = ways[card].patrols + (next?.patrol != null ? 1 : 0);
					if (next == null || next.dungeonLevel != 0 || next.roomIsfullyFlooded || door?.GetDoorState() != DoorStates.Open || ways.TryGetValue(next, out var known) && known.patrols <= patrols)
						continue;
					ways[next] = (patrols, ways[card].way.Append(facing).ToList());
					open.Add(next);
				}
			}
			return ways.TryGetValue(to, out var found) ? found.way : null;
		}

		// The event card up (a skill's insight, an ambush) clicked away, as the player does before going on.
		private static bool CardClickedAway()
		{
			if (!EventCardManager.IsCardActive)
				return false;
			if (!GameHarness.Get<bool>(EventCardManager.Instance, "isCardAnimating"))
				EventCardManager.Instance.cardGameObject.GetComponent<Button>().onClick.Invoke();
			return true;
		}

		// The player's moves (MoveWithDoorsOnClick) along a way, the cards on the way clicked away; a room with a patrol springs
		// its ambush, whose card starts the battle, fought with Spark (the turn passed when too few AP are left) until won; its
		// results closed, the player is back in the room.
		private static async Task Walk(Dungeon dungeon, IEnumerable<WallFacing> way)
		{
			foreach (WallFacing facing in way)
			{
				Card next = dungeon.currentCard.connectedRooms[facing];
				await GameHarness.Until(() =>
				{
					if (!CardClickedAway())
						((SceneDungeon)HUDController.Instance.currentScene).MoveWithDoorsOnClick(facing);
					return dungeon.currentCard == next;
				}, 20);
				if (next.patrol == null)
					continue;
				await GameHarness.Until(() => !CardClickedAway() && SceneCombat.battle?.Enemies.Count > 0 && !SceneCombat.battle.IsCombatFinished(), 30);
				Battle battle = SceneCombat.battle;
				while (!battle.IsCombatFinished())
				{
					await PlayersTurn();
					if (battle.IsCombatFinished()) break;
					if (battle.Player.ap >= 2) await Cast("spell_spark", battle.Enemies.First());
					else
					{
						// The AP left stay through the enemies' turn: the next pass waits for the player's next turn.
						int turn = battle.turnsTaken;
						UnityEngine.Object.FindObjectOfType<UIButtonPassTurn>().OnClickedLeft();
						await GameHarness.Until(() => battle.turnsTaken > turn || battle.IsCombatFinished(), 30);
					}
					await GameHarness.Frames(2);
				}
				await GameHarness.Until(() => UnityEngine.Object.FindObjectOfType<CombatResultsUI>() != null);
				CloseResults();
				await BackOnTheMap();
				await InTheDungeon();
			}
		}

		// A goblin lair (the world's, else the console's) whose first level has a locked door, walked as the player walks it:
		// the keyboard's moves to the room that holds its key, the key room, entered, hides the key in one of its searchables,
		// whose click (RoomFeatureDungeon.OnClick, as the mouse's ray gives it) shows the find on an event card, and its Take
		// puts the key in the inventory; the move at the locked door opens its encounter, whose "Unlock with ... Key" opens it,
		// and the next move goes through. (A lair whose key lies in a trapped searchable is left for the next.)
		[Fact]
		public void ALockedDoorOpensWithTheKeyLootedFromItsRoom()
		{
			Game game = NewGameKnowingSpells();
			var r = GameHarness.Run(async () =>
			{
				var entries = game.world.lairs.Where(l => l.race.type == RaceType.Goblin).OrderBy(l => l.DistanceTo(game.player.currentLocation))
					.Select(l => (System.Func<Task>)(() => { GameHarness.Call(l.ParentLocation, "VisitLair", l); return InTheDungeon(); }))
					.Concat(new[] { "a", "b", "c", "d", "e" }.Select(seed => (System.Func<Task>)(() => GenerateGoblinLair(seed))));
				foreach (System.Func<Task> enter in entries)
				{
					await enter();
					Dungeon dungeon = Dungeons.CurrentDungeon;
					var torch = new Torch();
					game.player.inventory.Add(torch);
					torch.Use();
					var plan = dungeon.dungeonLevels[0].cards.SelectMany(c => c.dungeonRoomModel.roomFeatures.OfType<Door>().Where(d => d.doorSharedData.GetDoorState() == DoorStates.Locked)
						.Select(d => (room: c, door: d, toKey: WayBetween(dungeon.currentCard, d.doorSharedData.keyRoom), back: WayBetween(d.doorSharedData.keyRoom, c))))
						.FirstOrDefault(l => l.toKey != null && l.back != null);
					if (plan.room != null)
					{
						await Walk(dungeon, plan.toKey);
						RoomFeatureDungeon spot = dungeon.currentCard.dungeonRoomModel.searchables.FirstOrDefault(s => s.items.Any(i => i.item is DungeonKey));
						if (spot?.Trapped == false)
						{
							var key = (DungeonKey)spot.items.First(i => i.item is DungeonKey).item;
							spot.OnClick((SceneDungeon)HUDController.Instance.currentScene);
							await GameHarness.Until(() =>
							{
								if (EventCardManager.IsCardActive && !GameHarness.Get<bool>(EventCardManager.Instance, "isCardAnimating"))
									UnityEngine.Object.FindObjectsOfType<EventCardButton>().FirstOrDefault(b => b.GetComponentInChildren<TMPro.TextMeshProUGUI>().text == "Take")
										?.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));
								return !EventCardManager.IsCardActive;
							}, 20);
							bool looted = game.player.inventory.HasItemWithId(key.id);

							await Walk(dungeon, plan.back);
							EncounterManagerUI ui = HUDController.Instance.encounterManagerUI;
							await GameHarness.Until(() =>
							{
								if (!CardClickedAway() && ui.CurrentEncounter == null)
									((SceneDungeon)HUDController.Instance.currentScene).MoveWithDoorsOnClick(plan.door.facing);
								return ui.CurrentEncounter is EncounterDoor && ui.encounterMenu.selectionList.Any();
							}, 10);
							ui.encounterMenu.selectionList.Single(o => o.nameText.text.Contains("Unlock with " + key.color)).Submit();
							bool opened = plan.door.doorSharedData.GetDoorState() == DoorStates.Open;
							ui.encounterMenu.selectionList.Single(o => o.nameText.text.EndsWith("Close")).Submit();
							await GameHarness.Until(() => ui.CurrentEncounter == null);
							Card beyond = plan.room.connectedRooms[plan.door.facing];
							await Walk(dungeon, new[] { plan.door.facing });
							return (looted, opened, dungeon.currentCard == beyond, Faults().Where(e => !DungeonFaults.Any(e.Contains)).ToList());
						}
					}
					await LeaveByTheEntrance(dungeon);
				}
				return (false, false, false, Faults());
			}, 180);
			Assert.Empty(r.Item4);
			Assert.True(r.Item1);
			Assert.True(r.Item2);
			Assert.True(r.Item3);
		}

		// A goblin lair from the console, whose second level the console's Dungeon.GoDownALevel reaches (the first level's
		// stairway lies behind a locked door), after an ambush on the first level won: the stairway up's click (RoomFeatureDungeon.OnClick, on the scene
		// the HUD holds) climbs back to the entrance, and Shift+Up there leaves the dungeon, back to the map, with no error.
		[Fact]
		public void ADungeonLevelIsClimbedAndTheDungeonLeftFromItsEntrance()
		{
			Game game = NewGameKnowingSpells();
			var r = GameHarness.Run(async () =>
			{
				foreach (string seed in new[] { "a", "b", "d", "e" })
				{
					await GenerateGoblinLair(seed);
					if (Dungeons.CurrentDungeon.dungeonLevels.Count > 1)
						break;
					await LeaveByTheEntrance(Dungeons.CurrentDungeon);
				}
				Dungeon dungeon = Dungeons.CurrentDungeon;
				Card entrance = dungeon.currentCard;
				var torch = new Torch();
				game.player.inventory.Add(torch);
				torch.Use();
				await Walk(dungeon, dungeon.dungeonLevels[0].cards.Where(c => c?.patrol != null).Select(c => WayBetween(entrance, c)).First(w => w != null));
				await Walk(dungeon, WayBetween(dungeon.currentCard, entrance));
				await GameHarness.Until(() => { QFSW.QC.QuantumConsoleProcessor.InvokeCommand("Dungeon.GoDownALevel"); return dungeon.currentLevelIndex == 1; }, 10);
				CardType arrival = dungeon.currentCard.cardType;
				Stairway stairway = dungeon.currentCard.dungeonRoomModel.roomFeatures.OfType<Stairway>().Single();
				await GameHarness.Until(() => { stairway.OnClick((SceneDungeon)HUDController.Instance.currentScene); return dungeon.currentLevelIndex == 0; }, 10);
				bool atTheEntrance = dungeon.currentCard == entrance;
				await LeaveByTheEntrance(dungeon);
				return (arrival, atTheEntrance, game.player.currentLocation == dungeon.lair.GetTopLevelLocation(), Faults().Where(e => !DungeonFaults.Any(e.Contains)).ToList());
			});
			Assert.Empty(r.Item4);
			Assert.Equal(CardType.StairwayUp, r.arrival);
			Assert.True(r.atTheEntrance);
			Assert.True(r.Item3);
		}

		// The world's spell: the developer tools' cast of Spark outside battle (not a console command: it has no [Command]),
		// whose trigger trains Fire. Research at the library
		// (basic) and the advanced research, and an experiment in the blast chamber, each pass their time behind the fade,
		// give the school XP and show their summary.
		[Fact]
		public void SpellsInTheWorldResearchAndAnExperiment()
		{
			Game game = NewGameKnowingSpells();
			var r = GameHarness.Run(async () =>
			{
				var fireExp = game.player.GetStats().GetStatExpProgress(Stat.Fire);
				DeveloperTools.DevPlayer.Spells.CastSpellInWorldByTemplateId("spell_spark");
				bool castTrained = game.player.GetStats().GetStatExpProgress(Stat.Fire) != fireExp;

				var summaries = new List<(string, ulong, float)>();
				foreach (System.Action job in new System.Action[] { () => MagicResearch.BasicResearch(School.Ice), () => MagicResearch.AdvancedResearch(School.Ice), MagicExperiment.Experiment })
				{
					ulong minutes = game.Now.pureMinutes;
					float xp = game.player.statExp.GetExpController(Stat.Ice).GetAllTime();
					job();
					await GameHarness.Until(() => UnityEngine.Object.FindObjectOfType<WindowSummary>() != null);
					WindowSummary summary = UnityEngine.Object.FindObjectOfType<WindowSummary>();
					summaries.Add((GameHarness.Get<TMPro.TMP_Text>(summary, "titleText").text, game.Now.pureMinutes - minutes, game.player.statExp.GetExpController(Stat.Ice).GetAllTime() - xp));
					GameHarness.Call(summary, "Close");
					await GameHarness.Frames(2);
				}
				return (castTrained, summaries);
			});
			Assert.True(r.castTrained);
			Assert.Equal(new[] { "Research Complete", "Research Complete", "Experiment Complete" }, r.summaries.Select(s => s.Item1));
			Assert.All(r.summaries, s => Assert.True(s.Item2 > 0));
			Assert.All(r.summaries.Take(2), s => Assert.True(s.Item3 > 0));
		}

		// The bigger battles the game asks for (a dungeon's ambush, at its exit most, a strong rival, the console's random
		// difficulty): the console's hard and boss battles each start with a family's layout of enemies, with no error logged.
		[Fact]
		public void HardAndBossBattlesStartWithTheirEnemies()
		{
			foreach (string difficulty in new[] { "hard", "boss" })
			{
				GameHarness.StartNewGame();
				var r = GameHarness.Run(async () =>
				{
					QFSW.QC.QuantumConsoleProcessor.InvokeCommand($"Combat.SpawnBattle Goblin {difficulty} terrain_dungeon1");
					await GameHarness.Until(() => SceneCombat.battle?.terrain?.guid == "terrain_dungeon1" && SceneCombat.battle.Enemies.Count > 0);
					await PlayersTurn();
					return (SceneCombat.battle.Enemies.Count, Faults());
				});
				EndBattleAndGame();
				Assert.Empty(r.Item2);
				Assert.True(r.Count >= 2);
			}
		}

		// A refusal in battle reaches the battle's own notice panel: the run button with less than 2 AP left.
		[Fact]
		public void RunningAwayWithoutTheAPShowsTheBattlesNotice()
		{
			Game game = GameHarness.StartNewGame();
			string notice = GameHarness.Run(async () =>
			{
				await WolvesOnTheOpenField(game);
				SceneCombat.battle.Player.ap = 1;
				UnityEngine.Object.FindObjectOfType<UIButtonRun>().OnClickedLeft();
				return GameHarness.Get<TMPro.TextMeshProUGUI>(UnityEngine.Object.FindObjectOfType<WindowNotificationPanel>(), "notificationText").text;
			});
			Assert.Equal("2 AP required to run away.", notice);
		}

		// The run button clicked while a card is up: the player is told to wrap the card up, and keeps the player's actions
		// (the Pass Turn button stays on).
		[Fact]
		public void RunningAwayWhileACardIsUpKeepsThePlayersActions()
		{
			Game game = GameHarness.StartNewGame();
			var r = GameHarness.Run(async () =>
			{
				await WolvesOnTheOpenField(game);
				_ = EventCardManager.QueueEventCard(new EventCardData("A Card", Stat.Run.ToString(), "", EventCardAction.None));
				await GameHarness.Until(() => EventCardManager.IsCardActive);
				UnityEngine.Object.FindObjectOfType<UIButtonRun>().OnClickedLeft();
				return (GameHarness.Get<TMPro.TextMeshProUGUI>(UnityEngine.Object.FindObjectOfType<WindowNotificationPanel>(), "notificationText").text,
					UnityEngine.Object.FindObjectOfType<UIButtonPassTurn>().IsEnabled);
			});
			Assert.Equal(("Wrap up the existing card event before trying to flee again.", true), r);
		}

		// A battle the game starts with a plan (Game.SpawnBattle), the wolves on the open field: with the player's last
		// health the turn is passed, the wolves bite, and the defeat ends the game (GameOver: scene SceneGameOver); its Continue
		// goes on to the funeral, and the funeral's to the title screen.
		[Fact]
		public void ADefeatEndsTheGame()
		{
			Game game = GameHarness.StartNewGame();
			var r = GameHarness.Run(async () =>
			{
				await WolvesOnTheOpenField(game);
				Battle battle = SceneCombat.battle;
				battle.Player.Get<HealthComponent>().hp = 1;
				List<string> enemies = battle.Enemies.Select(e => e.template.GetGuid()).Distinct().ToList();
				UnityEngine.Object.FindObjectOfType<UIButtonPassTurn>().OnClickedLeft();
				await GameHarness.Until(() => battle.IsCombatFinished());
				BattleResult result = battle.GetBattleOverRecord().battleResult;
				// The screen is clicked once the game over's loading screen has ended, as the player sees it: a return to the title
				// started while that loading screen fades out is piled onto its finished queue and never runs.
				await GameHarness.Until(() => UnityEngine.Object.FindObjectOfType<GameOverController>() != null && !GameHarness.LoadingScreenOpen, 60);
				GameObject screen = UnityEngine.Object.FindObjectOfType<GameOverController>().gameObject;
				screen.GetChildByCustomTag<Button>("ContinueButtonDead").onClick.Invoke();
				var funeral = screen.GetChildByCustomTag<Button>("ContinueButtonFuneral");
				await GameHarness.Until(() => funeral.gameObject.activeInHierarchy);
				string opening = screen.GetChildrenByCustomTag<TMPro.TMP_Text>("TextBlock")[0].text;
				funeral.onClick.Invoke();
				await GameHarness.Until(() => UnityEngine.Object.FindObjectOfType<TitleScreen>() != null, 60);
				return (result, game.gameOverReason, enemies, opening);
			});
			Assert.Equal(BattleResult.PlayerDied, r.Item1);
			Assert.Equal(GameOverReason.Dead, r.Item2);
			Assert.Equal(new List<string> { "unit_grey_wolf" }, r.Item3);
			Assert.NotEmpty(r.Item4);
		}

		// A rival attacked (Game.AttackRival, with the rivals' family in town as Game.AttackCharacter does): the battle starts in
		// scene Combat with the rival in its context, and the player's turn waits; a second rival's battle after it takes the
		// family's other layout, with no error.
		[Fact]
		public void AttackingARivalStartsItsBattle()
		{
			for (int i = 0; i < 2; i++)
			{
				Game game = GameHarness.StartNewGame();
				var r = GameHarness.Run(async () =>
				{
					Character rival = game.world.towns.SelectMany(t => t.AdultNPCs).First();
					_ = game.AttackRival("family_Rivals_Fire", "easy", "terrain_town", rival);
					await GameHarness.Until(() => SceneCombat.battle?.terrain?.guid == "terrain_town" && SceneCombat.battle.Enemies.Count > 0);
					await PlayersTurn();
					Battle battle = SceneCombat.battle;
					return (await battle.context.Get<ValueFunctionTargetPrimaryRival, Character>() == rival, battle.Enemies.Select(e => e.template.GetGuid()).Distinct().ToList(),
						battle.Player.ap, Faults());
				});
				EndBattleAndGame();
				Assert.Empty(r.Item4);
				Assert.True(r.Item1);
				Assert.Equal(new List<string> { "unit_rival_mage" }, r.Item2);
				Assert.Equal(3, r.Item3);
			}
		}

		// A companion attacked from its row in the HUD's companion list (CharacterDisplayUI.AttackCharacter): its battle
		// starts in scene Combat with the companion as the rival.
		[Fact]
		public void AttackingACompanionFromItsRowStartsItsBattle()
		{
			GameHarness.StartNewGame();
			var r = GameHarness.Run(async () =>
			{
				QFSW.QC.QuantumConsoleProcessor.InvokeCommand("SummonCompanion");
				await GameHarness.Frames(1);
				var row = Object.FindObjectOfType<AccompanyUI>().GetComponentsInChildren<CharacterDisplayUI>().First();
				row.AttackCharacter();
				await GameHarness.Until(() => SceneCombat.battle?.terrain?.guid == "terrain_town" && SceneCombat.battle.Enemies.Count > 0);
				return await SceneCombat.battle.context.Get<ValueFunctionTargetPrimaryRival, Character>() == row.character;
			});
			EndBattleAndGame();
			Assert.True(r);
		}
	}
}
