/*
 * Sets the cinematic Animator's Show or Hide trigger for a boolean request.
 */
using UnityEngine;

public class AbilityCinematic : MonoBehaviour
{
    [SerializeField]
    Animator _animator;

    public void Show(bool value)
    {
        _animator.SetTrigger(value ? "Show" : "Hide");
    }
}
