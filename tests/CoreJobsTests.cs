// The core jobs the rest stand on: the settings file, the errors kept for the bug report, the startup data's error
// path, and the rules of Messenger and LoadActionQueue (the console and the bug report itself: ConsoleAndServicesTests;
// saving and loading in play: PlayTests).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using Archmage;
using Archmage.GameSaveSystems;
using Defiance;
using QFSW.QC;
using UnityEngine;
using Xunit;

namespace Archmage.Tests
{
	/// <summary>
	/// Each test does its game work inside GameHarness.Do or Run and returns what it read, so the
	/// asserts run afterwards on plain values.
	/// </summary>
	public class CoreJobsTests
	{
		[Fact]
		public void LoadOfAMissingSaveIsReportedAndEndsTheLoad()
		{
			// Run inside WithSettingsFile, because the load may write the settings file.
			var (errors, stillLoading) = GameHarness.Do(() => WithSettingsFile(() =>
			{
				SettingsFile settings = ApplicationMaster.Instance.Settings;
				// The two fields a load may change are saved here and put back below, so later
				// tests keep the previous last save.
				var kept = (settings.lastGamePlayedFileName, settings.lastLoadedFilePath);
				GameSaveSystem.Load(ApplicationMaster.Instance.persistentSavePath, "/CoreJobsNoSuchSave");
				(settings.lastGamePlayedFileName, settings.lastLoadedFilePath) = kept;
				return (GameHarness.Errors.ToArray(), ApplicationMaster.isLoading);
			}));
			// The missing save must be logged, and the loading flag must be false again
			// afterwards.
			Assert.Contains(errors, e => e.Contains("Save file was not found"));
			Assert.False(stillLoading);
		}

		[Fact]
		public void SettingsFileSavesLoadsAndMigrates()
		{
			var (roundTrip, merged, migrated, rewritten, errors) = GameHarness.Do(() => WithSettingsFile(() =>
			{
				// A settings object with values that differ from the defaults is saved and read
				// back, so a field that is not saved would show.
				new SettingsFile { masterVolume = 0.3f, gameSpeedPercentage = 150, lastGamePlayedFileName = "/Slot", autosave = false }.Save();
				SettingsFile roundTrip = SettingsFile.Load();

				// Two objects written one after the other read as one.
				File.WriteAllText(Files.Settings, "{\"masterVolume\": 0.4}{\"musicVolume\": 0.2}");
				// The first object gives masterVolume 0.4 and the second gives musicVolume 0.2;
				// both survive in the one result.
				SettingsFile merged = SettingsFile.Load();

				// A 1.0 file without the frame cap gets a cap of 0 and is written back at the latest version.
				File.WriteAllText(Files.Settings, "{\"currentVersion\": 1.0, \"capFramerate\": false}");
				SettingsFile migrated = SettingsFile.Load();
				// Read again straight from disk, to check what was written back and not just the
				// object in memory.
				SettingsFile rewritten = JsonUtility.FromJson<SettingsFile>(File.ReadAllText(Files.Settings));
				return (roundTrip, merged, migrated, rewritten, GameHarness.Errors.ToArray());
			}));
			Assert.Empty(errors);
			Assert.Equal((0.3f, 150, "/Slot", false), (roundTrip.masterVolume, roundTrip.gameSpeedPercentage, roundTrip.lastGamePlayedFileName, roundTrip.autosave));
			Assert.Equal((0.4f, 0.2f), (merged.masterVolume, merged.musicVolume));
			Assert.Equal((0, false, SettingsFile.LatestVersion), (migrated.capFramerateMax, migrated.capFramerate, migrated.currentVersion));
			Assert.Equal((0, SettingsFile.LatestVersion, Constants.Version), (rewritten.capFramerateMax, rewritten.currentVersion, rewritten.currentGameVersion));
		}

