// Stand-in for the Unity engine: the part of the engine that the host program drives.
// The real engine has no such class; its player runs these steps itself.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace UnityEngine
{
	public static class EngineHost
	{
		public static string ResourcesPath { get; private set; }

		public static bool QuitRequested { get; internal set; }

		public static int FrameCount { get; private set; }

		public static MainThreadSynchronizationContext MainThreadContext { get; private set; }

		// Seconds of game time one frame advances the clock (Time.deltaTime at timeScale 1).
		public static float FrameStep { get; set; } = 1f / 60f;

		// Called by every scene load with the new scene, before sceneLoaded is raised; new GameObjects go into that scene.
		public static Action<SceneManagement.Scene> SceneBuilder { get; set; }

		// Called with each prefab that Resources builds from its file, before it is handed out.
		public static Action<GameObject> PrefabBuilder { get; set; }

		public static void Initialize(string persistentDataPath, string resourcesPath)
		{
			// The engine's runtime carries the Windows code pages (1252 and others) that readers of older files ask for.
			System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
			Application.persistentDataPath = persistentDataPath;
			Debug.OpenLogFile();
			ResourcesPath = resourcesPath;
			MainThreadContext = new MainThreadSynchronizationContext(Thread.CurrentThread);
			SynchronizationContext.SetSynchronizationContext(MainThreadContext);
		}

		public static void RunFrame()
		{
			FrameCount++;
			PlayerLoop.RunFrame(FrameStep);
		}
	}

	// The engine's single-threaded context for the main thread: posted work runs once a frame.
	public sealed class MainThreadSynchronizationContext : SynchronizationContext
	{
		private readonly ConcurrentQueue<(SendOrPostCallback callback, object state)> queue = new();
		private readonly Thread mainThread;

		public MainThreadSynchronizationContext(Thread mainThread)
		{
			this.mainThread = mainThread;
		}

		public override void Post(SendOrPostCallback d, object state) => queue.Enqueue((d, state));

		public override void Send(SendOrPostCallback d, object state)
		{
			if (Thread.CurrentThread == mainThread)
			{
				d(state);
				return;
			}

			using var done = new ManualResetEventSlim();
			Post(s => { try { d(s); } finally { done.Set(); } }, state);
			done.Wait();
		}

		public override SynchronizationContext CreateCopy() => this;

		public bool IsMainThread => Thread.CurrentThread == mainThread;

		public void RunQueued()
		{
			int count = queue.Count;
			while (count-- > 0 && queue.TryDequeue(out var work))
			{
				try
				{
					work.callback(work.state);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}
	}
}
