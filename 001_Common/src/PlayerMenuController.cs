/*
 * Runs the player menu scene. It places and mirrors the character group from the camera aspect, in
 * the editor as well. At play start it fills the two inventory panels from the party and zooms the
 * camera in while fading out a transition overlay. OnPlayerSwap flips the active hero between 0
 * and 1 and plays swap animations. It refreshes the panels after 0.24 seconds and blocks further
 * swaps for the same delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TelmeRix;
using UnityEngine;

[ExecuteInEditMode]
public class PlayerMenuController : MonoBehaviour
{
    private enum TransitionMode
    {
        Show, Hide, Swap
    }

    [Header("characters")]
    [SerializeField] private AnimationCurve _positionCurve;
    [SerializeField] private AnimationCurve _scaleCurve;

    [Header("player menu")]
    [SerializeField] private Camera _camera;
    [SerializeField] private CanvasGroup _transitionCanvas;
    [SerializeField] private Color _disabledCharacter;
    [SerializeField] private PlayerCharacter[] _characters;
    [SerializeField] private PlayerInventory[] _inventories;
    [SerializeField] private CarouselController _carouselController;
    [SerializeField, Space(10f)] private AudioClip _onPlayerSwapSFX;

    private Party _party;
    private int _activeHero;
    private bool _swordMode = true;
    private bool _canSwap = true;

    private void Awake()
    {
        UpdatePlayerPosition();
    }

    private void Start()
    {
        // With ExecuteInEditMode, Start also runs in the editor, where the party lookup and the
        // zoom coroutine are skipped.
        if (!Application.isPlaying)
        {
            return;
        }

        _party = Player.Instance.Party;

        UpdateSwordPanels();

        StartCoroutine(Zoom());
    }

    private void UpdatePlayerPosition()
    {
        Vector3 position = transform.position;
        position.x = _positionCurve.Evaluate(_camera.aspect); //Setting the x-position of the players on screen
        transform.position = position;

        Vector3 scale = Vector3.one * _scaleCurve.Evaluate(_camera.aspect);
        // The negative x scale mirrors the group horizontally.
        scale.x *= -1;
        transform.localScale = scale;
    }

    public void OnPlayerSwap()
    {
        if (!_canSwap)
        {
            return;
        }

        if (_swordMode)
        {
            SoundManager.PlaySfx(_onPlayerSwapSFX, 1f);

            for (int i = 0; i < _characters.Length; i++)
            {
                _characters[i].ToggleActive();
            }

            // 0 becomes 1, and any other value becomes 0.
            _activeHero = _activeHero == 0 ? 1 : 0;
            // The panels refresh 0.24 seconds later. _canSwap is reset after the same delay, so
            // taps in between are ignored.
            StartCoroutine(WaitAndDo(0.24f, UpdateSwordPanels));

            //Playing the animations corresponding to the animations
            UpdateSwordMode(TransitionMode.Swap);

            _canSwap = false;
            StartCoroutine(WaitAndDo(0.24f, SetSwapTrue));
        }
    }

    public void UpdateSwordPanels()
    {
        _inventories[0].UpdateInventory(_party.Heroes[_activeHero]);
        // Panel 1 shows the other hero: Abs(0 - 1) = 1 and Abs(1 - 1) = 0.
        _inventories[1].UpdateInventory(_party.Heroes[Mathf.Abs(_activeHero - 1)]);
    }

    private void UpdateSwordMode(TransitionMode mode)
    {
        // Character i is paired with inventory i, so _inventories needs at least as many entries
        // as _characters.
        for (int i = 0; i < _characters.Length; i++)
        {
            _characters[i].SetSwordMode(_swordMode);
            switch (mode)
            {
                case TransitionMode.Show:
                    _inventories[i].Show();
                    break;
                case TransitionMode.Hide:
                    _inventories[i].Hide();
                    break;
                case TransitionMode.Swap:
                    _inventories[i].Swap();
                    break;
                default:
                    throw new ArgumentOutOfRangeException("mode", mode, null);
            }
        }
    }

    private void SetSwapTrue()
    {
        _canSwap = true;
    }

    private IEnumerator WaitAndDo(float duration, Action callback)
    {
        if (callback == null)
        {
            yield break;
        }

        yield return Yielders.Wait(duration);

        callback.Invoke();
    }

    IEnumerator Zoom()
    {
        // Starting at minus one frame's delta makes the first iteration evaluate near zero, so the
        // first frame shows size 5 and alpha 1.
        float timer = -Time.deltaTime;

        while (timer < 0.5f)
        {
            timer += Time.deltaTime;

            _camera.orthographicSize = Mathf.Lerp(5f, 4f, timer / 0.5f);
            _transitionCanvas.alpha = Mathf.Lerp(1f, 0f, timer / 0.5f);

            yield return null;
        }

        _transitionCanvas.alpha = 0;
        _camera.orthographicSize = 4f;
        _inventories[0].Show();
        _inventories[1].Show();
    }
}
