/*
 * Acts as the drop target for one hero slot in combat. A selected carousel health item dragged
 * over the slot highlights that hero. Dropping the item revives a dead hero or heals a living,
 * damaged one through the combat manager. Every handler ignores drags that are not a selected
 * CarouselHealthItem.
 */
using System;
using TelmeRix;
using UnityEngine;
using UnityEngine.EventSystems;

public class EncounterItemDrop : MonoBehaviour, IDropHandler, IPointerExitHandler, IPointerEnterHandler
{
    #region Unity Properties
    [SerializeField]
    private CombatManager _combatManager;
    [SerializeField]
    private Int32 _heroIndex;
    #endregion

    public void OnDrop(PointerEventData eventData)
    {
        CarouselHealthItem heart = eventData.pointerDrag.GetComponent<CarouselHealthItem>();
        if (!heart || !heart.IsSelected)
        {
            return;
        }

        Hero hero = Player.Instance.Party.Heroes[_heroIndex];
        HealthItem item = heart.GetHealthItem();
        // An item has an effect only when its type matches the hero's state. A revive on a living
        // hero, or a heal on a dead or full-health hero, does nothing, but the highlight is still
        // cleared below.
        if (item.HealthType == HealthType.Revive && hero.IsAlive == false)
        {
            _combatManager.Revive(_heroIndex);
            heart.ApplyEffectOn(_heroIndex);
        }
        if (item.HealthType == HealthType.Heal && hero.IsAlive && hero.HitPoints.Current < hero.HitPoints.Maximum)
        {
            _combatManager.Heal(_heroIndex);
            heart.ApplyEffectOn(_heroIndex);
        }

        // This runs for every selected item dropped here, whether or not its effect was applied,
        // so the hover highlight always ends on a drop.
        _combatManager.Heroes[_heroIndex].OnItemHoverOut();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // A pointer that moves without dragging anything has a null pointerDrag and is ignored.
        if (eventData == null || eventData.pointerDrag == null)
        {
            return;
        }

        CarouselHealthItem heart = eventData.pointerDrag.GetComponent<CarouselHealthItem>();
        if (!heart || !heart.IsSelected)
        {
            return;
        }

        _combatManager.Heroes[_heroIndex].OnItemHoverIn();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (eventData == null || eventData.pointerDrag == null)
        {
            return;
        }

        CarouselHealthItem heart = eventData.pointerDrag.GetComponent<CarouselHealthItem>();
        if (!heart || !heart.IsSelected)
        {
            return;
        }

        _combatManager.Heroes[_heroIndex].OnItemHoverOut();
    }
}
