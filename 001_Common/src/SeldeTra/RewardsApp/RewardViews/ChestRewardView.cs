/*
 * Shows a reward chest by picking its artwork and animating it dropping in and jumping into an
 * icon. Artwork comes either from a chest level using the Inspector skins, or from reward
 * collection data looked up in two injected repositories. Downloaded images are set asynchronously
 * as their textures arrive. MoveToIcon returns a promise that resolves when the animation ends.
 */
using Common.Content;
using Common.Download;
using Common.Repositories;
using DG.Tweening;
using GalnoRex.Content;
using static GalnoRex.EventsResponseVO.Event;
using RSG;
using System;
using Temple;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Zenject;

namespace SeldeTra.RewardsApp.RewardViews
{
    /// <summary>
    /// Four textures that make up one chest look, each applied to the matching RawImage.
    /// </summary>
    [Serializable]
    public class Skin
    {
        public Texture2D BottomPiece;
        public Texture2D TopClosedPiece;
        public Texture2D TopOpenPiece;
        public Texture2D LockPiece;
    }

    public class ChestRewardView : MonoBehaviour
    {
        [SerializeField]
        private TMP_Text _text;
        [SerializeField]
        private RectTransform _icon;
        [SerializeField]
        private RectTransform _jumpPosition;

        [SerializeField]
        [Header("Visuals")]
        private Skin _calvaVanSkin;

        [SerializeField]
        private Skin[] _defaultSkins;

        [SerializeField]
        [Space(10)]
        private RawImage _bottomPiece;

        [SerializeField]
        private RawImage _topClosedPiece;

        [SerializeField]
        private RawImage _topOpenPiece;

        [SerializeField]
        private RawImage _lockPiece;

        [Inject]
        private IAssetDownloader<Texture2D> _textureDownloader;

        [Inject]
        private RewardCollectionRepository _rewardRepository;

        [Inject]
        private RewardCollectionSkinRepository _skinRepository;

        /// <summary>
        /// Factory type Zenject uses to create this view, with RewardCollectionData as its
        /// parameter.
        /// </summary>
        public class EventFactory : Factory<RewardCollectionData, ChestRewardView>
        {
        }

        public IPromise MoveToIcon()
        {
            _text.text = Localizer.Localize("[label_reward_calvavan]");

            Promise p = new Promise();
            RectTransform rectTransform = GetComponent<RectTransform>();
            // The chest starts 900 units above its anchor at full scale, so each call replays from
            // the same state.
            rectTransform.anchoredPosition = new Vector2(0, 900);
            rectTransform.localScale = Vector3.one;

            // Timeline: a 0.8 s slide down and a 0.2 s pause, then a 0.5 s jump to the target
            // while it shrinks to zero over 0.48 s. The icon punch inserted at 1.42 s ends at 1.58
            // s, the last pause follows it, and the promise resolves at about 1.78 s. The id lets
            // DOTween calls keyed on this view complete or kill the sequence.
            DOTween.Sequence()
                .Append(rectTransform.DOAnchorPosY(0, 0.8f).SetEase(Ease.OutSine))
                .AppendInterval(0.2f)
                .Append(
                    rectTransform.DOJump(_jumpPosition.position, 1.5f, 1, 0.5f)
                )
                .Join(rectTransform.DOScale(Vector3.zero, 0.48f).SetEase(Ease.OutSine))
                .Insert(1.42f, _icon.transform.DOPunchScale(new Vector3(0.6f, 0.6f, 1f), 0.16f))
                .AppendInterval(0.2f)
                .SetId(this)
                .OnComplete(() => p.Resolve())
                .Play();

            p.Done();
            return p;
        }

        public void SetChestLevel(int level)
        {
            // Chest levels are 1-based: level 1 takes the first default skin, and level 0,
            // negative levels or levels past the array keep the CalvaVan skin.
            Skin skin = _calvaVanSkin;
            if (level <= _defaultSkins.Length && level > 0)
            {
                skin = _defaultSkins.ElementAtClamped(level - 1);
            }

            ApplySkin(skin);
        }

        public void UpdateChestGraphics(RewardCollectionData chestData)
        {
            // The lookup result is used without a check, so the collection id must exist in the
            // repository.
            var rewardCollection = _rewardRepository.GetRewardCollectionWithId(chestData.rewardCollectionId);
            var level = chestData.level;

            // Only collections with a skin id reach the skin repository. Otherwise, or when no
            // skin is found, the default skin for the level is used.
            if (rewardCollection.SkinId != null)
            {
                var skin = _skinRepository.GetSkinWithId(rewardCollection.SkinId.Value);

                if (skin != null)
                {
                    if (skin.HasSkinWithLevel(level))
                    {
                        // An exact level match is the only case that skips the default skin.
                        ApplySkin(skin.GetSkinWithLevel(level));
                        return;
                    }
                    // With no skin for this level exactly, a clamped skin from the downloaded set
                    // gives the chest the set's look; its images land over the default skin
                    // applied below.
                    ApplySkin(skin.Skins.ElementAtClamped(level - 1));
                }
            }

            // Levels are 1-based as in SetChestLevel; out-of-range levels are clamped.
            var defaultSkin = _defaultSkins.ElementAtClamped(level - 1);
            ApplySkin(defaultSkin);
        }

        /// <summary>
        /// Sets all four textures directly and at once, unlike the downloaded overload.
        /// </summary>
        private void ApplySkin(Skin skin)
        {
            _bottomPiece.texture = skin.BottomPiece;
            _topClosedPiece.texture = skin.TopClosedPiece;
            _topOpenPiece.texture = skin.TopOpenPiece;
            _lockPiece.texture = skin.LockPiece;
        }

        /// <summary>
        /// Starts four independent downloads, and each piece changes when its own texture arrives,
        /// in no fixed order.
        /// </summary>
        private void ApplySkin(RewardCollectionSkinVO.SkinImages chestSkin)
        {
            ApplySkinTo(_bottomPiece, chestSkin.bottom_image);
            ApplySkinTo(_topClosedPiece, chestSkin.top_closed_image);
            ApplySkinTo(_topOpenPiece, chestSkin.top_open_image);
            ApplySkinTo(_lockPiece, chestSkin.lock_image);
        }

        private void ApplySkinTo(RawImage image, string url)
        {
            _textureDownloader.Download(url)
                .Done(texture =>
                {
                    // The image may be destroyed before its download finishes, and Unity's null
                    // check then skips it.
                    if (image != null)
                    {
                        image.texture = texture; 
                    }
                });
        }
    }
}
