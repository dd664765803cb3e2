using System;
using UnityEngine;

/// <summary>
/// The battle's pause button: pausing stops the battle's time and shows the pause screen, and
/// OnPauseUpdated tells the controls, such as the ability button, to turn off or on.
/// </summary>
public class PauseController : MonoBehaviour
{
    [SerializeField]
    private GameObject _pauseScreen;

    private bool _paused;

    public event Action<bool> OnPauseUpdated;

    /// <summary>
    /// Pauses, or resumes when paused.
    /// </summary>
    public void TogglePause()
    {
        _paused = !_paused;
        Time.timeScale = _paused ? 0f : 1f;
        _pauseScreen.SetActive(_paused);

        if (OnPauseUpdated != null)
        {
            OnPauseUpdated(_paused);
        }
    }
}
