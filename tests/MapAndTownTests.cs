using System.Linq;
using System.Threading.Tasks;
using Archmage.BuffSystem;
using QFSW.QC;
using Defiance;
using UnityEngine;
using Xunit;

namespace Archmage.Tests
{
	/// <summary> In play on the map and in towns: travel, passing time, weather, town life, the calendar. </summary>
	public class MapAndTownTests : System.IDisposable
	{
		// The game in play closes (its scenes unload, as on the way back to the title screen), so it reacts to no later test;
		// the player eats when hungry again, as the settings leave it by default.
		public void Dispose() => GameHarness.Run(async () =>
		{
			ApplicationMaster.Instance.Settings.doAutoEat = true;
			await ApplicationMaster.Instance.StartCoroutine(ApplicationMaster.Instance.UnloadGameplayScenes()).ToAsync();
		});

		private static async Task Settle(Game game)
		{
			await GameHarness.Until(() => !game.traveling && !game.areMapInstancesMoving && LoadingScreenManager.Instance.LoadingProgress >= 1);
			await GameHarness.Frames(2);
		}

		// The game menu's Save, then the title screen's Continue: the saved game, loaded.
		private static async Task<Game> SaveAndContinue()
		{
			HUDController.Instance.GetChildByCustomTag<UnityEngine.UI.Button>("ButtonGameMenu").onClick.Invoke();
			WindowSettings.instance.GetChildByCustomTag<UnityEngine.UI.Button>("ButtonSave").onClick.Invoke();
			await GameHarness.Until(() => !ApplicationMaster.isSaving);
			WindowSettings.instance.GetChildByCustomTag<UnityEngine.UI.Button>("ButtonCancel").onClick.Invoke();
			TitleScreen title = await GameHarness.OpenTitleScreen();
			GameHarness.Get<UnityEngine.UI.Button>(title, "buttonContinue").onClick.Invoke();
			return await GameHarness.InPlay(300);
		}

		private static string NoticeShown() => GameHarness.Get<TMPro.TextMeshProUGUI>(Object.FindObjectOfType<WindowNotificationPanel>(), "notificationText").text;

		// The hex map's click handler: a neighbouring hex (the time its path takes passes), a water hex refused with its
		// notice, another town reached hex by hex.
		[Fact]
		public void TravelByTheHexMap()
		{
			Game game = GameHarness.StartNewGame();
			GameHarness.Run(async () =>
			{
				Player p = game.player;
				Location start = p.currentLocation.GetTopLevelLocation();
				Location next = start.GetNeighbors().First(l => !l.IsWaterTile && l.GetTownAtLocation() == null);
				var before = new WorldDate(game.Now);
				ulong minutes = game.GetTravelMinutesForCharacter(start, next, p);
				game.GUIMoveToLocation(next);
				await Settle(game);
				Assert.Same(next, p.currentLocation);
				Assert.Equal(SceneSetup.HexMap, game.sceneSetup);
				Assert.IsType<SceneHexMap>(HUDController.Instance.currentScene);
				Assert.Equal(before.pureMinutes + minutes, game.Now.pureMinutes);

				// Any encounter on the walks is run from, the dice forced from the console.
				QuantumConsoleProcessor.InvokeCommand("Game.ForceDiceValue 20");
				try
				{
					// Walk to the shore of the nearest water, then try to step into it.
					Location water = game.world.waterTiles.OrderBy(w => w.DistanceTo(p.currentLocation)).First();
					for (int i = 0; i < 30 && !p.currentLocation.GetNeighbors().Contains(water); i++)
					{
						game.GUIMoveToLocation(water);
						await Settle(game);
						await PeopleTests.PlayToTheEnd(HUDController.Instance.encounterManagerUI, "Run", "Leave");
					}
					Location shore = p.currentLocation;
					game.GUIMoveToLocation(water);
					await Settle(game);
					Assert.Same(shore, p.currentLocation);
					Assert.Equal("You cannot go to that location right now.", NoticeShown());

					Town other = game.world.towns.Where(t => t != p.Hometown).OrderBy(t => t.DistanceTo(p.currentLocation)).First();
					await PeopleTests.WalkToAndOpenTheHexMenu(game, other);
					Assert.True(p.currentLocation.IsSameHex(other));
				}
				finally { QuantumConsoleProcessor.InvokeCommand("Game.DisableForcedDiceValue"); }
				if (!game.Now.IsSunUp()) await Choose(game, "Wait Until Open");
				Assert.Contains(Menu.menuItems.OfType<MenuOption>(), o => o.title is "Enter Town" or "Enter Town Gate");
			});
		}

		private static async Task Choose(Game game, string title)
		{
			MenuOption option = Menu.menuItems.OfType<MenuOption>().First(o => o.title == title);
			option.method(option.payload);
			await Settle(game);
		}

