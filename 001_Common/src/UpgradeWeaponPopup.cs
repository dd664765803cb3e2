/*
 * Runs an ad-gated wheel spin that upgrades one of three swords. Start takes the two heroes'
 * primary swords and the lowest-level remaining sword, places them on three equal wedges, and
 * stores each wedge's range as a fraction of a turn. A successful video ad starts a coroutine that
 * spins the holder at a random speed, then slows it along a curve. It then reads the wedge under
 * the pointer, raises that sword three levels and fades to the loot scene. While screen 1 is
 * shown, Update labels the sword currently under the pointer.
 */
using System;
using System.Linq;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

using Zenject;

public class UpgradeWeaponPopup : MonoBehaviour
{
    [SerializeField, Header("Spinner")]
    private RectTransform _spinnerHolder;
    [SerializeField]
    private Image[] _spinners;
    [SerializeField]
    private RectTransform[] _telmerixs;
    [SerializeField]
    private RectTransform[] _dividers;

    [SerializeField, Header("Screens")]
    private GameObject[] _screens;
    [SerializeField]
    private TMPro.TMP_Text _telmerixName;

    [SerializeField, Header("UI")]
    private AnimationCurve _spinnerSlowdownCurve;
    [SerializeField]
    private Image _overlay;
    [SerializeField]
    private Animator _spinnerArrowTick;

    [SerializeField]
    private Button _closeButton;
    [SerializeField]
    private Button _adButton;

    /// <summary>
    /// Set once by SetSpinners in Start, in the same index order as the swords; GetSelectedSword
    /// reads it.
    /// </summary>
    private UpgradeWeaponPopupRange[] _ranges;

    /// <summary>
    /// The label is rewritten only when the sword under the pointer differs from the previous
    /// frame's sword.
    /// </summary>
    private TelmeRix.Sword previousSword;

    [Inject] private AdController _adController;

    void Start()
    {
        TelmeRix.Sword[] swords = GetSwords();
        float[] percentages = GenerateEqualPercentages();
        SetSpinners(
            percentages: percentages,
            swords: swords
        );

        
        _adButton.onClick.AddListener(OnButtonPressed);
        
        ActivateScreen(0);
    }

    void Update()
    {
        if(_screens[1].activeInHierarchy)
        {
            TelmeRix.Sword selectedSword = GetSelectedSword();
            if(selectedSword != null && selectedSword != previousSword)
            {
                _telmerixName.text = string.Format("{0} {1}", selectedSword.Name, Localizer.Localize("[telmerix]")).ToUpper();

            }

            previousSword = selectedSword;
        }
    }

    public void OnButtonPressed()
    {
        // Disabling the button stops repeat presses while the ad plays. Only ActivateScreen(0)
        // enables it again.
        _adButton.interactable = false;

        _adController.ShowVideoAd(false).Done(succes =>
        {
            if (succes)
            {
                OnVideoAdComplete();
            }
        });
    }

    float[] GenerateEqualPercentages()
    {
        float[] values = new float[3];

        for(int j = 0; j < values.Length; j++) {
            // The three thirds sum to 0.9999999, not to 1.
            values[j] = 0.3333333f;
        }

        return values;
    }

    void SetSpinners(float[] percentages, TelmeRix.Sword[] swords)
    {
        // Sized for three wedges, so percentages, swords and _telmerixs each need at least that
        // many entries.
        _ranges = new UpgradeWeaponPopupRange[3];
        float sum = 0f;
        for(int i = 0; i < percentages.Length; i++)
        {
            // Walks from the last wedge back to the first. With thirds, index 2 gets [0, 0.333]
            // and an angle of 150, index 1 gets [0.333, 0.667] and 270, and index 0 gets [0.667,
            // 1] and 390.
            int reversedIndex = (percentages.Length- 1) - i;
            RectTransform telmerix = _telmerixs[reversedIndex];

            float percentage = percentages[reversedIndex];

            if(reversedIndex == 0)
            {
                // Because index 0 comes last, its end is pinned to 1 so the wedges close the full
                // turn.
                sum = 1;
            }
            else
            {
                sum = sum + percentage;
            }

            // Turns each icon to the middle of its wedge in degrees, plus a 90 degree offset.
            telmerix.localEulerAngles = new Vector3(0, 0, ((sum - percentage / 2) * 360) + 90);
            telmerix.GetComponent<SVGImporter.SVGImage>().vectorGraphics = swords[reversedIndex].UiGraphic; ;

            _ranges[reversedIndex] = new UpgradeWeaponPopupRange
            {
                Min = sum - percentage,
                Max = sum,
                Sword = swords[reversedIndex]
            };
        }
    }

