// Stand-in for the game's servers: the part both share, an HttpListener on this machine that answers each request on
// its own task until stopped.
using System;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace Archmage.Servers
{
	public abstract class StandInServer : IDisposable
	{
		private readonly HttpListener listener = new();

		/// <summary> The address the server answers under, e.g. http://127.0.0.1:8731/report/. </summary>
		public string Url { get; }

		protected StandInServer(string url)
		{
			Url = url.EndsWith("/") ? url : url + "/";
			listener.Prefixes.Add(Url);
		}

		public void Start()
		{
			listener.Start();
			_ = Task.Run(Listen);
		}

		public void Dispose()
		{
			if (listener.IsListening) listener.Stop();
			listener.Close();
		}

		private async Task Listen()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try { context = await listener.GetContextAsync(); }
				catch (Exception e) when (e is HttpListenerException or ObjectDisposedException or InvalidOperationException) { return; }

				_ = Task.Run(() =>
				{
					try { Answer(context.Request, context.Response); }
					catch (Exception e) { Console.Error.WriteLine($"{GetType().Name}: {e.Message}"); }
					finally { context.Response.Close(); }
				});
			}
		}

		protected abstract void Answer(HttpListenerRequest request, HttpListenerResponse response);

		protected static void Send(HttpListenerResponse response, int status, string contentType, byte[] body)
		{
			response.StatusCode = status;
			response.ContentType = contentType;
			response.ContentLength64 = body.Length;
			response.OutputStream.Write(body, 0, body.Length);
		}

		protected static void Send(HttpListenerResponse response, int status, string text) =>
			Send(response, status, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(text));
	}
}
