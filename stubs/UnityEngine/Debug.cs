// Stand-in for the Unity engine: Debug, printing to the console and to the log file (Application.consoleLogPath), and
// raising Application.logMessageReceived(Threaded).
using System;
using System.Diagnostics;
using System.IO;

namespace UnityEngine
{
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static class Debug
	{
		private static StreamWriter logFile;

		// As the engine does at start: the last run's log is kept as "Player-prev.log", and a new one is begun.
		internal static void OpenLogFile()
		{
			string path = Application.consoleLogPath;
			if (File.Exists(path)) File.Move(path, Path.Combine(Path.GetDirectoryName(path), "Player-prev.log"), true);
			lock (typeof(Debug)) logFile = new StreamWriter(new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.ReadWrite)) { AutoFlush = true };
		}

		public static void Log(object message) => Write(LogType.Log, message, null);

		/// <summary>
		/// The context is ignored here, as in every overload that takes one, while in the engine it
		/// lets the Editor's console select that object.
		/// </summary>
		public static void Log(object message, Object context) => Write(LogType.Log, message, null);

		public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args), null);

		public static void LogFormat(Object context, string format, params object[] args) => LogFormat(format, args);

		public static void LogWarning(object message) => Write(LogType.Warning, message, null);

		public static void LogWarning(object message, Object context) => Write(LogType.Warning, message, null);

		public static void LogError(object message) => Write(LogType.Error, message, null);

		public static void LogError(object message, Object context) => Write(LogType.Error, message, null);

		public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args), null);

		public static void LogErrorFormat(Object context, string format, params object[] args) => LogErrorFormat(format, args);

		public static void LogException(Exception exception) => LogException(exception, null);

		public static void LogException(Exception exception, Object context) =>
			Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");

		/// <summary>
		/// These calls run in every build here, while the engine's Debug.Assert overloads are
		/// conditional on UNITY_ASSERTIONS, so their calls are removed where that symbol is not
		/// defined.
		/// </summary>
		public static void Assert(bool condition)
		{
			if (!condition) Write(LogType.Assert, "Assertion failed", null);
		}

		public static void Assert(bool condition, object message)
		{
			if (!condition) Write(LogType.Assert, message, null);
		}

		public static void Assert(bool condition, string message) => Assert(condition, (object)message);

		public static void Assert(bool condition, object message, Object context) => Assert(condition, message);

		// Errors and assertions carry the caller's stack trace; plain logs and warnings none.
		private static void Write(LogType type, object message, string stackTrace)
		{
			string text = message switch
			{
				null => "Null",
				Object o when !Object.IsAlive(o) => "null",
				_ => message.ToString(),
			};
			stackTrace ??= type is LogType.Error or LogType.Assert ? new StackTrace(2, true).ToString() : "";

			string line = type switch
			{
				LogType.Log => text,
				LogType.Warning => "Warning: " + text,
				_ => type + ": " + text + (type == LogType.Exception ? Environment.NewLine + stackTrace : ""),
			};
			if (type is LogType.Log or LogType.Warning) Console.WriteLine(line);
			else Console.Error.WriteLine(line);
			lock (typeof(Debug)) logFile?.WriteLine(line);

			Application.RaiseLogMessage(text, stackTrace, type);
		}
	}
}
