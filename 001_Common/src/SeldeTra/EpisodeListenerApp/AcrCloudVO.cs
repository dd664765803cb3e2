/*
 * Maps the JSON response of an ACRCloud recognition, with property names matching its keys, so
 * AcrCloudListener can deserialize it.
 */
using System.Collections.Generic;

namespace SeldeTra.EpisodeListenerApp {
	public class AcrCloudVO
	{
		public class Status
		{
			public string msg { get; set; }

			public int code { get; set; }
			
			public string version { get; set; }
		}

		/// <summary>
		/// AcrCloudListener reads acrid as the episode result and logs audio_id and title when
		/// several files match.
		/// </summary>
		public class CustomFile
		{
			public string bucket_id { get; set; }

			public int play_offset_ms { get; set; }

			public string duration_ms { get; set; }

			public string acrid { get; set; }

			public string audio_id { get; set; }

			public string title { get; set; }
		}

		public class Metadata
		{
			public string timestamp_utc { get; set; }
			
			public List<CustomFile> custom_files { get; set; }
		}

		public Status status { get; set; }

		public Metadata metadata { get; set; }

		public int result_type { get; set; }
	}
}
