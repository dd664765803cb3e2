// Stand-in for the ACRCloud SDK's recognition worker, which cannot be had here. On its own thread it sends each few
// seconds of the recorder's recording to the recognition service at the config's host (POST http://<host>/v1/identify,
// a form with the access key and the recording; stubs/Servers/Recognition stands in for the service) and hands the
// service's JSON answer to its listener, still on that thread. "No result" (code 1001) is not handed on: the worker
// listens on until the service identifies something, answers an error, or the worker is stopped. A service that
// cannot be reached gives the answer {"status":{"msg":"Http Error","code":3000}}.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace ACRCloud
{
	public interface IACRCloudWorkerListener
	{
		void OnResult(string result);
	}

	public sealed class ACRCloudWorker
	{
		/// <summary>The seconds of recording sent to the service at a time.</summary>
		private const float RecordingSeconds = 3f;
		private const int NoResult = 1001;

		private static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		private readonly IACRCloudWorkerListener _listener;
		private readonly ACRCloudRecorder _recorder;
		private readonly string _host;
		private readonly string _accessKey;
		private volatile bool _stopped;

		public ACRCloudWorker(IACRCloudWorkerListener listener, ACRCloudRecorder recorder, Dictionary<string, object> config)
		{
			_listener = listener;
			_recorder = recorder;
			_host = (string)config["host"];
			_accessKey = (string)config["access_key"];
		}

		public void Start()
		{
			new Thread(Recognize) { IsBackground = true, Name = "ACRCloudWorker" }.Start();
		}

		/// <summary>Stops sending the recording; an answer still on its way is dropped.</summary>
		public void StopRecordToRecognize()
		{
			_stopped = true;
		}

		private void Recognize()
		{
			while (!_stopped)
			{
				var recording = _recorder.TakeRecording(RecordingSeconds);
				if (recording == null)
				{
					Thread.Sleep(1);
					continue;
				}

				var result = Identify(recording);
				if (_stopped) return;
				if (IsNoResult(result)) continue;
				_listener.OnResult(result);
				return;
			}
		}

		private static bool IsNoResult(string result)
		{
			try
			{
				return (int?)JObject.Parse(result).SelectToken("status.code") == NoResult;
			}
			catch (Exception)
			{
				return false;
			}
		}

		private string Identify(string[] recording)
		{
			var form = new FormUrlEncodedContent(new Dictionary<string, string>
			{
				["access_key"] = _accessKey,
				["data_type"] = "audio",
				["sample"] = string.Join(",", recording),
				["timestamp"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString(),
			});
			try
			{
				using (var response = Client.PostAsync("http://" + _host + "/v1/identify", form).Result)
					return response.Content.ReadAsStringAsync().Result;
			}
			catch (Exception)
			{
				return "{\"status\":{\"msg\":\"Http Error\",\"code\":3000,\"version\":\"1.0\"}}";
			}
		}
	}
}