    TelmeRix.Sword[] GetSwords()
    {
        TelmeRix.Sword[] result = new TelmeRix.Sword[3];

        // Needs a party with at least two heroes.
        Hero hero1 = TelmeRix.Player.Instance.Party.Heroes[0];
        Hero hero2 = TelmeRix.Player.Instance.Party.Heroes[1];

        result[0] = hero1.GetSword(hero1.PrimarySword);
        result[1] = hero2.GetSword(hero2.PrimarySword);

        // Pick the lowest level sword among the remaining ones
        {
            // Keeps the first sword of lowest Level because the comparison is strict; result[2]
            // stays null when no other sword remains.
            var remainingSwords = SwordCollection.Instance.GetAllSwordsList(true);
            remainingSwords.Remove(result[0]);
            remainingSwords.Remove(result[1]);

            TelmeRix.Sword lowestSword = null;
            for (int i = 0; i < remainingSwords.Count; ++i)
            {
                var sword = remainingSwords[i];
                if (lowestSword == null || lowestSword.Level > sword.Level)
                    lowestSword = sword;
            }
            result[2] = lowestSword;
        }

        return result;
    }

    void OnVideoAdComplete()
    {
        StartCoroutine(SpinTheWheel(onSpinComplete: OnSpinComplete));
    }

    void OnSpinComplete()
    {
        TelmeRix.Player.Instance.IncentifiedAds.PreviousSwordUpgradeTime = DateTime.UtcNow;

        var sword = GetSelectedSword();

        sword.ApplyLevel(sword.Level + 3);

        SwordLootScreen.NewSword = sword;
        StartCoroutine(Transition(1.2f));
    }

    TelmeRix.Sword GetSelectedSword()
    {
        TelmeRix.Sword result = null;
        // Maps the holder's rotation to a fraction of a turn with a half-turn offset. For example,
        // z = 90 gives (0.5 + 270/360) % 1 = 0.25, which lies in index 2's range.
        float percentage = (0.5f + ((360 - _spinnerHolder.localEulerAngles.z) / 360)) % 1;

        for(int i = (_ranges.Length - 1); i >= 0; i--)
        {
            UpgradeWeaponPopupRange range = _ranges[i];

            // Both bounds are strict, so a fraction exactly on a wedge border matches nothing and
            // null is returned.
            if(percentage < range.Max && percentage > range.Min)
            {
                result = range.Sword;
                break;
            }
        }

        return result;
    }

    IEnumerator SpinTheWheel(Action onSpinComplete)
    {
        ActivateScreen(1);
        _closeButton.interactable = false;

        // With int arguments this returns 20 to 29 degrees per frame; the fast phase lasts 2 to 3
        // seconds.
        float speed = UnityEngine.Random.Range(20, 30);

        Vector3 rotation = Vector3.zero;

        float time = UnityEngine.Random.Range(2f, 3f);
        while(time > 0)
        {
            rotation.z = rotation.z + speed;
            // Keeps z within [0, 360).
            rotation.z = rotation.z % 360;

            _spinnerHolder.localEulerAngles = rotation;

            time = time - Time.deltaTime;
            yield return null;
        }

        float slowdownTime = 0;
        float slowdownSpeed = speed;
        float slowdownLength = 3f;

        while(slowdownSpeed > 0)
        {
            // The curve is read at slowdownTime, which grows by 1 every three seconds. The loop
            // ends only after the curve yields zero or less.
            slowdownSpeed = _spinnerSlowdownCurve.Evaluate(slowdownTime) * speed;
            rotation.z = rotation.z + slowdownSpeed;
            rotation.z = rotation.z % 360;

            _spinnerHolder.localEulerAngles = rotation;

            slowdownTime = slowdownTime + (Time.deltaTime / slowdownLength);

            yield return null;
        }

        if(onSpinComplete != null)
            onSpinComplete();
    }

    void ActivateScreen(int index)
    {
        for(int i = 0; i < _screens.Length; i++)
        {
            _screens[i].SetActive(i == index);
        }

        if(index == 0)
        {
            // Each time the first screen is shown, the button is enabled only if an ad is ready.
            _adButton.interactable = _adController.IsReadyForAd();
        }

        // For an out-of-range index the loop has already hidden every screen.
        if(index >= _screens.Length)
        {
            Debug.LogWarning("Tried enabling a nonexisting screen");
        }
    }

    IEnumerator Transition(float waitTime)
    {
        _overlay.gameObject.SetActive(true);

        // The overlay starts fully transparent and waits waitTime seconds. Its alpha then rises by
        // 3 per second, about a third of a second, before the loot scene loads with that color.
        Color color = _overlay.color;
        color.a = 0;

        _overlay.color = color;

        yield return Yielders.Wait(waitTime);

        while(color.a < 1)
        {
            color.a += Time.deltaTime * 3;

            _overlay.color = color;

            yield return null;
        }

        TelmeRix.SceneLoader.Instance.LoadScene("LootScreen", color);
    }
}
