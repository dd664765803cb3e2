/*
 * A button that, after a confirmation dialog, opens another Android app by its package name, or
 * that app's store page when it cannot be launched. Start sets the sprite and hooks up the click,
 * and the dialog's callback runs the launch.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class OpenExternalApp : MonoBehaviour
{
	[SerializeField] Sprite _androidImage;
	[SerializeField] Sprite _iosImage;

	[Space(10), SerializeField] string _androidUrl = "com.example.calvavan";
	[SerializeField] string _iosUrl = "calvavan://";
	[SerializeField] string _iosMarketId = "YOUR_IOS_MARKET_ID";

	void Start()
	{
		// Expects an Image on the same GameObject as the Button.
		GetComponent<Image>().sprite = _androidImage;
		GetComponent<Button>().onClick.AddListener(HandleExternalClick);
	}

	void HandleExternalClick()
	{
		ModalWindow.Show(Localizer.Localize("[label_check_calvavan]"), OnGotoExternal);
	}

	void OnGotoExternal()
	{
		HandleAndroid();
	}


	private void HandleAndroid()
	{
		bool error = false;
		string packageName = _androidUrl;

		// Reaches the running Unity activity through the Android Java bridge. With no activity or
		// package manager, it returns before anything is opened or disposed.
		var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		var currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		if (currentActivity == null)
		{
			return;
		}

		var packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
		if (packageManager == null)
		{
			return;
		}

		AndroidJavaObject intent = null;
		try
		{
			// A thrown exception is handled the same way as a missing launch intent.
			intent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", packageName);
		}
		
		catch (System.Exception)
		{
			error = true;
		}

		// An app that is not installed has no launch intent: the user goes to its store page.
		if (error || intent == null)
		{
			Application.OpenURL("market://details?id=" + _androidUrl);
		}
		else
		{
			currentActivity.Call("startActivity", intent);
		}

		// The Java-side references are released after use, and the intent only when one was
		// obtained.
		unityPlayer.Dispose();
		currentActivity.Dispose();
		packageManager.Dispose();
		if (intent != null)
		{
			intent.Dispose();
		}
	}
}
