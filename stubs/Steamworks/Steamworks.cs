// Stand-in for Steamworks.NET (Steamworks): Steam is not running here, so every call answers "not running"
// (false, zero, empty). The game reaches these only behind SteamManager.Initialized, which is false.
namespace Steamworks
{
	public enum EFloatingGamepadTextInputMode
	{
		k_EFloatingGamepadTextInputModeModeMultipleLines,
	}

	public struct AppId_t
	{
		public uint m_AppId;

		public override string ToString() => m_AppId.ToString();
	}

	public struct CSteamID
	{
		public ulong m_SteamID;

		public override string ToString() => m_SteamID.ToString();
	}

	public static class SteamApps
	{
		public static int GetAppBuildId() => 0;

		public static bool GetCurrentBetaName(out string pchName, int cchNameBufferSize)
		{
			pchName = "";
			return false;
		}

		public static uint GetEarliestPurchaseUnixTime(AppId_t nAppID) => 0;

		public static bool BIsSubscribed() => false;

		public static bool BIsSubscribedFromFamilySharing() => false;

		public static bool BIsSubscribedFromFreeWeekend() => false;

		public static bool BIsTimedTrial(out uint punSecondsAllowed, out uint punSecondsPlayed)
		{
			punSecondsAllowed = 0;
			punSecondsPlayed = 0;
			return false;
		}

		public static int GetDLCCount() => 0;
	}

	public static class SteamUser
	{
		/// <summary>
		/// This stub always returns the zero ID, whereas Steamworks.NET returns the Steam ID of the
		/// logged-on user.
		/// </summary>
		public static CSteamID GetSteamID() => default;
	}

	public static class SteamFriends
	{
		public static string GetPersonaName() => "";
	}

	public static class SteamUtils
	{
		public static AppId_t GetAppID() => default;

		public static uint GetSecondsSinceAppActive() => 0;

		public static bool IsOverlayEnabled() => false;

		public static bool IsSteamChinaLauncher() => false;

		public static bool IsSteamInBigPictureMode() => false;

		public static bool IsSteamRunningInVR() => false;

		public static bool IsSteamRunningOnSteamDeck() => false;

		public static bool IsVRHeadsetStreamingEnabled() => false;

		/// <summary>
		/// The mode, position and size are ignored and no keyboard is shown.
		/// </summary>
		public static bool ShowFloatingGamepadTextInput(EFloatingGamepadTextInputMode eKeyboardMode, int nTextFieldXPosition,
			int nTextFieldYPosition, int nTextFieldWidth, int nTextFieldHeight) => false;

		public static bool DismissFloatingGamepadTextInput() => false;
	}
}
