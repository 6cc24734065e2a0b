// Stand-in for the game's announcements server (UIAnnouncementsWindow downloads from it): it serves the files of a
// folder, announcements.txt and the images it names, under its address; a file that isn't there is 404.
using System;
using System.IO;
using System.Net;

namespace Archmage.Servers
{
	public sealed class AnnouncementsServer : StandInServer
	{
		private readonly string folder;

		public AnnouncementsServer(string url, string folder) : base(url)
		{
			this.folder = Path.GetFullPath(folder);
		}

		protected override void Answer(HttpListenerRequest request, HttpListenerResponse response)
		{
			string relative = Uri.UnescapeDataString(request.Url.AbsolutePath.Substring(new Uri(Url).AbsolutePath.Length));
			string path = Path.GetFullPath(Path.Combine(folder, relative));
			if (request.HttpMethod != "GET" || !path.StartsWith(folder + Path.DirectorySeparatorChar) || !File.Exists(path))
			{
				Send(response, 404, "Not found: " + relative);
				return;
			}

			string type = Path.GetExtension(path).ToLowerInvariant() switch
			{
				".png" => "image/png",
				".jpg" or ".jpeg" => "image/jpeg",
				_ => "text/plain; charset=utf-8",
			};
			Send(response, 200, type, File.ReadAllBytes(path));
		}
	}
}
