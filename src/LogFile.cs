/*
 * Writes debug text to .txt files in a fixed relative folder, either at once through Write or by
 * buffering lines per file name in a shared static dictionary of queues and flushing them later.
 * Each public method does nothing unless Constants.generateDunGenDebugFiles is set, and writing to
 * disk also needs the folder to exist.
 */
namespace Archmage
{
    using System.Collections.Generic;
    using System.IO;
    using System.Xml.Serialization;
	using UnityEngine;

    public class LogFile
    {
		private static readonly string logsFolderPath = "Assets/Resources/Logs";
		/// <summary>
		/// Keyed by file name. Queue creates a key, and LogNextQueuedLine and EmptyNextQueuedLine
		/// remove the key once its queue is empty.
		/// </summary>
		private static Dictionary<string, Queue<string>> queues = new Dictionary<string, Queue<string>>();

		private static bool LogsPathExists() 
		{
			var exists = Directory.Exists(logsFolderPath);
			if (!exists)
			{
				Debug.LogError("Logs directory path " + logsFolderPath + " does not exist. Please create it and then try again.");
			}
			return exists;
		}

		public static void Write(string file, string message)
		{
			if (Constants.generateDunGenDebugFiles && LogsPathExists())
			{
				// The true argument appends instead of overwriting; Clear empties a file.
				using(var streamWriter = new StreamWriter(logsFolderPath + "/" + file + ".txt", true))
				{
					streamWriter.WriteLine(message);
				}
			}
		}

		public static void Queue(string file, string message)
		{
			if (Constants.generateDunGenDebugFiles)
			{
				if (!queues.ContainsKey(file)) { queues.Add(file, new Queue<string>()); }
				queues[file].Enqueue(message);
			}
		}

		public static void WriteOutFullQueue(string file)
		{
			if (Constants.generateDunGenDebugFiles && queues.ContainsKey(file))
			{
				string messages = "";
				while(queues[file].Count != 0)
				{
					// Each message gets a newline here and WriteLine adds another, so queued a and
					// b are written as a, newline, b, newline, newline.
					messages += queues[file].Dequeue() + "\n";
				}
				Write(file, messages);
			}
		}

		public static void LogNextQueuedLine(string file)
		{
			if (Constants.generateDunGenDebugFiles && queues.ContainsKey(file))
			{
				Write(file, queues[file].Dequeue());
				if (queues[file].Count == 0) { queues.Remove(file); }
			}
		}

		public static void EmptyNextQueuedLine(string file)
		{
			if (Constants.generateDunGenDebugFiles && queues.ContainsKey(file))
			{
				queues[file].Dequeue();
				if (queues[file].Count == 0) { queues.Remove(file); }
			}
		}

		public static void RemoveQueue(string file)
		{
			if (Constants.generateDunGenDebugFiles && queues.ContainsKey(file))
			{
				queues.Remove(file);
			}
		}
        
		public static void Clear(string file)
		{
			if (Constants.generateDunGenDebugFiles && LogsPathExists())
			{
				File.WriteAllText(logsFolderPath + "/" + file + ".txt", string.Empty);
			}
		}
    }
}
