/*
 * Mirrors a Toggle's state into the Animator's IsOn bool on the same object. It applies the
 * current state once in Awake, so the animator matches before any change event.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
[RequireComponent(typeof(Animator))]
public class ToggleAnimator : MonoBehaviour
{
    private Animator _animator;
    private int _isOnHash = Animator.StringToHash("IsOn");

    private void Awake()
    {
        _animator = GetComponent<Animator>();
        Toggle toggle = GetComponent<Toggle>();
        toggle.onValueChanged.AddListener(OnToggle);
        OnToggle(toggle.isOn);
    }

    private void OnToggle(bool value)
    {
        _animator.SetBool(_isOnHash, value);
    }
}
