/*
 * Trophy detail panel. Awake hides it through its CanvasGroup. SetInfo fills in the title,
 * progress, description and icon and then shows it, and any click on the panel hides it again.
 * Showing and hiding play the forward and backward click sounds.
 */
using System;
using TelmeRix;
using SVGImporter;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TrophyInfo : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    private SVGImage _icon;
    [SerializeField]
    private TextLocalizer _header;
    [SerializeField]
    private TextLocalizer _description;
    [SerializeField]
    private TMP_Text _progress;
    [SerializeField]
    private SVGAsset _emptyGraphic;

    private CanvasGroup _canvasGroup;

    private void Awake()
    {
        _canvasGroup = GetComponent<CanvasGroup>();
        _canvasGroup.alpha = 0.0f;
        _canvasGroup.interactable = false;
        _canvasGroup.blocksRaycasts = false;
    }

    public void SetInfo(Trophy trophy)
    {
        _header.LocalizeTag(trophy.Title);
        _progress.text = TrophyController.Instance.GetProgress(trophy);
        // A completed trophy shows its completed text, an open one how to earn it.
        String description = trophy.IsCompleted ? trophy.CompleteDescription : trophy.UncompleteDescription;
        _description.LocalizeTag(description);
        // A trophy that is not completed shows _emptyGraphic instead of its own icon.
        _icon.vectorGraphics = trophy.IsCompleted ? trophy.Graphic : _emptyGraphic;
        SetCanvasGroup(true);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        SetCanvasGroup(false);
    }

    private void SetCanvasGroup(Boolean value)
    {
        // Alpha, interactable and blocksRaycasts change together, so the hidden panel neither
        // shows nor catches clicks.
        _canvasGroup.alpha = value ? 1 : 0;
        _canvasGroup.interactable = value;
        _canvasGroup.blocksRaycasts = value;
        SoundManager.PlaySfx(value ? "UI_click_forward" : "UI_click_backward", 1f);
    }
}
