// Stand-in for the game's bug-report server (BugReporter.SubmitReportToServer posts to it). It takes the multipart
// form the game posts (title, description, errorCodes, labels, version, and the files: device-info.json and the zip
// of logs, settings and save), keeps each report in a folder of its own under its reports folder (report.json with
// the text fields, and each file under its own name), and answers as BugReporter reads the answer:
// {"succeeded": true|false, "messages": [...]}.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;

namespace Archmage.Servers
{
	public sealed class BugReportServer : StandInServer
	{
		private static readonly string[] Required = { "title", "description" };
		private readonly string folder;
		private readonly long maxBytes;
		private int count;

		/// <summary> Keeps the reports in folder; refuses a report larger than maxBytes. </summary>
		public BugReportServer(string url, string folder, long maxBytes = 50 * 1024 * 1024) : base(url)
		{
			this.folder = Path.GetFullPath(folder);
			this.maxBytes = maxBytes;
			Directory.CreateDirectory(this.folder);
			count = Directory.GetDirectories(this.folder).Length;
		}

		/// <summary> The folders of the reports kept, oldest first. </summary>
		public string[] Reports => Directory.GetDirectories(folder).OrderBy(d => d, StringComparer.Ordinal).ToArray();

		protected override void Answer(HttpListenerRequest request, HttpListenerResponse response)
		{
			if (request.HttpMethod != "POST")
			{
				Send(response, 405, "A report is posted.");
				return;
			}

			using var body = new MemoryStream();
			request.InputStream.CopyTo(body);
			if (body.Length > maxBytes)
			{
				Reply(response, false, $"The report is larger than the server takes ({maxBytes} bytes).");
				return;
			}

			Match boundary = Regex.Match(request.ContentType ?? "", "boundary=\"?([^\";]+)\"?");
			if (!boundary.Success)
			{
				Reply(response, false, "A report is posted as multipart/form-data.");
				return;
			}

			List<(string name, string fileName, byte[] data)> parts = Parts(body.ToArray(), boundary.Groups[1].Value);
			var fields = parts.Where(p => p.fileName == null).ToDictionary(p => p.name, p => Encoding.UTF8.GetString(p.data));
			string[] missing = Required.Where(f => string.IsNullOrWhiteSpace(fields.GetValueOrDefault(f))).ToArray();
			if (missing.Length > 0)
			{
				Reply(response, false, "The report has no " + string.Join(" and no ", missing) + ".");
				return;
			}

			int number = Interlocked.Increment(ref count);
			string dir = Path.Combine(folder, $"report-{number:D4}");
			Directory.CreateDirectory(dir);
			foreach (var (_, fileName, data) in parts.Where(p => p.fileName != null))
				File.WriteAllBytes(Path.Combine(dir, Path.GetFileName(fileName.Replace('\\', '/'))), data);
			fields["received"] = DateTime.UtcNow.ToString("u");
			File.WriteAllText(Path.Combine(dir, "report.json"), JsonSerializer.Serialize(fields, new JsonSerializerOptions { WriteIndented = true }));
			Reply(response, true, $"Thank you! Report {number} was received.");
		}

		private static void Reply(HttpListenerResponse response, bool succeeded, params string[] messages) =>
			Send(response, 200, "application/json", JsonSerializer.SerializeToUtf8Bytes(new Dictionary<string, object> { ["succeeded"] = succeeded, ["messages"] = messages }));

		// The parts of a multipart/form-data body: each one's name, file name (null for a plain field) and bytes.
		private static List<(string, string, byte[])> Parts(byte[] body, string boundary)
		{
			var parts = new List<(string, string, byte[])>();
			byte[] delimiter = Encoding.ASCII.GetBytes("--" + boundary);
			int start = IndexOf(body, delimiter, 0);
			// Each part: the delimiter, CRLF, its headers, an empty line, its bytes, CRLF; the last delimiter ends in "--".
			while (start >= 0 && start + delimiter.Length + 2 <= body.Length && body[start + delimiter.Length] != '-')
			{
				int headersStart = start + delimiter.Length + 2;
				int next = IndexOf(body, delimiter, headersStart);
				int headersEnd = IndexOf(body, "\r\n\r\n"u8.ToArray(), headersStart);
				if (next < 0 || headersEnd < 0 || headersEnd > next) break;
				string headers = Encoding.UTF8.GetString(body, headersStart, headersEnd - headersStart);
				Match name = Regex.Match(headers, "(?<![\\w*])name=\"?([^\";\\r\\n]*)\"?", RegexOptions.IgnoreCase);
				Match file = Regex.Match(headers, "(?<![\\w*])filename=\"?([^\";\\r\\n]*)\"?", RegexOptions.IgnoreCase);
				parts.Add((name.Groups[1].Value, file.Success ? file.Groups[1].Value : null, body[(headersEnd + 4)..Math.Max(headersEnd + 4, next - 2)]));
				start = next;
			}

			return parts;
		}

		private static int IndexOf(byte[] data, byte[] pattern, int from)
		{
			int at = data.AsSpan(from).IndexOf(pattern);
			return at < 0 ? -1 : from + at;
		}
	}
}
