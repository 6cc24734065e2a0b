// Runs the game for the tests as the host does: one main thread that owns the engine's synchronization context and
// pumps its frames. The game is started behind the licence check, through its own testing-scene switch (a first
// scene whose name starts with '!'), and its startup queue (DataLoader) is run by the game's own LoadActionQueue.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Archmage.Host;
using Defiance;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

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
				while (LoadingScreenManager.Instance?.LoadingProgress < 1 && settle.Elapsed.TotalSeconds < 30)
				{
					EngineHost.RunFrame();
					Thread.Sleep(1);
				}

				lock (Errors) Errors.Clear();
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
		public static Game StartNewGame(bool withHistory = false) => throw new NotImplementedException("lands with the gameplay scenes");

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
