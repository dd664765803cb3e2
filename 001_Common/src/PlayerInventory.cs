/*
 * Manages the hero's primary and secondary sword slots in the inventory menu. UpdateInventory
 * loads the selected hero's swords into the slots. After a drop has changed a slot, UpdateDrop
 * swaps the two swords in the sword carousel and stores the new one on the hero. Upgrade requests
 * from the upgrade containers level up a sword, refresh its slot and the containers, fire an
 * analytics signal and spawn particles with a screen shake. Panel animations are played through
 * animator triggers.
 */
using System.Collections;
using Common.Repositories;
using Miteza.Analytics;
using UnityEngine;
using UnityEngine.Serialization;
using Zenject;

/// <summary>
/// This class handles the animations and interactions
/// </summary>
public class PlayerInventory : MonoBehaviour {

    [SerializeField]
    private CarouselSword _primarySword;

    [SerializeField]
    private CarouselSword _secondarySword;

    [SerializeField]
    private SwordCarousel _swordCarousel;

    [SerializeField, FormerlySerializedAs("_topCanvas")]
    private Transform _dragCanvas;

    [Header("Animation")]
    [SerializeField]
    private Animator _panelAnimator;

    [SerializeField, AnimParams("_panelAnimator")]
    private string _showTrigger;

    [SerializeField, AnimParams("_panelAnimator")]
    private string _hideTrigger;

    [SerializeField, AnimParams("_panelAnimator")]
    private string _swapTrigger;

    [SerializeField, Space(5f)]
    private PanelUpgradeContainer[] _upgradeContainers;

    [SerializeField, Space(5f)]
    private GameObject _particleSwordUpgrade;

    [SerializeField]
    private GameObject _particleLevelUpgrade;

    [SerializeField]
    private AudioClip _dragClip;

    /// <summary>
    /// Set by UpdateInventory, and read by UpdateDrop and UpdateInfo for the hero's sword slots.
    /// </summary>
    private Hero _selectedHero;

    [Inject]
    private Miteza.Analytics.SwordUpgradeSignal.Trigger _swordUpgradeTrigger;

    [Inject]
    private SwordRepository _swordRepository;

    private void Start() {
        if (_dragCanvas) {
            // Dragged copies of either slot are parented to the drag canvas when one is assigned.
            if (_primarySword.GetComponent<CarouselItemDrag>() != null) {
                _primarySword.GetComponent<CarouselItemDrag>().DragObjectParent = _dragCanvas;
            }

            if (_secondarySword.GetComponent<CarouselItemDrag>() != null) {
                _secondarySword.GetComponent<CarouselItemDrag>().DragObjectParent = _dragCanvas;
            }
        }

        UpdateInfo();
    }

    public void Drag() {
        SoundManager.PlaySfx(_dragClip, 1f);
    }

    public void UpgradePrimarySword() {
        // The sword is levelled before UpdateInfo so the containers show the next cost and gain.
        _primarySword.GetSword().LevelUp();
        _primarySword.UpdateInfo();

        UpdateInfo();
        SetAnalytics(_primarySword.GetSword());
        SpawnUpgradeParticles(_primarySword);
    }

    public void UpgradeSecondarySword() {
        _secondarySword.GetSword().LevelUp();
        _secondarySword.UpdateInfo();

        UpdateInfo();
        SetAnalytics(_secondarySword.GetSword());
        SpawnUpgradeParticles(_secondarySword);
    }

    //Analytics
    private void SetAnalytics(TelmeRix.Sword sword) {
        // The upgrade hit fires only when the repository knows the slug.
        var content = _swordRepository.GetSwordBySlug(sword.Slug);
        if (content != null) {
            _swordUpgradeTrigger.Fire(content, "ctn:surely_you_quest:game");
        }
    }

    private void SpawnUpgradeParticles(CarouselSword sword) {
        // The screen shake is looked up in the scene on each upgrade.
        FindObjectOfType<Screenshake>().DoPunch(0.1f);
        Vector3 swordPosition = sword.transform.position;
        // Z is zeroed so the particles spawn on the z = 0 plane whatever the slot's depth.
        swordPosition.z = 0f;
        Instantiate(_particleSwordUpgrade, swordPosition, Quaternion.identity);
    }

    #region Animation and Interaction
    public void Hide() {
        if (_panelAnimator) {
            _panelAnimator.SetTrigger(_hideTrigger);
        }
    }

    public void Show() {
        if (_panelAnimator) {
            _panelAnimator.SetTrigger(_showTrigger);
        }
    }

    public void Swap() {
        if (_panelAnimator) {
            _panelAnimator.SetTrigger(_swapTrigger);
        }
    }

    /// <summary>
    /// Updates the inventory according to the selected hero and the swords
    /// </summary>
    public void UpdateInventory(Hero hero) {
        _selectedHero = hero;
        _primarySword.UpdateItem(_selectedHero.GetSword(_selectedHero.PrimarySword));
        _primarySword.IsSelected = true;
        // A hero with fewer than two sword indices gets an empty secondary slot, which is then not
        // marked as selected.
        if (_selectedHero.SwordIndices.Length < 2) {
            _secondarySword.UpdateItem();
        }
        else {
            _secondarySword.UpdateItem(_selectedHero.GetSword(_selectedHero.SecondarySword));
            _secondarySword.IsSelected = true;
        }

        UpdateInfo();
    }

    /// <summary>
    /// Updates the positions of the swords in the appropriate container (primary or secondary)
    /// </summary>
    public void UpdateDrop() {
        // A slot whose previous sword differs from its current one was changed by a drop, such as
        // the swap CarouselSwordItemDrop makes; unchanged slots are left alone.
        if (_primarySword.GetPreviousSword() != _primarySword.GetSword()) {
            _swordCarousel.SwapSwords(_primarySword.GetPreviousSword(), _primarySword.GetSword());
            // The hero stores the new sword in the same slot, so its equipped swords match the
            // slots.
            _selectedHero.SetSword(_selectedHero.PrimarySword, _primarySword.GetSword());
        }

        if (_secondarySword.GetPreviousSword() != _secondarySword.GetSword()) {
            _swordCarousel.SwapSwords(_secondarySword.GetPreviousSword(), _secondarySword.GetSword());
            _selectedHero.SetSword(_selectedHero.SecondarySword, _secondarySword.GetSword());
        }

        UpdateInfo();
    }

    public void UpdateInfo() {
        // Container 0 mirrors the primary slot and container 1 the secondary one, so a non-empty
        // array needs both entries.
        if (_upgradeContainers.Length > 0) {
            _upgradeContainers[0].UpdateSword(_primarySword.GetSword(), this);
            // With fewer than two sword indices the second container is emptied and its button
            // disabled.
            if (_selectedHero.SwordIndices.Length < 2) {
                _upgradeContainers[1].EmptySlot(this);
            }
            else {
                _upgradeContainers[1].UpdateSword(_secondarySword.GetSword(), this);
            }
        }
    }
    #endregion

    /// <summary>
    /// Waits the given time, then calls the callback with triggerValue. A null callback ends the
    /// coroutine at once without waiting.
    /// </summary>
    private IEnumerator WaitAndDo(float duration, System.Action<string> callback, string triggerValue) {
        if (callback == null) {
            yield break;
        }

        yield return Yielders.Wait(duration);
        callback(triggerValue);
    }
}
