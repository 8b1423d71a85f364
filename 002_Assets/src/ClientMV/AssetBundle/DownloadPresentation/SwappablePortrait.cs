/*
 * Cross-fades between portrait sprites using two generated child images: the current one fades in
 * while the previous one, holding a copy of the old state, fades out. Enabling rebuilds both
 * children as blank, transparent and zero-sized. CrossFade runs at once or after a delay. It
 * copies current into previous, sets the new sprite, lets a subclass size it through
 * ReposeCurrentImage, then starts both fades. The component's Update must run each frame to
 * advance both images and the delay timer.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using Melvezo;

namespace ClientMV.AssetBundle.DownloadPresentation
{
    [System.Serializable]
    public class PortraitPresentationParameter
    {
        [LabelText("이미지 페이딩 지속시간")]
        public float FadeDuration = 0.5f;
    }

    public class SwappablePortrait : MonoBehaviour
    {
        public bool IsSwapping
        {
            get
            {
                // True only while both images are fading. Once either one finishes, this reads
                // false.
                return currentPortraitImage != null && currentPortraitImage.IsTweening && prevPortraitImage != null && prevPortraitImage.IsTweening;
            }
            private set { }
        }

        [LabelText("설정값")]
        public PortraitPresentationParameter Parameter;

        [LabelText("이미지 스케일")]
        public float Scale = 1.0f;

        [LabelText("보여질 카드 목록")]
        public CardAssetBundleNameMultiSelector WhiteList;

        protected PortraitImage currentPortraitImage;
        protected PortraitImage prevPortraitImage;

        private readonly string currentPortraitImageName = "CurrentPortraitImage";
        private readonly string prevPortraitImageName = "PrevPortraitImage";

        /// <summary>
        /// Holds back a CrossFade call. Only one delayed call can be pending, because a new Start
        /// replaces the callback and restarts the timer.
        /// </summary>
        private UpdatingTweener crossFadeDelayer = new UpdatingTweener();

        /// <summary>
        /// Set by subclasses. When true, CrossFade ignores a bundle whose card name matches the
        /// current image.
        /// </summary>
        protected bool isIgnoreSameImage;

        public PortraitBundle NextBundleToSwap;

        protected void OnEnable()
        {
            // Old children with these names are destroyed first so that repeated enables do not
            // stack images. Destroy takes effect at the end of the frame, so the old objects still
            // exist for the rest of it.
            RemoveExistPortraitImages();

            currentPortraitImage = CreatePortraitImage(currentPortraitImageName);
            prevPortraitImage = CreatePortraitImage(prevPortraitImageName);

            RemoveSprites();

            // Because the images start transparent and zero-sized, nothing shows until the first
            // cross-fade.
            currentPortraitImage.SetAlpha(0.0f);
            prevPortraitImage.SetAlpha(0.0f);

            currentPortraitImage.Size = Vector2.zero;
            prevPortraitImage.Size = Vector2.zero;
        }

        private void Update()
        {
            if (currentPortraitImage != null)
            {
                currentPortraitImage.Update();
            }

            if (prevPortraitImage != null)
            {
                prevPortraitImage.Update();
            }

            // Advanced even when no delay was started. With no callback set, reaching the end does
            // nothing.
            crossFadeDelayer.Update();
        }

        private void RemoveExistPortraitImages()
        {
            RemoveChild(currentPortraitImageName);
            RemoveChild(prevPortraitImageName);
        }

        private void RemoveChild(string name)
        {
            GameObject child = gameObject.FindChildByName(name);

            if (child != null)
            {
                Destroy(child);
            }
        }

        private PortraitImage CreatePortraitImage(string name)
        {
            var gameObject = new GameObject(name, typeof(UnityEngine.UI.Image));
            // Passing false to SetParent keeps the new object's local values instead of preserving
            // its world position.
            gameObject.transform.SetParent(transform, false);

            var image = gameObject.GetComponent<UnityEngine.UI.Image>();

            return new PortraitImage(image);
        }

        private void RemoveSprites()
        {
            currentPortraitImage.Sprite = null;
            prevPortraitImage.Sprite = null;
        }

        /// <summary>
        /// Fires a pending delayed cross-fade immediately. Has no effect when none is pending or it
        /// has already fired.
        /// </summary>
        public void SkipCrossFadeDelay()
        {
            if (crossFadeDelayer.IsTweening)
            {
                crossFadeDelayer.Complete();
            }
        }

        public void CrossFade(PortraitBundle portraitBundle, float delay)
        {
            // Example: two calls with delay 1 made half a second apart show only the second
            // bundle, one second after the second call.
            crossFadeDelayer.Start(delay, () => CrossFade(portraitBundle));
        }

        public void CrossFade(PortraitBundle portraitBundle)
        {
            // A broken bundle gets one reload attempt. If that fails, the call returns and the
            // display is unchanged.
            if (portraitBundle.IsBroken())
            {
                if (portraitBundle.TryReloadSprite() == false)
                {
                    return;
                }
            }

            if (isIgnoreSameImage && portraitBundle.CardAssetBundleName == currentPortraitImage.CardAssetBundleName)
            {
                return;
            }

            // Order matters: the new sprite must be in place before ReposeCurrentImage measures
            // it, and sizing happens before the fade starts.
            PrepareCrossFade(portraitBundle);
            ReposeCurrentImage();
            PlayCrossFadeTween(Parameter.FadeDuration);
        }

        private void SwitchToNewImage(PortraitBundle newPortraitBundle)
        {
            // Everything visible about the current image, transform values included, is copied so
            // the previous image fades out exactly where the old one was.
            prevPortraitImage.Sprite = currentPortraitImage.Sprite;
            prevPortraitImage.CardAssetBundleName = currentPortraitImage.CardAssetBundleName;

            prevPortraitImage.Size = currentPortraitImage.Size;
            prevPortraitImage.Offset = currentPortraitImage.Offset;
            prevPortraitImage.Position = currentPortraitImage.Position;

            prevPortraitImage.Rotation = currentPortraitImage.Rotation;
            prevPortraitImage.Scale = currentPortraitImage.Scale;

            currentPortraitImage.Sprite = newPortraitBundle.Sprite;
            currentPortraitImage.CardAssetBundleName = newPortraitBundle.CardAssetBundleName;
        }

        private void PrepareCrossFade(PortraitBundle portraitBundle)
        {
            SwitchToNewImage(portraitBundle);

            // With no earlier sprite, as on the first swap, the previous image's alpha is left as
            // it was.
            if (prevPortraitImage.Sprite != null)
            {
                prevPortraitImage.Alpha = 1.0f;
            }

            currentPortraitImage.Alpha = 0.0f;
        }

        private void PlayCrossFadeTween(float duration)
        {
            if (prevPortraitImage != null)
            {
                prevPortraitImage.FadeOut(duration);
            }

            if (currentPortraitImage != null)
            {
                currentPortraitImage.FadeIn(duration);
            }
        }

        public void Pause()
        {
            if (prevPortraitImage != null)
            {
                prevPortraitImage.PauseTween();
            }

            if (currentPortraitImage != null)
            {
                currentPortraitImage.PauseTween();
            }
        }

        public void Resume()
        {
            if (prevPortraitImage != null)
            {
                prevPortraitImage.ResumeTween();
            }

            if (currentPortraitImage != null)
            {
                currentPortraitImage.ResumeTween();
            }
        }

        /// <summary>
        /// 크로스페이드 지연과 진행 중인 페이드를 그 자리에서 멈춥니다 (연출을 끝낼 때).
        /// </summary>
        public void KillTween()
        {
            crossFadeDelayer.Pause();
            Pause();
        }

        /// <summary>
        /// The default does no sizing, so the current image keeps its earlier size, offset,
        /// rotation and scale (zero size right after enable).
        /// </summary>
        protected virtual void ReposeCurrentImage()
        {

        }
    }
}
