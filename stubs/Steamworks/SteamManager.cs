// Stand-in for the SteamManager component that goes with Steamworks.NET (global namespace), in the game's variant
// with a Task-returning Initialize and an ownership check. Steam is not running: Initialize starts nothing,
// Initialized stays false, and the game is never reported as legally owned.
using System.Threading.Tasks;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
	public static bool Initialized => false;

	public static bool IsGameLegallyOwned => false;

	public static Task Initialize() => Task.CompletedTask;
}
