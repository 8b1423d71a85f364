/*
 * Plays the card pack opening animation over the current screen and then starts the random box
 * reveal. It creates a camera-bound pack image with a dimmed background one sorting order below
 * it, blocks input, and schedules timed steps: show, glow and shake at 0.05 s, the open effect at
 * 1 s, an aura at 1.3 s only if a drawn card is Epic, a curtain at 1.5 s, the reveal at 2.5 s,
 * input unblock at 2.6 s and cleanup at 2.7 s.
 */
using ClientMV.CommonTools;
using static ClientMV.Data.DB;
using ClientMV.Presentation;
using ClientMV.Sound;
using ClientMV.UI.Modal;
using EvtaRel;
using EvtaRel.Data;
using DG.Tweening;
using IxmeZa;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.Shop {
    class RandomBoxOpeningPresentation {
        private readonly string cardPackImageGameObjectName = "BoxImage";
        private readonly string screenDimGameObjectName = "ScreenDim";
        /// <summary>
        /// The pack image uses this order and the dim uses one less, so the dim draws beneath the
        /// image.
        /// </summary>
        private readonly int openingPresentationSortingOrder = 5000;

        private readonly string auraEffectPrefabPath = "Prefabs/Cutscene/RandomBox/Fx_RandomBox_UIOpenFrontAura";
        private readonly string frontCurtainEffectPrefabPath = "Prefabs/Cutscene/RandomBox/Fx_RandomBox_OpenFrontCurtain";
        private readonly string glowEffectPrefabPath = "Prefabs/Cutscene/RandomBox/Fx_RandomBox_UIGlow";
        private readonly string openStartEffectPrefabPath = "Prefabs/Cutscene/RandomBox/Fx_RandomBox_UIOpenFrontStart";
        private readonly string openBackEffectPrefabPath = "Prefabs/Cutscene/RandomBox/Fx_RandomBox_UIOpenBackStart";

        /// <summary>
        /// Reference resolution for both canvas scalers, in portrait 720 by 1280.
        /// </summary>
        private readonly Vector2 screenResolution = new Vector2(720, 1280);
        private readonly Vector2 randomBoxImageSize = new Vector2(400, 400);
        /// <summary>
        /// The shake runs from 0.05 s to 2.55 s, ending just after the reveal starts at 2.5 s.
        /// </summary>
        private readonly float shakeDuration = 2.5f;
        private readonly float shakeMagnitude = 15;
        private readonly Color dimColor = new Color(0.086f, 0.145f, 0.176f);

        private RandomBox randomBoxToOpen;
        private RandomBoxCardPackData randomBoxCardPackData;
        private RandomBoxCardPackImageOnCamera cardPackImage;
        private ScreenDimImage screenDimImage;

        public RandomBoxOpeningPresentation(RandomBox randomBoxToOpen, RandomBoxCardPackData randomBoxCardPackData) {
            this.randomBoxToOpen = randomBoxToOpen;
            this.randomBoxCardPackData = randomBoxCardPackData;
        }

        public void PlayPresentationAndOpenRandomBoxOn(Camera camera) {
            ResetCardPackImageOnCamera(camera);
            SetScreenDim();
            PlaySequentialOpeningPresentation();
        }

        private void ResetCardPackImageOnCamera(Camera camera) {
            cardPackImage = new RandomBoxCardPackImageOnCamera(
                cardPackImageGameObjectName, camera, openingPresentationSortingOrder, screenResolution, randomBoxCardPackData);

            cardPackImage.SetSize(randomBoxImageSize);
        }

        private void SetScreenDim() {
            screenDimImage = new ScreenDimImage(
                screenDimGameObjectName, openingPresentationSortingOrder - 1, screenResolution, dimColor);
        }

        private void PlaySequentialOpeningPresentation() {
            SoundModule.PlayPlaylistSimple(Playlist.RandomBoxIntro);

            DisableTouch();
            // The image stays hidden until the first delayed call shows it at 0.05 s.
            cardPackImage.Hide();

            // Every delay is counted from this call, so the delay values set the order, not the
            // line order.
            DOVirtualEx.DelayedCallFix(0.05f, ShowCardPackCallback());
            DOVirtualEx.DelayedCallFix(0.05f, PlayGlowCardPackImageCallback());
            DOVirtualEx.DelayedCallFix(0.05f, PlayShakeCardPackImageCallback());

            DOVirtualEx.DelayedCallFix(1, PlayOpenEffectCallback());

            DOVirtualEx.DelayedCallFix(1.3f, PlayAuraEffectIfEpicCardExistTweenCallback());

            DOVirtualEx.DelayedCallFix(1.5f, PlayFrontCurtainEffectTweenCallback());

            // The reveal starts while input is still blocked; the block lifts 0.1 s later.
            DOVirtualEx.DelayedCallFix(2.5f, PlayRandomBoxTweenCallback());

            DOVirtualEx.DelayedCallFix(2.6f, EnableTouchTweenCallback());
            DOVirtualEx.DelayedCallFix(2.7f, DestroyPresentationTweenCallback());
        }

        private void DisableTouch() {
            new ModalModule.EnableInputBlock().Dispatch();
        }

        private TweenCallback ShowCardPackCallback() {
            return () => cardPackImage.Show();
        }

        private TweenCallback EnableTouchTweenCallback() {
            return () => new ModalModule.DisableInputBlock().Dispatch();
        }

        private TweenCallback PlayShakeCardPackImageCallback() {
            return () => PlayShakeCardPackImage();
        }

        private void PlayShakeCardPackImage() {
            // shakeFactor rises from 0 to 15 over 2.5 s with a cubic ease-in, so the shake starts
            // still and builds up sharply toward the end.
            float shakeFactor = 0;
            DOTween.To(() => shakeFactor, value => shakeFactor = value, shakeMagnitude, shakeDuration).SetEase(Ease.InCubic);

            float vibratoFactor = 50;
            DOTween.To(() => vibratoFactor, value => vibratoFactor = value, 100, shakeDuration).SetEase(Ease.InCubic);

            // The setter multiplies each value coming from the shake by the current shakeFactor,
            // which is 0 when the shake begins.
            DOTween.Shake(() => cardPackImage.ImageComponent.rectTransform.anchoredPosition,
                          value => cardPackImage.ImageComponent.rectTransform.anchoredPosition = value * shakeFactor,
                          shakeDuration, 1, (int)vibratoFactor, 90, true, false);
        }

        private TweenCallback PlayGlowCardPackImageCallback() {
            return () => PlayGlowCardPackEffect();
        }

        private void PlayGlowCardPackEffect() {
            RectTransform rectTransform = cardPackImage.ImageComponent.rectTransform;
            // The glow and the looping back effect are parented to the image's rect transform, so
            // they move with the shake.
            EffectPrefabPool.Spawn(glowEffectPrefabPath, rectTransform, null);
            EffectTool.PlayLoop(openBackEffectPrefabPath, rectTransform);
        }

        private TweenCallback PlayOpenEffectCallback() {
            return () => PlayOpenEffect();
        }

        private void PlayOpenEffect() {
            EffectPrefabPool.Spawn(openStartEffectPrefabPath, cardPackImage.ImageComponent.rectTransform);
        }

        private TweenCallback PlayAuraEffectIfEpicCardExistTweenCallback() {
            return () => PlayAuraEffectIfEpicCardExist();
        }

        private void PlayAuraEffectIfEpicCardExist() {
            // Plays the aura once, at the first Epic card found; if no card is Epic, nothing
            // plays.
            foreach (string cardName in randomBoxToOpen.CardNames) {
                var cardData = CardDataRepository.GetCardData(cardName);

                if (cardData.rarity == CardRarity.Epic) {
                    EffectTool.PlayOnce(auraEffectPrefabPath, cardPackImage.ImageComponent.transform, true);
                    break;
                }
            }
        }

        private TweenCallback PlayFrontCurtainEffectTweenCallback() {
            return () =>
                EffectTool.PlayOnce(frontCurtainEffectPrefabPath, cardPackImage.ImageComponent.transform, true);
        }

        private TweenCallback PlayRandomBoxTweenCallback() {
            // Play is virtual, so a RandomBoxOnAnyWhere registers the module here if it is
            // missing.
            return () => randomBoxToOpen.Play();
        }

        private TweenCallback DestroyPresentationTweenCallback() {
            return () => {
                // Runs 0.2 s after the reveal starts, removing the pack image, its container and
                // the dim.
                cardPackImage.DestorySelf();
                screenDimImage.DestorySelf();
            };
        }
    }
}
