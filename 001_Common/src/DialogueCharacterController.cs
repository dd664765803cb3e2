/*
 * Shows one side's dialogue portrait, keeping one instantiated prefab per character/emotion path
 * under a container and activating only the current one. Show reloads the background when its
 * location changes and creates a missing portrait. It then animates in, switches emotion in place
 * for the same speaker, or hides and re-shows after 0.24 seconds for a new one. Cached objects
 * stay until ClearCache destroys them all.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TelmeRix;
using UnityEngine;
using UnityEngine.UI;

public class DialogueCharacterController : MonoBehaviour
{
    [SerializeField] private Animator _animator;
    [SerializeField] private Animator _holderAnimator;
    [SerializeField] private RectTransform _container;
    [SerializeField] private Image _background;


    private string _character;
    private string _tag;

    private bool _isShown;
    private string _backgroundLocation;
    /// <summary>
    /// Keyed by the Dialogue/{Character}/{Emotion} path even when the backup prefab was loaded
    /// instead, so a missing prefab is looked up only once per key.
    /// </summary>
    private readonly Dictionary<string, GameObject> _characters = new Dictionary<string, GameObject>();
    [SerializeField] private bool _loadBackground = true;

    private int _isShownHash = Animator.StringToHash("IsShown");
    private int _isActiveHash = Animator.StringToHash("IsActive");

    public void Show(DialogueInfo info)
    {
        _tag = GetPrefabLocation(info);

        // The sprite is reloaded only when the location differs from the last one loaded, so
        // several lines in the same place load it once.
        if (_loadBackground && _backgroundLocation != info.BackgroundLocation)
        {
            _backgroundLocation = info.BackgroundLocation;
            _background.sprite = Resources.Load<Sprite>(_backgroundLocation);
        }

        if (!_characters.ContainsKey(_tag))
        {
            CreateCharacter(info);
        }

        if (!_isShown)
        {
            _isShown = true;
            _animator.SetBool(_isShownHash, _isShown);
            _character = info.Character;
            ChangeCharacter();
        }
        else if (_character.Equals(info.Character))
        {
            // For the same speaker, the emotion object is switched at once, without a hide/show
            // cycle.
            ChangeCharacter();
        }
        else
        {
            // For a different speaker, the old object stays visible while the animator hides it.
            // ChangeCharacter then runs in SwapIn after the delay.
            _character = info.Character;
            Swap();
        }

        // Moving the background to the first sibling draws it beneath every later sibling in the
        // same parent.
        _background.transform.SetAsFirstSibling();
        SetActiveCharacter(true);
    }

    public void ClearCache()
    {
        foreach (KeyValuePair<string, GameObject> pair in _characters)
        {
            Destroy(pair.Value);
        }

        _characters.Clear();
    }

    public void Hide()
    {
        _isShown = false;
        _animator.SetBool(_isShownHash, _isShown);
    }

    public void SetActiveCharacter(bool value)
    {
        _holderAnimator.SetBool(_isActiveHash, value);
    }

    private void Swap()
    {
        _animator.SetBool(_isShownHash, false);
        StartCoroutine(WaitAndDo(0.24f, SwapIn));
    }

    private void SwapIn()
    {
        // A dialogue hidden during the wait stays hidden.
        _animator.SetBool(_isShownHash, _isShown);
        ChangeCharacter();
    }

    private void ChangeCharacter()
    {
        foreach (KeyValuePair<string, GameObject> pair in _characters)
        {
            pair.Value.SetActive(pair.Key.Equals(_tag));
        }
    }

    private void CreateCharacter(DialogueInfo info)
    {
        GameObject prefab = GetCharacterPrefab(info);

        GameObject go = Instantiate(prefab);
        // Passing false to SetParent keeps the prefab's local layout rather than its world
        // position.
        go.GetComponent<RectTransform>().SetParent(_container, false);

        _characters.Add(GetPrefabLocation(info), go);

        // New objects start inactive, and ChangeCharacter decides which one shows.
        go.SetActive(false);
        go.transform.SetAsLastSibling();
    }

    private GameObject GetCharacterPrefab(DialogueInfo info)
    {
        GameObject resource = Resources.Load<GameObject>(GetPrefabLocation(info));
        if (!resource)
        {
            Debug.Log(GetPrefabLocation(info) + " Does not excist! using a backup");
            resource = Resources.Load<GameObject>(GetBackupLocation());
        }

        if (!resource)
        {
            Debug.LogError($"Did not load anything from the resources");
        }

        return resource;
    }

    private string GetPrefabLocation(DialogueInfo info)
    {
        return $"Dialogue/{info.Character}/{info.Emotion}";
    }

    private string GetBackupLocation()
    {
        return $"Dialogue/none/none";
    }

    private IEnumerator WaitAndDo(float duration, Action callback)
    {
        yield return Yielders.Wait(duration);

        callback.Invoke();
    }
}
