// Play after the title screen: new game, continue, saving during play and the settings, each from the control or handler
// the UI calls (behind the licence check), with the game's own loading into scenes Main and Location.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Archmage.GameSaveSystems;
using Defiance;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Archmage.Tests
{
	public class PlayTests : IDisposable
	{
		private readonly Dictionary<Events, Delegate> listeners;

		// A game that another test left in play goes first: its listeners (Game's own) are none of those put back.
		public PlayTests()
		{
			GameHarness.EndGame();
			listeners = GameHarness.Do(() => new Dictionary<Events, Delegate>(MessengerInternal.eventTable));
		}

		// The game in play is closed after each test. The game's own return to the title screen (save and quit, a failed
		// load) clears every listener, also those of the scenes that stay loaded: they are put back as they were.
		public void Dispose()
		{
			GameHarness.EndGame();
			GameHarness.Do(() =>
			{
				MessengerInternal.eventTable.Clear();
				foreach ((Events e, Delegate d) in listeners)
				{
					if (Delegate.Combine(d.GetInvocationList().Where(l => l.Target is not Object o || o != null).ToArray()) is Delegate alive)
						MessengerInternal.eventTable[e] = alive;
				}
			});
		}

		private static string Saves => ApplicationMaster.Instance.persistentSavePath;

		// Clicks the control of the screen that carries the tag, as a player does.
		private static void Click(MonoBehaviour screen, string tag) => screen.GetChildByCustomTag<Button>(tag).onClick.Invoke();

		// The player stands in the hometown of a game the loading screen dropped into scenes Main and Location (that loading
		// screen ended "with 0 errors": GameHarness.InPlay).
		private static void AssertInPlay(Game game)
		{
			Assert.Same(game, Game.Instance);
			Assert.True(game.hasGameStarted);
			Assert.True(SceneManager.GetSceneByName(ApplicationMaster.SCENE_NAME_GAMEPLAY_BASE).IsValid());
			Assert.True(SceneManager.GetSceneByName("Location").IsValid());
			Assert.False(SceneManager.GetSceneByName(ApplicationMaster.SCENE_NAME_START).IsValid());
			Assert.Equal((game.player.Hometown.x, game.player.Hometown.y), (game.player.currentLocation.x, game.player.currentLocation.y));
			Assert.IsAssignableFrom<Scene>(HUDController.Instance.currentScene);
		}

		// Scene Main's notification strip shows the game's notifications only: the template that it copies for each one
		// (NotificationSystem.notificationGO) is no notification of the scene.
		[Fact]
		public void TheNotificationStripShowsOnlyTheGamesNotifications()
		{
			Game game = GameHarness.StartNewGame();
			var shown = GameHarness.Run(async () =>
			{
				await GameHarness.Frames(2);
				return Object.FindObjectsOfType<NotificationUI>().Select(n => GameHarness.Get<Notification>(n, "notification")).ToList();
			});
			Assert.All(shown, n => Assert.Contains(n, game.notifications));
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void NewGameFromTheTitleScreen(bool withHistory)
		{
			Game game = GameHarness.StartNewGame(withHistory);
			string[] worlds = GameHarness.Do(() =>
			{
				AssertInPlay(game);
				return Directory.GetDirectories(Application.persistentDataPath + "/" + Files.Worlds).Select(Path.GetFileName).ToArray();
			});
			Assert.Contains(worlds, w => w.StartsWith(game.world.name + "_Seed1234_Timestamp"));
			Assert.Equal(withHistory ? new Vector2Int(50, 50) : new Vector2Int(20, 20), game.world.worldSize);
			// History runs the generations from the simulation's start (the world-generation screen's data).
			WorldGenData history = ApplicationMaster.Instance.WorldGenScreen.data;
			Assert.Equal(withHistory, history.CurrentDate.pureMinutes > history.SimulationStart.pureMinutes);
			// The summary's Continue (GameHarness.StartNewGame) closed the world-generation screen.
			Assert.False(GameHarness.Do(() => ApplicationMaster.Instance.WorldGenScreen.GetChildByCustomTag("Background").activeSelf));
		}

		// ApplicationMaster's start-up settings (ini.json): CompleteStartNewGame as NewGameSimple calls it (a 20x20 map without
		// history) and as NewGameFull does (the default settings: 100x100 with history).
		[Theory]
		[InlineData("NewGameSimple", 20, false)]
		[InlineData("NewGameFull", 100, true)]
		public void NewGameFromTheStartupSettings(string setup, int size, bool withHistory)
		{
			GameHarness.EnsureStartupData();
			Game game = GameHarness.Run(async () =>
			{
				ApplicationMaster.ChangeStartupSettings(new StartupSettings { setup = setup });
				ApplicationMaster.Instance.RunStartupSettings();
				return await GameHarness.InPlay(300);
			}, 400);
			GameHarness.Do(() => AssertInPlay(game));
			Assert.Equal(new Vector2Int(size, size), game.world.worldSize);
			Assert.Equal(ApplicationMaster.AutosaveFile, game.world.name);
			Assert.False(File.Exists(Application.persistentDataPath + "/ini.json"));
			WorldGenData history = ApplicationMaster.Instance.WorldGenScreen.data;
			Assert.Equal(withHistory, history.CurrentDate.pureMinutes > history.SimulationStart.pureMinutes);
		}

		// Flows that meet pass their excess on down each other's chains; one that leads back to a flow still passing its excess
		// on leaves what comes back there (two sources in one hollow, as in NewGameFull's flat mountain ranges).
		[Fact]
		public void FlowsThatLeadBackIntoEachOtherKeepTheirExcess()
		{
			Game game = GameHarness.StartNewGame();
			var flows = GameHarness.Do(() =>
			{
				Dictionary<Vector2Int, Location> map = game.world.locationDictionary;
				bool Dry(Location l) => l.baseEnvironment != BaseEnvironments.BodyOfWater
					&& HexMapUtility.GetNeighborsPositions(l.Position).All(p => !map.TryGetValue(p, out Location n) || n.baseEnvironment != BaseEnvironments.BodyOfWater);
				var (a, b) = map.Values.Where(Dry).SelectMany(l => HexMapUtility.GetNeighborsPositions(l.Position)
					.Where(p => map.TryGetValue(p, out Location n) && Dry(n)).Select(p => (l, map[p]))).First();
				a.ModifyHeight(-100 - a.GetLocationHeight());
				b.ModifyHeight(-100 - b.GetLocationHeight());
				var random = new System.Random(1);
				a.flow = new FluidFlow(random, a, FlowType.Water, true);
				b.flow = new FluidFlow(random, b, FlowType.Water, true);

				a.flow.AdjustFluidLevelAndPropagateFlow();
				return (a.flow.childFlowLocation == b, b.flow.childFlowLocation == a, a.flow.fluidLevel, b.flow.fluidLevel);
			});
			Assert.Equal((true, true, 6, 5), flows);
		}

		// The in-game menu's save buttons (the HUD's menu button opens it; Game.TrySaveWithoutQuitting, TrySaveAndQuit), then the
		// title screen's Continue button (ApplicationMaster.LoadMostRecentGameFile) back into play from the last save.
		[Fact]
		public void SaveDuringPlayThenContinueFromTheTitleScreen()
		{
			Game game = GameHarness.StartNewGame();
			var (saved, manual, auto) = GameHarness.Run(async () =>
			{
				string auto = game.AutoSaveFolderName;
				string[] before = Directory.Exists(Saves) ? Directory.GetDirectories(Saves) : Array.Empty<string>();
				Click(HUDController.Instance, "ButtonGameMenu");
				Click(WindowSettings.instance, "ButtonSave");
				await GameHarness.Until(() => ApplicationMaster.Instance.Settings.lastGamePlayedFileName.StartsWith(game.world.name + "_Timestamp")
					&& !ApplicationMaster.isSaving);
				string manual = Directory.GetDirectories(Saves).Except(before).Single();

				game.player.inventory.AddGold(77, true);
				game.player.inventory.Add(Letter.Create("Dear friend", game.player.Hometown.Innkeeper), true);
				game.player.Hometown.Innkeeper.Personality.emotionalState.Adjust(Bard.Shared.Emotion.Sad, 60);
				game.player.Hometown.Innkeeper.traveler.InterruptTask(new Follow(game.player));
				var saved = (game.player.FullName, game.player.inventory.Gold, game.Now.pureMinutes);
				Click(WindowSettings.instance, "ButtonSaveAndQuit");
				await GameHarness.Until(() => Game.Instance == null && !GameHarness.LoadingScreenOpen);
				return (saved, manual, auto);
			}, 300);
			Assert.Equal(auto, GameHarness.Do(() => ApplicationMaster.Instance.Settings.lastGamePlayedFileName));
			Assert.Equal(game.world.name, GameSaveSystem.LoadHeader(Saves, Path.GetFileName(manual)).name);

			Game loaded = GameHarness.Run(async () =>
			{
				Click(await GameHarness.OpenTitleScreen(), "ButtonContinue");
				return await GameHarness.InPlay();
			}, 300);
			GameHarness.Do(() =>
			{
				AssertInPlay(loaded);
				Assert.NotSame(game, loaded);
				Assert.Equal(saved, (loaded.player.FullName, loaded.player.inventory.Gold, loaded.Now.pureMinutes));
				Letter letter = loaded.player.inventory.GetAllItemsSelf().OfType<Letter>().Single();
				Assert.Equal(loaded.player.Hometown.Innkeeper, letter.author);
				Assert.NotNull(letter.gifts);
				Assert.Equal(Bard.Shared.Emotion.Sad, loaded.player.Hometown.Innkeeper.Personality.emotionalState.Get());
				// A task comes back with its command and name (Patrol.LookForPlayer's Follow).
				Follow follow = loaded.player.Hometown.Innkeeper.traveler.tasks.OfType<Follow>().Single();
				Assert.Equal((AICommand.LookForPlayer, "following -> " + loaded.player.currentLocation), (follow.command, follow.ToString()));
			});
		}

		// The title screen's Load game button opens its list of saves (ContinueGameWindow.ShowWindow): a row for each save, and
		// a row's Delete, confirmed, deletes the save and the list refreshes without it (RefreshLoadSaves).
		[Fact]
		public void TheListOfSavesShowsEachSaveAndDeletesOne()
		{
			Game game = GameHarness.StartNewGame();
			var r = GameHarness.Run(async () =>
			{
				string[] before = Directory.Exists(Saves) ? Directory.GetDirectories(Saves) : Array.Empty<string>();
				Click(HUDController.Instance, "ButtonGameMenu");
				Click(WindowSettings.instance, "ButtonSave");
				await GameHarness.Until(() => ApplicationMaster.Instance.Settings.lastGamePlayedFileName.StartsWith(game.world.name + "_Timestamp")
					&& !ApplicationMaster.isSaving);
				string manual = Path.GetFileName(Directory.GetDirectories(Saves).Except(before).Single());
				Click(WindowSettings.instance, "ButtonCancel");

				TitleScreen title = await GameHarness.OpenTitleScreen();
				var window = title.GetComponentInChildren<ContinueGameWindow>(true);
				Click(title, "ButtonLoadGame");
				await GameHarness.Frames(1);
				string[] Listed() => window.GetComponentsInChildren<ContinueGameButton>().Select(b => GameHarness.Get<GameSaveHeader>(b, "header").fileName).ToArray();
				string[] listed = Listed();
				var row = window.GetComponentsInChildren<ContinueGameButton>().Single(b => GameHarness.Get<GameSaveHeader>(b, "header").fileName == manual);
				string name = row.gameObject.GetChildByCustomTag<TMPro.TMP_Text>("World Name Text").text;
				row.gameObject.GetChildByCustomTag<Button>("Delete Button").onClick.Invoke();
				WindowConfirmDialog dialog = Object.FindObjectsOfType<WindowConfirmDialog>()
					.Single(d => d.gameObject.GetChildByCustomTag<TMPro.TMP_Text>("TextTitle").text == "Are you sure you want to delete " + game.world.name + "?");
				dialog.gameObject.GetChildByCustomTag<Button>("ButtonConfirm").onClick.Invoke();
				await GameHarness.Frames(2);
				return (manual, listed, name, Listed(), Directory.Exists(Path.Combine(Saves, manual)), window.gameObject.activeSelf,
					headers: GameSaveSystem.LoadSaveHeaderData().Select(h => h.fileName).ToArray());
			}, 300);
			Assert.Contains(r.manual, r.listed);
			Assert.Equal(game.world.name, r.name);
			Assert.Equal(r.listed.Except(new[] { r.manual }).OrderBy(f => f), r.Item4.OrderBy(f => f));
			Assert.Equal(r.headers.OrderBy(f => f), r.Item4.OrderBy(f => f));
			Assert.False(r.Item5);
			Assert.True(r.Item6);
		}

		// The settings window's Save pressed again while the first save still runs (its warm-up steps): the second is refused
		// with its notice, and the first writes its folder whole, with no error.
		[Fact]
		public void ASecondSaveWhileOneRunsIsRefused()
		{
			Game game = GameHarness.StartNewGame();
			var (notice, manual, errors) = GameHarness.Run(async () =>
			{
				string[] before = Directory.Exists(Saves) ? Directory.GetDirectories(Saves) : Array.Empty<string>();
				Click(HUDController.Instance, "ButtonGameMenu");
				Click(WindowSettings.instance, "ButtonSave");
				Click(WindowSettings.instance, "ButtonSave");
				string notice = GameHarness.Get<TMPro.TextMeshProUGUI>(Object.FindObjectOfType<WindowNotificationPanel>(), "notificationText").text;
				await GameHarness.Until(() => ApplicationMaster.Instance.Settings.lastGamePlayedFileName.StartsWith(game.world.name + "_Timestamp")
					&& !ApplicationMaster.isSaving);
				await GameHarness.Frames(5);
				Click(WindowSettings.instance, "ButtonCancel");
				return (notice, Directory.GetDirectories(Saves).Except(before).ToArray(), GameHarness.Errors.ToArray());
			}, 300);
			Assert.Equal("Cannot save when we are already saving.", notice);
			Assert.True(File.Exists(Assert.Single(manual) + GameSaveSystem.InfoFile));
			Assert.Empty(errors);
		}

		// The autosave (Game.Autosave, as entering a town calls it) writes the game's own folder only when the setting is on. An
		// autosave whose dungeons' file cannot be written (a folder in its way) leaves the autosave before it whole.
		[Fact]
		public void AutosaveFollowsItsSetting()
		{
			Game game = GameHarness.StartNewGame();
			var (whenOff, whenOn, keptWhole) = GameHarness.Run(async () =>
			{
				string folder = Saves + game.AutoSaveFolderName;
				SettingsFile settings = ApplicationMaster.Instance.Settings;
				bool kept = settings.autosave;
				settings.autosave = false;
				game.Autosave();
				await GameHarness.Frames(5);
				bool whenOff = Directory.Exists(folder);

				settings.autosave = true;
				game.Autosave();
				await GameHarness.Until(() => File.Exists(folder + GameSaveSystem.InfoFile) && !ApplicationMaster.isSaving);
				string temp = Saves + "/Temp";
				Directory.CreateDirectory(temp + GameSaveSystem.DungeonFile);
				game.Autosave();
				await GameHarness.Until(() => !ApplicationMaster.isSaving);
				if (Directory.Exists(temp)) Directory.Delete(temp, true);
				settings.autosave = kept;
				return (whenOff, GameSaveSystem.LoadHeader(Saves, game.AutoSaveFolderName)?.playerName, File.Exists(folder + GameSaveSystem.DungeonFile));
			});
			Assert.False(whenOff);
			Assert.Equal(game.player.FullName, whenOn);
			Assert.True(keptWhole);
		}

		// With no save, Continue loads nothing: the title screen stays.
		[Fact]
		public void ContinueWithoutASaveStaysOnTheTitleScreen()
		{
			var (game, screens, title) = GameHarness.Run(async () =>
			{
				TitleScreen title = await GameHarness.OpenTitleScreen();
				string kept = ApplicationMaster.Instance.Settings.lastGamePlayedFileName;
				string aside = Saves.TrimEnd('/') + "-aside";
				if (Directory.Exists(Saves)) Directory.Move(Saves, aside);
				try
				{
					ApplicationMaster.Instance.Settings.lastGamePlayedFileName = "";
					Click(title, "ButtonContinue");
					await GameHarness.Frames(30);
					return (Game.Instance, GameHarness.LoadingScreens.Count, title != null);
				}
				finally
				{
					ApplicationMaster.Instance.Settings.lastGamePlayedFileName = kept;
					if (Directory.Exists(aside)) Directory.Move(aside, Saves);
				}
			});
			Assert.Null(game);
			Assert.Equal(0, screens);
			Assert.True(title);
		}

		// A save of version 10 (before the skeleton race) loads through SaveFileConverter_AddSkeletonRace into play; a save
		// of a version no converter knows fails the loading screen, which goes back to the title screen and says so.
		[Fact]
		public void OlderSavesLoadThroughTheirConverterOrFailTheLoad()
		{
			Game game = GameHarness.StartNewGame();
			string folder = GameHarness.Run(async () =>
			{
				string folder = Saves + game.AutoSaveFolderName;
				game.TrySaveAndQuit();
				await GameHarness.Until(() => Game.Instance == null && !GameHarness.LoadingScreenOpen);
				return folder;
			});
			Assert.Contains(game.world.races.Keys, r => r == RaceType.Skeleton);
			SetVersion(folder, 10, removeSkeletons: true);

			Game loaded = GameHarness.Run(async () =>
			{
				Click(await GameHarness.OpenTitleScreen(), "ButtonContinue");
				return await GameHarness.InPlay();
			}, 300);
			GameHarness.Do(() => AssertInPlay(loaded));
			Assert.Contains(loaded.world.races.Keys, r => r == RaceType.Skeleton);
			GameHarness.EndGame();

			SetVersion(folder, 9, removeSkeletons: false);
			var (screens, dialog, inPlay) = GameHarness.Run(async () =>
			{
				Click(await GameHarness.OpenTitleScreen(), "ButtonContinue");
				await GameHarness.Until(() => GameHarness.LoadingScreens.Count >= 2 && !GameHarness.LoadingScreenOpen);
				var dialog = Object.FindObjectsOfType<WindowConfirmDialog>().Select(d => d.GetComponentInChildren<TMPro.TMP_Text>()?.text).ToArray();
				return (GameHarness.LoadingScreens.ToArray(), dialog, Game.Instance?.hasGameStarted == true);
			});
			Assert.DoesNotContain("with 0 errors", screens[0]);
			Assert.Contains("Failed to load. Sorry!", dialog);
			Assert.False(inPlay);
		}

		// Rewrites a save's header version; a version-10 save has no skeleton race yet.
		private static void SetVersion(string folder, int version, bool removeSkeletons)
		{
			JObject header = JObject.Parse(File.ReadAllText(folder + GameSaveSystem.InfoFile));
			header["version"] = version;
			File.WriteAllText(folder + GameSaveSystem.InfoFile, header.ToString());
			if (!removeSkeletons) return;

			JObject rows = JObject.Parse(File.ReadAllText(folder + GameSaveSystem.MainFile));
			JProperty skeleton = rows.Properties().Single(p => (string)p.Value["$type"] == "Archmage.RaceSkeleton+DataRow, Archmage.Core");
			JObject world = rows.Properties().Select(p => (JObject)p.Value).Single(r => (string)r["$type"] == "Archmage.World+DataRow, Archmage.Core");
			((JObject)world["monsterRacesIDs"]).Remove(((int)RaceType.Skeleton).ToString());
			foreach (JObject lair in rows.Properties().Select(p => p.Value).OfType<JObject>().Where(r => (ulong?)r["raceID"] == ulong.Parse(skeleton.Name)))
				lair.Remove("raceID");
			skeleton.Remove();
			File.WriteAllText(folder + GameSaveSystem.MainFile, rows.ToString());
		}

		// The title screen's settings button opens WindowSettings; each tab shows its own controls (the volume on Audio, the
		// toggles on Game), whose sliders and toggle change the values, and its Confirm button leaves them in Settings.json.
		[Fact]
		public void SettingsFromTheTitleScreenAreWrittenToTheSettingsFile()
		{
			// The file is written on the first save of the settings, which an earlier test may not have made.
			string kept = GameHarness.Do(() =>
			{
				if (!File.Exists(Files.Settings)) ApplicationMaster.Instance.Settings.Save();
				return File.ReadAllText(Files.Settings);
			});
			try
			{
				var (open, closed, tabs) = GameHarness.Run(async () =>
				{
					Click(await GameHarness.OpenTitleScreen(), "ButtonSettings");
					WindowSettings window = WindowSettings.instance;
					Slider Slider(string tag) => window.gameObject.GetChildByCustomTag(tag).GetComponentInChildren<Slider>();
					Click(window, "ButtonAudio");
					bool audioTab = !window.autosave.gameObject.activeInHierarchy;
					Slider("SliderMasterVolume").value = 0.25f;
					Click(window, "ButtonGame");
					bool gameTab = window.autosave.gameObject.activeInHierarchy && Slider("SliderMasterVolume") == null;
					Slider("SliderTextScaling").value = 120;
					window.autosave.isOn = !ApplicationMaster.Instance.Settings.autosave;
					Click(window, "ButtonConfirm");
					await GameHarness.Frames(1);
					return (window.autosave.isOn, WindowSettings.instance, tabs: audioTab && gameTab);
				});
				SettingsFile written = JsonUtility.FromJson<SettingsFile>(File.ReadAllText(Files.Settings));
				Assert.Equal((0.25f, 120, open), (written.masterVolume, written.textScalingPercentage, written.autosave));
				Assert.Null(closed);
				Assert.True(tabs);
			}
			finally
			{
				File.WriteAllText(Files.Settings, kept);
				GameHarness.Do(() => JsonUtility.FromJsonOverwrite(kept, ApplicationMaster.Instance.Settings));
			}
		}
	}
}