		// A town from the hex's menu ("Enter Town Gate"), the town's menu of buildings (their hours and closing day),
		// a building and its people at work.
		[Fact]
		public void EnterATownAndABuildingFromTheirMenus()
		{
			Game game = GameHarness.StartNewGame();
			GameHarness.Run(async () =>
			{
				Town town = game.player.Hometown;
				if (!game.Now.IsSunUp()) await Choose(game, "Wait Until Open");
				bool saved = false;
				GameSaveSystems.GameSaver.OnAfterSaving += () => saved = true;
				await Choose(game, town.walled ? "Enter Town Gate" : "Enter Town");
				await GameHarness.Until(() => saved); // entering a town autosaves
				Assert.Same(town, game.player.currentLocation);
				Assert.Equal(SceneSetup.InsideTown, game.sceneSetup);
				Assert.IsType<SceneTown>(HUDController.Instance.currentScene);
				var buildings = Menu.menuItems.OfType<MenuOption>().Where(o => o.payload is Building).ToList();
				Assert.Equal(town.Buildings.Count(b => b.canVisit && !(b is Home)), buildings.Count);
				Assert.Contains(buildings, o => o.tooltip.Contains("Closed: Sol"));

				MenuOption open = buildings.First(o => o.active && ((Building)o.payload).GetWorkersActive().Any());
				var building = (Building)open.payload;
				await Choose(game, open.title);
				Assert.Same(building, game.player.currentLocation);
				Assert.Equal(SceneSetup.InsideBuilding, game.sceneSetup);
				Assert.Contains(building.GetAllPeopleHere(), c => c.Job?.workplace == building);
				Assert.NotNull(game.CurrentNPC);
			});
		}

		// The player's map icon (its art not shipped: a blank sprite and animator) moves with a hex move to the new hex.
		[Fact]
		public void ThePlayersMapIconMovesWithAHexMove()
		{
			Game game = GameHarness.StartNewGame();
			var r = GameHarness.Run(async () =>
			{
				Location first = game.player.currentLocation.GetTopLevelLocation().GetNeighbors().First(l => !l.IsWaterTile && l.GetTownAtLocation() == null);
				game.GUIMoveToLocation(first);
				await Settle(game);
				Location next = first.GetNeighbors().First(l => !l.IsWaterTile && l.GetTownAtLocation() == null);
				UnityEngine.Transform icon = Object.FindObjectsOfType<SpriteRenderer>().First(i => i.name == game.player.GetMapIcon() + "_icon").transform;
				Vector3 before = icon.position;
				game.GUIMoveToLocation(next);
				await Settle(game);
				return (before, icon.position, HUDController.Instance.hexMapUI.Get3dPositionOfLocationHexLayer(next, HexMapLayer.DynamicMapIcons));
			});
			Assert.NotEqual(r.before, r.Item2);
			Assert.Equal(r.Item3.x, r.Item2.x, 3);
		}

		// The hex map hidden for the hex's own view and shown again, twice, with the home town visited: its name is drawn anew
		// each time, once.
		[Fact]
		public void TheMapsTownNameIsDrawnOnceAfterTheMapIsHiddenAndShown()
		{
			Game game = GameHarness.StartNewGame();
			var r = GameHarness.Run(async () =>
			{
				async Task<int> HideAndShow()
				{
					HUDController.Instance.ChangeSceneSetup(SceneSetup.HexExploration);
					await Settle(game);
					HUDController.Instance.ChangeSceneSetup(SceneSetup.HexMap);
					await Settle(game);
					return Object.FindObjectsOfType<MapTownName>().Count(n => n.town == game.player.Hometown);
				}
				await Settle(game);
				game.player.Hometown.visited = true;
				return (await HideAndShow(), await HideAndShow(), game.sceneSetup);
			});
			Assert.Equal(SceneSetup.HexMap, r.sceneSetup);
			Assert.Equal((1, 1), (r.Item1, r.Item2));
		}

		// A town's land claim (its town hall sells one) used on a hex beside the town ("Claim Land" in the hex's menu) lets the
		// player build there ("Build a Building"): the building chosen stands on the hex and costs its gold.
		[Fact]
		public void ABuildingOnClaimedLandCostsItsGold()
		{
			Game game = GameHarness.StartNewGame();
			var r = GameHarness.Run(async () =>
			{
				Location hex = game.player.currentLocation.GetTopLevelLocation().GetNeighbors().First(l => !l.IsWaterTile && l.GetTownAtLocation() == null);
				game.GUIMoveToLocation(hex);
				await Settle(game);
				game.player.inventory.Add(new HexLandClaim(game.player.Hometown));
				game.player.inventory.AddGold(10000);
				HUDController.Instance.ChangeSceneSetup(SceneSetup.HexExploration);
				await Settle(game);
				await Choose(game, "Claim Land");
				await Choose(game, "Build a Building");
				MenuOption build = Menu.menuItems.OfType<MenuOption>().First(o => o.payload is Building b && b.buildingCost > 0 && o.active);
				var building = (Building)build.payload;
				int gold = game.player.inventory.Gold;
				await Choose(game, build.title);
				return (gold - game.player.inventory.Gold, building.buildingCost, hex.Buildings.Contains(building));
			});
			Assert.Equal(r.Item2, r.Item1);
			Assert.True(r.Item3);
		}

