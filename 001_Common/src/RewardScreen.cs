/*
 * Shows a stream of rewards one at a time. On Start it fades out the foreground image, subscribes
 * to the RewardController's credits, content, sword-unlock and chest events, starts the sequence,
 * and plays voices. Each handler shows a view and calls ShowNextReward once that view's animation
 * completes, which asks the controller for the next reward, so each reward waits for the one
 * before. OnDestroy removes the same four subscriptions.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TelmeRix;
using Zenject;
using SeldeTra.RewardsApp;
using SeldeTra.RewardsApp.RewardViews;
using Common.Repositories;
using Common.RewardOverlay;

public class RewardScreen : MonoBehaviour
{
    [SerializeField]
    private SwordAnimationsController _swordPageView;
    [SerializeField]
    private Image _forgroundImage;
    [SerializeField]
    private ChestRewardView _chestRewardView;
    [SerializeField, Header("Animations")]
    private Transform _spinnerTransform;
    [SerializeField]
    private Vector3 _spinnerRotationVector;
    [SerializeField, Header("Sound")]
    private SoundGroup _voices;

    [Inject]
    private RewardController _rewardController;
    [Inject]
    private Common.Signals.RewardViewedSignal.Trigger _rewardViewedTrigger;

    [Inject]
    private SwordRepository _swordRepository;

    private void Start()
    {
        _forgroundImage.gameObject.SetActive(true);
        // The image is activated first so the 0.3 second fade to transparent is visible.
        _forgroundImage.DOFade(0, 0.3f);

        _rewardController.OnCredits += ShowCreditsReward;
        _rewardController.OnContentItem += ShowContentReward;
        _rewardController.OnSwordUnlock += ShowSwordReward;
        _rewardController.OnChest += ShowChestReward;
        // Subscriptions are made before this call, so rewards the controller raises immediately
        // still reach a handler.
        _rewardController.StartShowingRewards();
        
        _voices.Play();
    }

    void Update()
    {
        if (_spinnerTransform != null)
            _spinnerTransform.Rotate(_spinnerRotationVector * Time.deltaTime);
    }

    void OnDestroy()
    {
        // Unsubscribing keeps the controller from calling into a destroyed screen.
        _rewardController.OnCredits -= ShowCreditsReward;
        _rewardController.OnContentItem -= ShowContentReward;
        _rewardController.OnSwordUnlock -= ShowSwordReward;
        _rewardController.OnChest -= ShowChestReward;
    }

    public void ShowNextReward()
    {
        _rewardController.TriggerNextReward();
    }

    private void ShowSwordReward(GalnoRex.EventsResponseVO.Event.SwordUnlockData swordData)
    {
        Debug.LogFormat("<color=#ff0>RewardSword from stream: {0}</color>", swordData);
        _swordPageView.gameObject.SetActive(true);

        var swordId = swordData.swordId;
        // The next reward is triggered only after the sword animation's promise completes.
        _swordPageView.Show(swordData).Done(ShowNextReward);
        // The viewed signal fires as soon as the animation starts, without waiting for it to
        // finish.
        _rewardViewedTrigger.Fire(swordId);
    }

    private void ShowChestReward(GalnoRex.EventsResponseVO.Event.RewardCollectionData chestData)
    {
        Debug.LogFormat("<color=#ff0>RewardChest from stream: {0}</color>", chestData);
        _chestRewardView.gameObject.SetActive(true);
        _chestRewardView.UpdateChestGraphics(chestData);

        _chestRewardView.MoveToIcon().Done(() =>
        {
            _chestRewardView.gameObject.SetActive(true);
            
            ShowNextReward();
        });
    }

    private void ShowContentReward(GalnoRex.EventsResponseVO.Event.ContentItemUnlockData contentData)
    {
        // Content and credits rewards both reuse the chest animation with level -1 instead of
        // their own data.
        ShowChestReward(-1);
    }

    private void ShowCreditsReward(GalnoRex.EventsResponseVO.Event.CreditsData creditsData)
    {
        ShowChestReward(-1);
    }

    void ShowChestReward(int level)
    {
        _chestRewardView.gameObject.SetActive(true);
        // The chest level is set before MoveToIcon so the animation starts with the right
        // graphics.
        _chestRewardView.SetChestLevel(level);

        _chestRewardView.MoveToIcon().Done(() =>
        {
            _chestRewardView.gameObject.SetActive(true);

            ShowNextReward();
        });
    }

}
