// Stand-in for the audio recognition service (ACRCloud's identify API), which cannot be had here: an HTTP server on
// 127.0.0.1 that identifies a recording against its bucket of audio files: a file for each code of the episodes in the
// game backend stand-in's content (an episode's acr_code and each of its alternative_codes as the file's acrid, its
// name as the title, its id as the audio id), read at each request. The recording comes in the form field "sample" as
// the audio it holds (what the ACRCloud recorder stand-in heard, joined by ','):
//   POST v1/identify   access_key=, sample=
//     found:           {"status":{"msg":"Success","code":0,"version":"1.0"},"metadata":{"timestamp_utc",
//                      "custom_files":[{"bucket_id","acrid","audio_id","title"}]},
//                      "result_type":0}, a file for each piece of the recording that the bucket holds
//     nothing found (silence too): {"status":{"msg":"No result","code":1001,"version":"1.0"}}
//     no access key:   {"status":{"msg":"Missing/Invalid Access Key","code":3001,"version":"1.0"}}
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Servers
{
	public sealed class RecognitionServer : LoopbackServer
	{
		private const string BucketId = "episodes";

		private readonly BackendServer _backend;

		/// <summary>A service whose bucket holds the episodes of that backend's content.</summary>
		public RecognitionServer(BackendServer backend)
		{
			_backend = backend;
		}

		/// <summary>The host (address and port) that the audio recognition config must name.</summary>
		public string Host => new Uri(BaseUrl).Authority;

		protected override void Answer(HttpListenerContext context, string body)
		{
			if (context.Request.HttpMethod != "POST" || string.Join("/", Segments(context.Request)) != "v1/identify")
			{
				Send(context.Response, 404, "text/plain", "Not found");
				return;
			}
			var form = body.Split('&').Select(p => p.Split(new[] { '=' }, 2))
				.ToDictionary(p => WebUtility.UrlDecode(p[0]), p => p.Length > 1 ? WebUtility.UrlDecode(p[1]) : "");
			Send(context.Response, 200, "application/json", Identify(form.GetValueOrDefault("access_key"), form.GetValueOrDefault("sample") ?? ""));
		}

		private string Identify(string accessKey, string sample)
		{
			if (string.IsNullOrEmpty(accessKey)) return Status(3001, "Missing/Invalid Access Key").ToString(Formatting.None);

			var recording = sample.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
			var files = Bucket().Where(f => recording.Contains((string)f["acrid"], StringComparer.Ordinal)).ToList();
			if (files.Count == 0) return Status(1001, "No result").ToString(Formatting.None);

			var answer = Status(0, "Success");
			answer["metadata"] = new JObject
			{
				["timestamp_utc"] = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss"),
				["custom_files"] = new JArray(files),
			};
			answer["result_type"] = 0;
			return answer.ToString(Formatting.None);
		}

		private IEnumerable<JObject> Bucket()
		{
			var episodes = _backend.GetContent("episode");
			if (episodes == null) yield break;
			foreach (var episode in JArray.Parse(episodes).OfType<JObject>())
			{
				var codes = new[] { (string)episode["acr_code"] }.Concat(episode["alternative_codes"] is JArray alternatives ? alternatives.Values<string>() : Enumerable.Empty<string>());
				foreach (var code in codes.Where(c => !string.IsNullOrEmpty(c)))
				{
					yield return new JObject
					{
						["bucket_id"] = BucketId,
						["acrid"] = code,
						["audio_id"] = (string)episode["id"],
						["title"] = (string)episode["name"],
					};
				}
			}
		}

		private static JObject Status(int code, string message)
		{
			return new JObject { ["status"] = new JObject { ["msg"] = message, ["code"] = code, ["version"] = "1.0" } };
		}
	}
}