		// A destroyed town (the console's Town.Destroy) leaves ruins: explored, their menu's search shows its summary
		// (ShowTownLootSummary from Location), and its Continue hides it with all its parts; with
		// the cost in hand "Build Town" opens the founding window (ShowNewTownWindow from TownRuins), both hidden until then,
		// whose Submit starts the building under the name given and the affiliation chosen in its dropdown (the scene's options),
		// closing the window with its parts. Saved and continued from the title screen, the ruins come back in their place
		// with their fields.
		[Fact]
		public void TheRuinsOfADestroyedTownAreSearchedAndFoundedAnew()
		{
			Game game = GameHarness.StartNewGame();
			var r = GameHarness.Run(async () =>
			{
				QuantumConsoleProcessor.InvokeCommand("Town.Destroy");
				await Settle(game);
				// The hex map's click on the player's own hex explores it.
				HUDController.Instance.ChangeSceneSetup(SceneSetup.HexExploration);
				await Settle(game);
				TownRuins ruins = game.player.currentLocation.GetRuinsAtLocation();
				var loot = Object.FindObjectOfType<TownLootSummaryUI>().gameObject;
				var founding = Object.FindObjectOfType<NewTownUI>().gameObject;
				bool hidden = !loot.GetChildByCustomTag("Town Loot Summary Panel").activeSelf && !founding.GetChildByCustomTag("New Town UI").activeSelf;
				// A seeded search: a critical failure's Continue would start the bandits' battle.
				QuantumConsoleProcessor.InvokeCommand("System.SetRandomSeed ruins");
				await Choose(game, "Search Ruins");
				string searched = loot.GetChildByCustomTag<TMPro.TMP_Text>("Search Time Text").text;
				bool shown = loot.GetChildByCustomTag("Town Loot Summary Panel").activeSelf;
				bool bandits = loot.GetChildByCustomTag("Bandit Attack Panel").activeSelf;
				loot.GetChildByCustomTag<UnityEngine.UI.Button>("Continue Button").onClick.Invoke();
				bool closed = loot.GetComponentsInChildren<CustomTag>().Length == 0;

				game.player.inventory.AddGold(Constants.townRebuildCostGold);
				game.player.inventory.Add(new Wood(), Constants.townRebuildCostWood, true);
				game.player.inventory.Add(new Stone(), Constants.townRebuildCostStone, true);
				HUDController.Instance.ChangeSceneSetup(SceneSetup.HexExploration);
				await Settle(game);
				hidden &= !founding.GetChildByCustomTag("New Town UI").activeSelf;
				await Choose(game, "Build Town");
				bool opened = founding.GetChildByCustomTag("New Town UI").activeSelf;
				founding.GetChildByCustomTag<TMPro.TMP_InputField>("Name Input").text = "Newhold";
				var affiliation = founding.GetChildByCustomTag<TMPro.TMP_Dropdown>("Affiliation Dropdown");
				affiliation.value = affiliation.options.Count - 1;
				founding.GetChildByCustomTag<UnityEngine.UI.Button>("Submit Button").onClick.Invoke();
				bool canBuild = ruins.CanBuild(), chosen = GameHarness.Get<string>(ruins, "newTownAffiliation") == affiliation.options[^1].text;
				int options = affiliation.options.Count;
				closed &= founding.GetComponentsInChildren<CustomTag>().Length == 0;
				var errors = GameHarness.Errors.ToList();

				Game loaded = await SaveAndContinue();
				TownRuins back = loaded.world.townRuinsDictionary[ruins.Position];
				return (searched, shown, opened, GameHarness.Get<string>(ruins, "newTownName"), canBuild, options > 1 && chosen,
					(ruins.name, ruins.GetLootOpportunities()), (back.name, back.GetLootOpportunities(), GameHarness.Get<string>(back, "newTownName")), hidden, closed, errors, bandits);
			}, 400);
			Assert.True(r.hidden);
			Assert.StartsWith("You searched the ruins for ", r.searched);
			Assert.True(r.shown);
			Assert.False(r.bandits);
			Assert.True(r.closed);
			Assert.Empty(r.errors);
			Assert.True(r.opened);
			Assert.Equal("Newhold", r.Item4);
			Assert.False(r.Item5);
			Assert.True(r.Item6);
			Assert.Equal((r.Item7.name, r.Item7.Item2, "Newhold"), r.Item8);
		}