		/// <summary>
		/// A truncated object and a file of only whitespace each give the defaults (masterVolume
		/// 1), a logged error, and one Settings_LOADERROR_ backup holding the exact bad text.
		/// </summary>
		[Theory]
		[InlineData("{\"masterVolume\": 0.3, \"fxVolume\": ")]
		[InlineData("  \n ")]
		public void BrokenSettingsFileIsReportedAndBackedUpAndDefaultsUsed(string contents)
		{
			var (settings, errors, backups) = GameHarness.Do(() => WithSettingsFile(() =>
			{
				File.WriteAllText(Files.Settings, contents);
				SettingsFile settings = SettingsFile.Load();
				string[] backups = Directory.GetFiles(Path.GetDirectoryName(Files.Settings), "Settings_LOADERROR_*.json");
				string[] backupContents = backups.Select(File.ReadAllText).ToArray();
				// Deleted so the next case finds only its own backup.
				foreach (string backup in backups) File.Delete(backup);
				return (settings, GameHarness.Errors.ToArray(), backupContents);
			}));
			Assert.NotNull(settings);
			Assert.Equal(1f, settings.masterVolume);
			Assert.NotEmpty(errors);
			Assert.Equal(new[] { contents }, backups);
		}

		// Runs the job with the settings file of the test run put back afterwards.
		private static T WithSettingsFile<T>(Func<T> job)
		{
			// Null means no file existed, and then the file this job wrote is deleted again.
			string kept = File.Exists(Files.Settings) ? File.ReadAllText(Files.Settings) : null;
			try { return job(); }
			finally
			{
				if (kept != null) File.WriteAllText(Files.Settings, kept);
				else File.Delete(Files.Settings);
			}
		}

		/// <summary>
		/// Both a DLogger error and a plain engine error must reach ErrorPostData, which the bug
		/// report sends.
		/// </summary>
		[Fact]
		public void LoggedErrorsReachTheBugReportData()
		{
			var (codes, data) = GameHarness.Do(() =>
			{
				DLogger.Error(7319, "core jobs test: a logged error", ProcessTag.General);
				Debug.LogError("core jobs test: an engine error");
				ErrorPostData post = ApplicationMaster.Instance.errorPostData;
				return (post.GetAllCodesAsString(), post.GetDataAsString());
			});
			// Splitting on commas matches 7319 as a whole code rather than as part of another
			// code.
			Assert.Contains("7319", codes.Split(','));
			Assert.Contains("core jobs test: a logged error", data);
			Assert.Contains("core jobs test: an engine error", data);
		}

		// The same error logged twice is one entry on the developer-mode error badge (ApplicationMaster.OnDLoggerErrorLogged
		// to ErrorNotificationUI): its count stays "01".
		[Fact]
		public void ARepeatedErrorIsOneEntryOnTheErrorBadge()
		{
			GameHarness.EnsureStartupData();
			var (logged, count) = GameHarness.Run(async () =>
			{
				bool devMode = Constants.DevMode;
				Constants.DevMode = true;
				var ui = UnityEngine.Object.FindObjectOfType<ErrorNotificationUI>();
				try
				{
					ui.Clear();
					// The same code and message are logged twice in a row.
					for (int i = 0; i < 2; i++)
						DLogger.Error(7419, "core jobs test: a repeated error", ErrorSeverity.Bad, ProcessTag.General);
					await Task.Delay(100);
					GameObject badge = ui.gameObject.GetChildByCustomTag("Bad Notification");
					return (ui.loggedErrors.Count, badge.GetChildByCustomTag<TMPro.TMP_Text>("Count Text").text);
				}
				finally
				{
					ui.Clear();
					Constants.DevMode = devMode;
				}
			});
			Assert.Equal(1, logged);
			Assert.Equal("01", count);
		}

		[Fact]
		public void BrokenDataFileIsReportedByTheStartupQueue()
		{
			// Runs the game's Excel reader, set up the way the startup stages use it, through a
			// LoadActionQueue.
			var (errors, data) = GameHarness.Run(async () =>
			{
				string path = Path.Combine(GameHarness.PersistentDataPath, "CoreJobsBroken.xlsx");
				File.WriteAllText(path, "not a spreadsheet");
				// The game's Excel reader, as the startup stages use it, over a file that is not a spreadsheet.
				var reader = new ExcelReaderExGeneric<Brain.NPCResponseLine> { mapping = new List<FieldMap> { new FieldMap("Response", "response") } };
				var queue = new LoadActionQueue();
				queue.Add(() => reader.ReadAndParseExcel(path), "Preloading NPC response data");
				await queue.TryRunLoadActions();
				return (GameHarness.Errors.ToArray(), reader.data);
			});
			// A failed read leaves data null, and the queue logs errors rather than throwing.
			Assert.Null(data);
			Assert.NotEmpty(errors);
		}

