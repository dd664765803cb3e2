/*
 * Animates a hero figure in the inventory menu through active and sword mode bools, eat and drink
 * triggers, heal particles and a hover scale. Only the character with index 0 starts active, and
 * the others start tinted with the disabled color. ToggleActive flips the state while fading the
 * tint between white and that color.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// This class is for the main character in the inventory menu
/// </summary>
public class PlayerCharacter : MonoBehaviour {

    [SerializeField]
    private int _characterIndex;

    [SerializeField]
    private Animator _animator;

    [Header("Animator Values")]
    [SerializeField, AnimParams("_animator")]
    private string _activeBool;

    [SerializeField, AnimParams("_animator")]
    private string _swordModeBool;

    [SerializeField, AnimParams("_animator")]
    private string _eatTrigger;

    [SerializeField, AnimParams("_animator")]
    private string _drinkTrigger;

    [SerializeField]
    private GameObject _healParticles;

    [SerializeField]
    private Transform _healParticlesPosition;

    [SerializeField]
    private Color _disabledColor;

    private SVGImporter.SVGRenderer[] _renderers;
    private bool _isActive;

    #region Animation
    private void Awake() {
        _isActive = _characterIndex == 0;
        _renderers = GetComponentsInChildren<SVGImporter.SVGRenderer>(true);

        if (!_isActive) {
            ChangeColor(_disabledColor);
        }
    }

    public void ToggleActive() {
        _isActive = !_isActive;
        // The fade takes 0.2 seconds, running from the disabled color to white when becoming
        // active and back when not.
        _animator.SetBool(_activeBool, _isActive);
        StartCoroutine(_isActive ? DoLerpColor(_disabledColor, Color.white, 0.2f) : DoLerpColor(Color.white, _disabledColor, 0.2f));
    }

    public void SetSwordMode(bool value) {
        _animator.SetBool(_swordModeBool, value);
    }

    public void Eat() {
        _animator.SetTrigger(_eatTrigger);
        // Particles spawn at the marker's world position but take its local rotation.
        Instantiate(_healParticles, _healParticlesPosition.position, _healParticlesPosition.localRotation);
    }

    public void Hover(bool hasHover) {
        if (hasHover) {
            // A hovered character grows by five percent and returns to scale one when the hover
            // ends.
            transform.localScale = Vector3.one * 1.05f;
        } else {
            transform.localScale = Vector3.one;
        }
    }

    public void Drink() {
        _animator.SetTrigger(_drinkTrigger);
    }

    private void ChangeColor(Color color) {
        if (_renderers == null) return;

        for (int i = 0; i < _renderers.Length; i++) {
            // Renderers with overrideSorter set keep their own color.
            if (!_renderers[i].overrideSorter) {
                _renderers[i].color = color;
            }
        }
    }

    private IEnumerator DoLerpColor(Color from, Color to, float duration) {

        float timer = 0f;
        while (timer < duration) {

            timer += Time.deltaTime;
            // For a 0.2 second fade, at 0.1 seconds the color is halfway between the two.
            ChangeColor(Color.Lerp(from, to, timer / duration));

            yield return null;
        }

        ChangeColor(to);
    }
    #endregion
}
