/*
 * Places the player marker at the saved world position, or at the fallback town when that position
 * is exactly zero. Tapping the marker focuses the map camera on it.
 */
using UnityEngine;

public class WorldmapPlayer : MonoBehaviour
{
    [SerializeField] private Transform _fallbackTown;

    void Awake()
    {
        GetPlayerPosition();
        gameObject.AddComponent<InteractiveMapElement>().OnClick.AddListener(OnPlayerClick);
    }

    private void GetPlayerPosition()
    {
        Vector3 playerPosition = MapDataController.Instance.PlayerWorldPosition;
        // MapDataController gives zero when nothing was saved or after Reset.
        if (playerPosition.Equals(Vector3.zero))
            playerPosition = _fallbackTown.position;
        transform.position = playerPosition;
    }

    private void OnPlayerClick()
    {
        WorldmapController.Instance.FocusOnPlayer();
    }
}
