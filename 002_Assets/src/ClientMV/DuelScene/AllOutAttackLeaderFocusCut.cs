/*
 * Builds and drives a full-screen UI cut that shows a leader's card art inside a timeline prefab.
 * The constructor does all setup at once. It creates a stretched container under the given parent
 * and spawns the LeaderFocus timeline prefab into it, paused. It then looks up named children,
 * puts the leader sprite on the main and glow images, and records the anchor position before
 * shifting it on tall screens. Callers then use Show/Hide, the timeline controls and
 * PlayPopupTween, while Rollback restores the recorded anchor and DestroySelf removes the whole
 * container.
 */
using System;
using ClientMV.CommonTools;
using ClientMV.Data;
using ClientMV.Presentation;
using ClientMV.AssetBundle;
using Melvezo;
using DG.Tweening;
using IxmeZa;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.DuelScene
{
    using static ClientMV.Data.DB;
    public class AllOutAttackLeaderFocusCut
    {
        /// <summary>
        /// The fields must be assigned before Initialize, because every setup step reads them.
        /// </summary>
        public AllOutAttackLeaderFocusCut(Transform parent, string leaderName, bool isMyLeaders, float customScale)
        {
            this.parent = parent;
            this.leaderName = leaderName;
            this.isMyLeaders = isMyLeaders;
            this.customScale = customScale;
            Initialize();
        }
        
        public Transform Transform
        {
            // This is valid only until DestroySelf destroys the container.
            get { return gameObjectContainer.transform; }
        }
            
        public PlayableDirectorHelper AllOutStartPresentationTimeline { get; private set; }
        
        public Transform BackgroundBox { get; private set; }

        public Transform RearEffectLayer { get; private set; }
        
        public RectTransform LeaderAnchorRect { get; private set; }
        
        public Transform LeaderImagePivot { get; private set; }
        
        public Transform LeaderAnchorPivot { get; private set; }
        
        public Image LeaderImageComponent { get; private set; }
        
        public Image LeaderGlowImageComponent { get; private set; }
        
        public CardDataImageResolution ImageResolution { get; private set; }

        public void Show()
        {
            gameObjectContainer.SetActive(true);
        }

        public void Hide()
        {
            gameObjectContainer.SetActive(false);
        }

        /// <summary>
        /// Every tween runs for the given duration plus the configured speech bubble scale
        /// duration. The leader image and glow grow to 1.055 times customScale (1.2 gives 1.266),
        /// the rear layer to an absolute 1.055, and the background box to 1.
        /// </summary>
        public void PlayPopupTween(float duration)
        {
            var tweenDuration = duration + CutsceneDataRepository.PresentationData.SpeechBubbleScaleDuration;
            
            LeaderImageComponent.transform
                .DOScale(customScale * 1.055f, tweenDuration);
                
            RearEffectLayer.transform
                .DOScale(1.055f, tweenDuration);

            BackgroundBox.transform
                .DOScale(1, tweenDuration);
            
            LeaderGlowImageComponent.transform
                .DOScale(customScale * 1.055f, tweenDuration);
        }
        
        public void PlayTimeline()
        {
            AllOutStartPresentationTimeline.Play();
        }
        
        public void PauseTimeline()
        {
            AllOutStartPresentationTimeline.Pause();
        }
        
        public void ResumeTimeline()
        {
            AllOutStartPresentationTimeline.Resume();
        }

        /// <summary>
        /// This must run after CollectChildren has found LeaderAnchorRect and before the
        /// tall-screen adjustment, so the saved value is the prefab's own position.
        /// </summary>
        private void SaveInitialState()
        {
            iniLeaderAnchorPosition = LeaderAnchorRect.anchoredPosition;
        }

        /// <summary>
        /// The saved position predates AdjustLeaderAnchorPositionByDeviceHeight, so this also
        /// removes the tall-screen offset.
        /// </summary>
        public void Rollback()
        {
            LeaderAnchorRect.anchoredPosition = iniLeaderAnchorPosition;
        }

        public void DestroySelf()
        {
            UnityEngine.Object.Destroy(gameObjectContainer);
        }
        
        private void Initialize()
        {
            // The order matters: the container must exist before the prefab is spawned into it,
            // and children must be found before images are set or positions saved.
            CreateGameObjectContainer();
            CollectChildren();
            SetupImages();
            SaveInitialState();
            AdjustLeaderAnchorPositionByDeviceHeight();
        }
        
        private void CollectChildren()
        {
            var getter = new AllOutAttackSequenceDataGetter();
            AllOutStartPresentationTimeline = DirectorTool.PlayOnce(getter.GetPrefabPath(AllOutAttackSequencePrefabType.LeaderFocus, isMyLeaders), gameObjectContainer.transform);
            // The spawned timeline is paused at once so it does not advance until PlayTimeline is
            // called.
            AllOutStartPresentationTimeline.Pause();
            
            LeaderImageComponent = AllOutStartPresentationTimeline.transform.FindChildByName<Image>("LeaderImage");
            LeaderGlowImageComponent = AllOutStartPresentationTimeline.transform.FindChildByName<Image>("LeaderImageGlow");
            // The lookup string must match the prefab's child name exactly as written here.
            BackgroundBox = AllOutStartPresentationTimeline.transform.FindChildByName("BackgroudBox");
            // The box starts at unit scale, which is the same value PlayPopupTween tweens it to.
            BackgroundBox.transform.localScale = Vector3.one;
            RearEffectLayer = AllOutStartPresentationTimeline.transform.FindChildByName("RearEffectLayer");
            // These three are searched from the container rather than from the timeline transform.
            LeaderAnchorRect = gameObjectContainer.transform.FindChildByName("LeaderAnchor").GetComponent<RectTransform>();
            LeaderImagePivot = gameObjectContainer.transform.FindChildByName("LeaderImagePivot");
            LeaderAnchorPivot = gameObjectContainer.transform.FindChildByName("LeaderAnchorPivot");
        }

        private void CreateGameObjectContainer()
        {
            var rect = new GameObject("AllOutAttackStartCut", typeof(RectTransform));
            var rectComponent = rect.GetComponent<RectTransform>();
            // Anchors at 0 and 1 with a zero sizeDelta make the rect fill its parent. SetParent
            // with false keeps these local values instead of preserving world placement.
            rectComponent.sizeDelta = Vector2.zero;
            rectComponent.anchorMin = Vector2.zero;
            rectComponent.anchorMax = Vector2.one;
            gameObjectContainer = rect;
            rect.transform.SetParent(parent, false);
        }

        private void SetupImages()
        {
            CardDataImageResolution resolution;
            // The card's "character" sprite is loaded, and the resolution that is reported back is
            // kept for callers.
            var leaderIcon = AssetBundleManager.LoadCardAsset<Sprite>(leaderName, "character", out resolution);
            ImageResolution = resolution;
            
            LeaderImageComponent.sprite = leaderIcon;
            // The image is resized to a fixed height first, and customScale is then applied
            // through the transform scale.
            ImageEx.ResizeImageWithHeight(LeaderImageComponent, MagicNumbers.OLD_CARDIMAGE_HEIGHT);
            LeaderImageComponent.transform.localScale = Vector3.one * customScale;

            // The glow uses the same sprite and the same sizing as the leader image, so the two
            // line up.
            LeaderGlowImageComponent.sprite = leaderIcon;
            ImageEx.ResizeImageWithHeight(LeaderGlowImageComponent, MagicNumbers.OLD_CARDIMAGE_HEIGHT);
            LeaderGlowImageComponent.transform.localScale = Vector3.one * customScale;
        }

        
        private void AdjustLeaderAnchorPositionByDeviceHeight()
        {
            // The ratio is height over width. For 2400x1080 it is about 2.222, giving an offset of
            // 421.4 * (2.222 - 1.78) ≈ 186 added to anchor Y. A 16:9 screen (about 1.778) is not
            // shifted.
            var deviceAspectRatio = (float)ResolutionModule.DeviceHeight / ResolutionModule.DeviceWidth;
            
            // The threshold is 1.8 but the formula subtracts 1.78, so the first adjusted ratios
            // already shift by about 8.4 rather than 0.
            if (deviceAspectRatio > 1.8f)
            {
                var offset = 421.4f * (deviceAspectRatio - 1.78f);
                var anchorY = LeaderAnchorRect.anchoredPosition.y;
                LeaderAnchorRect.anchoredPosition = LeaderAnchorRect.anchoredPosition
                    .OverrideY(anchorY + offset);
            }
        }

        /// <summary>
        /// This is the root object owned by this cut; DestroySelf destroys it together with the
        /// spawned prefab.
        /// </summary>
        private GameObject gameObjectContainer;
        private Transform parent;
        private string leaderName;
        private bool isMyLeaders;
        private float customScale;
        /// <summary>
        /// This holds the anchor position captured before the device-height offset, and Rollback
        /// writes it back.
        /// </summary>
        private Vector2 iniLeaderAnchorPosition;
    }
}
