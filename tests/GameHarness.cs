// Runs the game for the tests as the host does: one main thread that owns the engine's synchronization context and
// pumps its frames. The game is started behind the licence check, through its own testing-scene switch (a first
// scene whose name starts with '!'), and its startup queue (DataLoader) is run by the game's own LoadActionQueue.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Archmage.Host;
using Defiance;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Archmage.Tests
{
	public static class GameHarness
	{
		private static readonly BlockingCollection<Action> work = new();
		private static readonly Lazy<bool> started = new(Start);

		/// <summary> The DLogger errors and engine error logs since the current job began. </summary>
		public static readonly List<string> Errors = new();

		public static string PersistentDataPath { get; private set; }

		/// <summary> Runs a job on the game's main thread, pumping frames until it finishes. </summary>
		public static T Run<T>(Func<Task<T>> job, double timeoutSeconds = 120)
		{
			_ = started.Value;
			var result = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
			work.Add(() =>
			{
				// What an earlier job left on the loading screen (a scene change it queued) finishes first.
				var settle = System.Diagnostics.Stopwatch.StartNew();
				while (LoadingScreenOpen && settle.Elapsed.TotalSeconds < 30)
				{
					EngineHost.RunFrame();
					Thread.Sleep(1);
				}

				lock (Errors) Errors.Clear();
				lock (LoadingScreens) LoadingScreens.Clear();
				Task<T> task;
				try { task = job(); }
				catch (Exception e) { task = Task.FromException<T>(e); }

				var clock = System.Diagnostics.Stopwatch.StartNew();
				while (!task.IsCompleted && clock.Elapsed.TotalSeconds < timeoutSeconds)
				{
					EngineHost.RunFrame();
					Thread.Sleep(1);
				}

				if (task.IsCompletedSuccessfully) result.SetResult(task.Result);
				else if (task.IsFaulted) result.SetException(task.Exception.InnerException);
				else result.SetException(new TimeoutException($"The job did not finish in {timeoutSeconds} s"));
			});
			return result.Task.GetAwaiter().GetResult();
		}

		public static void Run(Func<Task> job, double timeoutSeconds = 120) => Run(async () => { await job(); return true; }, timeoutSeconds);

		/// <summary> Runs synchronous work on the game's main thread. </summary>
		public static T Do<T>(Func<T> job) => Run(() => Task.FromResult(job()));

		public static void Do(Action job) => Do(() => { job(); return true; });

		private static readonly Lazy<(bool completed, string[] errors)> startup = new(() =>
		{
			bool completed = Run(() =>
			{
				var queue = new LoadActionQueue();
				GameSaveSystems.DataLoader.Load(queue);
				return queue.TryRunLoadActions();
			});
			lock (Errors) return (completed, Errors.ToArray());
		});

		/// <summary> Runs the game's startup queue (the DataLoader stages that ApplicationMaster.Start queues), once. </summary>
		public static (bool completed, string[] errors) EnsureStartupData() => startup.Value;

		/// <summary>
		/// Starts a new game as a player does, behind the licence check: the title screen's New game handler, a new world made
		/// in WindowWorldGeneration, Begin, and the game's own loading into scenes Main and Location. Returns the game in play.
		/// </summary>
		public static Game StartNewGame(bool withHistory = false)
		{
			EnsureStartupData();
			return Run(async () =>
			{
				TitleScreen title = await OpenTitleScreen();
				Call(title, "OnClickNewGame");
				var chooseWorld = title.GetComponentInChildren<WindowChooseWorld>();
				Get<Button>(chooseWorld, "buttonCreateNewWorld").onClick.Invoke();

				// The window's own fields: a name and a seed; the size is the Small preset with history, else NewGameSimple's
				// map without history (ApplicationMaster.RunStartupSettings).
				var generation = title.GetComponentInChildren<WindowWorldGeneration>();
				string name = "Testland" + ++worlds;
				Get<TMP_InputField>(generation, "worldName").text = name;
				Get<TMP_InputField>(generation, "worldSeed").text = "1234";
				var settings = Get<WorldGeneratorSettings>(generation, "settings");
				settings.isGeneratingHistory = withHistory;
				if (withHistory) settings.hexMapGeneratorSettings.SetWidthHeightFromPreset(WorldSizePreset.Small);
				else settings.hexMapGeneratorSettings.SetWidthHeightDirectly(new Range(20, 20), new Range(20, 20));
				settings.hexMapGeneratorSettings.UpdateHexMapSettings();

				// The world-generation screen plays out (skipping is a developer-mode setting); its summary, a row for each of
				// the generation's figures, waits for its Continue.
				WorldGenScreen screen = ApplicationMaster.Instance.WorldGenScreen;
				screen.isSkipping = false;
				Get<Button>(generation, "buttonGenerateWorld").onClick.Invoke();
				await Until(() => Get<List<GameSaveHeader>>(chooseWorld, "headers").Any(h => h.name == name), 300);
				GameObject summary = screen.GetChildByCustomTag("DetailsPanel");
				await Until(() => summary.activeSelf && summary.GetChildByCustomTag("Content").transform.childCount == screen.data.details.Count);
				summary.GetChildByCustomTag<Button>("ContinueButton").onClick.Invoke();

				Get<Button>(chooseWorld, "buttonStartGame").onClick.Invoke();
				return await InPlay();
			}, 400);
		}

		private static int worlds;

		/// <summary>
		/// Opens the title screen behind its licence check, closing a game in play first (EndGame). The title screen's Start
		/// is that check: the Steam stand-in never reports the game owned, so it shows its dialog and clears the scene loaded
		/// on top. The title screen the tests use is loaded while none is on top, as in a testing session, and then recorded
		/// as the scene on top, as LoadSceneOnTop records it, so that the game's next scene load closes it.
		/// </summary>
		public static async Task<TitleScreen> OpenTitleScreen()
		{
			ApplicationMaster master = ApplicationMaster.Instance;
			if (!SceneManager.GetSceneByName("AudioInstances").IsValid())
				await SceneManager.LoadSceneAsync("AudioInstances", LoadSceneMode.Additive).ToAsync();
			await CloseGame();
			if (SceneManager.GetSceneByName(ApplicationMaster.SCENE_NAME_START).IsValid())
				await SceneManager.UnloadSceneAsync(ApplicationMaster.SCENE_NAME_START).ToAsync();

			master.sceneLoadedOnTop = null;
			await SceneManager.LoadSceneAsync(ApplicationMaster.SCENE_NAME_START, LoadSceneMode.Additive).ToAsync();
			await Frames(1);
			master.sceneLoadedOnTop = ApplicationMaster.SCENE_NAME_START;
			// The announcements window shows its tabs once its downloads have ended.
			await Until(() => Object.FindObjectOfType<UIAnnouncementsWindow>().GetComponentsInChildren<UIAnnouncementTab>(true).Length > 0);
			return Object.FindObjectOfType<TitleScreen>();
		}

		/// <summary>
		/// Closes the game in play as the game's return to the title screen does (its gameplay scenes, its data), but keeps the
		/// listeners of the scenes that stay loaded, which that return's Messenger.Clear drops. The side menu's callbacks into
		/// the old game, which the next game's first scene would clear, are cleared too.
		/// </summary>
		public static void EndGame() => Run(CloseGame);

		private static async Task CloseGame()
		{
			ApplicationMaster master = ApplicationMaster.Instance;
			// A save still being written (the town gate's autosave, whose "Saving." tracker is open from its start) finishes
			// first, as the return waits for its own save.
			var trackers = (System.Collections.IList)typeof(DLogger).GetField("trackers", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			await Until(() => { lock (trackers) return !trackers.Cast<object>().Any(t => Get<string>(t, "label") == "Saving."); }, 60);
			// The scene in view lets go of its listeners, as it does when the HUD changes scenes (the return's Messenger.Clear
			// would drop them).
			HUDController.Instance?.currentScene?.Close();
			await master.StartCoroutine(master.UnloadGameplayScenes()).ToAsync();
			Sequencer.Clear();
			Archmage.Combat.SceneCombat.Dispose();
			Game.ClearOldDataAndCaches();
			Menu.Clear();
		}

		/// <summary>
		/// Waits for the game's loading (StartGameFromInstance), started by a handler just before, to drop the player into the
		/// world: its loading screen ended and Game.OnInitialLoad ran. Throws with the errors when the loading screen reported
		/// any (the game then falls back to the title screen).
		/// </summary>
		public static async Task<Game> InPlay(double timeoutSeconds = 120)
		{
			int before = LoadingScreens.Count;
			await Until(() => LoadingScreens.Count > before && !LoadingScreenOpen, timeoutSeconds);
			if (LoadingScreens.Skip(before).Any(l => !l.Contains("with 0 errors")))
				throw new InvalidOperationException($"The loading screen failed: {string.Join("; ", LoadingScreens)}\n{string.Join("\n", Errors)}");
			await Until(() => Game.Instance?.hasGameStarted == true && HUDController.Instance?.currentScene != null, timeoutSeconds);
			return Game.Instance;
		}

		/// <summary> Whether the loading screen runs a queue (it takes more actions until it has faded out). </summary>
		public static bool LoadingScreenOpen => LoadingScreenManager.Instance != null && Get<LoadActionQueue>(LoadingScreenManager.Instance, "currentQueue") != null;

		/// <summary> The loading screen's closing lines ("Finished: Loading screen. ... with N errors.") since the job began. </summary>
		public static readonly List<string> LoadingScreens = new();

		/// <summary> Waits, frame by frame, until the condition holds. </summary>
		public static async Task Until(Func<bool> condition, double timeoutSeconds = 60)
		{
			var clock = System.Diagnostics.Stopwatch.StartNew();
			while (!condition())
			{
				if (clock.Elapsed.TotalSeconds > timeoutSeconds)
					throw new TimeoutException($"Waited {timeoutSeconds} s in vain\n{string.Join("\n", Errors)}");
				await Task.Delay(1);
			}
		}

		public static async Task Frames(int count)
		{
			for (int end = Time.frameCount + count; Time.frameCount < end;)
				await Task.Delay(1);
		}

		/// <summary> A private field of one of the game's objects, as its handlers see it. </summary>
		public static T Get<T>(object target, string field) =>
			(T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);

		/// <summary> Calls a private handler of one of the game's objects (a UI callback wired in the scene). </summary>
		public static object Call(object target, string method, params object[] args) =>
			target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, args);

		private static bool Start()
		{
			var ready = new TaskCompletionSource<bool>();
			var thread = new Thread(() =>
			{
				PersistentDataPath = Path.Combine(Path.GetTempPath(), "archmage-tests-" + System.Environment.ProcessId);
				Directory.CreateDirectory(PersistentDataPath);
				Program.UseLocalServers();
				EngineHost.Initialize(PersistentDataPath, FindResources());
				EngineHost.SceneBuilder = Scenes.Build;
				EngineHost.PrefabBuilder = Placeholders.Fill;
				Application.logMessageReceived += (message, stackTrace, type) =>
				{
					if (type is LogType.Error or LogType.Exception or LogType.Assert)
						lock (Errors) Errors.Add(message);
					else if (message.Contains("Finished: Loading screen."))
						lock (LoadingScreens) LoadingScreens.Add(message);
				};
				DLogger.OnWriteLog += log => { lock (Errors) Errors.Add(log.GetMessage(false)); };

				// The game's testing-scene switch: the first scene's name starts with '!', so the title screen (and its
				// licence check) is not what starts; the tests begin behind it.
				SceneManager.LoadScene("!Tests");
				typeof(ApplicationMaster).GetMethod("OnGameStart", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
				SceneManager.LoadScene("Base", LoadSceneMode.Additive);
				EngineHost.RunFrame();
				ready.SetResult(true);

				foreach (Action action in work.GetConsumingEnumerable())
					action();
			}) { IsBackground = true, Name = "Game main thread" };
			thread.Start();
			return ready.Task.GetAwaiter().GetResult();
		}

		public static string ResourcesPath => FindResources();

		private static string FindResources([System.Runtime.CompilerServices.CallerFilePath] string thisFile = "")
		{
			for (var dir = new DirectoryInfo(Path.GetDirectoryName(thisFile)); dir != null; dir = dir.Parent)
			{
				string path = Path.Combine(dir.FullName, "src", "Resources");
				if (Directory.Exists(path))
					return path;
			}
			throw new DirectoryNotFoundException("src/Resources");
		}
	}
}
