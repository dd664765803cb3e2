using System.Text;

namespace Common.Download
{
	/// <summary>
	/// The body of a finished download, as bytes or as UTF-8 text.
	/// </summary>
	public sealed class DownloadResult
	{
		public DownloadResult(byte[] bytes)
		{
			Bytes = bytes ?? new byte[0];
		}

		public byte[] Bytes { get; private set; }

		public string Text
		{
			get { return Encoding.UTF8.GetString(Bytes); }
		}
	}
}
