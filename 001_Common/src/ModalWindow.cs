using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Confirmation dialog of the persistent scene. Callers pass text they have already localized;
/// the action runs only when the player presses OK, and cancelling just closes the window.
/// The static calls use the one instance in the loaded scenes; without one nothing is shown and
/// the action does not run, so callers that must go on without it check HasInstance first.
/// </summary>
public class ModalWindow : MonoBehaviour
{
    [SerializeField]
    private GameObject _window;
    [SerializeField]
    private TMP_Text _text;
    [SerializeField]
    private Button _okButton;
    [SerializeField]
    private Button _cancelButton;

    private static ModalWindow _instance;

    private Action _onOk;

    private void Awake()
    {
        _instance = this;
        _okButton.onClick.AddListener(Ok);
        _cancelButton.onClick.AddListener(Cancel);
        _window.SetActive(false);
    }

    private void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    public static bool HasInstance()
    {
        return _instance != null;
    }

    /// <summary>
    /// Asks to confirm: OK runs onConfirm, Cancel closes the window.
    /// </summary>
    public static void Show(string text, Action onConfirm)
    {
        if (!HasInstance())
        {
            Debug.LogWarningFormat("ModalWindow.Show(): no ModalWindow in the scene for '{0}'", text);
            return;
        }

        _instance.Open(text, onConfirm, true);
    }

    /// <summary>
    /// Tells the player something: the only button, OK, runs onOk.
    /// </summary>
    public static void ShowOk(string text, Action onOk)
    {
        if (!HasInstance())
        {
            Debug.LogWarningFormat("ModalWindow.ShowOk(): no ModalWindow in the scene for '{0}'", text);
            return;
        }

        _instance.Open(text, onOk, false);
    }

    /// <summary>
    /// A window already open is replaced, and its action dropped.
    /// </summary>
    private void Open(string text, Action onOk, bool canCancel)
    {
        _text.text = text;
        _onOk = onOk;
        _cancelButton.gameObject.SetActive(canCancel);
        _window.SetActive(true);
    }

    /// <summary>
    /// The window closes before the action runs, so the action may open it again (e.g. to retry).
    /// </summary>
    private void Ok()
    {
        Action onOk = _onOk;
        Close();

        if (onOk != null)
        {
            onOk();
        }
    }

    private void Cancel()
    {
        Close();
    }

    private void Close()
    {
        _onOk = null;
        _window.SetActive(false);
    }
}
