/*
 * A MonoBehaviour that sets up and drives FreeWheel ads through the static FreeWheel wrapper. Init
 * claims the singleton slot, copies the Android production IDs into site sections, starts the Java
 * side with this GameObject as the message target, and pushes demo or production server settings.
 * Each request method shows an ad if one is ready. Otherwise it pushes settings for its slot type
 * and requests ads. Status strings come back through OnFreeWheelMessage.
 */
using UnityEngine;
using UnityEngine.Events;

public class FreeWheelController : MonoBehaviour
{
    #region Consts/Enums/Classes
    //DEMO server Consts
    private const string FW_DEMO_URL               = "http://demo.v.fwmrm.net";
    private const int    FW_DEMO_NETWORK_ID        = 42015;
    private const string FW_DEMO_PROFILE           = "fw_tutorial_android";
    private const string FW_DEMO_SITE_SECTION_PREROLL = "fw_tutorial_android";
    private const string FW_DEMO_SITE_SECTION_LOADING = "fw_tutorial_android";
    private const string FW_DEMO_ASSET_ID          = "fw_simple_tutorial_asset";

    //Production Server Consts 
    private const string FW_PROD_URL               = "bea4.v.fwmrm.net";
    private const int    FW_PROD_NETWORK_ID        = 0;
    private const string FW_PROD_PROFILE           = "FREEWHEEL_PROFILE_PLACEHOLDER";
    private const string FW_PROD_ASSET_ID          = "toon-dummy-ros";

    private enum FreeWheelAdType
    {
        PREROLL,
        LOADING
    }

    public enum FreeWheelServer
    {
        DEMO,
        PRODUCTION
    }
    #endregion

    /// <summary>
    /// Every callback string is forwarded here before the switch, so listeners also receive
    /// unrecognized values.
    /// </summary>
    [HideInInspector]
    public UnityEventExt.StringEvent OnFreeWheelCallback = new UnityEventExt.StringEvent();

    public FreeWheelServer server;

    public string iOSProductionPrerollID;
    public string iOSProductionLoadingID;

    public string androidProductionPrerollID;
    public string androidProductionLoadingID;

    /// <summary>
    /// Production site sections are filled by SetProfileIDs during Init, so they are null before
    /// Init runs.
    /// </summary>
    string fw_preroll;
    string fw_loading;


    //== Singleton
    public static FreeWheelController instance = null;

    // Use this for initialization
    public void Init()
  {
        // A second controller destroys only this component, not its GameObject, and returns before
        // touching the plugin, so only the first instance sets it up.
        if(instance == null)
            instance = this;
        else if(instance != this)
        {
            Destroy(this);
            return;
        }

    SetProfileIDs();

        // Must come before SetServerInfo, since it creates the Java class handle. The callback
        // name has to match OnFreeWheelMessage for status strings to arrive.
        FreeWheel.Init(gameObject.name, "OnFreeWheelMessage");

    if(server.Equals(FreeWheelServer.DEMO))
    {
      FreeWheel.SetServerInfo(FW_DEMO_URL, FW_DEMO_NETWORK_ID, FW_DEMO_PROFILE, FW_DEMO_SITE_SECTION_PREROLL, FW_DEMO_ASSET_ID);
    }
    else if(server.Equals(FreeWheelServer.PRODUCTION))
    {
      // Production starts with the preroll site section. RequestLoadingAd swaps in the loading
      // section before its own request.
      FreeWheel.SetServerInfo(FW_PROD_URL, FW_PROD_NETWORK_ID, FW_PROD_PROFILE, fw_preroll, FW_PROD_ASSET_ID);
    }
  }
  //This method is on the receiving end of the message sent by the Java pluggins/FreeWheel SDK
  //It sends a callback as a string to Unity's OnFreeWheelMessage method
  public void OnFreeWheelMessage(string msg)
  {
      Debug.LogFormat("<color=orange>FW: callback: </color>{0}", msg);
      OnFreeWheelCallback.Invoke(msg);
      // Known status strings need no handling here. Only an unrecognized string is logged as an
      // error.
      switch(msg)
      {
          case FreeWheel.kShowStarted:
              break;
          case FreeWheel.kShowEnded:
              break;
          case FreeWheel.kRequestStarted:
              break;
          case FreeWheel.kRequestEnded:
              break;
          case FreeWheel.kRequestFailed:
              break;
          case FreeWheel.kSlotLoaded:
              break;
          case FreeWheel.kError:
              break;
          default:
              Debug.LogError("Unknown FreeWheel callback: " + msg);
              break;
      }
  }
  

    public void RequestLoadingAd()
    {
        // A ready ad is shown without a new request. Otherwise, server info is reset before
        // RequestAds, so in production the request uses the loading site section.
        if(FreeWheel.IsReadyToPlayAds())
        {
            FreeWheel.ShowAds();
        }
        else
        {
            if(server.Equals(FreeWheelServer.DEMO))
            {
                FreeWheel.SetServerInfo(FW_DEMO_URL, FW_DEMO_NETWORK_ID, FW_DEMO_PROFILE, FW_DEMO_SITE_SECTION_PREROLL, FW_DEMO_ASSET_ID);
            }
            else if(server.Equals(FreeWheelServer.PRODUCTION))
            {
                FreeWheel.SetServerInfo(FW_PROD_URL, FW_PROD_NETWORK_ID, FW_PROD_PROFILE, fw_loading, FW_PROD_ASSET_ID);
            }
            
            FreeWheel.RequestAds();
        }
  }

    public void RequestPrerollAd()
    {
        // Same flow as RequestLoadingAd, but production uses the preroll site section.
        if(FreeWheel.IsReadyToPlayAds())
        {
            FreeWheel.ShowAds();
        }
        else
        {
            if(server.Equals(FreeWheelServer.DEMO))
            {
                FreeWheel.SetServerInfo(FW_DEMO_URL, FW_DEMO_NETWORK_ID, FW_DEMO_PROFILE, FW_DEMO_SITE_SECTION_LOADING, FW_DEMO_ASSET_ID);
            }
            else if(server.Equals(FreeWheelServer.PRODUCTION))
            {
                FreeWheel.SetServerInfo(FW_PROD_URL, FW_PROD_NETWORK_ID, FW_PROD_PROFILE, fw_preroll, FW_PROD_ASSET_ID);
            }
            
            FreeWheel.RequestAds();
        }
  }

    void SetProfileIDs()
    {
        // Only the Android IDs are copied, so production site sections come from the Android
        // fields whatever the platform.
        fw_preroll = androidProductionPrerollID;
        fw_loading = androidProductionLoadingID;
    }
}
