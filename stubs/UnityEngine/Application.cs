// Stand-in for the Unity engine: Application. Paths come from the host; Quit asks the host to stop.
using System;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, LinuxPlayer = 13 }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;
		public static event LogCallback logMessageReceivedThreaded;

		public static string persistentDataPath { get; internal set; } = Path.GetFullPath("PersistentData");
		public static string dataPath => Path.GetDirectoryName(EngineHost.ResourcesPath ?? Path.GetFullPath("Resources"));
		public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
		public static string consoleLogPath => Path.Combine(persistentDataPath, "Player.log");
		public static bool isPlaying => true;
		public static bool isEditor => false;
		public static bool isFocused => true;
		public static bool runInBackground { get; set; } = true;
		public static string version => "1.0";
		public static string productName => Assembly.GetEntryAssembly()?.GetName().Name ?? "";
		public static int targetFrameRate { get; set; } = -1;
		public static RuntimePlatform platform => OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;

		public static void OpenURL(string url) { }

		// Sends OnApplicationQuit, then tells the host to stop.
		public static void Quit()
		{
			if (EngineHost.QuitRequested) return;
			PlayerLoop.SendToAll("OnApplicationQuit");
			EngineHost.QuitRequested = true;
		}

		// logMessageReceived runs on the main thread only (posted there from other threads), as in the engine.
		internal static void RaiseLogMessage(string condition, string stackTrace, LogType type)
		{
			Raise(logMessageReceivedThreaded, condition, stackTrace, type);
			if (logMessageReceived == null) return;
			MainThreadSynchronizationContext context = EngineHost.MainThreadContext;
			if (context == null || context.IsMainThread) Raise(logMessageReceived, condition, stackTrace, type);
			else context.Post(_ => Raise(logMessageReceived, condition, stackTrace, type), null);
		}

		// A failing handler is reported on the console only, so that logging cannot loop.
		private static void Raise(LogCallback callback, string condition, string stackTrace, LogType type)
		{
			try
			{
				callback?.Invoke(condition, stackTrace, type);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("Exception in a log handler: " + e);
			}
		}
	}
}
