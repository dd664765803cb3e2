/*
 * Draws the sword reward panel and exposes each animation step as a promise that the controller
 * chains: sword image, level transition, fusion, flight to the mobile icon and hiding. Tweens that
 * use this view as their id share one skip path. The skip button completes them all, firing their
 * callbacks so promises resolve and the level text updates, and ShowTransitionIn kills them before
 * it starts. The canvas group stays invisible until the transition fades it in.
 */
using Common.Download;
using Common.Signals;
using DG.Tweening;
using TelmeRix;
using RSG;
using Temple;
using TMPro;
using Miteza.Analytics;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Sword = Common.Content.Sword;

namespace SeldeTra.RewardsApp
{
    public class SwordAnimationsMainView : MonoBehaviour
    {
        [SerializeField]
        private Button _skipButton;

        [SerializeField]
        [Header("Sword Panel")]
        private GameObject _start;
        [SerializeField]
        private Animator _startAnimator;
        [SerializeField]
        private RawImage _startSword;
        [SerializeField]
        private Image _progressImage;
        [SerializeField]
        private TextMeshProUGUI _level;
        [SerializeField]
        private TMP_Text _swordNameText;
        [SerializeField]
        private Image _shieldImage;
        [SerializeField]
        private RectTransform _mobileIcon;

        [SerializeField]
        [Header("Sword Fusion")]
        private LootScreenInfo _mergePanel;

        [Header("Sound")]
        [SerializeField]
        private AudioClip _swordGetSound;

        [Inject]
        private IAssetDownloader<Texture2D> _imageDownloader;
        [Inject]
        private SwordLevelledUpSignal.Trigger _swordLevelledUpTrigger;

        /// <summary>
        /// Start panel position captured on Start and restored before each transition, because
        /// MoveToMobile moves and shrinks the panel.
        /// </summary>
        private Vector3 _startPos;

        [Inject]
        private SwordCollectSignal.Trigger _collectedTrigger;

        // Use this for initialization
        void Start()
        {
            //Don't show until ready
            GetComponent<CanvasGroup>().alpha = 0;

            _startPos = _start.transform.position;
            GetComponent<CanvasGroup>().alpha = 0;

            _skipButton.onClick.AddListener(() =>
            {
                // Completes every tween keyed on this view with callbacks on. Sequence callbacks
                // such as the level update still run, and so does each OnComplete that resolves a
                // promise.
                DG.Tweening.DOTween.Complete(this, true);
            });
        }

        public IPromise ApplySword(Sword sword, int level)
        {
            Promise p = new Promise();
            _level.text = level.ToString();
            // Hides the fusion panel and the start panel, so nothing stale shows while the image
            // downloads.
            _mergePanel.gameObject.SetActive(false);
            _start.SetActive(false);
            _startSword.enabled = false;
            _swordNameText.text = sword.Name;
            _shieldImage.color = ColorExt.ParseHtmlColor(sword.ShieldColor, default(Color));

            // The promise resolves only after the image is downloaded and set, so the transition
            // never starts on an empty sword; a failed download rejects it.
            _imageDownloader
                .Download(sword.ImageUrl)
                .Done((tex) =>
                {
                    SetSwordImages(tex);
                    p.Resolve();
                }, p.Reject);

            return p;
        }

        private void SetSwordImages(Texture2D tex)
        {
            // Unity's null check skips the image if the view was destroyed before the download
            // ended.
            if(_startSword != null)
            {
                _startSword.SetNativeTexture(tex);
            }
        }

        private IPromise FadeIn()
        {
            Promise p = new Promise();

            // An already visible canvas resolves at once. The 0.2 s fade has no id, so skip
            // doesn't cut it short.
            if (GetComponent<CanvasGroup>().alpha < 1f)
            {
                GetComponent<CanvasGroup>().DOFade(1, 0.2f).OnComplete(p.Resolve);
            }
            else
            {
                p.Resolve();
            }
            return p;
        }