		// The console's Town.Destroy with the player in one of the town's buildings moves the player out to the map first, as
		// from the town itself: the console's way out (Player.TravelToParentLocation) leaves him on the map with no error.
		// A town founded anew on the ruins (TownRuins.GenerateTown, the founding time passed from the console) stands on its
		// hex as a founded town does: entered from the hex's menu and left, the player is back on the hex.
		[Fact]
		public void ADestroyedTownMovesThePlayerOutAndOneFoundedAnewIsLeftOntoItsHex()
		{
			Game game = GameHarness.StartNewGame();
			GameHarness.Run(async () =>
			{
				Town home = game.player.Hometown;
				if (!game.Now.IsSunUp()) await Choose(game, "Wait Until Open");
				await Choose(game, home.walled ? "Enter Town Gate" : "Enter Town");
				await Choose(game, Menu.menuItems.OfType<MenuOption>().First(o => o.payload is Building && o.active).title);
				QuantumConsoleProcessor.InvokeCommand("Town.Destroy");
				await Settle(game);
				QuantumConsoleProcessor.InvokeCommand("Player.TravelToParentLocation");
				await Settle(game);
				// A travel encounter met on the map (its roll as the map's icons stop) is ended from the console, back on the map.
				if (HUDController.Instance.encounterManagerUI.CurrentEncounter != null) QuantumConsoleProcessor.InvokeCommand("Encounter.End");
				Location hex = game.player.currentLocation;
				Assert.Same(hex.GetTopLevelLocation(), hex);
				Assert.Equal(SceneSetup.HexMap, game.sceneSetup);
				Assert.Empty(GameHarness.Errors);
				game.player.inventory.AddGold(Constants.townRebuildCostGold);
				game.player.inventory.Add(new Wood(), Constants.townRebuildCostWood, true);
				game.player.inventory.Add(new Stone(), Constants.townRebuildCostStone, true);
				HUDController.Instance.ChangeSceneSetup(SceneSetup.HexExploration);
				await Settle(game);
				await Choose(game, "Build Town");
				var founding = Object.FindObjectOfType<NewTownUI>().gameObject;
				founding.GetChildByCustomTag<TMPro.TMP_InputField>("Name Input").text = "Newhold";
				founding.GetChildByCustomTag<UnityEngine.UI.Button>("Submit Button").onClick.Invoke();
				QuantumConsoleProcessor.InvokeCommand("Game.PassDays 29");
				await Settle(game);
				Town town = hex.GetTownAtLocation();
				if (!game.Now.IsSunUp()) await Choose(game, "Wait Until Open");
				await Choose(game, town.walled ? "Enter Town Gate" : "Enter Town");
				Assert.Same(town, game.player.currentLocation);
				await Choose(game, Tag.Highlight("Leave"));
				Assert.Same(hex, game.player.currentLocation);
				// No error in the founding; the new town's life up to now logs the trade and quest sources its world lacks (town life's part).
				Assert.Empty(GameHarness.Errors.Where(e => !e.Contains("Unable to find a trade source") && !e.Contains("Unable to create a quest source")));
			});
		}

		// A town the player never entered (its buildings never made), destroyed from its hex, logs no error.
		[Fact]
		public void ATownNeverEnteredIsDestroyedWithNoError()
		{
			Game game = GameHarness.StartNewGame();
			GameHarness.Run(async () =>
			{
				Town other = game.world.towns.First(t => t != game.player.Hometown);
				QuantumConsoleProcessor.InvokeCommand($"Map.TeleportTo \"{other.name}\"");
				await Settle(game);
				QuantumConsoleProcessor.InvokeCommand("Town.Destroy");
				await Settle(game);
				Assert.DoesNotContain(other, game.world.towns);
				Assert.Empty(GameHarness.Errors);
			});
		}

		// The screens of the town that answer the game's broadcasts: entering the town, the HUD shows the town's stats
		// (ShowTownStats) with the town's rows, the bird's-eye view draws the town (LoadBirdsEyeView from SceneSwitcher),
		// rain on the town shows on the HUD (UpdateWeather), and a right-clicked hex's menu marks the hex on the map.
		[Fact]
		public void TheTownsScreensAnswerTheirBroadcasts()
		{
			Game game = GameHarness.StartNewGame();
			var r = GameHarness.Run(async () =>
			{
				Town town = game.player.Hometown;
				if (!game.Now.IsSunUp()) await Choose(game, "Wait Until Open");
				await Choose(game, town.walled ? "Enter Town Gate" : "Enter Town");
				var stats = Object.FindObjectOfType<UITownStats>();
				var rows = stats.statsTransform.GetComponentsInChildren<TMPro.TextMeshProUGUI>().Select(t => t.text).ToList();
				var birdsEye = Object.FindObjectOfType<BirdsEyeView>();

				town.GetTopLevelLocation().isRaining = true;
				HUDController.Instance.UpdateAllUIToMatchGameState();
				bool rain = HUDController.Instance.gameObject.GetChildByCustomTag("Rain Location").activeSelf;

				Location hex = town.GetTopLevelLocation();
				Messenger<Location>.Broadcast(Events.OnRightClickHex, hex);
				var menu = Object.FindObjectOfType<HexRightClickMenu>().gameObject;
				var buttons = menu.GetChildByCustomTag("MenuButtonLayout").GetComponentsInChildren<UnityEngine.UI.Button>();
				buttons.First(b => b.GetComponentInChildren<TMPro.TMP_Text>().text == "Mark Location").onClick.Invoke();
				return (stats.ParentContainerTransform.activeSelf, stats.title.text, rows, birdsEye.TownParentGo.activeSelf, rain,
					menu.GetChildByCustomTag("Menu").activeSelf, hex.playerNote);
			});
			Assert.True(r.Item1);
			Assert.Equal(game.player.Hometown.name, r.Item2);
			Assert.Contains("Population", r.rows);
			Assert.True(r.Item4);
			Assert.True(r.rain);
			Assert.False(r.Item6);
			Assert.StartsWith("Marked location: ", r.playerNote);
		}

