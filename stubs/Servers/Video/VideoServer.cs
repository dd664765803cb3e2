// Stand-in for the video site's info service that the game's YouTube helper asks (get_video_info?video_id=..): an HTTP
// server on 127.0.0.1 that answers for the videos the host's part adds, in the site's form: key=value pairs joined by
// '&', values escaped, the video's streams under url_encoded_fmt_stream_map (one escaped key=value list a stream, with
// its format's itag and its URL on this server, joined by ','); a video it lacks gets status=fail. The WWW stand-in
// sends the site's requests here once the host's part maps the site's host to BaseUrl (Host.HostRedirects).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace Servers
{
	public sealed class VideoServer : LoopbackServer
	{
		/// <summary>The host of the video site, whose requests the host's part sends here.</summary>
		public const string SiteHost = "www.youtube.com";

		private readonly Dictionary<string, int[]> _videos = new Dictionary<string, int[]>();

		/// <summary>Adds a video with a stream in each of the formats given by their itags.</summary>
		public void AddVideo(string videoId, params int[] itags)
		{
			lock (_videos) _videos[videoId] = itags;
		}

		/// <summary>The URL of one stream of a video.</summary>
		public string StreamUrl(string videoId, int itag)
		{
			return BaseUrl + "videoplayback?id=" + Uri.EscapeDataString(videoId) + "&itag=" + itag;
		}

		protected override void Answer(HttpListenerContext context, string body)
		{
			var segments = Segments(context.Request);
			if (segments.Length != 1 || segments[0] != "get_video_info")
			{
				Send(context.Response, 404, "text/plain", "Not found");
				return;
			}
			var videoId = context.Request.QueryString["video_id"] ?? "";
			int[] itags;
			lock (_videos) _videos.TryGetValue(videoId, out itags);
			if (itags == null)
			{
				Send(context.Response, 200, "application/x-www-form-urlencoded",
					"status=fail&errorcode=100&reason=" + Uri.EscapeDataString("The video " + videoId + " does not exist."));
				return;
			}
			var streams = itags.Select(itag => "itag=" + itag + "&url=" + Uri.EscapeDataString(StreamUrl(videoId, itag)));
			Send(context.Response, 200, "application/x-www-form-urlencoded", "status=ok&video_id=" + Uri.EscapeDataString(videoId)
				+ "&url_encoded_fmt_stream_map=" + Uri.EscapeDataString(string.Join(",", streams)));
		}
	}
}
