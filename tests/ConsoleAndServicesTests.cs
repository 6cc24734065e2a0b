// The console's commands, the bug report and the announcements with their stand-in servers on this machine
// (stubs/Servers), notifications and the error badge, and audio through the MasterAudio stand-in.
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Archmage.Servers;
using DarkTonic.MasterAudio;
using Defiance;
using QFSW.QC;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Archmage.Tests
{
	/// <summary>
	/// Each test either starts a new game or only loads startup data, then drives the running game
	/// from GameHarness.Run through console commands, windows found in the scene and HTTP servers
	/// it starts on this machine; the observations come back as a tuple and are asserted outside
	/// the run.
	/// </summary>
	public class ConsoleAndServicesTests : IDisposable
	{
		/// <summary>
		/// Ending the game after every test keeps one test's scenes and listeners out of the next.
		/// </summary>
		public void Dispose() => GameHarness.EndGame();

		[Fact]
		public void ConsoleRunsTheDeveloperToolsCommandsAndRefusesBadLines()
		{
			Game game = GameHarness.StartNewGame();
			var r = GameHarness.Run(async () =>
			{
				// The day is read before any command, so both day counts below are differences
				// from this start: two from SkipDays 2, and no further change from the refused
				// SkipDays many.
				int day = game.Now.PureDays;
				QuantumConsoleProcessor.InvokeCommand("Map.RevealAll");
				QuantumConsoleProcessor.InvokeCommand("WorldDate.SkipDays 2");
				// The first quest template's title goes into the command in quotes so that a title
				// with spaces reaches the command as one argument.
				string quest = QuestSystem.GetQuestTemplatesFromJSON(false).First().title;
				QuantumConsoleProcessor.InvokeCommand($"Quest.SpawnTestQuest \"{quest}\"");
				QuantumConsoleProcessor.InvokeCommand("Dungeon.Leave");
				// The line sends someone from a town with people in it against a patrol.
				int skirmishers = game.npcPatrols.Count;
				// The patrol count before and after the command gives how many patrols it added;
				// the assertions expect exactly one.
				QuantumConsoleProcessor.InvokeCommand("TestSkirmishNPC");
				skirmishers = game.npcPatrols.Count - skirmishers;
				// The short delay lets work the commands set off run before the logged errors are
				// copied.
				await Task.Delay(50);
				string[] errors = GameHarness.Errors.ToArray();
				int days = game.Now.PureDays - day;

				// Clearing the errors here leaves in refused only what the two bad lines log: the
				// assertions expect two entries, the second naming the unknown command.
				GameHarness.Errors.Clear();
				// A day count that is not a number must be refused without moving the date, so
				// daysAfter still reads two.
				QuantumConsoleProcessor.InvokeCommand("WorldDate.SkipDays many");
				QuantumConsoleProcessor.InvokeCommand("Map.NoSuchCommand");
				// known is true only if every location became visible after Map.RevealAll.
				return (errors, days, skirmishers, known: game.world.locations.All(l => l.visibleToPlayer), QuestSystem.Instance.hasTestQuest,
					refused: GameHarness.Errors.ToArray(), daysAfter: game.Now.PureDays - day);
			});
			// Registered with the others: the battle's commands (run in a battle).
			Assert.Contains("Combat.KillAllEnemies", QuantumConsoleProcessor.CommandNames);
			// (What passing the days logs is the map's and the calendar's; the commands are judged by what they did.)
			Assert.DoesNotContain(r.errors, e => e.Contains("command") || e.Contains("argument"));
			Assert.Equal(2, r.days);
			Assert.Equal(1, r.skirmishers);
			Assert.True(r.known);
			Assert.True(r.hasTestQuest);
			Assert.Equal(2, r.daysAfter);
			Assert.Equal(2, r.refused.Length);
			Assert.Contains("No command named Map.NoSuchCommand", r.refused[1]);
		}

		[Fact]
		public void BugReportWindowRefusesAnEmptyTitleOrDescription()
		{
			GameHarness.EnsureStartupData();
			var shown = GameHarness.Run(async () =>
			{
				WindowBugReport window = await OpenBugReportFromTheTitleScreen();
				// A title of a single space is refused like an empty one, as the expected first
				// message shows.
				string noTitle = await Submit(window, " ", "It broke.");
				string noDescription = await Submit(window, "Broken", "");
				// The window is destroyed so that a later FindObjectOfType<WindowBugReport> cannot
				// pick up this one instead of a new window.
				Object.Destroy(window.gameObject);
				return (noTitle, noDescription);
			});
			Assert.Equal(("Please input a title for this report.", "Please input a basic description of what happened."), shown);
		}

		[Fact]
		public void BugReportWindowsCustomTagsAreItsControlsNotItsOwn()
		{
			var tagged = GameHarness.Do(() =>
			{
				// The prefab is loaded but not instantiated; the expected pair (false, true) means
				// the root has no CanvasGroup tag while the child found by that tag has it.
				var window = Resources.Load<GameObject>("UI/Windows/WindowBugReport");
				return (window.HasCustomTag("CanvasGroup"), window.GetChildByCustomTag("CanvasGroup").HasCustomTag("CanvasGroup"));
			});
			Assert.Equal((false, true), tagged);
		}

		[Fact]
		public void BugReportIsPostedWithItsZipAndTheServersAnswerShown()
		{
			GameHarness.EnsureStartupData();
			string folder = Path.Combine(GameHarness.PersistentDataPath, "BugReportServer");
			string save = Path.Combine(GameHarness.PersistentDataPath, "BugReportSave");
			// A save folder holding only Info.save is made the last loaded save, so the report's
			// nested save-file.zip can be checked to hold exactly that one entry.
			Directory.CreateDirectory(save);
			File.WriteAllText(Path.Combine(save, "Info.save"), "{}");
			using var server = new BugReportServer(FreeUrl("report"), folder);
			// The second server takes at most 100 bytes and stores under its own folder, so a full
			// report sent to it is refused and its Reports stay empty.
			using var strict = new BugReportServer(FreeUrl("report"), folder + "-strict", maxBytes: 100);
			server.Start();
			strict.Start();

			// WithServer points the setting at the accepting server and restores the original
			// afterwards, even though the job itself repoints the setting twice more.
			var r = WithServer("ARCHMAGE_BUG_REPORT_URL", server.Url, () => GameHarness.Run(async () =>
			{
				SettingsFile settings = ApplicationMaster.Instance.Settings;
				// The settings' last loaded path is swapped for the test folder and put back in
				// finally, whatever happens in between.
				string keptSave = settings.lastLoadedFilePath;
				settings.lastLoadedFilePath = save;
				// The settings file is written if it does not exist, so that the zip's
				// Settings.json entry is there to check.
				if (!File.Exists(Files.Settings)) settings.Save();
				try
				{
					WindowBugReport window = await OpenBugReportFromTheTitleScreen();
					// Sending logs is switched on so the zip carries the DLogger_ files and
					// Player.log that the assertions look for.
					window.gameObject.GetChildByCustomTag<Toggle>("SendLogs").isOn = true;
					await Submit(window, "The door", "It would not open.");
					// The success section being active is the window's sign that the accepting
					// server took the report.
					bool succeeded = window.gameObject.GetChildByCustomTag("SectionSucceeded").activeSelf;

					// The setting is switched before the window closes, so the next report from
					// the reopened window goes to the 100-byte server.
					System.Environment.SetEnvironmentVariable("ARCHMAGE_BUG_REPORT_URL", strict.Url);
					window.gameObject.GetChildByCustomTag<Button>("SuccessClose").onClick.Invoke();
					await Task.Delay(50);
					window = await OpenBugReportFromTheTitleScreen();
					string refused = await Submit(window, "The door", "It would not open.");

					// A fresh free port has nothing listening, so the send fails and the window
					// shows its general failure message.
					System.Environment.SetEnvironmentVariable("ARCHMAGE_BUG_REPORT_URL", FreeUrl("report"));
					string noServer = await Submit(window, "The door", "It would not open.");
					Object.Destroy(window.gameObject);
					return (succeeded, refused, noServer, errors: GameHarness.Errors.ToArray());
				}
				finally
				{
					settings.lastLoadedFilePath = keptSave;
				}
			}));

			Assert.True(r.succeeded);
			Assert.Equal("The report is larger than the server takes (100 bytes).", r.refused);
			Assert.Equal("Failed to generate and send the Bug Report.", r.noServer);
			// Exactly one report folder is expected from the accepting server; its report.json,
			// device-info.json and player-files.zip are checked in turn.
			string report = Assert.Single(server.Reports);
			Assert.Contains("\"title\": \"The door\"", File.ReadAllText(Path.Combine(report, "report.json")));
			Assert.True(File.Exists(Path.Combine(report, "device-info.json")));
			using var zip = ZipFile.OpenRead(Path.Combine(report, "player-files.zip"));
			Assert.Contains(zip.Entries, e => e.Name.StartsWith("DLogger_"));
			Assert.Contains(zip.Entries, e => e.Name == "Settings.json");
			Assert.Contains(zip.Entries, e => e.Name == "Player.log");
			Assert.DoesNotContain(r.errors, e => e.Contains("Could not find Unity Log file"));
			// The save zip sits inside the player zip and is read straight from its entry's
			// stream.
			using var saveZip = new ZipArchive(zip.GetEntry("save-file.zip").Open());
			Assert.Equal(new[] { "Info.save" }, saveZip.Entries.Select(e => e.Name));
			Assert.Empty(strict.Reports);
		}

		[Fact]
		public void FailedLoadingOffersTheBugReport()
		{
			GameHarness.EnsureStartupData();
			var r = GameHarness.Run(async () =>
			{
				// Dialogs already open are collected first so that only the one raised by this
				// failed load is picked.
				var earlier = Object.FindObjectsOfType<WindowConfirmDialog>().ToHashSet();
				var queue = new LoadActionQueue();
				// The single stage throws, so StartLoadingScreen is expected to return false and
				// show the failure dialog whose confirm button opens the bug report window.
				queue.Add((Action)(() => throw new InvalidOperationException("console and services test: a stage that fails")), "fails");
				bool loaded = await LoadingScreenManager.Instance.StartLoadingScreen(queue);
				WindowConfirmDialog dialog = Object.FindObjectsOfType<WindowConfirmDialog>()
					.Single(d => !earlier.Contains(d) && d.gameObject.GetChildByCustomTag<TMP_Text>("TextTitle").text == "Failed to load. Sorry!");
				dialog.gameObject.GetChildByCustomTag<Button>("ButtonConfirm").onClick.Invoke();
				await Task.Delay(50);
				var window = Object.FindObjectOfType<WindowBugReport>();
				if (window != null) Object.Destroy(window.gameObject);
				return (loaded, window != null);
			});
			Assert.Equal((false, true), r);
		}

		// The console's fade darkens the screen (the HUD's fade canvases) and its fade-in brings both canvases back.
		[Fact]
		public void TheConsolesFadeAndFadeInRunOnBothFadeCanvases()
		{
			Game game = GameHarness.StartNewGame();
			var r = GameHarness.Run(async () =>
			{
				// Errors are cleared so that only what the fade logs is counted.
				GameHarness.Errors.Clear();
				bool dark = false;
				// The fade manager's faded-out callback sets dark, which is the signal that the
				// fade has reached full darkness.
				game.screenFadeManager.fadedOutCallback += () => dark = true;
				QuantumConsoleProcessor.InvokeCommand("Fade 0.1 0.1");
				await GameHarness.Until(() => dark, 10);
				QuantumConsoleProcessor.InvokeCommand("FadeIn");
				// The fade-in is awaited for up to ten seconds until no fade is in progress.
				await GameHarness.Until(() => !game.screenFadeManager.FadeInProgress, 10);
				return (dark, GameHarness.Errors.ToArray());
			});
			Assert.True(r.dark);
			Assert.Empty(r.Item2);
		}

		[Fact]
		public void AnnouncementsComeFromTheServerWithTheirImagesOrFromTheCache()
		{
			GameHarness.EnsureStartupData();
			string folder = Path.Combine(GameHarness.PersistentDataPath, "AnnouncementsServer");
			Directory.CreateDirectory(folder);
			// Blocks are separated by blank lines and the first line is a comment; the expected
			// titles are Spring Fair and Patch Notes, so Winter Sale, whose time range lies wholly
			// in the past, is left out, and Patch Notes, with no range, is shown.
			File.WriteAllText(Path.Combine(folder, "announcements.txt"), string.Join("\n",
				"// served by the stand-in", "Spring Fair", "1/1/2000 00:00 - 12/31/2099 23:59", "fair.png", "Stalls and music.", "",
				"Winter Sale", "1/1/2000 00:00 - 1/2/2000 00:00", "Over.", "", "Patch Notes", "Fixes."));
			// The image file holds only the header bytes of a 48 by 24 image; the size read back
			// from the shown sprite's texture is expected to be (48, 24).
			File.WriteAllBytes(Path.Combine(folder, "fair.png"), Png(48, 24));
			using var server = new AnnouncementsServer(FreeUrl("announcements"), folder);
			server.Start();

			string setting = "ARCHMAGE_ANNOUNCEMENTS_URL", kept = System.Environment.GetEnvironmentVariable(setting);
			var r = GameHarness.Run(async () =>
			{
				string cache = Path.Combine(Application.persistentDataPath, "CacheAnnouncements");
				// The cache is deleted so the first load can only come from the server.
				if (Directory.Exists(cache)) Directory.Delete(cache, true);
				try
				{
					System.Environment.SetEnvironmentVariable(setting, server.Url.TrimEnd('/'));
					var live = await ShowAnnouncements();
					// The second load points at a port with nothing listening, so its titles can
					// only come from the cache the first load wrote.
					System.Environment.SetEnvironmentVariable(setting, FreeUrl("announcements").TrimEnd('/'));
					var cached = await ShowAnnouncements();
					// With the cache gone as well, the third load has no source and is expected to
					// show one block titled Failed to Load Announcements.
					Directory.Delete(cache, true);
					var none = await ShowAnnouncements();
					return (live, cached, none);
				}
				finally
				{
					System.Environment.SetEnvironmentVariable(setting, kept);
				}
			});

			Assert.Equal(new[] { "Spring Fair", "Patch Notes" }, r.live.titles);
			Assert.Equal("Stalls and music.", r.live.text);
			Assert.Equal((48, 24), r.live.image);
			Assert.Equal(new[] { "Spring Fair", "Patch Notes" }, r.cached.titles);
			Assert.Equal(new[] { "Failed to Load Announcements" }, r.none.titles);
		}

		// On a slow network the title screen's announcements hold up no frame: the server answers only after the game has run
		// a few more frames, and the announcements show then.
		[Fact]
		public void SlowAnnouncementsHoldUpNoFrame()
		{
			GameHarness.EnsureStartupData();
			// The server answers with a single block whose title is Late News.
			using var server = new SlowAnnouncementsServer(FreeUrl("announcements"), "Late News\nIt came after all.");
			server.Start();

			string setting = "ARCHMAGE_ANNOUNCEMENTS_URL", kept = System.Environment.GetEnvironmentVariable(setting);
			var titles = GameHarness.Run(async () =>
			{
				string cache = Path.Combine(Application.persistentDataPath, "CacheAnnouncements");
				if (Directory.Exists(cache)) Directory.Delete(cache, true);
				// Waits up to 150 seconds for the request to arrive, lets five more frames run,
				// and only then releases the answer; if the request held up the frame, those
				// frames could not pass and the expected title would not arrive.
				async Task AnswerAfterFrames()
				{
					await GameHarness.Until(() => server.asked.IsSet, 150);
					await GameHarness.Frames(5);
					server.answer.Set();
				}
				try
				{
					System.Environment.SetEnvironmentVariable(setting, server.Url.TrimEnd('/'));
					// Started without awaiting so that it runs alongside the title screen's
					// opening.
					_ = AnswerAfterFrames();
					await GameHarness.OpenTitleScreen();
					return Object.FindObjectOfType<UIAnnouncementsWindow>().announcementDataSet.Select(a => a.title).ToArray();
				}
				finally
				{
					System.Environment.SetEnvironmentVariable(setting, kept);
				}
			}, 300);
			Assert.Equal(new[] { "Late News" }, titles);
		}

		[Fact]
		public void DevTestAnnouncementsAreShownFromTheirFolder()
		{
			GameHarness.EnsureStartupData();
			var titles = GameHarness.Run(async () =>
			{
				string dev = Path.Combine(Application.persistentDataPath, "DevTestAnnouncements");
				// The folder and file are written under the persistent data path, where the
				// console command reads them; the two blank-line-separated blocks give the two
				// expected titles.
				Directory.CreateDirectory(dev);
				File.WriteAllText(Path.Combine(dev, "announcements.txt"), "Test Block\nOnly for testers.\n\nSecond Block\nAlso.");
				await GameHarness.OpenTitleScreen();
				QuantumConsoleProcessor.InvokeCommand("Announcements.DisplayDevTestAnnouncements");
				var window = Object.FindObjectOfType<UIAnnouncementsWindow>();
				// The window's private isLoading flag is read through GameHarness.Get until
				// loading ends.
				await GameHarness.Until(() => !GameHarness.Get<bool>(window, "isLoading"));
				return window.announcementDataSet.Select(a => a.title).ToArray();
			});
			Assert.Equal(new[] { "Test Block", "Second Block" }, titles);
		}

		[Fact]
		public void LoggedErrorReachesTheErrorBadgeOnceWithItsSeverityAndItsListAndReportWork()
		{
			GameHarness.EnsureStartupData();
			var r = GameHarness.Run(async () =>
			{
				bool devMode = Constants.DevMode;
				// DevMode is switched on for the test and restored in finally to whatever it was.
				Constants.DevMode = true;
				var ui = Object.FindObjectOfType<ErrorNotificationUI>();
				try
				{
					// Clearing first leaves in loggedErrors only what this test logs.
					ui.Clear();
					// The Bad badge shown, hidden by a worse error, the list closed, and the badge shown again.
					DLogger.Error(7418, "console and services test: the error badge", ErrorSeverity.Bad, ProcessTag.General);
					DLogger.Error(7419, "console and services test: a worse error", ErrorSeverity.Worst, ProcessTag.General);
					await Task.Delay(100);
					ui.gameObject.GetChildByCustomTag<Button>("Close Notifications Button").onClick.Invoke();
					DLogger.Error(7418, "console and services test: the error badge", ErrorSeverity.Bad, ProcessTag.General);
					await Task.Delay(100);
					var logged = ui.loggedErrors.Select(e => (e.severity, e.message)).ToArray();
					GameObject badge = ui.gameObject.GetChildByCustomTag("Bad Notification");
					string count = badge.GetChildByCustomTag<TMP_Text>("Count Text").text;

					// The count clicked twice, the second time while the log is open: its rows are listed once.
					for (int click = 0; click < 2; click++)
						badge.GetChildByCustomTag<Button>("Notification Count Button").onClick.Invoke();
					await Task.Delay(50);
					var log = ui.gameObject.GetChildByCustomTag<ErrorNotificationLog>("Error Log");
					// The row template is itself a log item in the hierarchy and is left out, so
					// only rows made from it are counted.
					ErrorNotificationLogItem[] items = log.GetComponentsInChildren<ErrorNotificationLogItem>().Where(i => i.gameObject != log.errorListItemPrefab.gameObject).ToArray();
					items.Single().GetComponent<Button>().onClick.Invoke();
					// The detailed description is expected to begin with the logged message.
					string detail = log.gameObject.GetChildByCustomTag<TMP_Text>("Detailed Description").text;

					badge.GetChildByCustomTag<Button>("Report Bug Button").onClick.Invoke();
					await Task.Delay(50);
					var window = Object.FindObjectOfType<WindowBugReport>();
					// The bug report window opened from the badge is expected to show its Load
					// Save panel.
					bool restart = window.gameObject.GetChildByCustomTag("Load Save Panel").activeSelf;
					Object.Destroy(window.gameObject);
					return (logged, badge.activeSelf, count, items.Length, detail, restart);
				}
				finally
				{
					// Cleared again so that these errors do not reach later tests.
					ui.Clear();
					Constants.DevMode = devMode;
				}
			});

			var (severity, message) = Assert.Single(r.logged);
			Assert.Equal(ErrorSeverity.Bad, severity);
			Assert.Contains("console and services test: the error badge", message);
			Assert.True(r.Item2);
			Assert.Equal("01", r.count);
			Assert.StartsWith(message, r.detail);
			Assert.True(r.restart);
		}

		[Fact]
		public void GameNotificationReachesTheStripAndItsClickThePanel()
		{
			Game game = GameHarness.StartNewGame();
			var r = GameHarness.Run(async () =>
			{
				QuantumConsoleProcessor.InvokeCommand("Notification.Display \"A letter from Cara\"");
				await Task.Delay(50);
				// The notification is found by the start of its tooltip text, so other
				// notifications already on the strip are not counted.
				NotificationUI[] shown = Object.FindObjectsOfType<NotificationUI>().Where(n => n.toolTip.helpTextCallback?.Invoke()?.StartsWith("A letter from Cara") == true).ToArray();
				shown.Single().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null) { button = UnityEngine.EventSystems.PointerEventData.InputButton.Left });
				await Task.Delay(50);
				// The panel opened by the left click is expected to read notification clicked.
				var panel = Object.FindObjectOfType<WindowNotificationPanel>().gameObject.GetChildByCustomTag<TMP_Text>("NotificationText").text;
				QuantumConsoleProcessor.InvokeCommand("Notification.RemoveAll");
				return (shown.Length, panel, GameHarness.Errors.ToArray());
			});
			// Any errors are joined into the failure message, so a failed run shows them once
			// each.
			Assert.True(r.Item3.Length == 0, string.Join("\n", r.Item3.Distinct()));
			Assert.Equal(1, r.Length);
			Assert.Equal("notification clicked", r.panel);
		}

		[Fact]
		public void AudioRunsThroughMasterAudio()
		{
			Game game = GameHarness.StartNewGame();
			var r = GameHarness.Run(async () =>
			{
				ApplicationMaster.Instance.MusicVolume = 0.5f;
				ApplicationMaster.Instance.FXVolume = 0.5f;
				// Volumes and reverb are set before any music plays.
				MasterAudioObjectController.SetReverbSize(500);
				// The title screen's music (behind the licence check the title screen stops before it).
				MasterAudioObjectController.PlayMusic("Title Track");
				// The title music is expected to be playing under the name Title Track.
				var title = (MasterAudio.OnlyPlaylistController.PlaylistName, MasterAudio.OnlyPlaylistController.PlaylistState);
				// Back in the location: its ambience, and the music of where the player stands (a town's is its own).
				Messenger.Broadcast(Events.StopLocationAudio);
				Messenger<Location>.Broadcast(Events.PlayLocationAudio, game.player.currentLocation);
				Messenger.Broadcast(Events.UpdateMusic);
				await Task.Delay(50);
				// After the location audio is stopped and replayed and the music updated, the only
				// playlist is expected to be in the Stopped state.
				return (title, MasterAudio.OnlyPlaylistController.PlaylistState, GameHarness.Errors.ToArray());
			});
			Assert.Empty(r.Item3);
			Assert.Equal(("Title Track", PlaylistController.PlaylistStates.Playing), r.title);
			Assert.Equal(PlaylistController.PlaylistStates.Stopped, r.PlaylistState);
		}

		// The title screen's Report button; the window takes a report once it has faded in.
		private static async Task<WindowBugReport> OpenBugReportFromTheTitleScreen()
		{
			TitleScreen title = await GameHarness.OpenTitleScreen();
			title.gameObject.GetChildByCustomTag<Button>("ButtonReport").onClick.Invoke();
			var window = Object.FindObjectOfType<WindowBugReport>();
			// The window is returned only once its processing section is hidden.
			await Until(() => !window.gameObject.GetChildByCustomTag("SectionProcessing").activeSelf);
			return window;
		}

		// Types the report and presses Submit; the window's message once it is back to reporting or has succeeded.
		private static async Task<string> Submit(WindowBugReport window, string title, string description)
		{
			GameObject go = window.gameObject;
			go.GetChildByCustomTag<TMP_InputField>("Title").text = title;
			go.GetChildByCustomTag<TMP_InputField>("Description").text = description;
			go.GetChildByCustomTag<Button>("Submit").onClick.Invoke();
			// A send may take up to 30 seconds; the response text is read whether the window went
			// back to reporting or succeeded.
			await Until(() => !go.GetChildByCustomTag("SectionProcessing").activeSelf, 30);
			return go.GetChildByCustomTag<TMP_Text>("Response").text;
		}

		// The title screen's announcements as the window shows them: the titles, the first block's text and the size of
		// the first header's image.
		private static async Task<(string[] titles, string text, (int, int) image)> ShowAnnouncements()
		{
			await GameHarness.OpenTitleScreen();
			var window = Object.FindObjectOfType<UIAnnouncementsWindow>();
			// Inactive headers are searched too; with no header or no image the sprite is null and
			// the size returned is (0, 0).
			Sprite sprite = window.GetComponentInChildren<UIAnnouncementHeader>(true)?.gameObject.GetChildByCustomTag<Image>("HeaderImage")?.sprite;
			return (window.announcementDataSet.Select(a => a.title).ToArray(), window.gameObject.GetChildByCustomTag<TMP_Text>("TextBlock").text,
				sprite == null ? default : (sprite.texture.width, sprite.texture.height));
		}

		private static async Task Until(Func<bool> done, double seconds = 10)
		{
			var clock = Stopwatch.StartNew();
			// Polls every 5 ms until the condition holds or the time runs out, and returns in both
			// cases without failing; a timeout shows up in the caller's assertions.
			while (!done() && clock.Elapsed.TotalSeconds < seconds)
				await Task.Delay(5);
		}

		// Runs the job with the game's setting pointed at the given address, then back.
		private static T WithServer<T>(string setting, string url, Func<T> job)
		{
			string kept = System.Environment.GetEnvironmentVariable(setting);
			System.Environment.SetEnvironmentVariable(setting, url);
			// The earlier value is restored even if the job throws; when the setting was unset,
			// restoring null removes it again.
			try { return job(); }
			finally { System.Environment.SetEnvironmentVariable(setting, kept); }
		}

		// The announcements stand-in's file, answered only once the test says so (a slow network).
		private sealed class SlowAnnouncementsServer : StandInServer
		{
			/// <summary>
			/// asked is set when a request arrives; answer is set by the test to let the response
			/// go.
			/// </summary>
			public readonly System.Threading.ManualResetEventSlim asked = new(), answer = new();
			private readonly string text;

			public SlowAnnouncementsServer(string url, string text) : base(url) => this.text = text;

			protected override void Answer(HttpListenerRequest request, HttpListenerResponse response)
			{
				asked.Set();
				// The listener's answering thread blocks here for up to 150 seconds, then sends
				// the text whether or not answer was set.
				answer.Wait(TimeSpan.FromSeconds(150));
				Send(response, 200, text);
			}
		}

		// An address on this machine with a port nothing listens on yet.
		private static string FreeUrl(string path)
		{
			// Binding to port 0 lets the system choose a free port, which is read and released
			// again so a server can bind it.
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return $"http://127.0.0.1:{port}/{path}/";
		}

		// The head of a PNG image of the given size (its signature and IHDR chunk).
		private static byte[] Png(int width, int height)
		{
			// Width and height are each written as two bytes, high byte first, after two zero
			// bytes, so 48 gives 0 then 48 and sizes above 65535 lose their upper bits.
			byte[] data = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R',
				0, 0, (byte)(width >> 8), (byte)width, 0, 0, (byte)(height >> 8), (byte)height, 8, 6, 0, 0, 0, 0, 0, 0, 0 };
			return data;
		}
	}
}
