/*
 * Lets a health item be dragged from the carousel onto one hero's character. Hovering a dragged
 * health item over the target scales the character up. A drop applies the item to the hero at
 * _heroIndex, plays the eat animation and refreshes the health bars through HealthController.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// This script checks the dropping of health items into the character containers
/// </summary>
public class HealthItemDrop : MonoBehaviour, IDropHandler, IPointerExitHandler, IPointerEnterHandler {

    [SerializeField]
    private int _heroIndex;

    [SerializeField]
    private HealthController _controller;

    [SerializeField]
    private PlayerCharacter _character;

    public void OnDrop(PointerEventData eventData) {

        CarouselHealthItem carouselHealthItem = eventData.pointerDrag.GetComponent<CarouselHealthItem>();
        if (!carouselHealthItem) {
            return;
        }

        // Hover is cleared before the checks below, so the character returns to normal size even
        // when the drop is refused.
        _character.Hover(false);

        Hero hero = TelmeRix.Player.Instance.Party.Heroes[_heroIndex];
        // A hero already at full hit points takes nothing, so the item is not used.
        if (Mathf.Approximately(hero.HitPoints.Current, hero.HitPoints.Maximum)) {
            return;
        }

        if (carouselHealthItem.CanApplyEffect(_heroIndex)) {
            _character.Eat();
            carouselHealthItem.ApplyEffectOn(_heroIndex);
            _controller.UpdateBars();
        }
    }

    public void OnPointerEnter(PointerEventData eventData) {
        // Hover reacts only when a CarouselHealthItem is being dragged over the target.
        if (eventData == null || eventData.pointerDrag == null) {
            return;
        }

        CarouselHealthItem carouselHealthItem = eventData.pointerDrag.GetComponent<CarouselHealthItem>();
        if (!carouselHealthItem) {
            return;
        }

        _character.Hover(true);
    }

    public void OnPointerExit(PointerEventData eventData) {
        if (eventData == null || eventData.pointerDrag == null) {
            return;
        }

        CarouselHealthItem carouselHealthItem = eventData.pointerDrag.GetComponent<CarouselHealthItem>();
        if (!carouselHealthItem) {
            return;
        }

        _character.Hover(false);
    }
}
