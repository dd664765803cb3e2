using UnityEngine;
using TelmeRix;

/// <summary>
/// Loads the world map and the kingdom scenes through SceneLoader, and hands the next scene the
/// town to focus on and the zoom it starts from. A kingdom's scene is named after its Kingdom
/// value; Kingdom.None is the world map.
/// </summary>
public class WorldLoader : MonoBehaviour
{
    private const string WorldmapScene = "Worldmap";

    public static WorldLoader Instance { get; private set; }

    /// <summary>
    /// -1 focuses the kingdom camera on the player; otherwise the town with this id.
    /// </summary>
    private int _focusId = -1;
    private ZoomState _zoomState = ZoomState.ZoomedIn;

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    /// <summary>
    /// Zooms between the world map and a kingdom: the scene loads in the background while the
    /// current camera plays its zoom, and the next camera carries the zoom on (ZoomingIn into a
    /// kingdom, ZoomingOut onto the world map).
    /// </summary>
    public void LoadWorld(Kingdom kingdom, int focusId = -1)
    {
        _focusId = focusId;
        _zoomState = kingdom == Kingdom.None ? ZoomState.ZoomingOut : ZoomState.ZoomingIn;
        SceneLoader.Instance.LoadSceneFirst(GetScene(kingdom));
    }

    /// <summary>
    /// Back to the kingdom the player was last in, behind the transition screen, with the camera
    /// on the player.
    /// </summary>
    public void LoadLastKingdom()
    {
        ResetFocusId();
        SceneLoader.Instance.LoadScene(GetLastKingdomScene(true), true, true);
    }

    public void LoadLastKingdom(Color transitionColor)
    {
        ResetFocusId();
        SceneLoader.Instance.LoadScene(GetLastKingdomScene(true), transitionColor);
    }

    public ZoomState GetZoomState()
    {
        return _zoomState;
    }

    public int GetFocusId()
    {
        return _focusId;
    }

    public void ResetFocusId()
    {
        _focusId = -1;
    }

    /// <summary>
    /// The scene of MapDataController's last visited kingdom. With isLoading the caller is about
    /// to load it behind a transition screen, so the kingdom camera will fade in where it is
    /// instead of zooming in from the world map.
    /// </summary>
    public string GetLastKingdomScene(bool isLoading)
    {
        if (isLoading)
        {
            _zoomState = ZoomState.ZoomedIn;
        }

        return GetScene(MapDataController.Instance.LastVisitedKingdom);
    }

    private string GetScene(Kingdom kingdom)
    {
        if (kingdom == Kingdom.None)
        {
            return WorldmapScene;
        }

        return kingdom.ToString();
    }
}
