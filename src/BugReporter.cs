/*
 * Builds a bug report from device information and, when asked, from log and save files, then posts
 * it as a form. GenerateBugReport always includes device info as JSON. With log files requested,
 * it zips the logger's files, the Unity log and its previous copy, the settings file and a zip of
 * the last loaded save into one archive. SubmitReportToServer sends the text fields and streams
 * together, disposes the streams and parses the reply, falling back to a failure response when
 * parsing fails. A BugReport owns its streams, and its Dispose closes them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Archmage;
using Defiance;
using Defiance.SaveSystem;
using Newtonsoft.Json;
using QFSW.QC;
using UnityEngine;

namespace Archmage
{
	[CommandPrefix("BugReporter.")]
	public class BugReporter
	{
		public struct BugReport : IDisposable
		{
			public string title;
			public string description;
			public string contactEmail;
			public string errorCodes;
			public string version;
			public string labels;
			public Dictionary<string, Stream> files;

			public void Dispose()
			{
				foreach (var stream in files.Values)
				{
					stream.Close();
				}
			}
		}

		public async Task<BugReport> GenerateBugReport(string title, string description,
			string labels, bool submitLogFiles, string errorCodeData)
		{
			var unityLogFile = Application.consoleLogPath;
			// The previous log path replaces a trailing ".log" with "-prev.log"; for example,
			// Player.log becomes Player-prev.log.
			var previousUnityLogFile = Regex.Replace(Application.consoleLogPath, @"\.log$", "-prev.log");
			var currentSave = ApplicationMaster.Instance.Settings.lastLoadedFilePath;
			var settingsFilePath = Application.persistentDataPath + "/Settings.json";
			var pathSaveFileZip = Application.persistentDataPath + "/save-file.zip";

			Dictionary<string, Stream> files = new Dictionary<string, Stream>();
			List<Task<(string, Stream)>> tasks = new List<Task<(string, Stream)>>();
			var taskDeviceInfo = GetAssetStream("device-info.json", GetDeviceInfo).DLogMultithreadedExceptions(ProcessTag.BugReporter);
			tasks.Add(taskDeviceInfo);
			if (submitLogFiles)
			{
				List<string> logFiles = new List<string>();
				logFiles.AddRange(DLogger.GetLogFilePaths());
				if (File.Exists(unityLogFile))
				{
					logFiles.Add(unityLogFile);
				}
				else
				{
					// Only a missing Unity log is reported; a missing previous log or settings
					// file is skipped without a message.
					DLogger.Error(23, "Could not find Unity Log file. Will not include in upload.", ProcessTag.BugReporter);
				}

				if (File.Exists(previousUnityLogFile))
				{
					logFiles.Add(previousUnityLogFile);
				}

				if (File.Exists(settingsFilePath))
				{
					logFiles.Add(settingsFilePath);
				}

				if (!currentSave.IsEmpty() && Directory.Exists(currentSave))
				{
					//Zip Save File and Upload.  Find all files in the save file directory and throw them in a zip.
					var filesInSaveFile = Directory.GetFiles(currentSave).ToList();
					// Any old save zip is deleted first so the archive is built fresh, and it is
					// awaited so it exists before its path joins the list.
					File.Delete(pathSaveFileZip);
					await GetAssetsZippedStream(filesInSaveFile, pathSaveFileZip);
					logFiles.Add(pathSaveFileZip);
				}

				var coreAssetsZipPath = Application.persistentDataPath + "/player-files.zip";
				// Device info is keyed as "device-info.json", while this archive is keyed by its
				// full path.
				var taskFilesZip = GetAssetStream(coreAssetsZipPath, () =>
					GetAssetsZippedStream(logFiles, coreAssetsZipPath).DLogMultithreadedExceptions(ProcessTag.BugReporter)).DLogMultithreadedExceptions(ProcessTag.BugReporter);
				tasks.Add(taskFilesZip);
			}

			foreach (var task in tasks)
			{
				// Awaiting WhenAny on one task waits for it without rethrowing, so a faulted task
				// is checked, logged and skipped, and the report still carries the other files.
				await Task.WhenAny(task);
				if (task.IsFaulted)
				{
					DLogger.Error(355, $"Failed to process the stream for one of the files to uploaded to the server. " +
									   $"Skipping and will upload the other files.", ProcessTag.BugReporter);
				}
				else
				{
					files.Add(task.Result.Item1, task.Result.Item2);	
				}
			}

			return new BugReport
			{
				title = title,
				description = description,
				errorCodes = errorCodeData,
				files = files,
				labels = labels,
				version = Constants.Version
			};
		}

		private async Task<(string, Stream)> GetAssetStream(string name, Func<Task<Stream>> getStream)
		{
			var taskUnityLogFile = getStream.Invoke();
			await taskUnityLogFile;
			var unityLogFile = taskUnityLogFile.Result;
			return (name, unityLogFile);
		}

		private async Task<Stream> GetAssetZippedStream(string filepath, string overrideOutputPath = null)
		{
			var outputPath = overrideOutputPath ?? filepath + ".zip";
			// With no await inside, this method runs synchronously and returns an already
			// completed task.
			return ZipUtility.GetFilesAsZipStream(outputPath, filepath);
		}

		private async Task<Stream> GetAssetsZippedStream(List<string> filepath, string outputPath)
		{
			return ZipUtility.GetFilesAsZipStream(outputPath, filepath.ToArray());
		}

		private async Task<Stream> GetDeviceInfo()
		{
			var stream = HttpClientHelper.GetStreamFromString(UnityUtility.GetDeviceInfoAsJSON());
			return stream;
		}

		private async Task<Stream> GetDLoggerLogs()
		{
			return DLogger.GetLogsAsZipFileStream();
		}

		private async Task<Stream> GetFileByPath(string path)
		{
			const FileMode mode = FileMode.Open;
			const FileAccess share = FileAccess.Read;



			// The file is opened read-only with FileShare.ReadWrite so it can be read even while
			// another writer holds it open. Its bytes are then copied into memory, the file is
			// released, and the position is reset to 0 so readers start at the beginning.
			FileStream fileStream = new FileStream(path, mode,
				share, FileShare.ReadWrite);
			MemoryStream ms = new MemoryStream();
			fileStream.CopyTo(ms);
			fileStream.Dispose();
			ms.Position = 0;
			return ms;
		}

		public async void CleanFiles()
		{
		}

		public async Task<BugReportResponse> SubmitReportToServer(BugReport bugReport)
		{
			var form = new Dictionary<string, object>
			{
				{"title", bugReport.title },
				{"description", bugReport.description },
				{"errorCodes", bugReport.errorCodes },
				{"labels", bugReport.labels },
				{"version", bugReport.version }
			};
			foreach (var file in bugReport.files)
			{
				// File streams go into the same form under their names, so a file keyed like a
				// text field would replace that field.
				form[file.Key] = file.Value;
			}

			// The environment's ARCHMAGE_BUG_REPORT_URL, when set, points the report at another server.
			var response = await Defiance.HttpClientHelper.Post(System.Environment.GetEnvironmentVariable("ARCHMAGE_BUG_REPORT_URL") ?? "https://reports.example/bug-reporting/archmage-rises/report.php", form);

			BugReportResponse obj;
			// Streams are disposed right after the post, before the reply is parsed, whatever the
			// result.
			foreach (var stream in bugReport.files.Values)
			{
				stream?.Dispose();
			}
			try
			{
				obj = JsonConvert.DeserializeObject<BugReportResponse>(response);
			}
			catch (Exception e)
			{
				// A reply that cannot be deserialized becomes a failed response with a message for
				// the player, and the exception is logged.
				obj = new BugReportResponse
				{
					succeeded = false,
					messages = new string[]
					{ "Failed to receive a proper response from the server.\nPlease try again, or submit a report in our forums if you're unable to submit here."}
				};
				Debug.LogException(e);
			}
			return obj;
		}

		public struct BugReportResponse
		{
			public bool succeeded;
			public string[] messages;
		}
	}
}
