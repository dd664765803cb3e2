using UnityEngine;

/// <summary>
/// The portal on a revealed warp tile, created by KingdomController once the story has opened the
/// kingdom it leads to. Tapping it asks, through its WarpCanvas, whether to travel to that kingdom's
/// town given by the tile.
/// </summary>
public class WarpTile : MonoBehaviour
{
    [SerializeField]
    private WarpCanvas _warpCanvas;

    private MapTile _owner;

    public void Initialize(MapTile owner)
    {
        _owner = owner;
        gameObject.AddComponent<InteractiveMapElement>().OnClick.AddListener(OnWarpClick);
    }

    private void OnWarpClick()
    {
        _warpCanvas.Show(_owner.WarpKingdom, _owner.GetTownId());
    }
}