		// The household table (Town.MenuOptionShowCitizenTableHome: ShowCitizenTable, AddCitizenRow): a row for each household
		// the player knows, and a row's click takes the player to that home and closes the table.
		[Fact]
		public void TheHouseholdTableListsTheKnownHouseholds()
		{
			Game game = GameHarness.StartNewGame();
			var r = GameHarness.Run(async () =>
			{
				// The household of a townsperson is made when the game first asks for it (its fact), in the hometown of its first
				// member, a spouse's or a parent's, who may live in another town: the player is taken (the console's Map.TeleportTo)
				// to a town that houses one, and meets one member of three households housed there.
				foreach (Character c in game.world.towns.SelectMany(t => t.npcs).Where(c => c.IsAdult)) c.Get<Household>(Facts.household);
				Town town = game.world.towns.First(t => t.HouseholdsNonEmpty.Any(h => !(h.home is Street)));
				QuantumConsoleProcessor.InvokeCommand($"Map.TeleportTo \"{town.name}\"");
				await Settle(game);
				HUDController.Instance.ChangeSceneSetup(SceneSetup.HexExploration); // a click on the hex the player is on
				await Settle(game);
				if (!game.Now.IsSunUp()) await Choose(game, "Wait Until Open");
				await Choose(game, town.walled ? "Enter Town Gate" : "Enter Town");
				foreach (Household h in town.HouseholdsNonEmpty.Where(h => !(h.home is Street)).Take(3)) game.player.Meet(h.members[0]);
				town.MenuOptionShowCitizenTableHome();
				var panel = Object.FindObjectOfType<CitizenListPanel>();
				bool shown = panel.citizenScrollParentGo.activeSelf;
				var rows = panel.citizenParentTransform.GetComponentsInChildren<CitizenDataRowInputController>();
				var listed = rows.Select(x => x.household).ToList();
				var names = rows.Select(x => x.GetComponent<MarketDataUI>().item.text).ToList();
				rows[0].OnPointerClick(null);
				await Settle(game);
				return (shown, listed, names, town.HouseholdsKnown, game.player.currentLocation, panel.citizenScrollParentGo.activeSelf);
			});
			Assert.True(r.shown);
			Assert.NotEmpty(r.listed);
			Assert.Equal(r.Item4.ToHashSet(), r.listed.ToHashSet());
			Assert.Equal(r.listed.Select(h => h.lastname), r.names);
			Assert.Same(r.listed[0].home, r.Item5);
			Assert.False(r.Item6);
		}

		// Map notes from a right-clicked hex's menu: "Add Note" opens the notes window (OpenLocationNoteEditor), its icon
		// menu (closed once its rows are laid out; the icons' art is not shipped, so it lists none) opens from the icon button,
		// the note written is saved on the hex with the icon shown (the default), and the menu's "Remove Note"
		// (OnDeleteMapNote) clears it.
		[Fact]
		public void AMapNoteIsAddedFromTheHexMenuAndRemoved()
		{
			Game game = GameHarness.StartNewGame();
			var r = GameHarness.Run(async () =>
			{
				Location hex = game.player.currentLocation.GetTopLevelLocation().GetNeighbors().First(l => !l.IsWaterTile);
				var menu = Object.FindObjectOfType<HexRightClickMenu>().gameObject;
				void Press(string title)
				{
					Messenger<Location>.Broadcast(Events.OnRightClickHex, hex);
					menu.GetChildByCustomTag("MenuButtonLayout").GetComponentsInChildren<UnityEngine.UI.Button>()
						.First(b => b.GetComponentInChildren<TMPro.TMP_Text>().text == title).onClick.Invoke();
				}
				Press("Add Note");
				var notes = Object.FindObjectOfType<LocationNotesWindowController>().gameObject;
				var window = notes.GetChildByCustomTag("LocationNotesWindow");
				bool opened = window.activeSelf;
				var iconMenu = notes.GetChildByCustomTag("IconSelectionWindow");
				bool closed = !iconMenu.activeSelf;
				notes.GetChildByCustomTag<UnityEngine.UI.Button>("IconDisplayButton").onClick.Invoke();
				bool icons = closed && iconMenu.activeSelf;
				window.GetChildByCustomTag<TMPro.TMP_InputField>("TextInput").text = "A well by the old oak";
				window.GetChildByCustomTag<UnityEngine.UI.Button>("ButtonPrimary").onClick.Invoke();
				var saved = (hex.playerNote, hex.noteImage, window.activeSelf);
				await GameHarness.Frames(2);
				Press("Remove Note");
				return (opened, icons, saved, hex.HasLocationNote(), hex.noteImage);
			});
			Assert.True(r.opened);
			Assert.True(r.icons);
			Assert.Equal(("A well by the old oak", "SGI_01", false), r.saved);
			Assert.False(r.Item4);
			Assert.Equal("", r.noteImage);
		}

