// Stand-in for the Unity engine: Debug, printing to the console and raising Application.logMessageReceived(Threaded).
using System;
using System.Diagnostics;

namespace UnityEngine
{
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static class Debug
	{
		public static void Log(object message) => Write(LogType.Log, message, null);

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

			switch (type)
			{
				case LogType.Log:
					Console.WriteLine(text);
					break;
				case LogType.Warning:
					Console.WriteLine("Warning: " + text);
					break;
				default:
					Console.Error.WriteLine(type + ": " + text + (type == LogType.Exception ? Environment.NewLine + stackTrace : ""));
					break;
			}

			Application.RaiseLogMessage(text, stackTrace, type);
		}
	}
}
