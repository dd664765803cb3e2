/*
 * A carousel of swords. On Start it copies the collection's list and, when only collected items
 * are shown, drops the primary sword of each hero and any secondary one. It then lays out one item
 * per sword and hands the row to the base carousel. Indices wrap around the list. The class tracks
 * the selected sword, swaps an item's sword for a player's, and plays sounds on drag, lock-in and
 * snap.
 */
using System;
using System.Collections.Generic;
using TelmeRix;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class SwordCarousel : Carousel
{
    [SerializeField, FormerlySerializedAs("_showPlayerItems")]
    private bool _showOnlyCollectedItems;

    [SerializeField, Tooltip("The item that will be used in the carousel")]
    private GameObject _carouselItemPrefab;

    [SerializeField, Tooltip("Spacing between items")]
    private float _itemSpacing = 80;

    [SerializeField, Tooltip("Canvas to put the draggable objects on")]
    private Transform _dragCanvas;

    [SerializeField] private UnityEvent _onSnap = null;

    [SerializeField] private AudioClip _startDragSFX;
    [SerializeField] private AudioClip _endDragSFX;
    [SerializeField] private AudioClip _lockInSFX;
    [SerializeField] private AudioClip _snapSFX;

    [SerializeField] private GameObject _carouselInfo;

    public Transform Container => _content;

    private SwordCollection _swordCollection;
    protected List<Sword> _swords;
    private CarouselSword[] _carouselSwords;
    private Sword _selectedSword;
    private bool _initializedSnap;

    private void Start()
    {
        _swordCollection = SwordCollection.Instance;
        // This is a new list, so removing hero swords below does not touch the collection's own
        // list.
        _swords = new List<Sword>(_swordCollection.GetAllSwordsList(_showOnlyCollectedItems));
        if (_showOnlyCollectedItems)
        {
            Hero[] heroes = Player.Instance.Party.Heroes;
            foreach (Hero hero in heroes)
            {
                // Remove drops only the first equal entry and does nothing when the sword is
                // absent.
                _swords.Remove(hero.GetSword(hero.PrimarySword));
                if (hero.SwordIndices.Length > 1)
                {
                    _swords.Remove(hero.GetSword(hero.SecondarySword));
                }
            }
        }

        CreateItems();
    }
    
    public void ShowInfo()
    {
        InfoPanel.ShowPanel(_selectedSword);
    }

    /// <summary>
    /// Remove index that is out of bounce of item count
    /// </summary>
    public int RealIndex(int index)
    {
        // Repeat wraps negatives too: with 5 swords, -1 gives 4 and 7 gives 2.
        return (int) Mathf.Repeat(index, _swords.Count);
    }

    public Sword GetSword(int index)
    {
        return _swords[RealIndex(index)];
    }

    public Sword GetSelectedSword()
    {
        return _selectedSword;
    }

    /// <summary>
    /// Swaps the swords of a CarouselItem to the players sword
    /// </summary>
    /// <param name="playersword"></param>
    /// <param name="carouselSword"></param>
    public void SwapSwords(Sword playersword, Sword carouselSword)
    {
        if (carouselSword == null || _carouselSwords == null)
        {
            return;
        }

        // Every item currently showing carouselSword gets playersword, so repeated entries all
        // change. The lock-in sound plays even if none matched.
        for (int i = 0; i < _carouselSwords.Length; i++)
        {
            if (_carouselSwords[i] && _carouselSwords[i].GetSword() == carouselSword)
            {
                _carouselSwords[i].UpdateItem(playersword);
            }
        }

        SoundManager.PlaySfx(_lockInSFX, 1f);
    }

    public override void OnDragItem(CarouselItem item)
    {
        base.OnDragItem(item);

        SoundManager.PlaySfx(_startDragSFX, 1f);
    }

    protected override void OnEndDragItem()
    {
        base.OnEndDragItem();

        SoundManager.PlaySfx(_endDragSFX, 1f);
    }

    protected virtual void CreateItems()
    {
        // With no swords nothing is built and _carouselSwords stays null, which SwapSwords checks
        // for.
        if (_swords.Count == 0)
        {
            return;
        }

        // calculate repeats based on carousel width
        float carouselWidth = GetComponent<RectTransform>().rect.width;
        float itemWidth = _carouselItemPrefab.GetComponent<LayoutElement>().minWidth;
        float rectWidth = itemWidth + _itemSpacing;
        int repeatCount = GetRepeatCount(rectWidth, carouselWidth);

        // Centres the row. With 4 swords and a 160 step (80 wide + 80 spacing), spawnX = -320 and
        // items sit at -320, -160, 0 and 160. With 3 swords it is -240 + 80 = -160, giving -160, 0
        // and 160.
        float spawnX = _swords.Count * -(rectWidth / 2f) + (IsOdd(_swords.Count) ? (rectWidth / 2f) : 0);
        _carouselSwords = new CarouselSword[_swords.Count];
        for (int i = 0; i < _swords.Count; ++i)
        {
            // create item into container
            GameObject go = Instantiate(_carouselItemPrefab);
            go.transform.SetParent(_content, false);

            // spawn and align items
            go.GetComponent<RectTransform>().anchoredPosition = new Vector2(spawnX + rectWidth * i, 0);

            // initialize item and pass the carousel object
            _carouselSwords[i] = go.GetComponent<CarouselSword>();
            // Item i gets sword index i + ceil(count / 2), wrapped. With 4 swords, the items get
            // 2, 3, 0 and 1.
            _carouselSwords[i].LinkCarousel(this, RealIndex(i + Mathf.CeilToInt(_swords.Count / 2f)), _dragCanvas);
            var clickable = _carouselSwords[i].GetComponent<CarouselItemClick>();
            if (clickable)
            {
                clickable.SetCarousel(this);
            }
        }

        if (_swords.Count > 1)
        {
            // The second argument is true when the repeat count is below the sword count. A single
            // sword never initializes the base carousel.
            Initialize(rectWidth, repeatCount < _swords.Count);
        }
    }

    private bool IsOdd(int value)
    {
        return value % 2 != 0;
    }

    public void OnSelectSword(Sword sword)
    {
        _selectedSword = sword;

        _onSnap.Invoke();

        // The first selection only records the sword and fires _onSnap. The snap sound plays from
        // the second selection on.
        if (!_initializedSnap)
        {
            _initializedSnap = true;
            return;
        }

        SoundManager.PlaySfx(_snapSFX, 1f);
    }

    public void SetSelected(Sword sword)
    {
        _selectedSword = sword;
    }
}
