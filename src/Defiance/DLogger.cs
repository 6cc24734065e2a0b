using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using UnityEngine;

namespace Defiance
{
    /// <summary>
    /// The game's logger. Every line goes to the Unity console and to this run's log file in
    /// Application.persistentDataPath/Logs; errors also go to the OnWriteLog subscribers and to the open trackers.
    /// Callable from any thread.
    /// </summary>
    public static class DLogger
    {
        private const int KeptLogFiles = 10;

        /// <summary>
        /// Raised for every error, on the thread that logged it.
        /// </summary>
        public static event Action<LogData> OnWriteLog;

        private static readonly object fileLock = new object();
        private static readonly List<Tracker> trackers = new List<Tracker>();
        private static string logFolder;
        private static StreamWriter logWriter;

        /// <summary>
        /// Opens this run's log file, keeping the newest earlier ones. Must run on the Unity thread (it reads
        /// Application.persistentDataPath); lines logged before it reach the console only.
        /// </summary>
        public static void SetUpStaticSettings()
        {
            lock (fileLock)
            {
                if (logWriter != null)
                    return;

                logFolder = Path.Combine(Application.persistentDataPath, "Logs");
                Directory.CreateDirectory(logFolder);
                foreach (string oldFile in GetLogFilePaths().OrderByDescending(path => path).Skip(KeptLogFiles - 1))
                    File.Delete(oldFile);

                string path = Path.Combine(logFolder, $"DLogger_{DateTime.Now:yyyy-MM-dd_HH-mm-ss}.log");
                logWriter = new StreamWriter(new FileStream(path, FileMode.Append, FileAccess.Write, FileShare.ReadWrite)) { AutoFlush = true };
            }
        }

        public static IEnumerable<string> GetLogFilePaths()
        {
            return logFolder != null && Directory.Exists(logFolder) ? Directory.GetFiles(logFolder, "*.log") : Array.Empty<string>();
        }

        /// <summary>
        /// All log files in one zip, positioned at its start. The current file is read while it stays open.
        /// </summary>
        public static Stream GetLogsAsZipFileStream()
        {
            var zipStream = new MemoryStream();
            using (var archive = new ZipArchive(zipStream, ZipArchiveMode.Create, true))
            {
                foreach (string path in GetLogFilePaths())
                {
                    using var file = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                    using Stream entry = archive.CreateEntry(Path.GetFileName(path)).Open();
                    file.CopyTo(entry);
                }
            }
            zipStream.Position = 0;
            return zipStream;
        }

        public static void Log(string message, params LogTag[] tags)
        {
            Write(NewLogData(0, ErrorSeverity.Info, message, tags, null), false);
        }

        public static void Error(string message, params LogTag[] tags) => Error(0, message, ErrorSeverity.Error, tags);

        public static void Error(string message, ErrorSeverity severity, params LogTag[] tags) => Error(0, message, severity, tags);

        public static void Error(int code, string message, params LogTag[] tags) => Error(code, message, ErrorSeverity.Error, tags);

        public static void Error(int code, string message, ProcessTag processTags) => Error(code, message, ErrorSeverity.Error, processTags);

        public static void Error(int code, string message, ProcessTag[] options) => Error(code, message, ErrorSeverity.Error, options);

        public static void Error(Enum code, string message, params LogTag[] tags) => Error(Convert.ToInt32(code), message, ErrorSeverity.Error, tags);

        public static void Error(Enum code, string message, ErrorSeverity severity, params LogTag[] tags) => Error(Convert.ToInt32(code), message, severity, tags);

        /// <summary>
        /// Code 0 means the error has no code of its own.
        /// </summary>
        public static void Error(int code, string message, ErrorSeverity severity, params LogTag[] tags)
        {
            LogData data = NewLogData(code, severity, message, tags, CallerStackTrace());
            Write(data, true);
            lock (trackers)
            {
                foreach (Tracker tracker in trackers)
                    tracker.Count(data);
            }
            OnWriteLog?.Invoke(data);
        }

        /// <summary>
        /// An error in the game's data rather than in the code.
        /// </summary>
        public static void MetaError(string message) => Error(message, ErrorSeverity.Minor, ProcessTag.Design);

        /// <summary>
        /// Logs the exception as an error and returns it, for <c>throw DLogger.DLog(new Exception(...))</c>.
        /// </summary>
        public static Exception DLog(Exception exception)
        {
            Error(exception.ToString(), ErrorSeverity.Exception, ProcessTag.EXCEPTION);
            return exception;
        }

