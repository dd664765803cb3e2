/*
 * A single board entry. Initialize stores the trophy and its owning board, fills in the icon and
 * progress text, and tilts the graphic by a random angle between −5 and 5 degrees around z. A
 * click forwards the stored trophy to the board, so Initialize has to run first.
 */
using TelmeRix;
using SVGImporter;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class TrophyBoardItem : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    private SVGImage _icon;
    [SerializeField]
    private SVGImage _graphic;
    [SerializeField]
    private TMP_Text _progress;

    private Trophy _trophy;
    private TrophyBoard _board;

    public void Initialize(Trophy trophy, TrophyBoard board)
    {
        _trophy = trophy;
        _board = board;

        // The icon is optional, and the step is skipped when it is unassigned.
        if (_icon)
        {
            _icon.vectorGraphics = trophy.Graphic;
        }
        _progress.text = TrophyController.Instance.GetProgress(trophy);
        RectTransform graphicTransform = _graphic.GetComponent<RectTransform>();
        Vector3 eulerAngles = graphicTransform.localEulerAngles;
        eulerAngles.z = UnityEngine.Random.Range(-5.0f, 5.0f);
        graphicTransform.localEulerAngles = eulerAngles;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        _board.OnTrophyClick(_trophy);
    }
}
