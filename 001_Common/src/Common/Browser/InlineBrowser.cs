/*
 * Keeps a URL and a pixel rect for an Android inline web view and passes them to EtceteraAndroid
 * when opened. Setters divide Unity screen values by DeviceDisplayInfo.ScaleFactor and truncate to
 * int. The rect starts as the full display at the origin.
 */
using Prime31;
using Temple.Mobile;
using UnityEngine;

namespace Common.Browser
{
	public class InlineBrowser
	{
		#region attributes

		private string _url;
		private int _x;
		private int _y;
		private int _width;
		private int _height;

		#endregion

		public InlineBrowser()
		{
			_x = 0;
			_y = 0;
			_width = (int)DeviceDisplayInfo.Width;
			_height = (int)DeviceDisplayInfo.Height;
		}

		public void SetUrl (string url)
		{
			_url = url;
		}

		/// <summary>
		/// Example: pos (300, 121) with ScaleFactor 2 gives _x 150 and _y 60, since fractions are
		/// cut off.
		/// </summary>
		public void SetPostion (Vector2 pos)
		{
			//convert to display format
			_x = (int)(pos.x / DeviceDisplayInfo.ScaleFactor);
			_y = (int)(pos.y / DeviceDisplayInfo.ScaleFactor);
		}

		public void SetWidth (float width)
		{
			_width = (int)(width / DeviceDisplayInfo.ScaleFactor);
		}

		public void SetHeight (float height)
		{
			_height = (int)(height / DeviceDisplayInfo.ScaleFactor);
		}

		public void SetRect (Rect rect)
		{
			SetPostion (rect.position);
			SetWidth (rect.width);
			SetHeight (rect.height);
		}

		public void MatchRectTransform (RectTransform rectTransform)
		{
			var rect = rectTransform.GetScreenRect ();
			SetRect (rect);
		}

		public void Open ()
		{
			// Uses the values last set; setting a new rect after Open has no effect until Open is
			// called again.
			EtceteraAndroid.inlineWebViewShow (_url, _x, _y, _width, _height);
		}

		public void Goto (string url)
		{
			// Changes the page of the shown view without updating _url, so a later Open shows the
			// earlier URL again.
			EtceteraAndroid.inlineWebViewSetUrl (url);
		}

		public void Close ()
		{
			EtceteraAndroid.inlineWebViewClose ();
		}
	}
}