		private sealed class DueAt : Schedulable
		{
			private readonly WorldDate due;
			public WorldDate ranAt;
			public DueAt(WorldDate due) => this.due = due;
			public bool IsReady() => Game.Instance.Now.pureMinutes >= due.pureMinutes;
			public void OnProcessed() => ranAt = new WorldDate(Game.Instance.Now);
		}

		// The HUD's pass-time panel and the console lines: the date moves on, a scheduled event runs once at its hour, the
		// player eats when hungry (the weather over these days: StormsFormAndDriftAndFrontsChange).
		[Fact]
		public void PassTimeFromThePanelAndTheConsole()
		{
			Game game = GameHarness.StartNewGame();
			GameHarness.Run(async () =>
			{
				Player p = game.player;
				var start = new WorldDate(game.Now);
				var due = new DueAt(new WorldDate(start).AddMinutes(150));
				game.ScheduleEvent(due);
				var panel = Object.FindObjectOfType<PassTimeHelper>(true);
				panel.PassTime(5);
				Assert.Equal(start.pureMinutes + 300, game.Now.pureMinutes);
				Assert.Equal(new WorldDate(start).AddMinutes(180).pureMinutes, due.ranAt.pureMinutes);
				panel.GetComponentInChildren<UnityEngine.UI.Button>().onClick.Invoke();
				Assert.Equal(9f, game.Now.Hour);
				Assert.True(game.Now > start);
				// The wait hides the panel; the HUD's pass-time button shows it again for the second night.
				var morning = new WorldDate(game.Now);
				HUDController.Instance.GetChildByCustomTag<UnityEngine.UI.Button>("ButtonPassTime").onClick.Invoke();
				panel.GetComponentInChildren<UnityEngine.UI.Button>().onClick.Invoke();
				Assert.Equal(morning.pureMinutes + WorldDate.minutesPerDay, game.Now.pureMinutes);

				var before = new WorldDate(game.Now);
				QuantumConsoleProcessor.InvokeCommand("Game.PassDays 3");
				Assert.Equal(before.pureMinutes + 3 * WorldDate.minutesPerDay, game.Now.pureMinutes);
				QuantumConsoleProcessor.InvokeCommand("PassWeek");
				Assert.Equal(before.pureMinutes + 10 * WorldDate.minutesPerDay, game.Now.pureMinutes);

				// A month on the road with rations in the pack: the player eats them when hungry, and lives.
				for (int i = 0; i < 8; i++)
					p.inventory.Add(new TrailRations(), true);
				int rations = p.inventory.GetAllItemsSelf().Count(i => i is TrailRations);
				QuantumConsoleProcessor.InvokeCommand("PassMonth");
				Assert.Equal(before.pureMinutes + 40 * WorldDate.minutesPerDay, game.Now.pureMinutes);
				Assert.True(p.inventory.GetAllItemsSelf().Count(i => i is TrailRations) < rations);
				Assert.True(p.Hunger > 0 && p.HP > 0);
				await Settle(game);
			});
		}

		// The calendar's events shown in the window are those of its span, holidays included.
		private static void AssertShowsItsSpan(CalendarUI window)
		{
			var events = window.currentCalendar.events.Where(e => e.date.Between(window.timebarStartDate, window.timebarEndDate)).ToList();
			Assert.NotEmpty(events);
			Assert.Equal(events.Select(e => e.title).OrderBy(t => t), window.timeBarEvents.Where(e => e.iconName == "Event").Select(e => e.eventName).OrderBy(t => t));
		}

