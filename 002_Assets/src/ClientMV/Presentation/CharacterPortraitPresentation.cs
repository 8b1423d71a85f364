/*
 * Runs the character portrait presentation of the download screen. Two
 * PortraitPresentationScheduler instances, one for character illustrations and one for
 * backgrounds, drive swappable portraits found under a layer object, while the layer's direct
 * child Images fade in as effects. The constructor only collects objects and hides them.
 * InitializeLogics, called directly or through Reset, refreshes the asset bundle repository and
 * builds the schedulers, and it has to run before Start, Poll, Pause, Resume or End, which call
 * into them. Checks on the repository tell whether enough valid card bundles exist to show the
 * portraits.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ClientMV.AssetBundle;
using ClientMV.AssetBundle.DownloadPresentation;
using DG.Tweening;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.Presentation
{
    public class CharacterPortraitPresentation
    {
        private DownloadPresentationLayerParameter illustParameter;
        private DownloadPresentationLayerParameter backgroundParameter;
        private float effectImageFadeInDuration;

        GameObject presentationGameObject;

        GameObject[] children;

        private PortraitPresentationScheduler illustPortraitPresentationScheduler;
        private List<SwappablePortrait> swappableIllustPortraits;
        private PortraitPresentationScheduler backgroundPortraitPresentationScheduler;
        private List<SwappablePortrait> swappableBackgroundPortrait;

        private Image[] effectImages;

        private ValidAssetBundleRepository validCardAssetBundleRepository;

        /// <summary>
        /// Collects children, effect images and portraits and hides the children, but leaves both
        /// schedulers unset.
        /// </summary>
        public CharacterPortraitPresentation(GameObject presentationLayerGameObject,
                                     DownloadPresentationLayerParameter illustParameter,
                                     DownloadPresentationLayerParameter backgroundParameter,
                                     float effectImageFadeInDuration,
                                     ValidAssetBundleRepository validCardAssetBundleRepository)
        {
            this.presentationGameObject = presentationLayerGameObject;
            this.illustParameter = illustParameter;
            this.backgroundParameter = backgroundParameter;
            this.effectImageFadeInDuration = effectImageFadeInDuration;
            this.validCardAssetBundleRepository = validCardAssetBundleRepository;
            Initialize();
        }
        /// <summary>
        /// Rebuilds both schedulers from a freshly updated repository and hides every child, so
        /// Start can be called again.
        /// </summary>
        public void Reset()
        {
            InitializeLogics();
            HideChildren();
        }

        /// <summary>
        /// Schedulers built earlier were handed the previous repository; the new one reaches them
        /// only at the next InitializeLogics, while the HasEnough checks read it immediately.
        /// </summary>
        public void SetValidCardAssetBundleRepository(ValidAssetBundleRepository cardAssetBundleRepository)
        {
            this.validCardAssetBundleRepository = cardAssetBundleRepository;
        }

        public void Poll()
        {
            illustPortraitPresentationScheduler.Poll();
            backgroundPortraitPresentationScheduler.Poll();
        }

        public void Start()
        {
            ShowChildren();
            FadeInEffectImages();
            illustPortraitPresentationScheduler.Start();
            backgroundPortraitPresentationScheduler.Start();
        }

        /// <summary>
        /// The waiting durations delay each scheduler's start separately, so illustrations and
        /// backgrounds can begin at different times.
        /// </summary>
        public void Start(float illustStartWaitingDuration, float backgroundStartWaitingDuration)
        {
            ShowChildren();
            FadeInEffectImages();
            illustPortraitPresentationScheduler.Start(illustStartWaitingDuration);
            backgroundPortraitPresentationScheduler.Start(backgroundStartWaitingDuration);
        }

        /// <summary>
        /// Completes and kills the effect fades but leaves children visible; HideChildren or Reset
        /// hides them.
        /// </summary>
        public void End()
        {
            KillEffectTweens();
            illustPortraitPresentationScheduler.EndScheduler();
            backgroundPortraitPresentationScheduler.EndScheduler();
        }
        public void Pause()
        {
            illustPortraitPresentationScheduler.Pause();
            backgroundPortraitPresentationScheduler.Pause();
        }
        public void Resume()
        {
            illustPortraitPresentationScheduler.Resume();
            backgroundPortraitPresentationScheduler.Resume();
        }

        /// <summary>
        /// True until the illustration scheduler has shown something; SkipIllustPortraitDelay and
        /// ActivateSyncedCrossFade also act only on that scheduler, never on the background one.
        /// </summary>
        public bool IsIllustPortraitsShownNothingYet()
        {
            return illustPortraitPresentationScheduler.IsNothingShownYet();
        }

        public void SkipIllustPortraitDelay()
        {
            illustPortraitPresentationScheduler.SkipAllDelay();
        }

        public bool IsIllustPortraitPresentationCompleted()
        {
            return illustPortraitPresentationScheduler.IsPresentationCompleted();
        }

        public void ActivateSyncedCrossFade()
        {
            illustPortraitPresentationScheduler.UseSyncedCrossFade = true;
        }

        /// <summary>
        /// Every illustration portrait needs at least two of its whitelisted bundle names among the
        /// valid ones; Intersect drops duplicates, and an empty portrait list passes.
        /// </summary>
        public bool HasEnoughNumberOfIllustPortraitImages()
        {
            List<string> currentValidAssetBundleNames = validCardAssetBundleRepository.ValidAssetBundleNames();
            return swappableIllustPortraits.All(portrait =>
            {
                int count = portrait.WhiteList.SelectedCardAssetBundleNames.Intersect(currentValidAssetBundleNames).Count();
                return count >= 2;
            });
        }

        /// <summary>
        /// Background portraits need only one valid whitelisted bundle each, e.g. a whitelist of A,
        /// B against valid names B, C counts 1 and passes.
        /// </summary>
        public bool HasEnoughNumberOfBackgroundPortraitImages()
        {
            List<string> currentValidAssetBundleNames = validCardAssetBundleRepository.ValidAssetBundleNames();
            return swappableBackgroundPortrait.All(portrait =>
            {
                int count = portrait.WhiteList.SelectedCardAssetBundleNames.Intersect(currentValidAssetBundleNames).Count();
                return count >= 1;
            });
        }

        private void Initialize()
        {
            InitializeGameObjects();
            HideChildren();
        }

        private void InitializeGameObjects()
        {
            CollectChildren();
            CollectEffectImages();
            CollectSwappableIllustPortraits();
            CollectSwappableBackgroundPortraits();
        }

        public void InitializeLogics()
        {
            validCardAssetBundleRepository.Update();

            // Illustrations use the Character bundle type and backgrounds the BG type, each with
            // its own parameter set and the portrait list collected at construction.
            this.illustPortraitPresentationScheduler = new PortraitPresentationScheduler(
                swappableIllustPortraits, this.illustParameter,
                this.validCardAssetBundleRepository, PortraitBundleType.Character, 0.1f);

            this.backgroundPortraitPresentationScheduler = new PortraitPresentationScheduler(
                swappableBackgroundPortrait, this.backgroundParameter,
                this.validCardAssetBundleRepository, PortraitBundleType.BG, 1.0f);
        }

        private void CollectChildren()
        {
            // Keeps only direct children of the layer object; the Except also removes the root
            // itself, which GetComponentsInChildren includes.
            var children = presentationGameObject.GetComponentsInChildren<Transform>()
                                                 .Where(tr => tr.parent == presentationGameObject.transform)
                                                 .Except(new Transform[] { presentationGameObject.transform });
            this.children = children.Select(child => child.gameObject).ToArray();
        }

        private void CollectSwappableIllustPortraits()
        {
            // Collected while children are still active, since Initialize hides them only
            // afterwards and this overload skips inactive objects; the list is reversed from
            // hierarchy order.
            var components = presentationGameObject.GetComponentsInChildren<SwappableIllustPortrait>().Reverse();
            this.swappableIllustPortraits = new List<SwappablePortrait>();
            foreach (var component in components)
            {
                this.swappableIllustPortraits.Add((SwappablePortrait)component);
            }
        }

        private void CollectEffectImages()
        {
            // Only direct children carrying an Image become effect images; deeper Images are
            // ignored.
            this.effectImages = this.children.Where(child => child.GetComponent<Image>() != null)
                                   .Select(child => child.GetComponent<Image>()).ToArray();
        }

        private void CollectSwappableBackgroundPortraits()
        {
            var components = presentationGameObject.GetComponentsInChildren<SwappableBackgroundPortrait>().Reverse();
            this.swappableBackgroundPortrait = new List<SwappablePortrait>();
            foreach (var component in components)
            {
                this.swappableBackgroundPortrait.Add((SwappablePortrait)component);
            }
        }

        public void HideChildren()
        {
            foreach (var child in this.children)
            {
                child.gameObject.SetActive(false);
            }
        }

        public void ShowChildren()
        {
            UnityEngine.Debug.Log("CharacterPresentationLayer children count :" + this.children.Length);

            foreach (var child in this.children)
            {
                child.SetActive(true);
            }
        }

        public void KillEffectTweens()
        {
            foreach (var image in this.effectImages)
            {
                // DOKill(true) completes each running fade before killing it, leaving images at
                // full alpha.
                image.DOKill(true);
            }
        }

        public void FadeInEffectImages()
        {
            foreach (var image in this.effectImages)
            {
                // Forcing alpha to zero first makes each fade start from invisible, even if a
                // previous fade was cut short.
                image.color = image.color.OverrideAlpha(0);
                image.DOFade(1f, this.effectImageFadeInDuration);
            }
        }
    }
}
