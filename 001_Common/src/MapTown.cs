using TMPro;
using UnityEngine;

/// <summary>
/// A town on a kingdom map, created by KingdomController on a revealed town tile. Tapping it sends
/// the player there. Its world-space canvas (the village name and what the player can do in town)
/// is shown while the player stands on the town.
/// </summary>
public class MapTown : MonoBehaviour
{
    [SerializeField]
    private Canvas _townCanvas;

    [SerializeField]
    private TMP_Text _villageNameText;

    private MapTile _owner;

    private KingdomController _controller;

    public void Init(MapTile owner, int townId, string villageName, KingdomController controller, Camera cam)
    {
        _owner = owner;
        _controller = controller;

        _townCanvas.worldCamera = cam;
        _townCanvas.enabled = false;
        _villageNameText.text = villageName;

        gameObject.AddComponent<InteractiveMapElement>().OnClick.AddListener(OnTownClick);
    }

    public void ShowTownCanvas()
    {
        _townCanvas.enabled = true;
    }

    private void LateUpdate()
    {
        // The canvas goes once the player has moved on to another tile.
        if (_townCanvas.enabled && !MapDataController.Instance.PlayerCubePosition.Equals(_owner.index))
        {
            _townCanvas.enabled = false;
        }
    }

    private void OnTownClick()
    {
        _controller.MovePlayerToTown(_owner, _controller.OnReachedTown);
    }
}