		// The HUD's calendar window, opened by the HUD's calendar button, over the weeks about now: the player's calendar with
		// its events and the holidays that fall in them, then a town's calendar, which its archives broadcast (ShowCalendar);
		// the window's close button closes it.
		[Fact]
		public void CalendarWindowShowsTheEventsAndHolidays()
		{
			Game game = GameHarness.StartNewGame(); // 1 Maring
			GameHarness.Run(async () =>
			{
				GameObject window = HUDController.Instance.CalendarParentGo;
				var calendar = window.GetComponent<CalendarUI>();
				Assert.False(window.activeInHierarchy);
				HUDController.Instance.GetChildByCustomTag<UnityEngine.UI.Button>("ButtonCalendar").onClick.Invoke();
				await Settle(game);
				Assert.True(window.activeInHierarchy);
				Assert.Same(game.player.playerCalendar, calendar.currentCalendar);
				Assert.Contains(calendar.timeBarEvents, e => e.eventName == "Expelled!");
				AssertShowsItsSpan(calendar);

				// The filter row of its type turned off drops that type's events from the time bar; turned on, brings them back.
				var row = calendar.GetComponentsInChildren<CalendarFilterOption>().Single(o => o.calendarEventType == CalendarEventType.Calendar).GetComponent<UnityEngine.UI.Toggle>();
				var titles = calendar.currentCalendar.events.Where(e => e.type == CalendarEventType.Calendar).Select(e => e.title).ToList();
				row.isOn = false;
				Assert.DoesNotContain(calendar.timeBarEvents, e => titles.Contains(e.eventName));
				row.isOn = true;
				Assert.Contains(calendar.timeBarEvents, e => e.eventName == "Expelled!");

				// Six weeks on (with food in the pack), the window moves on with the time.
				for (int i = 0; i < 8; i++)
					game.player.inventory.Add(new TrailRations(), true);
				QuantumConsoleProcessor.InvokeCommand("Game.PassDays 45");
				await Settle(game);
				Assert.Equal(game.Now, calendar.timeBarEvents.Single(e => e.eventName == "NOW").eventDate);
				Assert.Contains(calendar.timeBarEvents, e => e.eventName == "Midsummer Hunt"); // 20 Apmer
				AssertShowsItsSpan(calendar);

				Messenger<Calendar>.Broadcast(Events.ShowCalendar, game.player.Hometown.calendar);
				await Settle(game);
				Assert.Same(game.player.Hometown.calendar, calendar.currentCalendar);
				AssertShowsItsSpan(calendar);
				calendar.GetChildByCustomTag<UnityEngine.UI.Button>("ButtonClose").onClick.Invoke();
				Assert.False(window.activeInHierarchy);
			});
		}

		// The jobs' days off are days of the week (1..7, WorldDate.DayOfWeek): the shipped jobs rest on Sol (1), and on it
		// their workplaces are closed and each worker is where his day's timeline puts him, somewhere open. On a workday's
		// working hours a worker is at the workplace, at night elsewhere. The inn's keeper keeps it open at all hours.
		[Fact]
		public void WorkersHaveTheirDayOffAndAreAtWorkByTheHour()
		{
			Game game = GameHarness.StartNewGame();
			GameHarness.Run(async () =>
			{
				var workers = game.player.Hometown.Buildings.Where(b => !(b is Inn)).SelectMany(b => b.jobs).Where(j => j.Character != null).ToList();
				Assert.NotEmpty(workers);
				var sol = new WorldDate(game.Now).SetToBeginningOfDay();
				do sol.AddDays(1); while (sol.DayOfWeek != 1);
				var mar = new WorldDate(sol).AddDays(1);
				Assert.All(workers, j => Assert.False(j.IsWorkday(sol)));
				Assert.All(workers, j => Assert.True(j.IsWorkday(mar)));

				game.PassMinutes(new WorldDate(sol).AddHours(10).pureMinutes - game.Now.pureMinutes);
				Assert.All(workers, j => Assert.True(j.workplace.IsClosed()));
				Assert.All(workers, j => Assert.Equal(Archmage.TimelineSystem.Timelines.GetNodeAt(j.Character, game.Now).Location, (int)((Building)j.Character.currentLocation).buildingType));
				Assert.All(workers, j => Assert.True(((Building)j.Character.currentLocation).IsOpen()));
				game.PassHours(24);
				Job open = workers.First(j => j.workplace.IsOpen());
				Assert.Same(open.workplace, open.Character.currentLocation);
				game.PassHours(14);
				Assert.NotSame(open.workplace, open.Character.currentLocation);
				Assert.True(game.player.Hometown.Buildings.OfType<Inn>().Single().IsOpen());
				await Settle(game);
			});
		}

		// Two years pass in town (the console's PassYear, food in the pack). On the player's next visit the town simulates its
		// folk: each is two years older, has had a birthday (which refreshes their stats, once however late), has died if
		// past their time; the town has grown. The player's calendar renews its holidays each year.
		[Fact]
		public void TwoYearsOfTownLifeAndHolidays()
		{
			Game game = GameHarness.StartNewGame();
			GameHarness.Run(async () =>
			{
				Town town = game.player.Hometown;
				for (int i = 0; i < 200; i++)
					game.player.inventory.Add(new TrailRations(), true);
				var ages = town.npcs.ToDictionary(c => c, c => c.GetAge());
				Assert.All(town.npcs, c => Assert.True(c.GetStats().lastLandmarkUpdate < c.NextBirthday));
				int population = town.currentPopulation;
				QuantumConsoleProcessor.InvokeCommand("PassYear");
				QuantumConsoleProcessor.InvokeCommand("PassYear");
				if (!game.Now.IsSunUp()) await Choose(game, "Wait Until Open");
				await Choose(game, town.walled ? "Enter Town Gate" : "Enter Town");
				Assert.Same(town, game.player.currentLocation);
				Assert.True(town.currentPopulation > population);
				Assert.All(ages, f =>
				{
					Character c = f.Key;
					Assert.Equal(f.Value + 2, c.GetAge());
					Assert.Equal(c.expirationDate >= game.Now, c.IsAlive);
					if (c.IsAlive) Assert.Equal(game.Now, c.GetStats().lastLandmarkUpdate);
				});

				var calendar = HUDController.Instance.CalendarParentGo.GetComponent<CalendarUI>();
				HUDController.Instance.GetChildByCustomTag<UnityEngine.UI.Button>("ButtonCalendar").onClick.Invoke();
				await Settle(game);
				Assert.Contains(calendar.timeBarEvents, e => e.eventName == "Midsummer Hunt" && e.eventDate.Year == game.Now.Year); // 20 Apmer
			});
		}

