// Stand-in for the Unity engine: Input, Screen, Cursor, QualitySettings, SystemInfo and ScreenCapture.
// Headless: nothing is ever pressed, and the screen has a fixed size.
using System;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Comma = 44, Minus = 45, Period = 46, Slash = 47,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		Semicolon = 59, Equals = 61, LeftBracket = 91, Backslash = 92, RightBracket = 93, BackQuote = 96,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadPeriod = 266, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
	}

	public static class Input
	{
		/// <summary>
		/// Every query here gives zero or false, while the engine's Input reports the live
		/// keyboard, mouse and axis state.
		/// </summary>
		public static Vector3 mousePosition => Vector3.zero;
		public static Vector2 mouseScrollDelta => Vector2.zero;
		public static bool anyKey => false;
		public static bool GetKey(KeyCode key) => false;
		public static bool GetKeyDown(KeyCode key) => false;
		public static bool GetKeyUp(KeyCode key) => false;
		public static bool GetMouseButton(int button) => false;
		public static bool GetMouseButtonDown(int button) => false;
		public static bool GetMouseButtonUp(int button) => false;
		public static float GetAxis(string axisName) => 0f;
	}

	public enum FullScreenMode { ExclusiveFullScreen = 0, FullScreenWindow = 1, MaximizedWindow = 2, Windowed = 3 }

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }

		public override string ToString() => $"{width} x {height} @ {refreshRate}Hz";
	}

	public struct DisplayInfo
	{
		public int width;
		public int height;
		public string name;
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1920;
		public static int height { get; private set; } = 1080;
		public static bool fullScreen { get; set; }
		public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.Windowed;
		public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
		public static Resolution[] resolutions => new[] { new Resolution { width = 1920, height = 1080, refreshRate = 60 } };
		public static DisplayInfo mainWindowDisplayInfo => new DisplayInfo { width = 1920, height = 1080, name = "Headless" };

		/// <summary>
		/// The change takes effect at once here, so width and height change before the call
		/// returns, while the engine applies a resolution change only when the current frame ends.
		/// </summary>
		public static void SetResolution(int width, int height, FullScreenMode fullscreenMode)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreenMode = fullscreenMode;
			fullScreen = fullscreenMode != FullScreenMode.Windowed;
		}

	}

	public enum CursorLockMode { None = 0, Locked = 1, Confined = 2 }

	public static class Cursor
	{
		public static CursorLockMode lockState { get; set; }
	}

	public static class QualitySettings
	{
		private static int level = 2;

		public static string[] names => new[] { "Low", "Medium", "High" };
		public static int vSyncCount { get; set; }
		public static int GetQualityLevel() => level;
		public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) => level = Math.Clamp(index, 0, names.Length - 1);
	}

	public enum OperatingSystemFamily { Other = 0, MacOSX = 1, Windows = 2, Linux = 3 }

	public enum RenderingThreadingMode { Direct = 0, SingleThreaded = 1, MultiThreaded = 2 }

	public static class SystemInfo
	{
		public static string operatingSystem => Environment.OSVersion.ToString();
		public static OperatingSystemFamily operatingSystemFamily =>
			OperatingSystem.IsWindows() ? OperatingSystemFamily.Windows : OperatingSystem.IsMacOS() ? OperatingSystemFamily.MacOSX : OperatingSystem.IsLinux() ? OperatingSystemFamily.Linux : OperatingSystemFamily.Other;
		public static int processorCount => Environment.ProcessorCount;
		/// <summary>
		/// This is always 0 here, while the engine reports the processor frequency in MHz.
		/// </summary>
		public static int processorFrequency => 0;
		public static string processorType => System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture.ToString();
		public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
		public static string graphicsDeviceName => "Null Device";
		public static RenderingThreadingMode renderingThreadingMode => RenderingThreadingMode.Direct;
	}

	public static class ScreenCapture
	{
		/// <summary>
		/// No file is written here, while the engine saves the screen as a PNG under the given file
		/// name.
		/// </summary>
		public static void CaptureScreenshot(string filename) { }
	}
}
