/*
 * Binds a carousel card to one HealthItem stack and lets it heal a party hero. LinkCarousel must
 * be called first, since every other member reads the linked item; it sets the drag parent and
 * fills the texts and visuals. CanApplyEffect checks the stack and the hero's health,
 * ApplyEffectOn heals and uses one item, and UpdateStats then refreshes the count, selection and
 * tint.
 */
using TelmeRix;
using TMPro;
using UnityEngine;

public class CarouselHealthItem : CarouselItem
{
    [SerializeField]
    private TMP_Text _amountText;

    [Space(10)]
    [SerializeField]
    private GameObject _reviveVisual;

    [SerializeField]
    private GameObject _healingVisual;


    [SerializeField]
    private AudioClip _invalidChoiceSfx;

    [SerializeField]
    private AudioClip _healSFX;

    private HealthItem _linkedItem;
    private Transform _dragCanvas;

    public void LinkCarousel(HealthItem item, Transform dragCanvas)
    {
        _dragCanvas = dragCanvas;
        _linkedItem = item;

        UpdateStats();
        UpdateInfo();
    }

    /// <summary>
    /// An empty stack is refused silently, while a full-health hero, a living revive target or a
    /// fallen heal target also plays the invalid sound.
    /// </summary>
    public bool CanApplyEffect(int heroIndex)
    {
        if (_linkedItem.CarryAmount <= 0)
        {
            return false;
        }

        Hero hero = Player.Instance.Party.Heroes[heroIndex];

        if (Mathf.Approximately(hero.HitPoints.Current, hero.HitPoints.Maximum))
        {
            SoundManager.PlaySfx(_invalidChoiceSfx);
            return false;
        }

        // A revive needs a hero at zero hit points and any other item needs a hero above zero, so
        // the check fails whenever these two tests disagree.
        if ((_linkedItem.HealthType == HealthType.Revive) != Mathf.Approximately(hero.HitPoints.Current, 0))
        {
            SoundManager.PlaySfx(_invalidChoiceSfx);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Only the stock is checked here, so the hero checks depend on CanApplyEffect being called
    /// first.
    /// </summary>
    public void ApplyEffectOn(int heroIndex)
    {
        if (_linkedItem.CarryAmount <= 0)
        {
            return;
        }

        SoundManager.PlaySfx(_healSFX);
        Hero hero = Player.Instance.Party.Heroes[heroIndex];

        // Heals a share of maximum hit points, capped at the maximum: max 200, current 50 and
        // Effectiveness 0.25 give 100.
        float newHP = Mathf.Min(hero.HitPoints.Maximum, hero.HitPoints.Current + (hero.HitPoints.Maximum * _linkedItem.Effectiveness));

        hero.HitPoints.Current = newHP;

        _linkedItem.CarryAmount--;

        UpdateStats();
    }

    public HealthItem GetHealthItem()
    {
        return _linkedItem;
    }

    /// <summary>
    /// Left empty so the base class's animator and selection updates never run; IsSelected follows
    /// the stock instead.
    /// </summary>
    public override void UpdateDistanceToCenter(float distance)
    {
    }

    private void UpdateInfo()
    {
        if (_item.vectorGraphics != _linkedItem.Graphic)
            _item.vectorGraphics = _linkedItem.Graphic;

        if (_infoIcon.vectorGraphics != _linkedItem.Icon)
            _infoIcon.vectorGraphics = _linkedItem.Icon;

        // Effectiveness is a fraction, so 0.25 shows as 25%.
        _infoText.text = string.Format("{0}%", _linkedItem.Effectiveness * 100f);

        if (_linkedItem.HealthType == HealthType.Revive)
        {
            _healingVisual.SetActive(false);
        }
        else
        {
            _reviveVisual.SetActive(false);
        }
    }

    private void UpdateStats()
    {
        GetComponent<CarouselItemDrag>().DragObjectParent = _dragCanvas;

        _amountText.text = string.Format("x{0}", _linkedItem.CarryAmount);

        // CarouselItemDrag only starts an item drag from a selected item, so an empty stack cannot
        // be dragged out.
        if (_linkedItem.CarryAmount < 1)
        {
            IsSelected = false;
        }
        else
        {
            IsSelected = true;
        }

        if (_linkedItem.CarryAmount < 1)
        {
            _item.color = Color.grey;
        }
    }
}
