/*
 * Plays the opening story as numbered steps, each run as one coroutine. An optional house zoom
 * comes first (step -1), then steps 0 to 17 pose the characters, swap backgrounds and show a
 * localized, voiced dialogue line. ResetIntro puts every element back to its hidden start state
 * and starts the first step. NextButton advances one step only when none is running and the outro
 * fade hasn't begun; a non-null _stepCoroutine is what blocks it. Most steps end in
 * SetDialogueText, which swaps the name box for a new speaker and finally shows the next arrow.
 * Step 17 fades to black and loads the HQ scene.
 */
using System;
using System.Collections;
using DG.Tweening;
using TelmeRix;
using SVGImporter;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class IntroAnimationController : MonoBehaviour
{
    [SerializeField]
    private bool _skipHouseZoom;

    [Header("Test Dialogue")]
    [SerializeField]
	private DialogueText[] _introDialogue;
    /// <summary>
    /// The Next trigger that each step sets on one or more character animators.
    /// </summary>
    private int _nextHash = Animator.StringToHash("Next");
    /// <summary>
    /// Takes the language, then a number; step -1's voice formats to Sounds/Intro/en/Intro_1, and
    /// SetDialogueText uses step + 2 the same way.
    /// </summary>
    private string _resourcesString = "Sounds/Intro/{0}/Intro_{1}";

    [Header("Backgrounds")]
    [SerializeField]
    private Sprite[] _backgroundSprites;
    [SerializeField]
    private Image _maskedBackgroundImage;
    [SerializeField]
    private Image _fullScreenBackgroundImage;

    [Header("Foregrounds")]
    [SerializeField]
    private CanvasGroup _fadeToBlack;
    [SerializeField]
    private GameObject _houseZoom;

    [Header("DialogueBubble")]
    [SerializeField]
    private RectTransform _bubble;
    [SerializeField]
    private RectTransform _bubbleArrow;
    [SerializeField]
    private GameObject _bubbleDoubleArrow;
    [SerializeField]
    private RectTransform _nameBox;
    [SerializeField]
    private TextMeshProUGUI _nameText;
    [SerializeField]
    private TextMeshProUGUI _dialogueText;
    [SerializeField]
    private GameObject _nextArrow;

    [Header("Prohyas")]
    [SerializeField]
    private RectTransform _prohyasTransform;
    [SerializeField]
    private DialogueCharacterSetup _prohyasSetup;
    [SerializeField]
    private CanvasGroup _prohyasCanvasGroup;
    [SerializeField]
    private Animator _prohyasAnimator;
    [SerializeField]
    private RectTransform _prohyasPortrait;
    [SerializeField]
    private SVGImage _prohyasPortraitImage;
    [SerializeField]
    private SVGImage _prohyasPortraitMaskImage;

    [Header("Vambre")]
    [SerializeField]
    private RectTransform _vambreTransform;
    [SerializeField]
    private DialogueCharacterSetup _vambreSetup;
    [SerializeField]
    private CanvasGroup _vambreCanvasGroup;
    [SerializeField]
    private Animator _vambreAnimator;
    [SerializeField]
    private RectTransform _vambrePortrait;
    [SerializeField]
    private SVGImage _vambrePortraitImage;
    [SerializeField]
    private SVGImage _vambrePortraitMaskImage;

    [Header("Zange")]
    [SerializeField]
    private DialogueCharacterSetup _zangeSetup;
    [SerializeField]
    private CanvasGroup _zangeCanvasGroup;
    [SerializeField]
    private Animator _zangeAnimator;
    [SerializeField]
    private AudioClip _phoneIn;
    [SerializeField]
    private AudioClip _phoneOut;

    [Header("Prohyas & Vambre")]
    [SerializeField]
    private DialogueCharacterSetup _prohyasAndVambreSetup;

    /// <summary>
    /// Captured in Start before ResetIntro collapses the bubble's width to 0, so step 0 can grow it
    /// back.
    /// </summary>
    private Vector2 _bubbleStartSize;

    /// <summary>
    /// -1 for the house zoom, then 0 to 17; also the index into _introDialogue and the base for the
    /// dialogue and voice keys.
    /// </summary>
    private int _currentStep;
    /// <summary>
    /// Non-null while a step runs; NextButton refuses to advance until PlayIntroStep clears it.
    /// </summary>
    private Coroutine _stepCoroutine;

    /// <summary>
    /// Enum value of the speaker now in the name box; starts at 0, which is Prohyas.
    /// </summary>
    private int _currentDialogueCharacter;
    private Coroutine _dialogueCoroutine;

    private void Start()
    {
        _bubbleStartSize = _bubble.sizeDelta;

        ResetIntro();
    }

    private void ResetIntro()
    {
        // A step still running is stopped, so it cannot go on over the reset.
        if (_stepCoroutine != null)
        {
            StopCoroutine(_stepCoroutine);
        }

        // Skipping the zoom starts directly at step 0.
        _currentStep = _skipHouseZoom ? 0 : -1;

        _currentDialogueCharacter = 0;

        _dialogueText.text = string.Empty;

        // Portraits start at scale 0 with their canvases transparent; steps 0 and 1 pop them in.
        _prohyasPortrait.localScale = Vector3.zero;
        _prohyasCanvasGroup.alpha = 0f;
        _prohyasPortraitMaskImage.enabled = true;
        _prohyasAnimator.SetTrigger("Reset");

        _vambrePortrait.localScale = Vector3.zero;
        _vambreCanvasGroup.alpha = 0f;
        _vambrePortraitMaskImage.enabled = true;
        _vambreAnimator.SetTrigger("Reset");

        _zangeCanvasGroup.alpha = 0f;
        _zangeAnimator.SetTrigger("Reset");

        // Only the bubble's width collapses; its height is kept.
        _bubble.sizeDelta = new Vector2(0f, _bubble.sizeDelta.y);
        _bubbleDoubleArrow.SetActive(false);

        _nextArrow.SetActive(false);

        // A Y scale of 0 makes the first SetDialogueText take its grow branch.
        _nameBox.SetLocalScaleY(0f);
        _bubbleArrow.SetLocalScaleY(0f);

        _maskedBackgroundImage.sprite = null;
        _fullScreenBackgroundImage.sprite = null;
        _fullScreenBackgroundImage.enabled = true;

        // The screen starts black, and step -1 or 0 clears it. blocksRaycasts doubles as the
        // outro-started flag that NextButton checks, so it must start false.
        _fadeToBlack.alpha = 1f;
        _fadeToBlack.blocksRaycasts = false;
        
        _houseZoom.transform.localScale = Vector3.one;
        _houseZoom.SetActive(!_skipHouseZoom);
        
        _stepCoroutine = StartCoroutine(PlayIntroStep());
    }

    private IEnumerator PlayIntroStep()
    {
        // Cleared only by the outro, which shows its line without waiting.
        bool showDialogue = true;

        // Steps 5, 6, 12 and 16 have no case: the switch does nothing, and only that step's
        // dialogue line shows while the last pose and background stay.
        switch (_currentStep)
        {
            //houseZoom
            case -1:
                string resourceLocation = string.Format(_resourcesString, "en", _currentStep + 2);
                var voice = Resources.Load<AudioClip>(resourceLocation);
                SoundManager.PlayVoice(voice);

                _fadeToBlack.alpha = 0f;

                // The house grows to six times its size over 5 s before step 0 takes over.
                Tween houseZoomTween = _houseZoom.transform.DOScale(Vector3.one * 6f, 5f).SetEase(Ease.InOutQuad);
                yield return houseZoomTween.WaitForCompletion();

                _houseZoom.SetActive(false);
                
                _currentStep++;
                // Ends here, so _stepCoroutine keeps the new step and NextButton stays blocked
                // until step 0 is done.
                _stepCoroutine = StartCoroutine(PlayIntroStep());
                yield break;
            //prohyas intro
            case 0:
                // Also clears the black screen when the zoom was skipped and step -1 never ran.
                _fadeToBlack.alpha = 0f;

                SetBackground(1);

                Tween prohyasPortraitTween = _prohyasPortrait.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
                yield return prohyasPortraitTween.WaitForCompletion();

                _prohyasCanvasGroup.DOFade(1f, 0.3f);
                _prohyasAnimator.SetTrigger(_nextHash);
                
                _bubble.DOSizeDelta(_bubbleStartSize, 0.3f).SetEase(Ease.OutBack);
                // The bubble tween keeps running; only 0.2 s passes before the dialogue starts.
                yield return new WaitForSeconds(0.2f);

                break;
            //vambre intro
            case 1:
                Tween vambrePortraitTween = _vambrePortrait.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
                yield return vambrePortraitTween.WaitForCompletion();

                _vambreCanvasGroup.DOFade(1f, 0.3f);
                _vambreAnimator.SetTrigger(_nextHash);

                break;
            //zange intro
            case 2:
                // Zange appears at once with the phone-in sound; the two heroes get Next 2 s
                // later, and the step waits 1 s more before its dialogue.
                _zangeCanvasGroup.alpha = 1f;
                _zangeAnimator.SetTrigger(_nextHash);
                SoundManager.PlaySfx(_phoneIn);

                yield return new WaitForSeconds(2f);

                _prohyasAnimator.SetTrigger(_nextHash);
                _vambreAnimator.SetTrigger(_nextHash);

                yield return new WaitForSeconds(1f);

                break;
            case 3:
                ShowCharacter(DialogueCharacter.ProhyasAndVambre);
                // Steps 3 and 4, 7 and 8, 9 and 10, and 14 and 15 each pair a full-screen
                // background with the masked one of the same index, e.g. index 2 here and again at
                // step 4.
                SetBackground(2, true);
                _prohyasAnimator.SetTrigger(_nextHash);
                _vambreAnimator.SetTrigger(_nextHash);

                break;
            case 4:
                ShowCharacter(DialogueCharacter.Zange);
                SetBackground(2);
                _zangeAnimator.SetTrigger(_nextHash);

                break;
            case 7:
                ShowCharacter(DialogueCharacter.Prohyas);
                SetBackground(3, true);
                _prohyasAnimator.SetTrigger(_nextHash);

                break;
            case 8:
                ShowCharacter(DialogueCharacter.Zange);
                SetBackground(3);
                _zangeAnimator.SetTrigger(_nextHash);

                break;
            case 9:
                ShowCharacter(DialogueCharacter.Vambre);
                SetBackground(4, true);
                _vambreAnimator.SetTrigger(_nextHash);

                break;
            case 10:
                ShowCharacter(DialogueCharacter.Zange);
                SetBackground(4);
                _zangeAnimator.SetTrigger(_nextHash);

                break;
            case 11:
                ShowCharacter(DialogueCharacter.Prohyas);
                SetBackground(5, true);
                _prohyasAnimator.SetTrigger(_nextHash);

                break;
            case 13:
                ShowCharacter(DialogueCharacter.Vambre);
                _vambreAnimator.SetTrigger(_nextHash);

                break;
            case 14:
                ShowCharacter(DialogueCharacter.ProhyasAndVambre);
                _prohyasAnimator.SetTrigger(_nextHash);
                _vambreAnimator.SetTrigger(_nextHash);
                SetBackground(6, true);

                break;
            case 15:
                ShowCharacter(DialogueCharacter.Zange);
                _zangeAnimator.SetTrigger(_nextHash);
                _prohyasAnimator.SetTrigger(_nextHash);
                _vambreAnimator.SetTrigger(_nextHash);
                SetBackground(6);

                break;
            //outro
            case 17:
                _zangeAnimator.SetTrigger(_nextHash);
                SoundManager.PlaySfx(_phoneOut);

                // Not yielded, so the line appears while the 2 s wait runs.
                StartCoroutine(SetDialogueText(_currentStep));

                yield return new WaitForSeconds(2f);

                // The flag check keeps a second fade from starting; once set, it also blocks
                // NextButton for good.
                if (!_fadeToBlack.blocksRaycasts)
                {
                    _fadeToBlack.blocksRaycasts = true;
                    _fadeToBlack.DOFade(1f, 1f).OnComplete(LoadNextScene);
                }

                showDialogue = false;
                break;
        }

        if (showDialogue)
        {
            yield return StartCoroutine(SetDialogueText(_currentStep));
        }

        // Frees NextButton for the next step.
        _stepCoroutine = null;
        
        yield return null;
    }

    /// <summary>
    /// index must be within _backgroundSprites, and the steps use 1 to 6. The sprite goes only to
    /// the chosen image, yet the masked image is always resized to its native size. In full-screen
    /// mode the masked image and both portraits, with their masks, are hidden.
    /// </summary>
    private void SetBackground(int index, bool fullScreen = false)
    {
        (fullScreen ? _fullScreenBackgroundImage : _maskedBackgroundImage).sprite = _backgroundSprites[index];
        _maskedBackgroundImage.SetNativeSize();

        _fullScreenBackgroundImage.enabled = fullScreen;
        _maskedBackgroundImage.enabled = !fullScreen;

        _prohyasPortraitImage.enabled = !fullScreen;
        _prohyasPortraitMaskImage.enabled = !fullScreen;

        _vambrePortraitImage.enabled = !fullScreen;
        _vambrePortraitMaskImage.enabled = !fullScreen;
    }

    /// <summary>
    /// Sets which character canvases show and where the heroes stand; Vambre's negative X scale
    /// mirrors him. Zange's case shows all three, with both heroes at scale 1 and position zero.
    /// </summary>
    private void ShowCharacter(DialogueCharacter character)
    {
        switch (character)
        {
            case DialogueCharacter.Prohyas:
                _prohyasCanvasGroup.alpha = 1f;
                _vambreCanvasGroup.alpha = 0f;
                _zangeCanvasGroup.alpha = 0f;

                _prohyasTransform.localScale = Vector3.one * 1.5f;
                _prohyasTransform.anchoredPosition = new Vector2(216f, -141f);
                break;
            case DialogueCharacter.Vambre:
                _prohyasCanvasGroup.alpha = 0f;
                _vambreCanvasGroup.alpha = 1f;
                _zangeCanvasGroup.alpha = 0f;

                _vambreTransform.localScale = new Vector3(-1.5f, 1.5f, 1.5f);
                _vambreTransform.anchoredPosition = new Vector2(-231f, -52f);
                break;
            case DialogueCharacter.Zange:
                _prohyasCanvasGroup.alpha = 1f;
                _vambreCanvasGroup.alpha = 1f;
                _zangeCanvasGroup.alpha = 1f;

                _prohyasTransform.localScale = Vector3.one;
                _prohyasTransform.anchoredPosition = Vector2.zero;

                _vambreTransform.localScale = new Vector3(-1f, 1f, 1f);
                _vambreTransform.anchoredPosition = Vector2.zero;
                break;
            case DialogueCharacter.ProhyasAndVambre:
                _prohyasCanvasGroup.alpha = 1f;
                _vambreCanvasGroup.alpha = 1f;
                _zangeCanvasGroup.alpha = 0f;

                _prohyasTransform.localScale = Vector3.one * 1.3f;
                _prohyasTransform.anchoredPosition = new Vector2(102f, -36f);

                _vambreTransform.localScale = new Vector3(-1.3f, 1.3f, 1.3f);
                _vambreTransform.anchoredPosition = new Vector2(-117f, -36f);
                break;
        }
    }

    /// <summary>
    /// Returns null only for a value outside the four enum members.
    /// </summary>
    private DialogueCharacterSetup GetCharacterSetup(DialogueCharacter character)
    {
        DialogueCharacterSetup setup = null;

        switch (character)
        {
            case DialogueCharacter.Prohyas:
                setup = _prohyasSetup;
                break;
            case DialogueCharacter.Vambre:
                setup = _vambreSetup;
                break;
            case DialogueCharacter.Zange:
                setup = _zangeSetup;
                break;
            case DialogueCharacter.ProhyasAndVambre:
                setup = _prohyasAndVambreSetup;
                break;
        }

        return setup;
    }

    private IEnumerator SetDialogueText(int index)
    {
        // _introDialogue needs an entry for every step reached, 0 to 17; only Character is read
        // from it.
        DialogueText curText = _introDialogue[index];
        var charSetup = GetCharacterSetup(curText.Character);
        
        // Text comes from the localizer, e.g. step 0 reads the key [introvideo_2]; the voice uses
        // the same offset.
        _dialogueText.text = Localizer.Localize(string.Format("[introvideo_{0}]", index + 2));
        
        string resourceLocation = string.Format(_resourcesString, "en", index + 2);
        var voice = Resources.Load<AudioClip>(resourceLocation);
        // A missing clip just means no voice for that line.
        if (voice)
        {
            SoundManager.PlayVoice(voice);
        }

        // On a speaker change the name box and arrow shrink over 0.2 s first; the same speaker
        // skips this.
        if (_currentDialogueCharacter != (int)curText.Character)
        {
            float scaleDuration = 0.2f;
            Tween nameBoxTween = _nameBox.DOScaleY(0f, scaleDuration).SetEase(Ease.InBack);
            _bubbleArrow.DOScaleY(0f, scaleDuration).SetEase(Ease.InBack);
            yield return nameBoxTween.WaitForCompletion();
        }

        _currentDialogueCharacter = (int)curText.Character;

        _bubbleDoubleArrow.SetActive(charSetup.DoubleArrow);
        _nameText.text = Localizer.Localize(charSetup.NameText);
        _nameBox.SetLocalPositionX(charSetup.NameBoxPosX);
        _bubbleArrow.SetLocalPositionX(charSetup.BubbleArrowPosX);

        // Grows them back whenever they are below full height, which covers both a shrink just
        // done and the reset state. For example, the first Prohyas line (0 is the initial value)
        // skips the shrink but still grows.
        if (_nameBox.localScale.y < 1f)
        {
            float scaleDuration = 0.2f;
            Tween nameBoxTween = _nameBox.DOScaleY(1f, scaleDuration).SetEase(Ease.OutBack);
            _bubbleArrow.DOScaleY(1f, scaleDuration).SetEase(Ease.OutBack);
            yield return nameBoxTween.WaitForCompletion();
        }

        yield return new WaitForSeconds(0.1f);

        // Shown only once the line is fully set up; NextButton hides it again.
        _nextArrow.SetActive(true);

        yield return null;
    }

    /// <summary>
    /// Taps during a running step, or once the outro's fade has begun, are ignored rather than
    /// queued.
    /// </summary>
    public void NextButton()
    {
        if (_stepCoroutine != null || _fadeToBlack.blocksRaycasts)
        {
            return;
        }

        _nextArrow.SetActive(false);
        _currentStep++;
        _stepCoroutine = StartCoroutine(PlayIntroStep());
    }

    private void LoadNextScene()
    {
        SceneLoader.Instance.LoadScene("HQ", false);
    }

    /// <summary>
    /// Per-speaker name box layout: NameText is a localization key, the X values are local
    /// positions for the name box and bubble arrow, and DoubleArrow toggles the double-arrow
    /// object.
    /// </summary>
    [Serializable]
    public class DialogueCharacterSetup
    {
        public string NameText;
        public float NameBoxPosX;
        public float BubbleArrowPosX;
        public bool DoubleArrow;
    }

    [Serializable]
    public class DialogueText
    {
        public DialogueCharacter Character;
        public String Text;
        public AudioClip AudioClip;
    }

    /// <summary>
    /// Cast to int for _currentDialogueCharacter, so the member order sets those ints; Prohyas is
    /// 0, the initial value.
    /// </summary>
    public enum DialogueCharacter
    {
        Prohyas,
        Vambre,
        Zange,
        ProhyasAndVambre
    }

    /// <summary>
    /// Editor-only shortcuts: Space acts as NextButton with the same guards, and R restarts the
    /// intro.
    /// </summary>
    private void Update()
    {
        if (Application.isEditor)
        {
            if (Input.GetKeyDown(KeyCode.Space))
            {
                NextButton();
            }
            else if (Input.GetKeyDown(KeyCode.R))
            {
                ResetIntro();
            }
        }
    }
}