        /// <summary>
        /// Create the Sequence for presenting the animations.
        /// </summary>
        /// <param name="previousLevel">The level of the sword before getting xp.</param>
        /// <param name="currentLevel">The level of the sword after getting xp.</param>
        /// <returns>A Promise that will contain the resolution for when the animations are over.</returns>
        public IPromise ShowTransitionIn(float previousLevel, float currentLevel)
        {
            Promise p = new Promise();

            // Kills earlier tweens keyed on this view without completing them, so their callbacks
            // don't run.
            DG.Tweening.DOTween.Kill(this);

            _start.transform.position = _startPos;
            _start.transform.localScale = Vector3.one;

            // The sound starts at once, before the fade-in finishes.
            SoundManager.PlaySfx(_swordGetSound, 1f);

            FadeIn().Done(() =>
            {
                _start.SetActive(true);
                _start.gameObject.SetActive(true);
                _startSword.enabled = true;
                // Example: a previous level of 2.4 fills 0.4 of the bar and shows 2, and the
                // animator gets the integer 2.
                _progressImage.fillAmount = previousLevel % 1;
                _level.text = Mathf.Floor(previousLevel).ToString("0");
                _startAnimator.SetInteger("Show", (int)previousLevel);
                _startAnimator.SetTrigger("TransitionIn");

                // The total wait is 1.6666666 + 2.5 seconds; the new level shows after the first part.
                DG.Tweening.Sequence seq = DOTween.Sequence()
                    .AppendInterval(1.6666666f)
                    .AppendCallback(() =>
                    {
                        // Example: a current level of 3.1 then fills 0.1 of the bar and shows 3.
                        _progressImage.fillAmount = currentLevel % 1;
                        _level.text = Mathf.Floor(currentLevel).ToString("0");
                    });

                seq
                    .AppendInterval(2.5f)
                    .OnComplete(() => p.Resolve())
                    .SetId(this)
                    .Play();

            });

            return p;
        }

        public IPromise ShowFuse(TelmeRix.Sword sword)
        {
            Promise p = new Promise();

            _start.SetActive(false);
            _startSword.enabled = false;

            float attack = sword.Attack;

            // Attack is read before the sword is added, so the merge panel gets the value from
            // before this call.
            SwordCollection.Instance.AddSwordToInventory(sword, true);

            //Setup and show UI for the sword fusion
            _mergePanel.gameObject.SetActive(true);
            _mergePanel.Apply(sword, attack);

            // Keyed on this view, so the skip button ends the four-second wait early.
            DOVirtual.DelayedCall(4, () =>
            {
                _startAnimator.enabled = true;
                
                // The promise resolves before the sword is re-enabled and the merge panel hidden,
                // so its handlers run first.
                p.Resolve();
                _startSword.enabled = true;
                _mergePanel.gameObject.SetActive(false);

            }).SetId(this);

            p.Done();

            return p;
        }

        public IPromise MoveToMobile()
        {
            Promise p = new Promise();
            
            // The jump (0.5 s) and the shrink (0.48 s) start together. The icon punch inserted at
            // 0.42 s ends at 0.58 s, which is also where the sequence ends.
            DOTween.Sequence()
                .Join(
                    _start.transform.DOJump(_mobileIcon.position, 1.5f, 1, 0.5f)
                )
                .Join(
                    _start.transform.DOScale(Vector3.zero, 0.48f).SetEase(Ease.OutSine)
                )
                .Insert(0.42f, _mobileIcon.transform.DOPunchScale(new Vector3(0.6f, 0.6f, 1f), 0.16f))
                .SetId(this)
                .OnComplete(() => p.Resolve())
                .Play();

            p.Done();
            return p;
        }

        public IPromise Hide()
        {
            Promise p = new Promise();
            // Keyed on this view so skip can finish the fade, and the promise resolves when the
            // fade ends.
            GetComponent<CanvasGroup>().DOFade(0, 0.3f).OnComplete(p.Resolve).SetId(this);
            return p;
        }
    }
}
