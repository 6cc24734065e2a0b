// Stand-in for the Unity engine: Application.
namespace UnityEngine
{
	public static class Application
	{
		public static string persistentDataPath { get; internal set; }

		public static void Quit() => EngineHost.QuitRequested = true;
	}
}
