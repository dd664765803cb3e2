/*
 * Fills a carousel with one draggable item per health item from HealthCollection and drives the
 * drag feedback for those items. Start builds the items, and Reload destroys them and builds them
 * again from the current collection. While an item is dragged, the carousel lights the
 * CombatManager hero indicators that match the item's health type and shows the drop indicator.
 * Ending the drag hides both.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This carousel shows all the health items
/// </summary>
public class HealthCarousel : Carousel {

    [Tooltip("The item that will be used in the carousel")]
    [SerializeField]
    private GameObject _carouselItemPrefab;

    [Tooltip("Canvas to put the draggable objects on")]
    [SerializeField]
    private Transform _dragCanvas;

    [SerializeField]
    private CanvasGroup _dropIndicator;

    [SerializeField]
    private CombatManager _combatManager;

    private List<HealthItem> _healthItems;

    private void Start() {
        CreateItems();
    }

    public override void Reload() {

        //Delete the items
        if (_carouselItems != null) {
            // Existing item objects are destroyed before rebuilding, and the base reload runs only
            // when a list existed.
            for (int i = 0; i < _carouselItems.Count; i++) {
                Destroy(_carouselItems[i].gameObject);
            }

            base.Reload();
        }

        //Recreate items
        CreateItems();
    }

    private void CreateItems() {
        _healthItems = HealthCollection.Instance.GetAllItems();
        // A null or empty collection returns before the list is replaced, so no new items are
        // created.
        if (_healthItems == null) {
            return;
        } else if (_healthItems.Count == 0) {
            Debug.Log("There are no items to show");
            return;
        }

        _carouselItems = new List<CarouselItem>(_healthItems.Count);

        for (int i = 0; i < _healthItems.Count; i++) {
            GameObject go = Instantiate(_carouselItemPrefab);
            // Passing false keeps the prefab's local layout values instead of preserving its world
            // position under the new parent.
            go.transform.SetParent(_content, false);

            CarouselHealthItem item = go.GetComponent<CarouselHealthItem>();
            _carouselItems.Add(item);
            item.LinkCarousel(_healthItems[i], _dragCanvas);
        }
    }

    public override void OnDragItem(CarouselItem item) {
        _isDraggingItem = true;

        //ask which heroes to show revive or null
        HealthType healthType = (item as CarouselHealthItem).GetHealthItem().HealthType;
        DisplayIndicators(healthType);

        if(_dropIndicator) {
            _dropIndicator.alpha = 1f;
        }
    }

    private void DisplayIndicators(HealthType healthType) {

        // Without a CombatManager the drag still works, only without hero highlights.
        if (_combatManager == null) return;

        // Any type other than Heal, such as a revive item, highlights dead heroes instead.
        if (healthType == HealthType.Heal) {
            _combatManager.ShowAliveHeroIndicators();
        } else {
            _combatManager.ShowDeadHeroIndicators();
        }
    }

    private void RemoveIndicators() {

        if (_combatManager == null) return;

        _combatManager.RemoveHeroIndicators();
    }

    protected override void OnEndDragItem() {
        base.OnEndDragItem();

        //hide drop indicator
        if (_dropIndicator) {
            _dropIndicator.alpha = 0f;
        }

        RemoveIndicators();
    }
}
