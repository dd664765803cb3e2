/*
 * Shows or hides the carousel through this object's Animator, always setting its HqMode and Hidden
 * bools to the same value; Start sets both to false.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Animates the hide/show carousel button
/// </summary>
public class CarouselController : MonoBehaviour
{
    [SerializeField]
    private CanvasGroup _swordCarousel;

    [SerializeField]
    private AudioClip _swipeSound;

    private Animator _animator;

    private int _hiddenHash = Animator.StringToHash("Hidden");
    private int _hqModeHash = Animator.StringToHash("HqMode");

    private void Start()
    {
        _animator = GetComponent<Animator>();

        SetHideState(false);
    }

    private void SetHideState(bool value)
    {
        _animator.SetBool(_hqModeHash, value);
        _animator.SetBool(_hiddenHash, value);
    }
}
