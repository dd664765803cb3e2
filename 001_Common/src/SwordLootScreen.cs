/*
 * Shows the sword just obtained, which callers hand over through the static NewSword before the
 * scene loads. Start picks a new-sword panel or a merge panel, adds the sword to the inventory,
 * schedules a voice line, and then clears NewSword. The buttons then route back to HQ, the kingdom
 * tutorial, the last kingdom or the player menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using TelmeRix;
using Zenject;
using GalnoRex;
using GalnoRex.Response;
using Miteza.Analytics;
using Common.Repositories;

public class SwordLootScreen : MonoBehaviour
{
    /// <summary>
    /// Read in Start and ContinueButton. Callers set it before loading this scene to mark an HQ
    /// origin.
    /// </summary>
    public static bool IsFromHQ;
    /// <summary>
    /// Consumed and cleared in Start, so each assignment drives exactly one screen.
    /// </summary>
    public static Sword NewSword = null;

    [SerializeField]
    private GameObject _upgradeButton;
    [SerializeField]
    private LootScreenInfo _newScreenInfo;
    [SerializeField]
    private LootScreenInfo _mergeScreenInfo;
    [SerializeField, Header("Animations")]
    private Transform _spinnerTransform;
    [SerializeField]
    private Vector3 _spinnerRotationVector;
    [SerializeField, Header("Sound")]
    private SoundGroup _voices;

    [Inject]
    private SwordCollectSignal.Trigger _collectedTrigger;
    [Inject]
    private SwordRepository _swordRepository;

    private void Start()
    {
        // Without an assigned sword, Start returns before building either panel or clearing
        // anything.
        if (NewSword == null)
        {
            Debug.LogWarning("Entering a Sword Loot Screen without assigned NewSword");
            return;
        }

        // Before tutorial step 3 the new-sword panel is always shown, even for a sword already
        // owned.
        if (Player.Instance.TutorialIndex >= 3)
        {
            if (!SwordCollection.Instance.ContainsSword(NewSword))
                SetNewScreen();
            else
                SetMergeScreen();
        }
        else
        {
            SetNewScreen();
        }

        // The voice line starts 0.2 seconds after the length of the sword's voice-over clip.
        float wait = SoundManager.GetVoiceLenght(NewSword.SwordVoiceOver) + 0.2f;
        StartCoroutine(WaitAndDo(wait, PlayRandomSound));

        if (IsFromHQ)
        {
            _upgradeButton.SetActive(false);
        }

        // Cleared last, because the panel setup and the voice-length lookup above both still read
        // it.
        NewSword = null;
    }

    void Update()
    {
        if (_spinnerTransform != null)
            _spinnerTransform.Rotate(_spinnerRotationVector * Time.deltaTime);
    }

    public void ContinueButton()
    {
        if (IsFromHQ)
        {
            SceneLoader.Instance.LoadScene("HQ", true,true);
        }
        else if (Player.Instance.TutorialIndex <= 1)
        {
            Player.Instance.TutorialIndex = 1;
            SceneLoader.Instance.LoadScene("KingdomTutorial", true,true);
        }
        else
        {
            WorldLoader.Instance.LoadLastKingdom();
        }
    }

    public void UpgradeButton()
    {
        SceneLoader.Instance.LoadScene("PlayerMenu", true,true);
    }

    void SetMergeScreen()
    {
        // Read before AddSwordToInventory, so the merge panel shows the attack from before that
        // call next to the value after it.
        float prevAttack = NewSword.Attack;
        SwordCollection.Instance.AddSwordToInventory(NewSword, true);

        _mergeScreenInfo.gameObject.SetActive(true);
        _mergeScreenInfo.Apply(NewSword, prevAttack);
        _newScreenInfo.gameObject.SetActive(false);
    }

    void SetNewScreen()
    {
        _newScreenInfo.gameObject.SetActive(true);
        _newScreenInfo.Apply(NewSword);
        _mergeScreenInfo.gameObject.SetActive(false);

        var sword = _swordRepository.GetSwordBySlug(NewSword.Slug);
        // The collect signal fires only when the repository finds a sword with the same slug.
        if (sword != null)
            _collectedTrigger.Fire(sword, "ctn:surely_you_quest:game");

        // This runs after Apply, so the panel reflects the sword before it is added.
        SwordCollection.Instance.AddSwordToInventory(NewSword, true);
    }
 
    private static IEnumerator WaitAndDo(float duration, System.Action callback)
    {
        yield return new WaitForSeconds(duration);
        callback.Invoke();
    }

    void PlayRandomSound()
    {
        _voices.Play();
    }
}
