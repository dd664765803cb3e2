using System.Collections;
using TMPro;
using UnityEngine;

/// <summary>
/// The banner that announces a reward, such as the party's new level. It shows for a while and
/// then deactivates itself; callers activate it again before the next ShowLevel.
/// </summary>
public class RewardBanner : MonoBehaviour
{
    [SerializeField]
    private TMP_Text _text;

    [SerializeField]
    private float _showDuration = 2.5f;

    public bool IsShowing { get; private set; }

    /// <summary>
    /// levelDisplay is the level as the player sees it, e.g. Party.LevelDisplay.
    /// </summary>
    public void ShowLevel(string levelDisplay)
    {
        _text.text = Localizer.Localize("[level_up_banner]", levelDisplay);
        StopAllCoroutines();
        StartCoroutine(ShowForAWhile());
    }

    private IEnumerator ShowForAWhile()
    {
        IsShowing = true;
        yield return new WaitForSeconds(_showDuration);
        IsShowing = false;
        gameObject.SetActive(false);
    }
}