		// A townsperson whose birthday is the day after tomorrow (now being past midnight, so it is one to two days ahead)
		// has it as the next birthday, not the one a year later.
		[Fact]
		public void ABirthdayTheDayAfterTomorrowIsTheNextBirthday()
		{
			Game game = GameHarness.StartNewGame();
			GameHarness.Do(() =>
			{
				if (game.Now.Hour == 0) game.PassHours(1);
				Character c = game.player.Hometown.npcs.First();
				WorldDate birthday = new WorldDate(game.Now).AddDays(2).SetToBeginningOfDay();
				c.Set(Facts.birth, new WorldDate(c.Get<WorldDate>(Facts.birth).Year, birthday.Month, birthday.Day));
				Assert.Equal(birthday, c.NextBirthday);
			});
		}

		// Weather over some days: the first storm forms (a 66 in 100 chance each day passed, so up to 20 days are given),
		// storms drift with the wind (also over an hour's walk to the next hex), the front changes.
		[Fact]
		public void StormsFormAndDriftAndFrontsChange()
		{
			Game game = GameHarness.StartNewGame();
			GameHarness.Run(async () =>
			{
				World w = game.world;
				Assert.Empty(w.storms);
				for (int i = 0; i < 20 && w.storms.Count == 0; i++)
					game.PassDays(1);
				Assert.NotEmpty(w.storms);
				Storm storm = w.storms[0];
				Vector3 before = storm.worldPosition;
				Location start = game.player.currentLocation.GetTopLevelLocation();
				game.GUIMoveToLocation(start.GetNeighbors().First(l => !l.IsWaterTile && l.GetTownAtLocation() == null));
				await Settle(game);
				Assert.NotSame(start, game.player.currentLocation);
				Assert.True(!w.storms.Contains(storm) || storm.worldPosition != before);

				// Over a month the front comes and goes: the temperature here changes.
				Location here = game.player.currentLocation.GetTopLevelLocation();
				var temperatures = Enumerable.Range(0, 30).Select(_ => { game.PassDays(1); return here.GetAdjustedTemperature(); }).ToList();
				Assert.True(temperatures.Distinct().Count() > 1, string.Join(",", temperatures));
			});
		}

		// The storms, saved and continued from the title screen, come back with their size, duration and place, none of
		// them due to blow out.
		[Fact]
		public void StormsAreSavedAndContinuedWithTheirSizeAndPlace()
		{
			Game game = GameHarness.StartNewGame();
			var (saved, loaded) = GameHarness.Run(async () =>
			{
				for (int i = 0; i < 20 && game.world.storms.Count == 0; i++)
					game.PassDays(1);
				var saved = game.world.storms.Select(s => (s.diameter, s.duration, s.worldPosition)).ToList();
				Game loaded = await SaveAndContinue();
				return (saved, loaded.world.storms.Where(s => !s.ShouldExpire()).Select(s => (s.diameter, s.duration, s.worldPosition)).ToList());
			}, 400);
			Assert.NotEmpty(saved);
			Assert.Equal(saved, loaded);
		}

		// Hunger: a player below the hungry threshold gets the Hungry buff, which drains wellbeing; at 0 the Starving one,
		// which costs HP once a day; eating ends them.
		[Fact]
		public void HungerBringsTheHungryAndStarvingBuffs()
		{
			Game game = GameHarness.StartNewGame();
			GameHarness.Run(async () =>
			{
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

		// A hangover takes wellbeing for a day; the wine in the player's pack, drunk (Item.Use), ends it and gives the
		// wellbeing back, with no error.
		[Fact]
		public void DrinkingEndsAHangover()
		{
			Game game = GameHarness.StartNewGame();
			var (wellbeing, errors) = GameHarness.Do(() =>
			{
				Player p = game.player;
				p.Wellbeing = 50;
				p.AddBuff(new Hangover(p, "Ale"));
				Drink wine = p.inventory.GetAllItemsSelf().OfType<Drink>().First(d => d.alcohol > 0);
				float before = p.Wellbeing;
				wine.Use();
				Assert.False(p.IsBuffActive(BuffType.Hangover));
				return (p.Wellbeing - before, GameHarness.Errors.ToArray());
			});
			Assert.True(wellbeing >= 10);
			Assert.Empty(errors);
		}
	}
}
