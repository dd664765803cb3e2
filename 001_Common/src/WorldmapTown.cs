/*
 * Sets a town marker from saved progress. If the kingdom has no reveal data, the marker is
 * removed. A locked town gets the greyed graphic, and an unlocked town becomes tappable. A tap
 * plays a sound and shows a confirmation window, and confirming zooms the map in and loads that
 * town.
 */
using UnityEngine;
using SVGImporter;

public class WorldmapTown : MonoBehaviour
{
    [SerializeField] private Kingdom _kingdom;
    [SerializeField] private int _townId;
    [SerializeField] private SVGAsset _greyedVersion;
    [SerializeField] private AudioClip _clickSfx;

    void Start()
    {
        if (MapDataController.Instance.HasKingdom(_kingdom))
        {
            if (!MapDataController.Instance.HasTown(_kingdom, _townId))
            {
                GetComponent<SVGRenderer>().vectorGraphics = _greyedVersion;
            }
            else
            {
                gameObject.AddComponent<InteractiveMapElement>().OnClick.AddListener(OnTownClick);
            }
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void OnTownClick()
    {
        SoundManager.PlaySfx(_clickSfx, 1f);
        ModalWindow.Show(Localizer.Localize("[WarpText_Town]"), ZoomAndGo);
    }

    private void ZoomAndGo()
    {
        WorldmapController.Instance.ZoomInOnTown(_kingdom, _townId, transform.position);
    }
}