		[Fact]
		public void MessengerBroadcastReachesItsListenersOfTheSameSignatureOnly()
		{
			var (heard, addOtherSignatureThrew, wrongTypeErrors, afterRemove) = GameHarness.Do(() =>
			{
				var heard = new List<string>();
				Action first = () => heard.Add("first");
				Action second = () => heard.Add("second");
				Action<int> withArg = n => heard.Add("int " + n);
				Messenger.AddListener(Events.HideNewsWindow, first);
				Messenger.AddListener(Events.HideNewsWindow, second);
				bool threw = false;
				// The event already has parameterless listeners, so adding one that takes an int
				// must throw ArgumentException.
				try { Messenger<int>.AddListener(Events.HideNewsWindow, withArg); }
				catch (ArgumentException) { threw = true; }

				Messenger.Broadcast(Events.HideNewsWindow);
				bool errorsBefore = GameHarness.Errors.Count > 0;
				// Broadcast with another argument type than the listeners were added with: reported, none called.
				Messenger<int>.Broadcast(Events.HideNewsWindow, 3);
				// True only if nothing was logged before this broadcast and something was logged
				// after it.
				bool errors = !errorsBefore && GameHarness.Errors.Count > 0;

				Messenger.RemoveListener(Events.HideNewsWindow, first);
				Messenger.RemoveListener(Events.HideNewsWindow, second);
				Messenger.Broadcast(Events.HideNewsWindow);
				// Once both listeners are removed, the event must be gone from the current events.
				return (heard.ToArray(), threw, errors, Messenger.GetCurrentMessageEvents().Contains(Events.HideNewsWindow));
			});
			Assert.Equal(new[] { "first", "second" }, heard);
			Assert.True(addOtherSignatureThrew);
			Assert.True(wrongTypeErrors);
			Assert.False(afterRemove);
		}

		[Fact]
		public void LoadActionQueueRunsInOrderAndWaitsForNonblockingActions()
		{
			var (completed, log) = GameHarness.Run(async () =>
			{
				var log = new List<string>();
				var queue = new LoadActionQueue();
				// The first two actions do not block. sync finishes first while slow waits 50 ms.
				// blocking starts only after both have ended, and last starts after blocking.
				queue.Add(async () => { await Task.Delay(50); log.Add("slow nonblocking"); }, "slow", LoadActionFlag.Nonblocking);
				queue.Add(() => log.Add("sync"), "sync", LoadActionFlag.Nonblocking);
				queue.Add(async () => { await Task.Delay(1); log.Add("blocking"); }, "blocking");
				queue.Add(() => log.Add("last"), "last");
				bool completed = await queue.TryRunLoadActions();
				return (completed, log.ToArray());
			});
			Assert.True(completed);
			// The blocking action waits for the nonblocking ones before it, and the next action for it.
			Assert.Equal(new[] { "sync", "slow nonblocking", "blocking", "last" }, log);
		}

		[Fact]
		public void LoadActionQueueReportsAFailedActionAndAFailedThreadedOneStopsIt()
		{
			var (plainErrors, threadedCompleted, threadedErrors, log) = GameHarness.Run(async () =>
			{
				var log = new List<string>();
				var plain = new LoadActionQueue();
				// In a plain queue, the throwing action's message is logged.
				plain.Add((Action)(() => throw new InvalidOperationException("plain action failed")), "fails");
				await plain.TryRunLoadActions();
				string[] plainErrors = GameHarness.Errors.ToArray();
				// Cleared so the threaded queue's errors are read on their own.
				GameHarness.Errors.Clear();

				// Run as the loading screen runs its queue.
				var threaded = new LoadActionQueue();
				// Marked CanMultithread. After it fails, the queue must stop: completed is false
				// and "after" never runs.
				threaded.Add((Action)(() => throw new InvalidOperationException("threaded action failed")), "fails", LoadActionFlag.CanMultithread);
				threaded.Add(() => log.Add("after the failure"), "after");
				bool threadedCompleted = await threaded.TryRunLoadActions().DLogMultithreadedExceptions();
				return (plainErrors, threadedCompleted, GameHarness.Errors.ToArray(), log.ToArray());
			});
			Assert.Contains(plainErrors, e => e.Contains("plain action failed"));
			Assert.False(threadedCompleted);
			Assert.Contains(threadedErrors, e => e.Contains("threaded action failed"));
			Assert.Empty(log);
		}
	}
}
