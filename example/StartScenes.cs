/*
 * Registers with Host a builder for each start scene, and login through LoginScene. Each builder
 * makes a canvas and passes its view the buttons and text it reads, by field name through Set.
 * Only the browser scene gives its context an installer.
 */
using Common;
using Common.Browser;
using SeldeTra.ErrorApp;
using TMPro;
using UnityEngine;
using static Example.SceneKit;

namespace Example
{
	/// <summary>
	/// The scenes of the start, with just the objects the code needs: terms, offline, update, error,
	/// browser; and the login scene.
	/// </summary>
	public static class StartScenes
	{
		public static void Register()
		{
			Host.RegisterScene("Terms", Terms);
			Host.RegisterScene("RequireInternet", RequireInternet);
			// The update scene gets no context or canvas, only its message object.
			Host.RegisterScene("UpdateRequired", () => Object("UpdateRequiredMessage"));
			Host.RegisterScene("Error", Error);
			Host.RegisterScene("Browser", Browser);
			LoginScene.Register();
		}

		private static void Terms()
		{
			Context();
			var canvas = Object("Canvas", null, typeof(RectTransform), typeof(Canvas));
			Add<TermsAndPrivacyView>("TermsAndPrivacyView", canvas.transform)
				.Set("_acceptButton", Button("Accept", canvas.transform))
				.Set("_termsButton", Button("Terms", canvas.transform))
				.Set("_privacyButtons", new[] { Button("Privacy", canvas.transform) });
		}

		private static void RequireInternet()
		{
			Context();
			var overlay = Object("Overlay", null, typeof(RectTransform), typeof(Canvas));
			var spinner = Object("Spinner", overlay.transform);
			// The spinner starts inactive. RetryConnection sits on the Retry button's own object
			// and is given both the overlay and the spinner through its fields.
			spinner.SetActive(false);
			Button("Retry", overlay.transform).gameObject.AddComponent<RetryConnection>()
				.Set("_overlay", overlay)
				.Set("_spinner", spinner);
		}

		private static void Error()
		{
			Context();
			var canvas = Object("Canvas", null, typeof(RectTransform), typeof(Canvas));
			Add<ErrorMainView>("ErrorMainView", canvas.transform)
				.Set("_dismissButton", Button("Dismiss", canvas.transform))
				.Set("_helpButton", Button("Help", canvas.transform))
				.Set("_errorMessage", Add<TextMeshProUGUI>("Message", canvas.transform));
		}

		private static void Browser()
		{
			var installer = Add<BrowserInstaller>("BrowserInstaller");
			Context(installer);
			var canvas = Object("Canvas", null, typeof(RectTransform), typeof(Canvas));
			Add<BrowserMainView>("BrowserMainView", canvas.transform)
				.Set("_browserRect", Object("WebViewArea", canvas.transform, typeof(RectTransform)).GetComponent<RectTransform>())
				.Set("_closeButton", Button("Close", canvas.transform));
		}
	}
}