        /// <summary>
        /// Logs an error when the condition is false; the message is only built then.
        /// </summary>
        public static void Assert(bool condition, Func<string> message, params LogTag[] tags)
        {
            if (!condition)
                Error(message(), ErrorSeverity.Assert, tags);
        }

        /// <summary>
        /// Runs the action; an exception is logged as an error with the context and gives false.
        /// </summary>
        public static bool TryCatchHelper(Action action, Func<string> context, params LogTag[] tags)
        {
            try
            {
                action();
                return true;
            }
            catch (Exception e)
            {
                Error($"Exception while {context()}: {e}", ErrorSeverity.Exception, tags.Append(ProcessTag.EXCEPTION).ToArray());
                return false;
            }
        }

        /// <summary>
        /// A plugin's debug output: written to the log file, and to the Unity console too when shouldAlsoLog.
        /// </summary>
        public static void PluginDebugLog(string message, ProcessTag tag, ErrorSeverity severity = ErrorSeverity.Info, bool shouldAlsoLog = true)
        {
            LogData data = NewLogData(0, severity, message, new LogTag[] { tag }, null);
            if (shouldAlsoLog)
                Write(data, severity > ErrorSeverity.Info);
            else
                WriteToFile(data);
        }

        /// <summary>
        /// For <c>using (DLogger.Track("Saving.", tag))</c>: logs the start and the end with its duration.
        /// </summary>
        public static Tracker Track(string label, params LogTag[] tags) => new Tracker(label, tags, true);

        /// <summary>
        /// Like Track, and Errors then counts the exceptions logged until disposal (errors with the EXCEPTION tag: DLog,
        /// TryCatchHelper, a task's exception), wherever they were caught: on every thread when allThreads, else only on this
        /// thread. Errors that the code logs and then handles itself (a warning, a skipped need) are not counted.
        /// </summary>
        public static Tracker TrackErrors(string label, bool allThreads) => new Tracker(label, Array.Empty<LogTag>(), allThreads);

        private static LogData NewLogData(int code, ErrorSeverity severity, string message, LogTag[] tags, string stackTrace)
        {
            return new LogData
            {
                code = code,
                // A line's id is that of its text, so a repeated error carries the same id.
                logId = (message ?? "").GetHashCode() & int.MaxValue,
                severityLevel = severity,
                threadId = Environment.CurrentManagedThreadId,
                time = DateTime.Now,
                tags = tags,
                message = message,
                stackTrace = stackTrace
            };
        }

        private static string CallerStackTrace()
        {
            IEnumerable<StackFrame> frames = new StackTrace(1, true).GetFrames().Where(frame => frame.GetMethod()?.DeclaringType != typeof(DLogger));
            return string.Concat(frames.Select(frame => new StackTrace(frame).ToString()));
        }

        // An error reaches the game's error handlers once, with its own severity, through OnWriteLog; on the console
        // it is a warning, which the engine's log handler (ApplicationMaster.OnUnityErrorLogged) takes as information.
        private static void Write(LogData data, bool isError)
        {
            if (isError)
                UnityEngine.Debug.LogWarning(data.ToString());
            else
                UnityEngine.Debug.Log(data.ToString());
            WriteToFile(data);
        }

        private static void WriteToFile(LogData data)
        {
            string stackTrace = data.GetStackTrace(true);
            lock (fileLock)
                logWriter?.WriteLine($"{data.time:HH:mm:ss.fff} {data}{(string.IsNullOrEmpty(stackTrace) ? "" : "\n\t" + stackTrace)}");
        }

        public class Tracker : IDisposable
        {
            private readonly string label;
            private readonly LogTag[] tags;
            private readonly bool allThreads;
            private readonly int threadId = Environment.CurrentManagedThreadId;
            private readonly Stopwatch stopwatch = Stopwatch.StartNew();
            private int errors;

            public int Errors => errors;

            internal Tracker(string label, LogTag[] tags, bool allThreads)
            {
                this.label = label;
                this.tags = tags;
                this.allThreads = allThreads;
                Log($"Started: {label}", tags);
                lock (trackers)
                    trackers.Add(this);
            }

            internal void Count(LogData data)
            {
                if ((allThreads || data.threadId == threadId) && data.tags.Any(tag => tag.names.Split(',').Contains(nameof(ProcessTag.EXCEPTION))))
                    Interlocked.Increment(ref errors);
            }

            public void Dispose()
            {
                lock (trackers)
                    trackers.Remove(this);
                Log($"Finished: {label} in {stopwatch.ElapsedMilliseconds} ms with {errors} errors.", tags);
            }
        }
    }
}
