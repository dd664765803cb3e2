/*
 * Wraps a Java ad controller on Android, passing init, ad request, ad show, readiness and
 * server-setting calls to its static methods through AndroidJavaClass. The k-constants match the
 * status strings that FreeWheelController receives back. Init must run before any other method,
 * because it creates the shared class handle that all the others use.
 */
using UnityEngine;

public static class FreeWheel
{
  public const string kRequestStarted = "REQUEST_STARTED";
  public const string kRequestEnded = "REQUEST_ENDED";
  public const string kRequestFailed = "REQUEST_FAILED";
  public const string kShowStarted = "SHOW_STARTED";
  public const string kSlotLoaded = "SLOT_LOADED";
  public const string kShowEnded = "SHOW_ENDED";
  public const string kError = "ERROR";
  /// <summary>
  /// Null until Init runs, and the other methods call through it without checking.
  /// </summary>
  static AndroidJavaClass freeWheel;
  static AndroidJavaObject unityActivity;

  public static void Init(string freeWheelMessageObject = "", string freeWheelMessageCallback = "")
  {
    WWW www = new WWW("http://media-brand.example");
    AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
    unityActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

    Debug.Log("FW: Calling Init from Unity");
    freeWheel = new AndroidJavaClass("com.tallavex.services.FreeWheelController");

    // Passes the current activity plus the GameObject name and method name that receive status
    // strings, as FreeWheelController supplies them.
    freeWheel.CallStatic("init", unityActivity, freeWheelMessageObject, freeWheelMessageCallback);
  }

  public static void RequestAds()
  {
    Debug.Log("FW: Calling RequestAds from Unity");
    freeWheel.CallStatic("requestAds");
  }

  public static void ShowAds()
  {
    Debug.Log("FW: Calling ShowAds from Unity");
    freeWheel.CallStatic("showAds");
  }

  public static bool IsReadyToPlayAds()
  {
    return freeWheel.CallStatic<bool>("isReadyToPlayAds");
  }

  public static void SetServerInfo(string serverURL, int networkID, string profile, string siteSection, string videoAssetID)
  {
    Debug.Log(string.Format("FW: Calling setServerInfo from Unity ({0}. {1}, {2}, {3}, {4})", serverURL, networkID, profile, siteSection, videoAssetID));
    freeWheel.CallStatic("setServerInfo", serverURL, networkID, profile, siteSection, videoAssetID);
  }
}
