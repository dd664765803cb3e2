// Stand-in for UnityEngine.WWW: a real HTTP GET run in the background; a coroutine that yields it waits until it
// is done. A request to a host in Host.HostRedirects goes to the address given there.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		private static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		private readonly Task _request;
		private byte[] _bytes = new byte[0];

		public WWW(string url)
		{
			this.url = url;
			_request = Fetch();
		}

		private async Task Fetch()
		{
			try
			{
				using (var response = await Client.GetAsync(Route(url)).ConfigureAwait(false))
				{
					_bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				error = e.Message;
			}
		}

		private static string Route(string url)
		{
			var uri = new Uri(url);
			return Host.HostRedirects.TryGetValue(uri.Host, out var target) ? target.TrimEnd('/') + uri.PathAndQuery : url;
		}

		public string url { get; }
		public bool isDone => _request.IsCompleted;
		public float progress => isDone ? 1f : 0f;
		public string error { get; private set; }
		public byte[] bytes => _bytes;
		public string text => System.Text.Encoding.UTF8.GetString(_bytes);

		public Texture2D texture
		{
			get
			{
				var t = new Texture2D(2, 2);
				t.LoadImage(_bytes);
				return t;
			}
		}

		public override bool keepWaiting => !isDone;

		public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
		public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s.Replace('+', ' ')); }

		public void Dispose() { }
	}
}
