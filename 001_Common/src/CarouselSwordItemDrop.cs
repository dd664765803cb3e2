/*
 * Swaps swords between two carousel sword slots when one is dragged onto the other. OnDrop reads
 * the sword of the dragged CarouselSword and the sword of this one. It gives each slot the other's
 * sword through UpdateItem, then raises the serialized drop event so listeners can react to the
 * exchange.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// This component checks drops on a carousel item sword
/// </summary>
[RequireComponent(typeof(CarouselSword))]
public class CarouselSwordItemDrop : MonoBehaviour, IDropHandler, IPointerExitHandler, IPointerEnterHandler {

    /// <summary>
    /// Raised after a completed swap, once both slots hold their new swords.
    /// </summary>
    [SerializeField]
    private UnityEvent _onDrop;

    public UnityEvent OnSwordDrop {
        get { return _onDrop; }
    }

    private CarouselSword _carouselSword;

    private void Awake() {
        _carouselSword = GetComponent<CarouselSword>();
    }

    public void OnDrop(PointerEventData data) {

        //Ignore the drop while this item is itself being dragged
        CarouselItemDrag dragObject = GetComponent<CarouselItemDrag>();
        if (dragObject && dragObject.IsDragging) {
            return;
        } 

        CarouselSword draggingSword = data.pointerDrag.GetComponent<CarouselSword>();
        if (draggingSword && draggingSword.GetSword()) {

            if (draggingSword.GetComponent<CarouselItemDrag>().HasDragObject()) {
                // Both swords are read before either slot is updated, because updating first would
                // make the second read return the already swapped sword.
                TelmeRix.Sword thisSword = _carouselSword.GetSword();
                TelmeRix.Sword dragSword = draggingSword.GetSword();

                draggingSword.UpdateItem(thisSword);
                _carouselSword.UpdateItem(dragSword);
                _onDrop.Invoke();
            }

        } else {
            Debug.LogError("No sword found to drop", draggingSword);
        }
    }

    public void OnPointerEnter(PointerEventData data) {

    }

    public void OnPointerExit(PointerEventData data) {
       
    }
}
