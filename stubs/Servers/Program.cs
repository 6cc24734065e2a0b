// Stand-in for the game's servers: runs the bug-report and announcements stand-ins on this machine until Enter is
// pressed (or the input ends). The game is pointed at them by ARCHMAGE_BUG_REPORT_URL and ARCHMAGE_ANNOUNCEMENTS_URL
// (the host sets these defaults when they are unset).
using System;
using System.IO;
using System.Threading;

namespace Archmage.Servers
{
	public static class Program
	{
		public const string BugReportUrl = "http://127.0.0.1:8731/report";
		public const string AnnouncementsUrl = "http://127.0.0.1:8732/announcements";

		private const string Usage = "usage: Archmage.Servers [--reports <folder to keep reports in>] [--announcements <folder served>] [--bug-report-url <url>] [--announcements-url <url>]";

		public static int Main(string[] args)
		{
			string home = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".archmage-servers");
			string reports = Path.Combine(home, "reports"), announcements = Path.Combine(home, "announcements");
			string reportUrl = BugReportUrl, announcementsUrl = AnnouncementsUrl;
			for (int i = 0; i < args.Length; i++)
			{
				bool hasValue = i + 1 < args.Length;
				switch (args[i])
				{
					case "--reports" when hasValue: reports = args[++i]; break;
					case "--announcements" when hasValue: announcements = args[++i]; break;
					case "--bug-report-url" when hasValue: reportUrl = args[++i]; break;
					case "--announcements-url" when hasValue: announcementsUrl = args[++i]; break;
					default: Console.Error.WriteLine(Usage); return 2;
				}
			}

			Directory.CreateDirectory(announcements);
			using var bugReports = new BugReportServer(reportUrl, reports);
			using var news = new AnnouncementsServer(announcementsUrl, announcements);
			bugReports.Start();
			news.Start();
			Console.WriteLine($"Bug reports: {bugReports.Url} (kept in {Path.GetFullPath(reports)})");
			Console.WriteLine($"Announcements: {news.Url} (served from {Path.GetFullPath(announcements)})");
			Console.WriteLine("Press Enter to stop.");
			if (Console.ReadLine() == null) Thread.Sleep(Timeout.Infinite);
			return 0;
		}
	}
}
