// The start: a console program that does the Unity engine's part. It points the stand-in engine at the persistent-data
// folder and the game's Resources folder, has each scene the game loads built (Scenes) and each prefab filled
// (Placeholders), calls the game's [RuntimeInitializeOnLoadMethod] methods as the engine does before the first scene,
// then runs frames at the engine's pace until Application.Quit is called or the given number of frames has run.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Archmage.Tests")]

namespace Archmage.Host
{
	public static class Program
	{
		private const string Usage = "usage: Archmage.Host [--data <persistent-data folder>] [--resources <Resources folder>] [--frames <count, 0 = until Quit>]";

		public static int Main(string[] args)
		{
			string data = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile), ".archmage");
			string resources = FindResources();
			int frames = 0;

			for (int i = 0; i < args.Length; i++)
			{
				string value = i + 1 < args.Length ? args[i + 1] : null;
				switch (args[i])
				{
					case "--data" when value != null: data = args[++i]; break;
					case "--resources" when value != null: resources = args[++i]; break;
					case "--frames" when int.TryParse(value, out frames): i++; break;
					default: Console.Error.WriteLine(Usage); return 2;
				}
			}

			UseLocalServers();
			Directory.CreateDirectory(data);
			EngineHost.Initialize(Path.GetFullPath(data), resources == null ? null : Path.GetFullPath(resources));
			EngineHost.SceneBuilder = Scenes.Build;
			EngineHost.PrefabBuilder = Placeholders.Fill;
			Console.WriteLine($"Host: persistent data {Application.persistentDataPath}, resources {EngineHost.ResourcesPath ?? "(none)"}");

			var game = Assembly.Load("Archmage.Core");
			var starts = game.GetTypes()
				.SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				.Select(m => (method: m, attribute: m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>()))
				.Where(s => s.attribute != null)
				.OrderBy(s => LoadOrder(s.attribute.loadType))
				.ToList();

			foreach (var (method, attribute) in starts)
			{
				Console.WriteLine($"Host: starting {method.DeclaringType.FullName}.{method.Name} ({attribute.loadType})");
				try
				{
					method.Invoke(null, null);
				}
				catch (TargetInvocationException e)
				{
					Debug.LogException(e.InnerException);
				}
			}

			if (starts.Count == 0)
				Console.WriteLine("Host: the game's build holds no [RuntimeInitializeOnLoadMethod] method yet");

			// One frame per FrameStep of real time, as the engine's clock runs (awaited delays take real time too).
			var clock = System.Diagnostics.Stopwatch.StartNew();
			while (!EngineHost.QuitRequested && (frames == 0 || EngineHost.FrameCount < frames))
			{
				EngineHost.RunFrame();
				Scenes.PrintScreen();
				int ahead = (int)(EngineHost.FrameCount * EngineHost.FrameStep * 1000 - clock.ElapsedMilliseconds);
				if (ahead > 0) Thread.Sleep(ahead);
			}

			Console.WriteLine($"Host: ran {EngineHost.FrameCount} frames{(EngineHost.QuitRequested ? ", the game quit" : "")}");
			return 0;
		}

		// The game's servers (bug reports, announcements) are the stand-ins on this machine (stubs/Servers), unless the
		// environment names others.
		internal static void UseLocalServers()
		{
			foreach ((string name, string url) in new[] { ("ARCHMAGE_BUG_REPORT_URL", "http://127.0.0.1:8731/report"), ("ARCHMAGE_ANNOUNCEMENTS_URL", "http://127.0.0.1:8732/announcements") })
				if (System.Environment.GetEnvironmentVariable(name) == null) System.Environment.SetEnvironmentVariable(name, url);
		}

		// The engine's order: subsystem registration, assemblies loaded, splash screen, before the scene, after it.
		private static int LoadOrder(RuntimeInitializeLoadType type) => type switch
		{
			RuntimeInitializeLoadType.SubsystemRegistration => 0,
			RuntimeInitializeLoadType.AfterAssembliesLoaded => 1,
			RuntimeInitializeLoadType.BeforeSplashScreen => 2,
			RuntimeInitializeLoadType.BeforeSceneLoad => 3,
			_ => 4,
		};

		private static string FindResources()
		{
			foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
			{
				for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
				{
					string path = Path.Combine(dir.FullName, "src", "Resources");
					if (Directory.Exists(path))
						return path;
				}
			}
			return null;
		}
	}
}
