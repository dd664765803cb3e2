/*
 * Decides, on HQ load, whether to show a recap of the player's time away. It closes instead if the
 * recap was already shown this session, if the tutorial index is below 3, if no last time is
 * saved, or if fewer than 2 whole hours have passed. The recap dialog receives this component and
 * the hour count. UpdateSword rolls the chance of a sword drop, and UpgradeRandomSword chooses the
 * sword and fades into the loot scene. CloseRecap opens the door, shows the characters, and
 * disables this object.
 */
using System;
using System.Collections;
using TelmeRix;
using UnityEngine;
using TMPro;

public class RecapController : MonoBehaviour
{
    /// <summary>
    /// The drop chance grows linearly as 0.01 plus 0.03 per hour. For example, 10 hours gives 0.31,
    /// and 33 hours reaches 1.0.
    /// </summary>
    private const Single SwordDropChancePerHour = 0.03f;
    /// <summary>
    /// Random.value above 0.65, about a 35% chance, picks the highest-level sword; otherwise a
    /// random sword is picked.
    /// </summary>
    private const Single LowestSwordUpgradeChance = 0.65f;
    private const Single BaseSwordDropChance = 0.01f;
    [SerializeField]
    private CanvasGroup _transitionCanvas;
    [SerializeField]
    private DialogueRecapController _recap;
    [SerializeField]
    private GameObject _doorOpen;
    [SerializeField]
    private GameObject _doorClosed;
    [SerializeField]
    private GameObject _characters;
    [StreamingAssetsPath(".mp4")]
    [SerializeField]
    private String _introVideo;
    private Int32 _hours;

    public static Boolean HasShownRecap = false;

    private void Awake()
    {
        _doorOpen.SetActive(false);
        _characters.SetActive(false);
        if (HasShownRecap)
        {
            CloseRecap();
        }
        else
        {
            Init();
        }
    }

    private void Init()
    {
        if (Player.Instance.TutorialIndex < 3)
        {
            CloseRecap();
            return;
        }

        if (string.IsNullOrEmpty(Player.Instance.LastTime))
        {
            CloseRecap();
            return;
        }

        ShowRecap();
    }

    private void ShowRecap()
    {
        DateTime now;
        // Network time is tried first; device UTC is used if that fails. Both are UTC, as
        // LastTime is.
        try
        {
            now = NetworkTime.GetTime().ToUniversalTime();
        }
        catch (Exception)
        {
            Debug.LogWarning("[Recap] Could not get the date from the server, use device date");
            now = DateTime.UtcNow;
        }

        // LastTime holds a DateTime binary value written as decimal text, and FromBinary rebuilds
        // it.
        Int64 lastTimeBin = Convert.ToInt64(Player.Instance.LastTime);
        DateTime lastTime = DateTime.FromBinary(lastTimeBin);
        Debug.LogFormat("[Recap] last time: {0}", lastTime);
        Debug.LogFormat("[Recap] current time: {0}", now);
        TimeSpan difference = now.Subtract(lastTime);
        // The cast truncates, so 1 h 59 min becomes 1 and the recap closes.
        _hours = (Int32)difference.TotalHours;
        Debug.LogFormat("[Recap] difference time: {0}", _hours);
        if (_hours < 2)
        {
            CloseRecap();
            return;
        }

        _recap.Show(this, _hours);
    }

    public void UpgradeRandomSword()
    {
        Sword[] swords = SwordCollection.Instance.GetAllSwords();
        if (UnityEngine.Random.value > LowestSwordUpgradeChance)
        {
            Sword selected = swords[0];
            for (Int32 i = 0; i < swords.Length; ++i)
            {
                // The strict comparison keeps the earliest sword when levels tie.
                if (selected.Level < swords[i].Level)
                {
                    selected = swords[i];
                }
            }
            SwordLootScreen.NewSword = selected;
        }
        else
        {
            SwordLootScreen.NewSword = swords[UnityEngine.Random.Range(0, swords.Length)];
        }

        SwordLootScreen.IsFromHQ = true;
        StartCoroutine(TransitionToSword());
    }

    public Boolean UpdateSword()
    {
        // A drop requires at least one sword in the collection.
        if (SwordCollection.Instance.GetAllSwords().Length > 0 && UnityEngine.Random.value < BaseSwordDropChance + (_hours * SwordDropChancePerHour))
        {
            return true;
        }
        return false;
    }

    public void CloseRecap()
    {
        OpenDoor();
        // The static flag makes later HQ loads in the same session skip the recap.
        HasShownRecap = true;
        gameObject.SetActive(false);
    }

    public void OpenDoor()
    {
        _doorOpen.SetActive(true);
        _doorClosed.SetActive(false);
        _characters.SetActive(true);
    }

    private IEnumerator TransitionToSword()
    {
        Single timer = 0.0f;
        Single duration = 0.5f;
        while(timer < duration)
        {
            timer += Time.deltaTime;
            // The transition canvas fades from 0 to 1 over 0.5 s before the loot scene loads.
            _transitionCanvas.alpha = timer / duration;
            yield return null;
        }
        HasShownRecap = true;
        SceneLoader.Instance.LoadScene("LootScreen", new Color(0.15686275f, 0.15686275f, 0.15686275f));
    }
}
