// Part of the server stand-ins: an HTTP server on 127.0.0.1 (a given port, or a free one) that reads each
// request's body and hands it to the server's own routing, one request at a time on the thread pool.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Servers
{
	public abstract class LoopbackServer : IDisposable
	{
		private HttpListener _listener;

		/// <summary>The path of BaseUrl, ending with '/'.</summary>
		protected string BasePath { get; private set; }

		/// <summary>The URL the server answers on, ending with '/': what the game's settings must point at.</summary>
		public string BaseUrl { get; private set; }

		public bool IsRunning => _listener != null && _listener.IsListening;

		/// <summary>Starts on a free port of 127.0.0.1.</summary>
		public void Start() { Start("http://127.0.0.1:0/"); }

		/// <summary>Starts on the given port of 127.0.0.1 (0: a free one).</summary>
		public void Start(int port) { Start("http://127.0.0.1:" + port + "/"); }

		/// <summary>Starts on the given http URL of 127.0.0.1 or localhost (port 0: a free one); it may have a path.</summary>
		public void Start(string url)
		{
			if (_listener != null) throw new InvalidOperationException(GetType().Name + " is already running on " + BaseUrl);
			var uri = new Uri(url);
			if (uri.Scheme != Uri.UriSchemeHttp || !(uri.Host == "127.0.0.1" || uri.Host == "localhost"))
				throw new ArgumentException(GetType().Name + " listens on http://127.0.0.1 only, not on " + url);
			var path = uri.AbsolutePath.EndsWith("/") ? uri.AbsolutePath : uri.AbsolutePath + "/";

			for (int attempt = 0; ; attempt++)
			{
				var port = uri.Port != 0 ? uri.Port : FreePort();
				var listener = new HttpListener();
				listener.Prefixes.Add("http://127.0.0.1:" + port + path);
				try
				{
					listener.Start();
				}
				catch (HttpListenerException) when (uri.Port == 0 && attempt < 5)
				{
					listener.Close();
					continue;
				}
				_listener = listener;
				BasePath = path;
				BaseUrl = "http://127.0.0.1:" + port + path;
				break;
			}
			var started = _listener;
			Task.Run(() => Serve(started));
		}

		public void Stop()
		{
			var listener = _listener;
			_listener = null;
			if (listener == null) return;
			listener.Stop();
			listener.Close();
		}

		public void Dispose() { Stop(); }

		/// <summary>Answers one request whose body has been read; an exception becomes the server's error 500.</summary>
		protected abstract void Answer(HttpListenerContext context, string body);

		/// <summary>The request's path below the base path, its segments unescaped.</summary>
		protected string[] Segments(HttpListenerRequest request)
		{
			var path = request.Url.AbsolutePath;
			path = path.StartsWith(BasePath) ? path.Substring(BasePath.Length) : path.TrimStart('/');
			return path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString).ToArray();
		}

		/// <summary>Writes the answer; a client that went away is ignored.</summary>
		protected static void Send(HttpListenerResponse response, int status, string contentType, string body)
		{
			Send(response, status, contentType, Encoding.UTF8.GetBytes(body ?? ""));
		}

		protected static void Send(HttpListenerResponse response, int status, string contentType, byte[] bytes)
		{
			try
			{
				response.StatusCode = status;
				if (bytes.Length > 0) response.ContentType = contentType;
				response.ContentLength64 = bytes.Length;
				response.OutputStream.Write(bytes, 0, bytes.Length);
				response.Close();
			}
			catch (Exception)
			{
				// The client went away.
			}
		}

		private static int FreePort()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			var port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		private async Task Serve(HttpListener listener)
		{
			while (true)
			{
				HttpListenerContext context;
				try
				{
					context = await listener.GetContextAsync().ConfigureAwait(false);
				}
				catch (Exception)
				{
					return; // stopped
				}
				_ = Task.Run(() =>
				{
					string body;
					using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
					Answer(context, body);
				});
			}
		}
	}
}
