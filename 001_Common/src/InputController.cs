using UnityEngine;

public class InputController : MonoBehaviour
{
	void Start()
	{
		#if UNITY_IOS && !UNITY_EDITOR
		UnityEngine.iOS.Device.autorotateToPortrait = false;
		UnityEngine.iOS.Device.autorotateToPortraitUpsideDown = false;
		UnityEngine.iOS.Device.autorotateToLandscapeLeft = true;
		UnityEngine.iOS.Device.autorotateToLandscapeRight = true;
		#endif

		#if !UNITY_EDITOR && !UNITY_WEBGL
		Screen.orientation = ScreenOrientation.LandscapeLeft;
		Screen.autorotateToLandscapeLeft = true;
		Screen.autorotateToLandscapeRight = true;
		Screen.autorotateToPortrait = false;
		Screen.autorotateToPortraitUpsideDown = false;
		#endif
	}

	void Update()
	{
#if UNITY_EDITOR
		if (Input.GetKeyDown(KeyCode.Space))
		{
			Debug.DebugBreak();
		}
#endif
	}
}
